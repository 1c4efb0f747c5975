// Stand-in for the engine's core (objects, components, hierarchy, frame loop, messages, coroutines): plain working replacement, written from the callers in src/.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum Space { World, Self }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute {
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
	[AttributeUsage(AttributeTargets.Class)]
	public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

	public class Object {
		internal bool destroyed;
		internal string objectName = "";
		internal static int nextId;
		internal int id = ++nextId;

		public virtual string name { get { return objectName; } set { objectName = value; } }
		public int GetInstanceID() { return id; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b) {
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) {
			if (o == null) return IsNull(this);
			return o is Object ob && this == ob;
		}
		public override int GetHashCode() { return id; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static Object Instantiate(Object original) { return Engine.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Clone(original, position, rotation); }
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Engine.ScheduleDestroy(obj, Time.time + t); }
		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static Object[] FindObjectsOfType(Type type) {
			var list = new List<Object>();
			foreach (var go in Engine.SceneObjects()) {
				if (!go.active) continue;
				if (type.IsInstanceOfType(go)) list.Add(go);
				list.AddRange(go.components.Where(c => type.IsInstanceOfType(c)));
			}
			return list.ToArray();
		}
	}

	public class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool prefab;
		internal bool activeSelf = true;
		/// <summary>
		/// Any string is accepted as a tag here, while Unity rejects a tag that is not defined in
		/// the project's tag list.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject(string name) { objectName = name; AddComponent(typeof(Transform)); Engine.Register(this); }
		public GameObject(string name, params Type[] components) : this(name) { foreach (var t in components) AddComponent(t); }
		internal GameObject(bool bare) { }

		public Transform transform { get { return (Transform)components[0]; } }
		public bool active {
			get { return activeSelf; }
			set { if (activeSelf == value) return; activeSelf = value; if (value) Engine.AwakePending(this); }
		}
		public void SetActiveRecursively(bool state) {
			active = state;
			foreach (Transform child in transform.children.ToArray()) child.gameObject.SetActiveRecursively(state);
		}

		public Component AddComponent(Type type) {
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
			var c = (Component)Activator.CreateInstance(type);
			c.go = this;
			components.Add(c);
			c.OnAdded();
			Engine.Added(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type) {
			foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent(string type) {
			foreach (var c in components) if (!c.destroyed && c.GetType().Name == type) return c;
			return null;
		}
		public Component[] GetComponents(Type type) { return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray(); }
		public T[] GetComponents<T>() where T : Component { return GetComponents(typeof(T)).Cast<T>().ToArray(); }
		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) {
			var list = new List<Component>();
			Collect(this, type, list, includeInactive);
			return list.ToArray();
		}
		static void Collect(GameObject go, Type type, List<Component> list, bool all) {
			if (!go.active && !all) return;
			list.AddRange(go.GetComponents(type));
			foreach (var child in go.transform.children) Collect(child.gameObject, type, list, all);
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
		public Component GetComponentInChildren(Type type) { return GetComponentsInChildren(type).FirstOrDefault(); }

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { Engine.Send(this, methodName, null, false, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Engine.Send(this, methodName, value, true, options); }
		public void SendMessageUpwards(string methodName) { SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, object value) { SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) {
			var chain = new List<GameObject>();
			for (var t = transform; t != null; t = t.parent) chain.Add(t.gameObject);
			Engine.SendTo(chain, methodName, value, value != null, options);
		}
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options) {
			var all = new List<GameObject>();
			Engine.Descend(this, all);
			Engine.SendTo(all, methodName, value, value != null, options);
		}

		public static GameObject Find(string name) {
			if (name.Contains("/")) {
				var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (var go in Engine.SceneObjects())
					if (go.active && go.transform.parent == null && go.name == parts[0]) {
						var t = go.transform.Find(parts[1]);
						if (t != null) return t.gameObject;
					}
				return null;
			}
			// Only each object's own active flag is checked, so an object under an inactive parent
			// is still found; Unity's Find returns only objects that are active in the hierarchy.
			return Engine.SceneObjects().FirstOrDefault(g => g.active && g.name == name);
		}
		/// <summary>
		/// A tag that is not defined just finds nothing in this stub and gives an empty array,
		/// unlike Unity, which throws for an undefined tag.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.SceneObjects().Where(g => g.active && g.tag == tag).ToArray(); }

		public Rigidbody rigidbody { get { return (Rigidbody)GetComponent(typeof(Rigidbody)); } }
		public Collider collider { get { return (Collider)GetComponent(typeof(Collider)); } }
		public Renderer renderer { get { return (Renderer)GetComponent(typeof(Renderer)); } }
		public AudioSource audio { get { return (AudioSource)GetComponent(typeof(AudioSource)); } }
		public Animation animation { get { return (Animation)GetComponent(typeof(Animation)); } }
		public NetworkView networkView { get { return (NetworkView)GetComponent(typeof(NetworkView)); } }
		public GUIText guiText { get { return (GUIText)GetComponent(typeof(GUIText)); } }
		public Camera camera { get { return (Camera)GetComponent(typeof(Camera)); } }
	}

	public class Component : Object {
		internal GameObject go;
		internal virtual void OnAdded() { }
		// Called on a copy made by Instantiate, so a stand-in component can copy its own collections.
		internal virtual void OnCloned() { }

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }

		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
		public Component GetComponent(string type) { return go.GetComponent(type); }
		public T[] GetComponents<T>() where T : Component { return go.GetComponents<T>(); }
		public Component[] GetComponentsInChildren(Type type) { return go.GetComponentsInChildren(type); }
		public Component GetComponentInChildren(Type type) { return go.GetComponentInChildren(type); }

		public void SendMessage(string methodName) { go.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { go.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { go.SendMessage(methodName, value, options); }
		public void SendMessageUpwards(string methodName) { go.SendMessageUpwards(methodName); }
		public void SendMessageUpwards(string methodName, object value) { go.SendMessageUpwards(methodName, value); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { go.SendMessageUpwards(methodName, value, options); }

		public Rigidbody rigidbody { get { return go.rigidbody; } }
		public Collider collider { get { return go.collider; } }
		public Renderer renderer { get { return go.renderer; } }
		public AudioSource audio { get { return go.audio; } }
		public Animation animation { get { return go.animation; } }
		public NetworkView networkView { get { return go.networkView; } }
		public GUIText guiText { get { return go.guiText; } }
	}

	public class Behaviour : Component {
		internal bool isEnabled = true;
		/// <summary>
		/// Setting this only flips the flag, so no OnEnable or OnDisable message runs, unlike
		/// Unity, which calls those on the script when enabled changes.
		/// </summary>
		public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartRoutine(this, routine); }
		public Coroutine StartCoroutine_Auto(IEnumerator routine) { return Engine.StartRoutine(this, routine); }
		public static void print(object message) { Debug.Log(message); }
	}

	public class YieldInstruction { }
	public class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal float waitUntil;
		internal Coroutine waitFor;
		internal bool done;
	}
	public class WaitForSeconds : YieldInstruction {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Transform : Component, IEnumerable {
		internal Transform parentT;
		internal List<Transform> children = new List<Transform>();
		Vector3 localPos;
		Quaternion localRot = Quaternion.identity;
		Vector3 localScl = Vector3.one;

		internal override void OnCloned() { children = new List<Transform>(); }

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }
		public Vector3 position {
			get { return parentT == null ? localPos : parentT.TransformPoint(localPos); }
			set { localPos = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}
		public Quaternion rotation {
			get { return parentT == null ? localRot : parentT.rotation * localRot; }
			set { localRot = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}
		public Vector3 lossyScale { get { return parentT == null ? localScl : Vector3.Scale(parentT.lossyScale, localScl); } }
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Transform parent {
			get { return parentT; }
			set {
				Vector3 p = position; Quaternion r = rotation;
				if (parentT != null) parentT.children.Remove(this);
				parentT = value;
				if (value != null) value.children.Add(this);
				position = p; rotation = r;
			}
		}
		public Transform root { get { var t = this; while (t.parentT != null) t = t.parentT; return t; } }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
		public void DetachChildren() { foreach (var c in children.ToArray()) c.parent = null; }
		public Transform Find(string name) {
			Transform t = this;
			foreach (var part in name.Split('/')) {
				t = t.children.FirstOrDefault(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p) {
			Vector3 s = lossyScale, v = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
		}
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Matrix4x4 localToWorldMatrix { get { return Matrix4x4.TRS(position, rotation, lossyScale); } }

		public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
		public void Translate(Vector3 translation, Space relativeTo) { position += relativeTo == Space.Self ? rotation * translation : translation; }

		public void Rotate(Vector3 eulerAngles) { Rotate(eulerAngles, Space.Self); }
		public void Rotate(Vector3 eulerAngles, Space relativeTo) {
			Quaternion q = Quaternion.Euler(eulerAngles);
			if (relativeTo == Space.Self) localRot = localRot * q; else rotation = q * rotation;
		}
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }
		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp) {
			Vector3 d = worldPosition - position;
			if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, worldUp);
		}
	}

	public static class Time {
		public static float time, deltaTime, fixedDeltaTime = 0.02f;
		public static int frameCount;
		public static float realtimeSinceStartup { get { return (float)Engine.clock.Elapsed.TotalSeconds; } }
	}

	public static class Debug {
		public static void Log(object message) { Engine.Write("", message); }
		public static void LogWarning(object message) { Engine.Write("Warning: ", message); }
		public static void LogError(object message) { Engine.Write("Error: ", message); Engine.Errors.Add("" + message); }
		/// <summary>
		/// The body is empty, so no line is drawn, whereas Unity draws the ray in the editor's
		/// Scene view.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	public static class Application {
		public static int loadedLevel { get { return Engine.loadedLevel; } }
		public static void LoadLevel(int index) { Engine.pendingLevel = index; }
	}

	// The host's side of the engine: scenes, prefabs and the frame loop. Used by the example and the tests.
	public static class Engine {
		internal static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		static readonly List<GameObject> scene = new List<GameObject>();
		static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
		static readonly List<Coroutine> routines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		static List<MonoBehaviour> deferred;
		static float fixedAccumulator;
		internal static int loadedLevel = -1;
		internal static int? pendingLevel;
		public static readonly List<string> Errors = new List<string>();
		public static readonly List<string> Log = new List<string>();
		public static bool Echo = true;

		internal static void Write(string kind, object message) {
			string s = kind + message;
			Log.Add(s);
			if (Echo) Console.WriteLine(s);
		}

		public static void RegisterScene(int index, Action builder) { builders[index] = builder; }
		public static IEnumerable<GameObject> SceneObjects() { return scene.Where(g => !g.destroyed && !g.prefab).ToList(); }

		// Clears the scene and state, then builds the registered scene with that build index.
		public static void LoadScene(int index) {
			Clear();
			loadedLevel = index;
			Action builder;
			if (builders.TryGetValue(index, out builder)) Build(builder);
			else Debug.Log("Level " + index + " has no scene: the scene is empty.");
		}
		// Runs a builder that makes objects, then Awake on everything it made, then Main.
		public static void Build(Action builder) {
			var outer = deferred;
			deferred = new List<MonoBehaviour>();
			try { builder(); }
			finally {
				var made = deferred;
				deferred = outer;
				foreach (var b in made) if (!b.go.prefab) Wake(b);
				foreach (var b in made) if (!b.go.prefab && b.awoken) Guard(b, "Main");
			}
		}
		// Resets the whole world: scene, time, logs and routines. Tests call it first.
		public static void Reset() {
			Clear();
			Time.time = 0; Time.deltaTime = 0; Time.frameCount = 0; fixedAccumulator = 0;
			loadedLevel = -1; pendingLevel = null;
			Errors.Clear(); Log.Clear();
			Input.Reset(); Physics.Reset(); Network.Reset();
		}
		static void Clear() {
			foreach (var go in scene.ToArray()) DestroyNow(go);
			scene.RemoveAll(g => g.destroyed);
			routines.RemoveAll(r => r.owner.destroyed);
			destroys.Clear();
		}

		// Takes a GameObject and its children out of the scene: a prefab for Instantiate.
		public static T Prefab<T>(T obj) where T : Object {
			GameObject go = obj as GameObject ?? (obj as Component).gameObject;
			var all = new List<GameObject>();
			Descend(go, all);
			foreach (var g in all) g.prefab = true;
			return obj;
		}

		public static void Step(float dt) {
			Input.BeginFrame();
			Time.frameCount++;
			Time.time += dt;
			fixedAccumulator += dt;
			Time.deltaTime = dt;
			StartNew();
			while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f) {
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				foreach (var b in Live()) Guard(b, "FixedUpdate");
				Physics.Simulate(Time.fixedDeltaTime);
			}
			Time.deltaTime = dt;
			StartNew();
			foreach (var b in Live()) Guard(b, "Update");
			RunRoutines();
			foreach (var b in Live()) Guard(b, "LateUpdate");
			GUI.BeginFrame();
			// OnGUI runs once per frame here, while Unity calls it at least twice a frame (layout,
			// then repaint) and again for each input event.
			foreach (var b in Live()) Guard(b, "OnGUI");
			GUI.EndFrame();
			Network.EndFrame();
			foreach (var d in destroys.ToArray()) if (d.Value <= Time.time + 1e-5f) { destroys.Remove(d); DestroyNow(d.Key); }
			scene.RemoveAll(g => g.destroyed);
			if (pendingLevel.HasValue) { int n = pendingLevel.Value; pendingLevel = null; LoadScene(n); }
		}
		static void StartNew() {
			foreach (var b in Live()) if (!b.started) { b.started = true; var r = Guard(b, "Start") as IEnumerator; if (r != null && !b.destroyed) StartRoutine(b, r); }
		}
		public static void Run(float seconds, float dt = 1f / 60f) {
			int frames = Math.Max(1, (int)Math.Round(seconds / dt));
			for (int i = 0; i < frames; i++) Step(dt);
		}

		static List<MonoBehaviour> Live() {
			var list = new List<MonoBehaviour>();
			foreach (var go in scene.ToArray())
				if (!go.destroyed && !go.prefab && go.activeSelf)
					foreach (var c in go.components.ToArray())
						if (c is MonoBehaviour b && b.isEnabled && b.awoken && !b.destroyed) list.Add(b);
			return list;
		}

		internal static void Register(GameObject go) { scene.Add(go); }
		internal static void Added(Component c) {
			var b = c as MonoBehaviour;
			if (b == null) return;
			if (deferred != null) deferred.Add(b);
			else if (!c.go.prefab) { Wake(b); if (b.awoken) Guard(b, "Main"); }
		}
		static void Wake(MonoBehaviour b) {
			if (b.awoken || b.destroyed || !b.go.activeSelf) return;
			b.awoken = true;
			Guard(b, "Awake");
		}
		internal static void AwakePending(GameObject go) {
			if (deferred != null || go.prefab) return;
			foreach (var c in go.components.ToArray()) if (c is MonoBehaviour b && !b.awoken) { Wake(b); Guard(b, "Main"); }
		}

		internal static void Descend(GameObject go, List<GameObject> list) {
			list.Add(go);
			foreach (var c in go.transform.children.ToArray()) Descend(c.gameObject, list);
		}

		// Reflection calls on scripts (any access), with exceptions logged like the engine's console.
		static MethodInfo Method(Type type, string name, int argc) {
			for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && (argc < 0 || m.GetParameters().Length == argc)) return m;
			}
			return null;
		}
		internal static object Guard(MonoBehaviour b, string name) {
			var m = Method(b.GetType(), name, 0);
			return m == null ? null : Invoke(b, m, new object[0]);
		}
		internal static object Invoke(Component target, MethodInfo m, object[] args) {
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Exception(e.InnerException); }
			catch (Exception e) { Exception(e); }
			return null;
		}
		public static void Exception(Exception e) {
			Write("", e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
			Errors.Add(e.GetType().Name + ": " + e.Message);
		}

		internal static void Send(GameObject go, string name, object value, bool hasValue, SendMessageOptions options) {
			SendTo(new List<GameObject> { go }, name, value, hasValue, options);
		}
		internal static void SendTo(List<GameObject> targets, string name, object value, bool hasValue, SendMessageOptions options) {
			bool received = false;
			foreach (var go in targets) {
				if (go.destroyed || !go.activeSelf) continue;
				foreach (var c in go.components.ToArray()) {
					if (!(c is MonoBehaviour b) || b.destroyed) continue;
					var m = Method(b.GetType(), name, -1);
					if (m == null) continue;
					var ps = m.GetParameters();
					object[] args;
					if (ps.Length == 0) args = new object[0];
					else if (ps.Length == 1 && hasValue && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) args = new[] { value };
					else {
						Debug.LogError("Failed to call function " + name + " of class " + b.GetType().Name + ": " + (hasValue ? "invalid parameter type" : "calling with no parameters but the function requires " + ps.Length));
						received = true;
						continue;
					}
					received = true;
					var r = Invoke(b, m, args) as IEnumerator;
					if (r != null && m.ReturnType == typeof(IEnumerator)) StartRoutine(b, r);
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		// Coroutines: run to the first yield at once, then resume in the frame loop.
		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine) {
			var co = new Coroutine { owner = owner };
			if (routine == null) { co.done = true; return co; }
			co.stack.Push(routine);
			Advance(co);
			if (!co.done) routines.Add(co);
			return co;
		}
		static void RunRoutines() {
			foreach (var co in routines.ToArray()) {
				if (co.done || co.owner.destroyed || !co.owner.go.activeSelf) { co.done = true; continue; }
				if (co.waitFor != null && !co.waitFor.done) continue;
				if (Time.time + 1e-5f < co.waitUntil) continue;
				Advance(co);
			}
			routines.RemoveAll(r => r.done);
		}
		static void Advance(Coroutine co) {
			co.waitFor = null; co.waitUntil = 0;
			while (co.stack.Count > 0) {
				var it = co.stack.Peek();
				bool more;
				try { more = it.MoveNext(); }
				catch (Exception e) { Exception(e); co.done = true; return; }
				if (!more) { co.stack.Pop(); continue; }
				object y = it.Current;
				if (y is WaitForSeconds w) co.waitUntil = Time.time + w.seconds;
				else if (y is Coroutine c) co.waitFor = c;
				else if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
				return;
			}
			co.done = true;
		}

		// Destroying: fake-null at once for the scripts, removed from the scene at the end of the frame.
		internal static void ScheduleDestroy(Object obj, float when) { destroys.Add(new KeyValuePair<Object, float>(obj, when)); }
		internal static void DestroyNow(Object obj) {
			if (obj == null) return;
			if (obj is GameObject go) {
				var all = new List<GameObject>();
				Descend(go, all);
				foreach (var g in all) {
					foreach (var c in g.components.ToArray()) DestroyComponent(c);
					g.destroyed = true;
				}
				if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
			} else if (obj is Component c) {
				// Destroying a Transform silently does nothing in this stub, whereas Unity refuses
				// it with a logged error.
				if (c is Transform) return;
				DestroyComponent(c);
				c.go.components.Remove(c);
			} else obj.destroyed = true;
		}
		static void DestroyComponent(Component c) {
			if (c.destroyed) return;
			if (c is MonoBehaviour b && b.awoken) Guard(b, "OnDestroy");
			c.destroyed = true;
		}

		// Instantiate: copies the object with its children and components; references into the copied
		// hierarchy point at the copies. The copy is awake at once and starts before its first Update.
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation) {
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			// Something that is neither a GameObject nor a Component comes back as the same
			// instance, not a copy, unlike Unity, which clones assets such as materials.
			if (src == null) return original;
			var map = new Dictionary<Object, Object>();
			var made = new List<Component>();
			GameObject copy = CopyTree(src, map, made);
			foreach (var c in made) Remap(c, map);
			if (position.HasValue) copy.transform.position = position.Value;
			if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			copy.name = src.name + "(Clone)";
			foreach (var c in made) Added(c);
			return map[original];
		}
		static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map, List<Component> made) {
			var go = new GameObject(true) { objectName = src.objectName, tag = src.tag, layer = src.layer, activeSelf = src.activeSelf };
			map[src] = go;
			foreach (var c in src.components) {
				if (c.destroyed) continue;
				// MemberwiseClone copies every field, private and non-serialized ones included,
				// whereas Unity's Instantiate copies only serialized fields and leaves the rest of
				// the copy at their default values.
				var copy = (Component)MemberwiseCopy(c);
				copy.id = ++Object.nextId;
				copy.go = go;
				if (copy is MonoBehaviour b) { b.awoken = false; b.started = false; }
				copy.OnCloned();
				go.components.Add(copy);
				map[c] = copy;
				made.Add(copy);
			}
			scene.Add(go);
			foreach (var child in src.transform.children) {
				var cc = CopyTree(child.gameObject, map, made);
				cc.transform.parentT = go.transform;
				go.transform.children.Add(cc.transform);
			}
			go.transform.parentT = null;
			return go;
		}
		static readonly MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
		static object MemberwiseCopy(object o) { return memberwise.Invoke(o, null); }
		/// <summary>
		/// Only references to Unity objects, arrays of them and [Serializable] plain classes are
		/// remapped or copied, so a List field ends up as one list shared by original and copy,
		/// unlike Unity, which gives the copy its own serialized list.
		/// </summary>
		static void Remap(Component c, Dictionary<Object, Object> map) {
			for (var t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType) {
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.Name == "parentT" || f.Name == "children") continue;
					object v = f.GetValue(c);
					Object o = v as Object;
					if (!ReferenceEquals(o, null) && map.TryGetValue(o, out Object to)) f.SetValue(c, to);
					else if (v is Array arr && typeof(Object).IsAssignableFrom(arr.GetType().GetElementType())) {
						bool hit = false;
						foreach (var e in arr) if (e is Object eo && map.ContainsKey(eo)) hit = true;
						if (!hit) continue;
						var na = (Array)arr.Clone();
						for (int i = 0; i < na.Length; i++) if (na.GetValue(i) is Object eo && map.TryGetValue(eo, out Object eto)) na.SetValue(eto, i);
						f.SetValue(c, na);
					}
					else if (v != null && !(v is Object) && v.GetType().IsClass && v.GetType().IsDefined(typeof(SerializableAttribute), false) && v.GetType().Assembly != typeof(object).Assembly)
						f.SetValue(c, MemberwiseCopy(v)); // serialized plain classes are copied by value
				}
			}
		}
	}
}
