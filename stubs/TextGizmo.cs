// Stand-in for TextGizmo (an editor gizmo text label): plain working replacement, written from the callers in src/.
using System.Collections.Generic;
using UnityEngine;

public static class TextGizmo {
	public static List<KeyValuePair<Vector3, string>> drawn = new List<KeyValuePair<Vector3, string>>();

	public static void Draw(Vector3 position, string text) { drawn.Add(new KeyValuePair<Vector3, string>(position, text)); }
}
