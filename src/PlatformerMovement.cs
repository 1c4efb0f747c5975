using UnityEngine;

[System.Serializable]
public class PlatformerMovement
{
        
	//Group Horizontal Movement
	public float runSpeed;
	public float crouchSpeed;
	public bool isCrouching;
	
	//Group Vertical Movement
	public float jumpSpeed; //speed at which we jump
    public bool isFalling;
    public float jumpDrag; //amount of deceleration during jump
    public float jumpInterval;
    public float minJumpHeight; //minimum height of a jump
    public float maxJumpHeight; //maximum height of a jump
    public float doubleJumpHeight; //doublejump height
    public float doubleJumpBoost; //double jump boost ammount
    public bool doubleJumpEnabled; //enable double jump
    public float gravity; //amount of acceleration due to gravity
	[System.NonSerialized]
	public float verticalSpeed; //current vertical speed
	[System.NonSerialized]
	public bool canDoubleJump; //check whether doublejump was performed after each jump
	[System.NonSerialized]
	public float doubleJumpStart; //toggle for start of double jump
	[System.NonSerialized]
	public float doubleJumpEnd; //toggle for end of double jump
	[System.NonSerialized]
	public bool isDoubleJumping; //toggle for whether player is already double jumping
	[System.NonSerialized]
	public Vector3 direction; //player's direction
	[System.NonSerialized]
	public bool isJumping; //toggle if player is jumping
	
	[System.NonSerialized]
	public bool reachedApex; //toggle for when player has reached top of his jump
	[System.NonSerialized]
	public float jumpStart; //toggle for when he began jump
	[System.NonSerialized]
    public bool wasJumpButtonHeld; //check if player just pressed spacebar
	public bool onSlope; //check if player is on slope
	
	public PlatformerMovement()
	{
		runSpeed = 6;
		crouchSpeed = 3;
		jumpSpeed = 10;
		jumpDrag = 0.1f;
		jumpInterval = 0.15f;
		minJumpHeight = 1;
		maxJumpHeight = 1.45f;
		doubleJumpHeight = 1.3f;
		doubleJumpBoost = 1.2f;
		gravity = -5;
		doubleJumpStart = 0.2f;
		doubleJumpEnd = 0.6f;
	}
}
