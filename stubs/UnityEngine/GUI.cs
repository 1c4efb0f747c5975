// Stand-in for the engine's screen, cameras, immediate-mode GUI, GUI elements, text meshes and player prefs: plain working replacement, written from the callers in src/.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	/// <summary>
	/// Width and height are settable fields starting at 800 by 600, unlike Unity, where they are
	/// read-only properties that follow the real window.
	/// </summary>
	public static class Screen {
		public static int width = 800;
		public static int height = 600;
		public static bool fullScreen;
		public static bool showCursor = true;
	}

	// Perspective camera, looking along +z of its transform (left-handed, like the engine).
	public class Camera : Behaviour {
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		public static Camera main {
			get {
				foreach (var go in Engine.SceneObjects()) {
					if (!go.active || go.tag != "MainCamera") continue;
					var cam = (Camera)go.GetComponent(typeof(Camera));
					if (cam != null && cam.enabled) return cam;
				}
				return null;
			}
		}

		float HalfHeight(float depth) { return depth * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }

		public Vector3 ViewportToWorldPoint(Vector3 v) {
			float h = HalfHeight(v.z);
			var local = new Vector3((v.x * 2f - 1f) * h * aspect, (v.y * 2f - 1f) * h, v.z);
			return transform.position + transform.rotation * local;
		}
		public Vector3 WorldToViewportPoint(Vector3 p) {
			Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float h = HalfHeight(local.z);
			return new Vector3(local.x / (h * aspect) * 0.5f + 0.5f, local.y / h * 0.5f + 0.5f, local.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
		public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(ScreenToViewportPoint(p)); }
		public Vector3 WorldToScreenPoint(Vector3 p) {
			Vector3 v = WorldToViewportPoint(p);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}
		public Ray ScreenPointToRay(Vector3 p) {
			Vector3 origin = ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane));
			return new Ray(origin, origin - transform.position);
		}
	}

	public class GUIStyle { }

	public class GUILayoutOption {
		internal string type;
		internal float value;
		internal GUILayoutOption(string type, float value) { this.type = type; this.value = value; }
	}

	// One control drawn in this frame's OnGUI pass (GUI rect: y from the top of the screen).
	public class GUIControl {
		public string Kind;
		public Rect Rect;
		public string Text;
		public object Value;
		public override string ToString() { return Kind + " \"" + Text + "\" " + Rect + (Value != null ? " = " + Value : ""); }
	}

	public static class GUI {
		// The controls of the current frame; after the frame, those of the last complete frame.
		public static List<GUIControl> Drawn = new List<GUIControl>();
		public static bool changed;
		static bool used;
		static Rect? grabbed;

		public static GUIControl Find(string text) { return Drawn.FirstOrDefault(c => c.Text == text); }

		internal static void BeginFrame() { Drawn = new List<GUIControl>(); changed = false; used = false; GUILayout.row = 0; }
		internal static void EndFrame() { if (!Input.GetMouseButton(0)) grabbed = null; }
		internal static void Reset() { Drawn = new List<GUIControl>(); changed = false; used = false; grabbed = null; }

		static Vector2 Mouse { get { return new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y); } }
		internal static GUIControl Record(string kind, Rect rect, string text, object value) {
			var c = new GUIControl { Kind = kind, Rect = rect, Text = text ?? "", Value = value };
			Drawn.Add(c);
			return c;
		}
		static string Name(Texture image) { return image != null ? image.name : ""; }
		/// <summary>
		/// Button and Toggle answer on the frame mouse button 0 goes down inside the rect, while
		/// Unity's GUI.Button and GUI.Toggle answer on the release.
		/// </summary>
		static bool Clicked(Rect rect) {
			if (used || !Input.GetMouseButtonDown(0) || !rect.Contains(Mouse)) return false;
			used = true; changed = true;
			return true;
		}

		public static bool Button(Rect position, string text) { Record("Button", position, text, null); return Clicked(position); }
		public static bool Button(Rect position, string text, GUIStyle style) { return Button(position, text); }
		public static bool Button(Rect position, Texture image) { Record("Button", position, Name(image), image); return Clicked(position); }
		public static bool Toggle(Rect position, bool value, string text, GUIStyle style) {
			var c = Record("Toggle", position, text, value);
			if (Clicked(position)) value = !value;
			c.Value = value;
			return value;
		}
		public static void Box(Rect position, string text) { Record("Box", position, text, null); }
		public static void Label(Rect position, string text) { Record("Label", position, text, null); }
		public static void DrawTexture(Rect position, Texture image) { Record("DrawTexture", position, Name(image), image); }
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) {
			var c = Record("HorizontalSlider", position, "", value);
			if (Input.GetMouseButton(0) && (grabbed == position || (grabbed == null && position.Contains(Mouse)))) {
				grabbed = position;
				float v = leftValue + (rightValue - leftValue) * (Mouse.x - position.x) / position.width;
				v = Mathf.Clamp(v, Mathf.Min(leftValue, rightValue), Mathf.Max(leftValue, rightValue));
				if (v != value) { value = v; changed = true; }
			}
			c.Value = value;
			return value;
		}
		/// <summary>
		/// Typed keys never reach the field, so it returns its text unchanged, while Unity's
		/// TextField returns the text as edited from the keyboard.
		/// </summary>
		public static string TextField(Rect position, string text) { Record("TextField", position, text, text); return text; }
	}

	// Stacks its controls in one column from the top left, one fixed row each.
	public static class GUILayout {
		internal static int row;
		const float RowHeight = 25f, Width = 200f;
		static Rect Next() { return new Rect(0f, RowHeight * row++, Width, RowHeight); }

		/// <summary>
		/// Options and vertical groups do nothing here, while in Unity MinWidth sets a control's
		/// least width.
		/// </summary>
		public static GUILayoutOption MinWidth(float minWidth) { return new GUILayoutOption("MinWidth", minWidth); }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Button(Next(), text); }
		public static string TextField(string text, params GUILayoutOption[] options) { return GUI.TextField(Next(), text); }
	}

	public class GUIText : Behaviour {
		public string text = "";
	}

	public class GUITexture : Behaviour {
		public Texture texture;
		public Rect pixelInset;

		// Screen position in pixels from the bottom-left; the transform's position is the viewport offset.
		public bool HitTest(Vector3 screenPosition) {
			Vector3 p = transform.position;
			var r = new Rect(p.x * Screen.width + pixelInset.x, p.y * Screen.height + pixelInset.y, pixelInset.width, pixelInset.height);
			return r.Contains(screenPosition);
		}
		public bool HitTest(Vector3 screenPosition, Camera camera) { return HitTest(screenPosition); }
	}

	public class Font : Object {
		public Material material;
	}

	public class TextMesh : Component {
		public string text = "";
		public Font font;
	}

	/// <summary>
	/// Values live only in memory for this process, while Unity keeps PlayerPrefs between runs.
	/// </summary>
	public static class PlayerPrefs {
		static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		public static int GetInt(string key, int defaultValue = 0) { return ints.TryGetValue(key, out int v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { ints[key] = value; }
		public static void DeleteAll() { ints.Clear(); }
	}
}
