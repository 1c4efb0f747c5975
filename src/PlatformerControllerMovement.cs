/*
 * CharacterControl's movement settings and the motion state it keeps between frames. Walk speed 3
 * (crouching takes 1.5 off), run speed 6 with Fire2, gravity 20.
 */
using UnityEngine;

[System.Serializable]
public class PlatformerControllerMovement {
	public float walkSpeed;
	public float runSpeed;
	public float inAirControlAcceleration;
	public float gravity;
	public float maxFallSpeed;
	public float speedSmoothing;
	public float staticJumpVelocity;

	[System.NonSerialized]
	public Vector3 direction;
	[System.NonSerialized]
	public float verticalSpeed;
	[System.NonSerialized]
	public float speed;
	[System.NonSerialized]
	public bool isMoving;
	[System.NonSerialized]
	public CollisionFlags collisionFlags;
	[System.NonSerialized]
	public Vector3 velocity;
	[System.NonSerialized]
	public Vector3 inAirVelocity;
	[System.NonSerialized]
	public float hangTime;

	public PlatformerControllerMovement() {
		walkSpeed = 3;
		runSpeed = 6;
		inAirControlAcceleration = 1;
		gravity = 20;
		maxFallSpeed = 20;
		speedSmoothing = 10;
		staticJumpVelocity = 1;
		direction = Vector3.zero;
	}
}
