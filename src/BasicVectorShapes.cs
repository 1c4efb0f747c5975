/*
 * At Start, builds a Vectrosity line for the chosen preset shape and binds it to this object, so
 * it is drawn in 3D and always visible.
 */
using System;
using UnityEngine;

[Serializable]
public class BasicVectorShapes : MonoBehaviour
{
	public BasicShape shape;

	public Material lineMaterial;

	public float lineWidth;

	public Color lineColor;

	public VectorLine vectorline;

	public BasicVectorShapes()
	{
		shape = BasicShape.Cube;
		lineWidth = 1f;
		lineColor = Color.green;
	}

	public virtual void Start()
	{
		// The shape enum's value indexes the preset point lists in LineData.use.
		vectorline = new VectorLine("BasicShape", LineData.use.shapePoints[(int)shape], lineColor, lineMaterial, lineWidth);
		Vector.SetCamera3D();
		VectorManager.useDrawLine3D = true;
		VectorManager.ObjectSetup(gameObject, vectorline, Visibility.Always, Brightness.None);
	}

	public virtual void Main()
	{
	}
}
