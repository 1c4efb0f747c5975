/*
 * Spins the object about its local z axis at 500 degrees per second, whatever the frame rate.
 */
using System;
using UnityEngine;

[Serializable]
public class Rotate : MonoBehaviour
{
	public Rotate()
	{
	}

	public virtual void Update()
	{
		transform.Rotate(Vector3.forward * Time.deltaTime * 500f);
	}

	public virtual void Main()
	{
	}
}
