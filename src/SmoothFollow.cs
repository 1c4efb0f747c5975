/*
 * Keeps the camera behind its target each frame, easing yaw and height toward the target's while
 * holding a fixed horizontal distance, then aims at it. It runs in LateUpdate so the target has
 * already moved this frame.
 */
using UnityEngine;

[AddComponentMenu("Camera-Control/Smooth Follow")]
public class SmoothFollow : MonoBehaviour {
	public SmoothFollow() {
		distance = 10;
		height = 5;
		heightDamping = 2;
		rotationDamping = 3;
	}

	public Transform target;
	public float distance;
	public float height;
	public float heightDamping;
	public float rotationDamping;
	
	// Update is called once per frame
	void LateUpdate () {
		if(!target) return;
	
		float wantedRotationAngle = target.eulerAngles.y;
		float wantedHeight = target.position.y + height;

		float currentRotationAngle = transform.eulerAngles.y;
		float currentHeight = transform.position.y;

		// Damp the rotation around the y-axis
		currentRotationAngle = Mathf.LerpAngle (currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);

		// Damp the height
		currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);

		// Convert the angle into a rotation
		Quaternion currentRotation = Quaternion.Euler (0, currentRotationAngle, 0);
	
		// Set the position of the camera on the x-z plane to:
		// distance meters behind the target
		transform.position = target.position;
		// Places the camera distance units back along the damped yaw; its height is replaced on
		// the next line.
		transform.position -= currentRotation * Vector3.forward * distance;

		// Set the height of the camera
		transform.position = new Vector3(transform.position.x, currentHeight, transform.position.z);	
	
		// Always look at the target
		transform.LookAt (target);
	}
}
