// Stand-in for Vectrosity (the line drawing library): plain working replacement, written from the callers in src/.
using System.Collections.Generic;
using UnityEngine;

public enum Visibility { Always }
public enum Brightness { None }
public enum LineType { Continuous, Discrete }
public enum Joins { Weld, None }

public class VectorLine {
	public string name;
	public Vector2[] points2;
	public Vector3[] points3;
	public Color color;
	public Material material;
	/// <summary>
	/// capLength, depth and joins are stored, but nothing here reads them; Vectrosity uses them
	/// when it builds the line.
	/// </summary>
	public float lineWidth, capLength;
	public int depth;
	public LineType lineType;
	public Joins joins;
	public GameObject gameObject;
	public bool destroyed;
	// What the last DrawLine drew (a copy of the points, world space for 3D lines drawn with a transform).
	public Vector2[] drawn2;
	public Vector3[] drawn3;
	public int drawCount, drawnSegments;

	public VectorLine(string name, Vector2[] points, Material material, float width, float capLength = 0f, int depth = 0, LineType lineType = LineType.Discrete, Joins joins = Joins.None)
		: this(name, points, null, Color.white, material, width, capLength, depth, lineType, joins) { }
	public VectorLine(string name, Vector3[] points, Color color, Material material, float width, float capLength = 0f, int depth = 0, LineType lineType = LineType.Discrete, Joins joins = Joins.None)
		: this(name, null, points, color, material, width, capLength, depth, lineType, joins) { }
	VectorLine(string name, Vector2[] p2, Vector3[] p3, Color color, Material material, float width, float capLength, int depth, LineType lineType, Joins joins) {
		this.name = name; points2 = p2; points3 = p3; this.color = color; this.material = material;
		lineWidth = width; this.capLength = capLength; this.depth = depth; this.lineType = lineType; this.joins = joins;
		Vector.lines.Add(this);
	}

	public int Length { get { return points2 != null ? points2.Length : points3.Length; } }
	public Vector3 Get(int i) { return points2 != null ? new Vector3(points2[i].x, points2[i].y, 0f) : points3[i]; }
	public void Set(int i, Vector3 v) { if (points2 != null) points2[i] = new Vector2(v.x, v.y); else points3[i] = v; }
}

public static class Vector {
	public static List<VectorLine> lines = new List<VectorLine>();   // lines made and not destroyed
	public static VectorLine lastDrawn;
	public static int drawCount;
	public static Camera camera;
	public static bool camera3D;

	public static Camera SetCamera3D(Camera cam = null) { camera = cam ? cam : Camera.main; camera3D = true; return camera; }

	public static void DrawLine(VectorLine line, Transform t = null) {
		if (line == null || line.destroyed) return;
		if (line.points2 != null) line.drawn2 = (Vector2[])line.points2.Clone();
		else {
			line.drawn3 = (Vector3[])line.points3.Clone();
			if (t) for (int i = 0; i < line.drawn3.Length; i++) {
				Vector3 p = line.drawn3[i], s = t.localScale;
				line.drawn3[i] = t.position + t.rotation * new Vector3(p.x * s.x, p.y * s.y, p.z * s.z);
			}
		}
		// Zero-length segments draw nothing (a zeroed line is drawn empty).
		int n = 0, step = line.lineType == LineType.Discrete ? 2 : 1;
		for (int i = 0; i + 1 < line.Length; i += step) if (line.Get(i) != line.Get(i + 1)) n++;
		line.drawnSegments = n;
		line.drawCount++; drawCount++; lastDrawn = line;
	}

	public static void DestroyLine(VectorLine line) {
		if (line == null) return;
		line.destroyed = true; line.drawnSegments = 0;
		lines.Remove(line);
	}

	public static void ZeroPointsInLine(VectorLine line) {
		if (line.points2 != null) System.Array.Clear(line.points2, 0, line.points2.Length);
		else System.Array.Clear(line.points3, 0, line.points3.Length);
	}

	// Writes the shape's points at index: segment pairs for a discrete line, segments + 1 points for a continuous one.
	static void WriteSegments(VectorLine line, int segments, int index, System.Func<float, Vector3> at) {
		for (int i = 0; i < segments; i++) {
			if (line.lineType == LineType.Discrete) {
				line.Set(index + i * 2, at((float)i / segments));
				line.Set(index + i * 2 + 1, at((float)(i + 1) / segments));
			} else {
				line.Set(index + i, at((float)i / segments));
			}
		}
		if (line.lineType == LineType.Continuous) line.Set(index + segments, at(1f));
	}

	public static void MakeEllipseInLine(VectorLine line, Vector3 origin, float xRadius, float yRadius, int segments, int index = 0) {
		WriteSegments(line, segments, index, f => {
			float a = f * 2f * Mathf.PI;
			return origin + new Vector3(Mathf.Sin(a) * xRadius, Mathf.Cos(a) * yRadius, 0f);
		});
	}
	public static void MakeEllipseInLine(VectorLine line, Vector2 origin, float xRadius, float yRadius, int segments, int index = 0) {
		MakeEllipseInLine(line, new Vector3(origin.x, origin.y, 0f), xRadius, yRadius, segments, index);
	}

	// Cubic Bezier from anchor1 to anchor2; the points come in the order anchor1, control1, anchor2, control2.
	public static void MakeCurveInLine(VectorLine line, Vector3 anchor1, Vector3 control1, Vector3 anchor2, Vector3 control2, int segments, int index = 0) {
		WriteSegments(line, segments, index, t => {
			float u = 1f - t;
			return anchor1 * (u * u * u) + control1 * (3f * u * u * t) + control2 * (3f * u * t * t) + anchor2 * (t * t * t);
		});
	}
	public static void MakeCurveInLine(VectorLine line, Vector2 anchor1, Vector2 control1, Vector2 anchor2, Vector2 control2, int segments, int index = 0) {
		MakeCurveInLine(line, new Vector3(anchor1.x, anchor1.y, 0f), new Vector3(control1.x, control1.y, 0f), new Vector3(anchor2.x, anchor2.y, 0f), new Vector3(control2.x, control2.y, 0f), segments, index);
	}
	public static void MakeCurveInLine(VectorLine line, Vector2[] curvePoints, int segments, int index = 0) {
		MakeCurveInLine(line, curvePoints[0], curvePoints[1], curvePoints[2], curvePoints[3], segments, index);
	}
}

public static class VectorManager {
	public static bool useDrawLine3D;

	// Binds the line to the object: the line follows its transform; Visibility.Always draws it every frame.
	public static void ObjectSetup(GameObject go, VectorLine line, Visibility visibility, Brightness brightness, bool makeBounds = true) {
		// brightness and makeBounds are ignored here, though Vectrosity acts on both.
		line.gameObject = go;
		if (visibility == Visibility.Always) ((VisibilityControlAlways)go.AddComponent(typeof(VisibilityControlAlways))).line = line;
	}

	public static void DestroyObject(VectorLine line, GameObject go) {
		Vector.DestroyLine(line);
		Object.Destroy(go);
	}
}

public class VisibilityControlAlways : MonoBehaviour {
	public VectorLine line;
	public virtual void LateUpdate() { Vector.DrawLine(line, transform); }
}
