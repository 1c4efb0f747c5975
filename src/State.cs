/*
 * Holds a position, rotation and time, set together by the constructor.
 */
using System;
using UnityEngine;

[Serializable]
public class State
{
	public Vector3 p;
	public Quaternion r;
	public float t;

	public State(Vector3 p, Quaternion r, float t)
	{
		this.p = p;
		this.r = r;
		this.t = t;
	}
}
