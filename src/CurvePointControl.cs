/*
 * Lets a curve handle be dragged with the mouse, moving it to the cursor's viewport position and
 * telling DrawCurve.use to redraw line objectNumber.
 */
using System;
using UnityEngine;

[Serializable]
public class CurvePointControl : MonoBehaviour
{
	public int objectNumber;
	public GameObject controlObject;
	public GameObject controlObject2;

	public virtual void  OnMouseDrag (){
		transform.position = DrawCurve.cam.ScreenToViewportPoint(Input.mousePosition);
		DrawCurve.use.UpdateLine(objectNumber, Input.mousePosition, gameObject);
	}
    public virtual void Main() {}
}
