/*
 * Draws one Bezier curve in screen space from four curvePoints (anchor, control, anchor, control)
 * as a continuous line of segments pieces. Each handle's CurvePointControl calls UpdateLine with its
 * point's number while it is dragged; the point moves there and the curve is redrawn.
 */
using System;
using UnityEngine;

[Serializable]
public class DrawCurve : MonoBehaviour
{
	public static Camera cam;
	public static DrawCurve use;

	public Vector2[] curvePoints;
	public int segments;
	private VectorLine line;

	public DrawCurve (){ segments = 50; }
	public virtual void  Awake (){
		use = this;
		cam = Camera.main;
	}
	public virtual void  Start (){
		line = new VectorLine("Curve", new Vector2[segments + 1], null, 2.0f, 0.0f, 0, LineType.Continuous, Joins.Weld);
		Vector.MakeCurveInLine(line, curvePoints, segments);
		Vector.DrawLine(line);
	}
	// The handle has already moved itself; only the curve point it stands for changes here.
	public virtual void  UpdateLine ( int objectNumber, Vector2 position, GameObject handle ){
		curvePoints[objectNumber] = position;
		Vector.MakeCurveInLine(line, curvePoints, segments);
		Vector.DrawLine(line);
	}
    public virtual void Main() { }
}
