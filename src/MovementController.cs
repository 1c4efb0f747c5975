using UnityEngine;

[System.Serializable]
public class MovementController : MonoBehaviour
{
	[System.NonSerialized]
	public CharacterController characterController;
	
	//Group Horizontal Movement
	[System.NonSerialized]
	public float serverVerticalInput; //variable for taking in vertical input
	[System.NonSerialized]
	public float serverHorizontalInput; //variable for taking in horizontal input
	[System.NonSerialized]
	public bool isMoving; //toggle for if player is moving or not (needed regardless if player is in air)

    public bool userInput;
    public PlatformerMovement movement;
    private CollisionFlags collisionFlag;

    private float fallTimeStart; //start time of fall

    private PlayerNetworkSetup networkSetup;
	private GunAimController gunAimController;
	private StatusController statusController;
	
	private NetworkInput networkInput;
    private OfflineInput offlineInput;

	[System.NonSerialized]
	public bool isGrappling;
	
	public MovementController()
	{
		movement = new PlatformerMovement();
	}

    //Awake - before start; runs before any entity is created
    public void Awake()
    {
        if (Network.isClient)
            enabled = false;
    }

	//Start - after awake, after start; when an entity is called, the following variables will be instantiated on the entity
	public void Start()
	{
		networkSetup = (PlayerNetworkSetup)GetComponent(typeof(PlayerNetworkSetup));
		characterController = (CharacterController)GetComponent(typeof(CharacterController));
		statusController = (StatusController)GetComponent(typeof(StatusController));
		gunAimController = (GunAimController)GetComponent(typeof(GunAimController));
		networkInput = (NetworkInput)GetComponent(typeof(NetworkInput));

        if (!statusController.online)
            offlineInput = (OfflineInput)GetComponent(typeof(OfflineInput));
	}

	public void Update()
	{
        if (statusController.online)
        {
            serverVerticalInput = networkInput.serverVerticalInput;
            serverHorizontalInput = networkInput.serverHorizontalInput;
        }
        else
        {
            serverVerticalInput = ((OfflineInput)GetComponent(typeof(OfflineInput))).serverVerticalInput;
            serverHorizontalInput = ((OfflineInput)GetComponent(typeof(OfflineInput))).serverHorizontalInput;
        }
        if ((Network.isServer && userInput) || (!statusController.online))//only the server or an offline game moves the player
		{
			if(!isGrappling)
				UpdateMovement();
            collisionFlag = characterController.Move(movement.direction * Time.deltaTime); //mvoe the character

            if (((CollisionFlags.Above) &
				collisionFlag) != 0)
            {
                if (!characterController.isGrounded)
                {
                    movement.verticalSpeed = -0.8f; //prevent player from going up
                    movement.canDoubleJump = false;
                    movement.isDoubleJumping = false;
                    SendMessage("HandleCollide");
                }
            }
            if (statusController.online)
                networkView.RPC("UpdateAnimation", RPCMode.Others, serverHorizontalInput, movement.isCrouching,
					movement.isDoubleJumping, movement.onSlope);
        }
	}
	
	public void FixedUpdate()
	{
		Vector3 p = transform.position;
		p.z = 0;
		transform.position = p;
	}
	
	public void UpdateMovement()
	{
        isMoving = (Mathf.Abs(serverVerticalInput) > 0 ||
			(Mathf.Abs(serverHorizontalInput) > 0.05F));
		//player is crouching when holding crouch button
		if (serverVerticalInput < 0)
		{
            movement.isCrouching = true;
            movement.direction =
				new Vector3(serverHorizontalInput * movement.crouchSpeed, 0, 0);
		}
		else
		{
            movement.isCrouching = false;
            movement.direction = new Vector3(serverHorizontalInput * movement.runSpeed, 0, 0);
        }
        if (characterController.isGrounded)
        {
            movement.onSlope = false;
            //checks if player just landed
            if (movement.isJumping)
            {
                movement.isJumping = false;
                movement.reachedApex = false;
                movement.verticalSpeed = 0;
                movement.isDoubleJumping = false;
                movement.reachedApex = false;
                movement.canDoubleJump = false;
                SendMessage("PlayLanded"); //check if landed
            }
			//check when player lands
            if (movement.isFalling)
            {
                if (Time.time - fallTimeStart > .2f)
                {
                    SendMessage("PlayLanded");
                }
                //if fallTime is less than 0.2s treat it as walking down a slope
                if (Time.time - fallTimeStart < .2f)
                    movement.onSlope = true;
                movement.isFalling = false;
            }
            if (serverVerticalInput > 0 && !movement.wasJumpButtonHeld) //start a jump
            {
                movement.verticalSpeed = movement.minJumpHeight;
                movement.direction.y += movement.verticalSpeed;
                movement.isJumping = true;
                movement.wasJumpButtonHeld = true;
                movement.jumpStart = Time.time;
            }
            else
                movement.direction.y = -.1f; //just a little gravity of -.1
            if (serverVerticalInput == 0)
                movement.wasJumpButtonHeld = false;
        }
        else //player is in air
        {
            if (movement.isJumping) //while in mid-jump
            {
                movement.onSlope = false;
                if (serverVerticalInput > 0 && !movement.reachedApex && movement.wasJumpButtonHeld
					)
                    movement.verticalSpeed += (movement.jumpInterval * Time.deltaTime); // accelerates the jump
                if ((serverVerticalInput > 0) && (!(movement.verticalSpeed <= -.4f)) && movement.canDoubleJump
					&& !movement.isDoubleJumping)
                {
                    movement.verticalSpeed += movement.doubleJumpBoost;
                    movement.isDoubleJumping = true;
                    movement.reachedApex = false;
                    movement.wasJumpButtonHeld = true;
                    movement.canDoubleJump = false;
                }
                if (movement.isDoubleJumping)
                {
                    if (movement.verticalSpeed >= movement.doubleJumpHeight)
                        movement.reachedApex = true;
                }
                else if (movement.verticalSpeed >= movement.maxJumpHeight)
                    movement.reachedApex = true;
                if (movement.verticalSpeed > movement.gravity)
                    movement.verticalSpeed -= movement.jumpDrag * Time.deltaTime; //decelerate the jump (gravity)

                movement.direction.y += movement.verticalSpeed * movement.jumpSpeed;

                if (serverVerticalInput == 0)
                {
                    movement.wasJumpButtonHeld = false;
                    if (movement.doubleJumpEnabled)
                        movement.canDoubleJump = true;
                }
            }
            else
            {
				//indicate that player is falling
                if (!movement.isFalling)
                    fallTimeStart = Time.time;
                else if (Time.time - fallTimeStart > .1f)
                    movement.onSlope = false;
                movement.direction.y = movement.direction.y + movement.gravity * .3f * movement.jumpSpeed;
                movement.isFalling = true;
            }
        }
    }
}
