/*
 * Lets the player fire a grappling rope at the mouse cursor and swing on it, with a hand-rolled
 * velocity model driving the CharacterController. Each Update runs in a fixed order: a right-click
 * may attach the hook, MoveCharacter turns keys into horizontal acceleration or a jump, the rope
 * is redrawn and can be shortened while attached, and UpdateCharacterMovement then integrates
 * velocity and moves the character. While attached, ApplyGrapple pulls velocity toward a point on
 * the circle of radius ropeLength around the hook.
 */
using UnityEngine;

[System.Serializable]
public class Ninjarope : MonoBehaviour
{
	public Material ropeMaterial;
	
	CharacterController controller;
	
	int gravity;
	Vector2 velocity;
	Vector2 acceleration;
	/// <summary>
	/// Deceleration that ComputeVelocity applies on an axis only when that axis has no
	/// acceleration; only x is set, to runSpeed * dragConst = 1.2, and y stays 0.
	/// </summary>
	Vector2 drag;
	int dragConst;
	/// <summary>
	/// Per-axis speed caps set in Start: x to runSpeed (0.3) and y to 100.
	/// </summary>
	Vector2 maxVelocity;
	float jumpPower;
	float runSpeed;
	Vector3 grapplePoint;
	/// <summary>
	/// Radius of the swing circle around grapplePoint; it is set on attach and shrinks or grows
	/// with the vertical axis.
	/// </summary>
	float ropeLength;
	bool grappleOn;
	
	LineRenderer ropeRender;
	
	bool hookStow;
	
	public Ninjarope()
	{
		gravity = -2;
		velocity = new Vector2(0,0);
		acceleration = new Vector2(0,0);
		drag = new Vector2(0,0);
		dragConst = 4;
		maxVelocity = new Vector2(0,0);
		jumpPower = 0.5f;
		runSpeed = 0.3f;
	}
	
	//Initializing function
	public void Start()
	{
		controller = (CharacterController)GetComponent("CharacterController");
		
		ropeRender = (LineRenderer)gameObject.AddComponent(typeof(LineRenderer));
		ropeRender.SetPosition(0,transform.position);
		ropeRender.SetPosition(1,transform.position);
		ropeRender.SetWidth(0.1f,0.1f);
		ropeRender.SetColors(new Color(1,1,1,1),new Color(1,1,1,1));
		ropeRender.material = ropeMaterial;
		
		//movement variables
		acceleration.y = gravity;
		maxVelocity.y = 100;
		maxVelocity.x = runSpeed;
		// drag.x also serves as the horizontal acceleration in MoveCharacter, so from rest it
		// takes 0.3 / 1.2 = 0.25 s to reach the x cap.
		drag.x = runSpeed * dragConst;
	}
	
	public void Update()
	{
		if (Input.GetMouseButtonDown(1))
		{
			ShootHook();
		}
		MoveCharacter();
		if (grappleOn)
		{
			UpdateRope();
			if (Input.GetMouseButtonUp(1)) StowHook();
			
			if (Input.GetAxis("Vertical") != 0)
			{
				// At full up input the rope shortens by 0.5 per frame (3 becomes 2.5), down input
				// lengthens it, and Max keeps it from going below 0.
				ropeLength = Mathf.Max(0, ropeLength - Input.GetAxis("Vertical")/2);
			}
				
		}
		UpdateCharacterMovement();
	}
	
	public void ApplyGrapple()
	{
		// Direction of travel in degrees, -180 to 180; clamping it to ±90 keeps the target point
		// on the hook's right side, so velocity (-0.1, 0) gives 180, clamps to 90 and targets the
		// point straight above the hook.
		float speedAngle = (180/Mathf.PI * Mathf.Atan2(velocity.y,velocity.x));
		
		//clamp angle range
		if (speedAngle > 90) speedAngle = 90;
		if (speedAngle < -90) speedAngle = -90;
		MonoBehaviour.print("speedAngle: " + speedAngle);
		
		// Target point on the rope circle at that angle: with grapplePoint (0,5), ropeLength 3 and
		// angle 0, speedPoint is (3,5).
		float speedX = grapplePoint.x + Mathf.Cos(speedAngle * Mathf.PI/180) * ropeLength;
		float speedY = grapplePoint.y + Mathf.Sin(speedAngle * Mathf.PI/180) * ropeLength;
		
		Vector3 speedPoint = new Vector3(speedX,speedY,0);
		
		// Adds a fixed 0.1 pull toward the target each frame; it comes after ComputeVelocity, so
		// it is only capped on the next frame.
		velocity += (Vector2)((speedPoint - transform.position).normalized * 0.1f);
		MonoBehaviour.print("velocity2: " + velocity);
	}
	
