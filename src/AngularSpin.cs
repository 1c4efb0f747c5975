/*
 * Each frame places the object on a circle of radius distance around center, with its angle set by
 * horizontal input. Only x and y change. prevPos records the position before the move.
 */
using UnityEngine;

public class AngularSpin : MonoBehaviour {

public int circleSpeed = 1;
public int forwardSpeed = -1;
public int circleSize = 1;
public float circleGrowSpeed = .1f;
public object xPos;
public object yPos;
public object zPos;
public int distance = 5;
public Transform center;
public Vector3 oriPos;
public Rigidbody controller;
public Vector3 prevPos;

public void Start () {
// A bit of optimization
oriPos = transform.position;
controller = rigidbody;
}

public void Update(){
	UpdateGrapple();
	
	float angle;
	print("velocity: "+ controller.velocity);
		// Input from -1 to 1 maps to 180°–360°. For example, 0 gives 270°, which is directly below
		// center, and 1 gives 360°, which is to its right.
		angle = (Input.GetAxis("Horizontal") * 90) + 270;
	
	
	float xPos = center.position.x + Mathf.Cos(angle * Mathf.Deg2Rad) * distance; 
	Vector3 newXPosition = transform.position;
	newXPosition.x = xPos;
	transform.position = newXPosition;
	
	float yPos = center.position.y + Mathf.Sin(angle * Mathf.Deg2Rad) * distance; 
	Vector3 newYPosition = transform.position;
	newYPosition.y = yPos;
	transform.position = newYPosition;

}

public void UpdateGrapple(){
	prevPos = transform.position;
}
}
