/*
 * Spins the object about the world up axis at a steady rate.
 */
using UnityEngine;

[System.Serializable]
public class RotateAroundY : MonoBehaviour
{
public float rotateSpeed = 10.0f;

public virtual void  Update ()
{
  // Scaling by deltaTime makes rotateSpeed degrees per second.
  transform.Rotate (Vector3.up * Time.deltaTime * rotateSpeed);
}
}