	public void ShootHook()
	{	
		Vector3 mousePos = Input.mousePosition;
		
		// The camera-to-player distance is used as the depth for ScreenToWorldPoint, so the cursor
		// projects to roughly the player's depth.
		float dist = (Vector3.Distance(transform.position, Camera.main.transform.position));
		
		// Mouse position on screen when clicking to fire the hook
		Vector3 point = Camera.main.ScreenToWorldPoint(new Vector3(mousePos.x,mousePos.y,dist));
		
		// Flattens the aim point onto the z = 0 plane the character moves in.
		point.z = 0;
	
		// Define mask that hook raycast will ignore (look at the current detected layer in Character Controller (Script) - "Layer")
		int layerMask = 1 << 8;
		
		// The inverted mask makes the ray hit every layer except layer 8.
		layerMask = ~layerMask;
		
		Vector3 shootDir =  point - transform.position;
		shootDir.Normalize();
		
		Ray ourRay = new Ray (transform.position, shootDir);

		// RayCast using a layerMask to ignore the player
		RaycastHit hit;
		// The ray reaches 100 units; a miss leaves the grapple state as it was.
		if (Physics.Raycast(ourRay, out hit, 100, layerMask))
		{
			ropeRender.enabled = true;
			grappleOn = true;
			ropeRender.SetPosition(0,transform.position);
			ropeRender.SetPosition(1,hit.point);
			grapplePoint = hit.point;
			ropeLength = Vector3.Distance(hit.point,transform.position);
		}
	}
	
	public void StowHook()
	{
		// Called only on right-button release while attached.
		grappleOn = false;
		ropeRender.enabled = false;
		hookStow = true;
	}
	
	public void UpdateRope()
	{
		ropeRender.SetPosition(0,transform.position);
	}
	
	public void UpdateCharacterMovement()
	{
		velocity.x = ComputeVelocity(velocity.x,acceleration.x,drag.x,maxVelocity.x);
		velocity.y = ComputeVelocity(velocity.y,acceleration.y,drag.y,maxVelocity.y);
		
		if (grappleOn) ApplyGrapple();
		
		MonoBehaviour.print("velocity: " + velocity);
		
		// Velocity is not scaled by deltaTime here, so it is a distance per frame.
		controller.Move(new Vector3(velocity.x,velocity.y,0));
	}
	
	public void MoveCharacter()
	{
		// Reset each frame, so with no key or both keys held x acceleration is 0 and drag slows
		// the character.
		acceleration.x = 0;
		
		//moves left
		if(Input.GetAxisRaw("Horizontal") < 0){ 
			acceleration.x -= drag.x;
		}
		//moves right
		if(Input.GetAxisRaw("Horizontal") > 0){ 
			acceleration.x += drag.x;
		}
		
		if (Input.GetButtonDown("Jump"))
		{
			// Sets vertical speed to 0.5 whether or not the character is grounded.
			velocity.y = jumpPower;
		}
	}
	
	public void ApplyJump()
	{
	}
	
	public void ApplyGravity()
	{
	}
	
	public Vector2 Polar2Point(float angle,float radius)
	{
		Vector2 result;
		
		result = new Vector2(Mathf.Cos(angle) * radius,Mathf.Sin(angle) * radius);
		
		return result;
	}
	
	/// <summary>
	/// Integrates one axis: with vel 0.2, no acceleration, drg 1.2 and deltaTime 0.02, dragStep is
	/// 0.024 and the result is 0.176.
	/// </summary>
	public float ComputeVelocity(float vel,float acc,float drg,float maxVel)
	{
		float dragStep;
		
		//Acceleration computing
		if (acc != 0)
			vel += acc * Time.deltaTime;
		//Drag computing
		else if (drg != 0)
		{
			dragStep = drg * Time.deltaTime;
			// When the speed is within one dragStep of zero it snaps to 0 instead of crossing
			// zero.
			if (vel - dragStep > 0)
				vel -= dragStep;
			else if (vel + dragStep < 0)
				vel += dragStep;
			else
				vel = 0;
		}
		
		//adjusting velocity by its max
		if (vel != 0 && maxVel != 10000)
		{
			// Clamps to ±maxVel; a maxVel of exactly 10000 skips the clamp.
			if (vel > maxVel)
				vel = maxVel;
			else if (vel < -maxVel)
				vel = -maxVel;
		}
		
		return vel;
	}
}
