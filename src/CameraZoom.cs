/*
 * Moves the camera forward or back with the scroll wheel and the vertical input keys.
 */
using UnityEngine;

[System.Serializable]
public class CameraZoom : MonoBehaviour
{
public float zoomSpeed;
public float keyZoomSpeed;

public CameraZoom()
{
  zoomSpeed = 10.0f;
  keyZoomSpeed = 20.0f;
}

public virtual void  Update ()
{
  // The scroll amount is already a per-frame change, so it is not scaled by deltaTime.
  transform.Translate (Vector3.forward * zoomSpeed * Input.GetAxis ("Mouse ScrollWheel"));
  // The key axis is held over time, so deltaTime makes keyZoomSpeed units per second.
  transform.Translate (Vector3.forward * keyZoomSpeed * Time.deltaTime * Input.GetAxis ("Vertical"));
}
}
