// Stand-in for the engine's renderers, materials, meshes, lights, particles, sound, animation and gizmos: plain state a test can read, written from the callers in src/.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	public class Texture : Object {
		public int width, height;
	}
	public class Texture2D : Texture {
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(string name) { objectName = name; }
	}
	public class AudioClip : Object {
		public AudioClip(string name) { objectName = name; }
	}
	public class AnimationClip : Object {
		internal List<AnimationEvent> events = new List<AnimationEvent>();
		public AnimationClip(string name) { objectName = name; }
		public void AddEvent(AnimationEvent evt) { events.Add(evt); }
	}
	// An event a clip calls on its object (clip time is not simulated: it fires when the clip starts).
	public class AnimationEvent {
		public string functionName;
		public int intParameter;
		public float time;
	}

	public class Material : Object {
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();
		public int renderQueue = 2000;

		public Material() { }
		public Material(Material source) {
			objectName = source.objectName;
			renderQueue = source.renderQueue;
			colors = new Dictionary<string, Color>(source.colors);
			textures = new Dictionary<string, Texture>(source.textures);
			offsets = new Dictionary<string, Vector2>(source.offsets);
			scales = new Dictionary<string, Vector2>(source.scales);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		public Color GetColor(string propertyName) { Color c; return colors.TryGetValue(propertyName, out c) ? c : Color.white; }
		public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
		public Texture GetTexture(string propertyName) { Texture t; return textures.TryGetValue(propertyName, out t) ? t : null; }
		public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }
		public Vector2 GetTextureOffset(string propertyName) { Vector2 v; return offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
		public Vector2 GetTextureScale(string propertyName) { Vector2 v; return scales.TryGetValue(propertyName, out v) ? v : Vector2.one; }
		public void SetTextureScale(string propertyName, Vector2 scale) { scales[propertyName] = scale; }
	}

	public class Renderer : Component {
		Material shared;
		bool ownsMaterial;
		public bool enabled { get; set; } = true;
		internal override void OnCloned() { ownsMaterial = false; }

		public Material sharedMaterial { get { return shared; } set { shared = value; ownsMaterial = false; } }
		// The first read gives this renderer its own copy of the shared material, as the engine does.
		public Material material {
			get {
				if (!ownsMaterial && shared != null) { shared = new Material(shared) { name = shared.name + " (Instance)" }; ownsMaterial = true; }
				return shared;
			}
			set { sharedMaterial = value; }
		}
	}
	public class MeshRenderer : Renderer { }
	public class TrailRenderer : Renderer { }

	public class LineRenderer : Renderer {
		Vector3[] positions = new Vector3[2];
		public float startWidth = 1f, endWidth = 1f;
		public Color startColor = Color.white, endColor = Color.white;
		internal override void OnCloned() { base.OnCloned(); positions = (Vector3[])positions.Clone(); }

		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
		public Vector3 GetPosition(int index) { return positions[index]; }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
	}

	public class Mesh : Object {
		List<int[]> subMeshes = new List<int[]> { new int[0] };
		/// <summary>
		/// These arrays are the mesh's own storage: writing one element changes the mesh at once,
		/// whereas the engine's getters hand out copies that must be assigned back.
		/// </summary>
		public Vector3[] vertices = new Vector3[0];
		public Vector3[] normals = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public Bounds bounds;

		public int[] triangles {
			get { return subMeshes.SelectMany(s => s).ToArray(); }
			// There is no check that the indices fall inside vertices, while the engine rejects
			// such triangles.
			set { subMeshes = new List<int[]> { value }; }
		}
		/// <summary>
		/// This returns the stored array itself, so editing it edits the mesh; the engine returns a
		/// copy.
		/// </summary>
		public int[] GetTriangles(int submesh) { return subMeshes[submesh]; }

		internal Mesh Copy() {
			var m = (Mesh)MemberwiseClone();
			m.subMeshes = subMeshes.Select(s => (int[])s.Clone()).ToList();
			m.vertices = (Vector3[])vertices.Clone(); m.normals = (Vector3[])normals.Clone(); m.uv = (Vector2[])uv.Clone();
			m.objectName = name + " Instance";
			return m;
		}

		public void RecalculateBounds() {
			if (vertices.Length == 0) { bounds = new Bounds(); return; }
			var b = new Bounds(vertices[0], Vector3.zero);
			foreach (var v in vertices) b.Encapsulate(v);
			bounds = b;
		}

		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes) { CombineMeshes(combine, mergeSubMeshes, true); }
		// Concatenates the instances' vertices (placed by each transform) and offsets their triangles.
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices) {
			// Only positions, normals and uv are combined here; the engine also carries colors,
			// tangents and the other uv channels.
			var verts = new List<Vector3>();
			var norms = new List<Vector3>();
			var uvs = new List<Vector2>();
			var subs = new List<List<int>>();
			foreach (var ci in combine) {
				Mesh m = ci.mesh;
				if (m == null) continue;
				Matrix4x4 mat = ci.transform, inv = mat.inverse;
				int start = verts.Count;
				for (int i = 0; i < m.vertices.Length; i++) {
					verts.Add(useMatrices ? mat.MultiplyPoint3x4(m.vertices[i]) : m.vertices[i]);
					Vector3 n = i < m.normals.Length ? m.normals[i] : Vector3.zero;
					if (useMatrices) n = new Vector3(inv.m00 * n.x + inv.m10 * n.y + inv.m20 * n.z, inv.m01 * n.x + inv.m11 * n.y + inv.m21 * n.z, inv.m02 * n.x + inv.m12 * n.y + inv.m22 * n.z).normalized;
					norms.Add(n);
					uvs.Add(i < m.uv.Length ? m.uv[i] : Vector2.zero);
				}
				if (!mergeSubMeshes || subs.Count == 0) subs.Add(new List<int>());
				foreach (int t in m.GetTriangles(ci.subMeshIndex)) subs[subs.Count - 1].Add(t + start);
			}
			vertices = verts.ToArray();
			normals = norms.ToArray();
			uv = uvs.ToArray();
			subMeshes = subs.Count == 0 ? new List<int[]> { new int[0] } : subs.Select(s => s.ToArray()).ToList();
			RecalculateBounds();
		}
	}

	public struct CombineInstance {
		public Mesh mesh;
		public int subMeshIndex;
		public Matrix4x4 transform;
	}

	public class MeshFilter : Component {
		Mesh shared;
		bool ownsMesh;
		internal override void OnCloned() { ownsMesh = false; }
		public Mesh sharedMesh { get { return shared; } set { shared = value; ownsMesh = false; } }
		// Reading mesh gives this filter its own copy of a shared mesh; an assigned mesh is used as it is.
		public Mesh mesh {
			get {
				if (!ownsMesh && shared != null) { shared = shared.Copy(); ownsMesh = true; }
				return shared;
			}
			set { shared = value; ownsMesh = true; }
		}
	}

	public class Light : Behaviour { }

	public class ParticleEmitter : Component {
		public bool emit = true;
		public Vector3 localVelocity;
	}

	public enum AudioRolloffMode { Logarithmic, Linear }

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float minDistance = 1f, maxDistance = 500f;
		public AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;
		// What this source played, in order (Play's clip and every PlayOneShot clip).
		public List<AudioClip> Played = new List<AudioClip>();
		internal override void OnCloned() { Played = new List<AudioClip>(Played); }

		public void Play() {
			if (clip == null) return;
			Played.Add(clip);
		}
		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		/// <summary>
		/// volumeScale is ignored and only the clip is recorded; the engine scales the one shot's
		/// volume by it.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volumeScale) { if (clip != null) Played.Add(clip); }
	}
	public class AudioListener : Behaviour { }

	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum AnimationBlendMode { Blend = 0, Additive = 1 }

	public class AnimationState {
		public string name;
		public int layer;
		public float weight, time;
		public bool enabled;
		public AnimationBlendMode blendMode;
		// The transforms this state is limited to (AddMixingTransform), with their recursive flag.
		public List<KeyValuePair<Transform, bool>> MixingTransforms = new List<KeyValuePair<Transform, bool>>();
		public void AddMixingTransform(Transform mix) { AddMixingTransform(mix, true); }
		public void AddMixingTransform(Transform mix, bool recursive) { MixingTransforms.Add(new KeyValuePair<Transform, bool>(mix, recursive)); }
		internal AnimationState Copy() {
			var s = (AnimationState)MemberwiseClone();
			s.MixingTransforms = new List<KeyValuePair<Transform, bool>>(MixingTransforms);
			return s;
		}
	}

	public class Animation : Behaviour {
		List<AnimationState> states = new List<AnimationState>();
		Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
		public AnimationClip clip;
		public void AddClip(AnimationClip clip, string newName) { clips[newName] = clip; }
		// The clip last played or crossfaded, so the host can see what plays.
		public string Playing;
		internal override void OnCloned() { states = states.Select(s => s.Copy()).ToList(); }

		// Clips are art: a state is made on first use of its name.
		public AnimationState this[string name] {
			// The engine gives null for a name that has no state, but a lookup here never fails.
			get {
				var s = states.FirstOrDefault(x => x.name == name);
				if (s == null) { s = new AnimationState { name = name }; states.Add(s); }
				return s;
			}
		}

		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
		public bool Play(string animation, PlayMode mode) {
			var s = this[animation];
			foreach (var o in states) if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) { o.enabled = false; o.time = 0f; }
			s.enabled = true;
			s.weight = 1f;
			Playing = animation;
			AnimationClip c;
			if (clips.TryGetValue(animation, out c)) foreach (var e in c.events) gameObject.SendMessage(e.functionName, e.intParameter, SendMessageOptions.DontRequireReceiver);
			// This returns true even for a name with no clip; the engine returns false when it
			// cannot play the animation.
			return true;
		}
		public void CrossFade(string animation) { Play(animation); }
		/// <summary>
		/// fadeLength is ignored and the switch is immediate, with none of the engine's blend over
		/// time.
		/// </summary>
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public void Stop() { foreach (var s in states) { s.enabled = false; s.time = 0f; } }
		public bool IsPlaying(string name) { return states.Any(s => s.name == name && s.enabled); }
	}

	public static class Gizmos {
		public struct Shape { public string kind; public Vector3 center; public float radius; public Color color; }
		public static Color color = Color.white;
		// Every gizmo drawn, kept until the host clears it.
		public static readonly List<Shape> Drawn = new List<Shape>();
		public static void DrawSphere(Vector3 center, float radius) { Drawn.Add(new Shape { kind = "Sphere", center = center, radius = radius, color = color }); }
		public static void DrawWireSphere(Vector3 center, float radius) { Drawn.Add(new Shape { kind = "WireSphere", center = center, radius = radius, color = color }); }
	}
}
