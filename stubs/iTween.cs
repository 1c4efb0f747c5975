// Stand-in for iTween (the tweening library): plain working replacement, written from the callers in src/.
using System.Collections;
using UnityEngine;

// One tween on its target: changes it frame by frame in Update, sends "oncomplete" at the end, then removes itself.
public class iTween : MonoBehaviour {
	public string type;
	public Hashtable args;
	public float time = 1f, runningTime;
	public string easeType = "easeOutExpo";
	public bool done;
	Vector3 from, to;
	float lastEase;

	public static Hashtable Hash(params object[] args) {
		Hashtable h = new Hashtable(System.StringComparer.OrdinalIgnoreCase);
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "move", args); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, "scale", args); }
	// Sets the given scale at once and tweens back to the current one.
	public static void ScaleFrom(GameObject target, Hashtable args) {
		args = Hash(args);
		Vector3 end = target.transform.localScale;
		target.transform.localScale = V(args["scale"], true);
		args["scale"] = end;
		Launch(target, "scale", args);
	}
	public static void RotateAdd(GameObject target, Hashtable args) { Launch(target, "rotate", args); }
	public static void FadeTo(GameObject target, Hashtable args) { Launch(target, "fade", args); }
	public static void ShakePosition(GameObject target, Vector3 amount, float time) { Launch(target, "shake", Hash("amount", amount, "time", time)); }
	public static void Pause(GameObject target) { foreach (Component c in target.GetComponents(typeof(iTween))) ((iTween)c).enabled = false; }
	public static void Resume(GameObject target) { foreach (Component c in target.GetComponents(typeof(iTween))) ((iTween)c).enabled = true; }

	static Hashtable Hash(Hashtable args) {
		Hashtable h = new Hashtable(System.StringComparer.OrdinalIgnoreCase);
		foreach (DictionaryEntry e in args) h[e.Key] = e.Value;
		return h;
	}

	// A running tween of the same kind is replaced, unless it was started with the same arguments.
	static void Launch(GameObject target, string type, Hashtable args) {
		args = Hash(args);
		foreach (Component c in target.GetComponents(typeof(iTween))) {
			iTween old = (iTween)c;
			if (old.done || old.type != type) continue;
			if (Same(old.args, args)) return;
			old.done = true;
			Destroy(old);
		}
		iTween t = (iTween)target.AddComponent(typeof(iTween));
		t.type = type;
		t.args = args;
		if (args.ContainsKey("time")) t.time = System.Convert.ToSingle(args["time"]);
		if (args.ContainsKey("easetype")) t.easeType = args["easetype"].ToString();
	}

	static bool Same(Hashtable a, Hashtable b) {
		if (a.Count != b.Count) return false;
		foreach (DictionaryEntry e in a) if (!b.ContainsKey(e.Key) || !Equals(b[e.Key], e.Value)) return false;
		return true;
	}

	static Vector3 V(object o, bool local) {
		Transform t = o as Transform;
		if (t != null) return local ? t.localScale : t.position;
		return (Vector3)o;
	}

	/// <summary>
	/// Keys such as delay, looptype, islocal, onstart and onupdate are not read here, though iTween
	/// acts on them.
	/// </summary>
	public virtual void Start() {
		switch (type) {
		case "move":
			from = transform.position; to = V(args["position"], false);
			if (args.ContainsKey("speed")) time = Vector3.Distance(from, to) / System.Convert.ToSingle(args["speed"]);
			break;
		case "scale": from = transform.localScale; to = V(args["scale"], true); break;
		case "rotate": to = (Vector3)args["amount"]; break;
		case "fade": from.x = renderer && renderer.material ? renderer.material.color.a : 1f; to.x = System.Convert.ToSingle(args["alpha"]); break;
		case "shake": from = transform.position; to = (Vector3)args["amount"]; break;
		}
	}

	public virtual void Update() {
		if (done) return;
		runningTime += Time.deltaTime;
		float p = time > 0f ? Mathf.Clamp01(runningTime / time) : 1f;
		float e = p >= 1f ? 1f : Ease(easeType, p);
		switch (type) {
		case "move": transform.position = from + (to - from) * e; break;
		case "scale": transform.localScale = from + (to - from) * e; break;
		case "rotate": transform.Rotate(to * (e - lastEase)); break;
		case "fade":
			if (renderer && renderer.material) { Color c = renderer.material.color; c.a = from.x + (to.x - from.x) * e; renderer.material.color = c; }
			break;
		case "shake":
			float d = 1f - p;
			transform.position = from + new Vector3(Random.Range(-to.x, to.x) * d, Random.Range(-to.y, to.y) * d, Random.Range(-to.z, to.z) * d);
			break;
		}
		lastEase = e;
		if (p < 1f) return;
		done = true;
		// oncompletetarget and oncompleteparams are ignored, so the message goes to this object
		// with no argument.
		string m = args["oncomplete"] as string;
		if (m != null) gameObject.SendMessage(m, SendMessageOptions.DontRequireReceiver);
		Destroy(this);
	}

	// The named eases (iTween's default is easeOutExpo), as the fraction done at t in 0..1.
	public static float Ease(string name, float t) {
		switch (name.ToLowerInvariant()) {
		case "linear": return t;
		case "easeinquad": return t * t;
		case "easeoutquad": return t * (2f - t);
		case "easeinoutquad": return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
		case "easeinsine": return 1f - Mathf.Cos(t * Mathf.PI / 2f);
		case "easeoutsine": return Mathf.Sin(t * Mathf.PI / 2f);
		case "easeinoutsine": return -0.5f * (Mathf.Cos(Mathf.PI * t) - 1f);
		case "easeinexpo": return Mathf.Pow(2f, 10f * (t - 1f));
		case "bounce": case "easeoutbounce": return Bounce(t);
		case "easeinbounce": return 1f - Bounce(1f - t);
		// Any name not listed falls back to easeOutExpo here, including iTween eases such as
		// easeInCubic, spring or easeOutElastic.
		default: return 1f - Mathf.Pow(2f, -10f * t);
		}
	}

	static float Bounce(float t) {
		if (t < 1f / 2.75f) return 7.5625f * t * t;
		if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
		if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
		t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
	}
}
