// Stand-in for the engine's input (axes, buttons, keys, mouse, touches): plain working replacement, written from the callers in src/; the host sets the state.
using System.Collections.Generic;

namespace UnityEngine {

	public enum KeyCode {
		Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		RightShift = 303, LeftShift, RightControl, LeftControl
	}

	public enum TouchPhase { Began, Moved }

	public struct Touch {
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
		public Touch(int fingerId, Vector2 position, Vector2 deltaPosition, TouchPhase phase) {
			this.fingerId = fingerId; this.position = position; this.deltaPosition = deltaPosition; this.phase = phase;
		}
	}

	public static class Input {
		// One switch per button/key/mouse button. The host's changes queue up; each frame takes one,
		// so a press and a release between two frames still give a Down frame, then an Up frame.
		class Switches<T> {
			readonly Dictionary<T, bool> state = new Dictionary<T, bool>();
			readonly Dictionary<T, Queue<bool>> pending = new Dictionary<T, Queue<bool>>();
			readonly HashSet<T> down = new HashSet<T>(), up = new HashSet<T>();
			public void Set(T key, bool value) {
				if (!pending.TryGetValue(key, out Queue<bool> q)) pending[key] = q = new Queue<bool>();
				bool last = q.Count > 0 ? q.ToArray()[q.Count - 1] : Get(key);
				if (last != value) q.Enqueue(value);
			}
			public bool Get(T key) { return state.TryGetValue(key, out bool v) && v; }
			public bool Down(T key) { return down.Contains(key); }
			public bool Up(T key) { return up.Contains(key); }
			public void BeginFrame() {
				down.Clear(); up.Clear();
				foreach (var p in pending) {
					if (p.Value.Count == 0) continue;
					bool v = p.Value.Dequeue();
					if (v) down.Add(p.Key); else up.Add(p.Key);
					state[p.Key] = v;
				}
			}
			public void Clear() { state.Clear(); pending.Clear(); down.Clear(); up.Clear(); }
		}

		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly Switches<string> buttons = new Switches<string>();
		static readonly Switches<KeyCode> keys = new Switches<KeyCode>();
		static readonly Switches<int> mouse = new Switches<int>();
		static Touch[] touches = new Touch[0];
		static readonly Dictionary<string, KeyCode> names = new Dictionary<string, KeyCode> {
			{ "backspace", KeyCode.Backspace }, { "tab", KeyCode.Tab }, { "return", KeyCode.Return }, { "escape", KeyCode.Escape },
			{ "space", KeyCode.Space }, { "up", KeyCode.UpArrow }, { "down", KeyCode.DownArrow }, { "right", KeyCode.RightArrow },
			{ "left", KeyCode.LeftArrow }, { "right shift", KeyCode.RightShift }, { "left shift", KeyCode.LeftShift },
			{ "right ctrl", KeyCode.RightControl }, { "left ctrl", KeyCode.LeftControl }
		};
		static Input() {
			for (int i = 0; i < 10; i++) { names["" + i] = KeyCode.Alpha0 + i; names["[" + i + "]"] = KeyCode.Keypad0 + i; }
			for (char c = 'a'; c <= 'z'; c++) names["" + c] = KeyCode.A + (c - 'a');
		}
		static KeyCode Key(string name) {
			if (names.TryGetValue(name.ToLowerInvariant(), out KeyCode k)) return k;
			throw new System.ArgumentException("Input Key named: " + name + " is unknown");
		}

		/// <summary>
		/// An axis returns just what the host set, or 0 for an unknown name, so GetAxis matches
		/// GetAxisRaw, while Unity smooths GetAxis and throws for an axis that is not set up.
		/// </summary>
		public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }
		public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }
		/// <summary>
		/// An unknown button name reads as not pressed, where Unity throws.
		/// </summary>
		public static bool GetButton(string buttonName) { return buttons.Get(buttonName); }
		public static bool GetButtonDown(string buttonName) { return buttons.Down(buttonName); }
		public static bool GetButtonUp(string buttonName) { return buttons.Up(buttonName); }
		public static bool GetKey(KeyCode key) { return keys.Get(key); }
		public static bool GetKeyDown(KeyCode key) { return keys.Down(key); }
		public static bool GetKey(string name) { return keys.Get(Key(name)); }
		public static bool GetKeyDown(string name) { return keys.Down(Key(name)); }
		public static bool GetMouseButton(int button) { return mouse.Get(button); }
		public static bool GetMouseButtonDown(int button) { return mouse.Down(button); }
		public static bool GetMouseButtonUp(int button) { return mouse.Up(button); }
		// Pixels from the bottom-left of the screen; the host sets it.
		public static Vector3 mousePosition { get; set; }
		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int index) { return touches[index]; }

		// Host side.
		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
		public static void SetButton(string buttonName, bool pressed) { buttons.Set(buttonName, pressed); }
		public static void SetKey(string name, bool pressed) { keys.Set(Key(name), pressed); }
		public static void SetMouseButton(int button, bool pressed) { mouse.Set(button, pressed); }
		public static void SetTouches(params Touch[] current) { touches = current ?? new Touch[0]; }

		internal static void BeginFrame() { buttons.BeginFrame(); keys.BeginFrame(); mouse.BeginFrame(); MouseEvents(); }

		// The engine's OnMouseDrag for GUI elements: the GUITexture under the mouse when button 0 goes
		// down gets it every frame while the button is held.
		static GameObject dragged;
		/// <summary>
		/// Only GUITexture objects get OnMouseDrag here, while Unity also sends it to objects with
		/// colliders.
		/// </summary>
		static void MouseEvents() {
			if (mouse.Down(0)) {
				dragged = null;
				foreach (var go in Engine.SceneObjects()) {
					var t = (GUITexture)go.GetComponent(typeof(GUITexture));
					if (t != null && t.enabled && go.active && t.HitTest(mousePosition)) dragged = go;
				}
			}
			if (!mouse.Get(0)) dragged = null;
			if (dragged) dragged.SendMessage("OnMouseDrag", SendMessageOptions.DontRequireReceiver);
		}
		internal static void Reset() {
			axes.Clear(); buttons.Clear(); keys.Clear(); mouse.Clear();
			touches = new Touch[0];
			mousePosition = Vector3.zero;
			dragged = null;
			Screen.width = 800; Screen.height = 600; Screen.fullScreen = false; Screen.showCursor = true;
			GUI.Reset();
		}
	}
}
