/*
 * Draws one curve from exactly four curvePoints as a continuous Vectrosity line split into
 * segments pieces, logging and stopping on any other count.
 */
using System;
using UnityEngine;

[Serializable]
public class SimpleCurve : MonoBehaviour
{
	public Vector2[] curvePoints;
	public int segments;

	public SimpleCurve (){ segments = 50; }
	public virtual void  Start (){
		if (curvePoints.Length != 4)
		{
			Debug.Log("Curve points array must have 4 elements only");
			return;
		}
		// A line of segments pieces needs one more point than pieces: 50 segments use 51 points.
		Vector2[] points = new Vector2[segments + 1];
		VectorLine curve = new VectorLine("Curve", points, null, 2.0f, 0.0f, 0, LineType.Continuous, Joins.Weld);
		Vector.MakeCurveInLine(curve, curvePoints, segments);
		Vector.DrawLine(curve);
	}
    public virtual void Main() { }
}
