/*
 * Moves a first-person CharacterController once per physics step from walk, sprint, jump and duck
 * input plus gravity. It stores whether that move landed, for the next step. Number keys set
 * ReticleType on the reticle changer (ci), and OnGUI reads it back to show it.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
[RequireComponent(typeof(CharacterController))]
public class FPSWalker : MonoBehaviour
{
	public float speed;

	public float jumpSpeed;

	public float gravity;

	/// <summary>
	/// Velocity in units per second. Its horizontal part is rebuilt only while grounded, so in the
	/// air the last direction carries on and only y changes.
	/// </summary>
	private Vector3 moveDirection;

	/// <summary>
	/// Comes from the previous step's Move, so this step's input depends on whether the last step
	/// landed.
	/// </summary>
	private bool grounded;

	private float controllerHeight;

	public FPSWalker()
	{
		speed = 6f;
		jumpSpeed = 8f;
		gravity = 20f;
		moveDirection = Vector3.zero;
	}

	public virtual void Awake()
	{
		controllerHeight = RuntimeServices.UnboxSingle(UnityRuntimeServices.GetProperty(GetComponent(typeof(CharacterController)), "height"));
	}

	public virtual void FixedUpdate()
	{
		CharacterController controller = (CharacterController)GetComponent(typeof(CharacterController));
		if (Input.GetKey(KeyCode.Alpha1) || Input.GetKey(KeyCode.Keypad1))
		{
			RuntimeServices.SetProperty(GetComponent("ci"), "ReticleType", "Default");
		}
		if (Input.GetKey(KeyCode.Alpha2) || Input.GetKey(KeyCode.Keypad2))
		{
			RuntimeServices.SetProperty(GetComponent("ci"), "ReticleType", "Tank");
		}
		if (grounded)
		{
			if (Input.GetKey("left shift"))
			{
				// Holding left shift doubles the axes, so with speed 6 a full forward press moves
				// at 12 units per second.
				moveDirection = new Vector3(Input.GetAxis("Horizontal") * 2f, 0f, Input.GetAxis("Vertical") * 2f);
			}
			else
			{
				moveDirection = new Vector3(Input.GetAxis("Horizontal"), 0f, Input.GetAxis("Vertical"));
			}
			moveDirection = transform.TransformDirection(moveDirection);
			moveDirection *= speed;
			if (Input.GetButton("Jump"))
			{
				moveDirection.y = jumpSpeed;
			}
		}
		if (Input.GetButton("Fire3"))
		{
			// Comparing against the stored height makes the halving happen once per duck rather
			// than on every step.
			if (controller.height == controllerHeight)
			{
				controller.height = controllerHeight / 2f;
			}
			print("Ducking");
		}
		else
		{
			controller.height = controllerHeight;
		}
		if (Input.GetButtonUp("Fire3"))
		{
			// On the step Fire3 is released, y gains the standing height instead of losing
			// gravity, for example 2 for a 2-unit controller.
			moveDirection.y = moveDirection.y + controllerHeight;
		}
		else
		{
			moveDirection.y = moveDirection.y - gravity * Time.deltaTime;
		}
		CollisionFlags collisionFlags = controller.Move(moveDirection * Time.deltaTime);
		// Only contact below counts as grounded; walls and ceilings don't.
		grounded = (collisionFlags & CollisionFlags.Below) != 0;
	}

	public virtual void OnGUI()
	{
		GUI.Label(new Rect(10f, 10f, 450f, 20f), "Press 1 to go to enter standard reticle and 2 to enter a secondary reticle.");
		GUI.Label(new Rect(10f, 24f, 200f, 20f), "Reticle Type: " + UnityRuntimeServices.GetProperty(GetComponent("ci"), "ReticleType"));
		if (GUI.Button(new Rect(10f, 44f, 150f, 20f), "Toggle Fullscreen"))
		{
			Screen.fullScreen = !Screen.fullScreen;
		}
	}

	public virtual void Main()
	{
	}
}
