/*
 * Drives a player character every frame. Update runs either normal ground and air motion or the
 * grapple swing. In normal motion it reads input to set crouch height and texture, smooths
 * horizontal speed, applies gravity and then jumping, moves the CharacterController, and works out
 * velocity from how far the body actually moved. Jump state is shared by ApplyGravity,
 * ApplyJumping and the DidJump and DidLand messages sent through SendMessage. GrappleOn starts a
 * swing around an anchor point. ApplyDamage lowers health and, at zero, starts a coroutine that
 * restores class health, respawns the player and takes one from the level's life count.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class CharacterControl : MonoBehaviour {
    /// <summary>
    /// Assigned in Main; every movement step that needs it checks it first and skips Move while it
    /// is null.
    /// </summary>
    [System.NonSerialized] public CharacterController controller;
    public float standHeight;
    public float crouchHeight;
    public float standPos;
    public float crouchPos;

    private object levelControl;

    public int healthPoints = 100;
    // a bunch of scripts for movement
    public PlatformerControllerMovement movement = new PlatformerControllerMovement();
    public PlatformerControllerJumping jump = new PlatformerControllerJumping();
    public Texture[] standCrouch;
    public AudioClip grunt;
    public AudioClip death;

    Material statusMat;
    AudioSource audiosource;
    private string charType;
    private Transform charModel;
    private float walkSpeed;
    private float crouchSpeed;
    private Vector3 mouseScreenPos;

    /// For external scripts    
    public float verticalInput;
    public float horizontalInput;
    public bool jumpButton;

    public bool userInput = true;

    /// <summary>
    /// Starting health for each character class, indexed by the charSelect worked out in
    /// handleDeath (Chaser 0, Commando 1, Tracer 2, Saboteur 3); the elements are boxed, so they
    /// are cast to int when read.
    /// </summary>
    private UnityScript.Lang.Array characterHealth = new UnityScript.Lang.Array(90, 100, 80, 120);
    /// <summary>
    /// Set by StopMoving and cleared by StartMoving; while it is true, grounded speed is held at 0
    /// and ApplyJumping refuses jumps.
    /// </summary>
    private bool stopmoving = false;
    /// <summary>
    /// Chooses which branch Update runs; GrappleOn sets it, and GrappleOff or landing after a rope
    /// release clears it.
    /// </summary>
    private bool grappleOn = false;
    private Transform gunAim;
    private Vector3 grapplePoint;
    /// <summary>
    /// Starts as the distance to the anchor and then changes with vertical input during the swing.
    /// </summary>
    private float ropeLength;
    /// <summary>
    /// True from releasing the rope with the right mouse button until touching ground;
    /// finalDirection carries the fall motion in the meantime.
    /// </summary>
    private bool grappleFall;
    private Vector3 finalDirection;
    private int swingSpeed = 50;
    private float grappleDrag = 0.001f;

    public virtual void Start() {
        audiosource = audio;
        // levelControl is held as object, so handleDeath reads and writes its totalLives through
        // late-bound property calls.
        levelControl = GameObject.Find("LevelControl").GetComponent("LevelControl");
        movement.verticalSpeed = 0;
        movement.speed = 0;
        // The model child is named after this object plus "Model"; its material's texture is
        // swapped between the stand and crouch images.
        Transform model = transform.Find(transform.name + "Model");
        statusMat = model.renderer.material;
        charType = transform.name;
        charModel = transform.Find(charType + "Model");
        walkSpeed = movement.walkSpeed;
        // Crouch speed is 1.5 below walk speed, so walkSpeed 3 gives 1.5; the run check also uses
        // this value to tell that the player is crouching.
        crouchSpeed = walkSpeed - 1.5f;
        gunAim = transform.Find("GunMesh");
    }

    public virtual void FixedUpdate() {
        // Pins the body to the z = 0 plane on every physics step, so collisions or knockback can't
        // push it off the 2D track.
        Vector3 position = transform.position;
        position.z = 0;
        transform.position = position;
    }

    public virtual void Update() {
        if (grappleOn == false) {
            // Button events
            if (Input.GetButtonDown("Jump"))
            {
                // Stores the press time instead of jumping at once; ApplyJumping accepts the press
                // while grounded within jump.timeout, so a press just before landing still jumps.
                jump.lastButtonTime = Time.time;
            }

            if (controller) {
                //Crouching
                if (Input.GetAxis("Vertical") < 0) {
                    // Any downward input shrinks the capsule, moves its centre to crouchPos and
                    // shows the crouch texture at index 1.
                    movement.walkSpeed = crouchSpeed;
                    controller.height = crouchHeight;
                    Vector3 crouchCenter = controller.center;
                    crouchCenter.y = crouchPos;
                    controller.center = crouchCenter;
                    statusMat.mainTexture = standCrouch[1];
                }

                // Stands only when vertical input is exactly zero, so holding up keeps whichever
                // height was set last.
                if (Input.GetAxis("Vertical") == 0) {
                    movement.walkSpeed = walkSpeed;
                    controller.height = standHeight;
                    Vector3 standCenter = controller.center;
                    standCenter.y = standPos;
                    controller.center = standCenter;
                    statusMat.mainTexture = standCrouch[0];
                }
            }

            // Order matters: direction and speed come first, then gravity, then jumping, which can
            // overwrite the vertical speed gravity just set.
            UpdateSmoothedMovementDirection();

            // Apply gravity
            // - extra power jump modifies gravity
            // - controller.isGrounded is used to reset our basic settings
            ApplyGravity();

            // Apply jumping logic
            ApplyJumping();

            // Saved before Move so the velocity below counts only the distance actually travelled
            // after collisions.
            Vector3 lastPosition = transform.position;

            // Calculate actual motion
            Vector3 motion = this.movement.direction * this.movement.speed + new Vector3(0, this.movement.verticalSpeed, 0) + this.movement.inAirVelocity;
            // Combines grounded horizontal speed, vertical speed and in-air drift, then scales the
            // sum to this frame's duration.
            motion *= Time.deltaTime;
            // Move the controller
            if (controller) {
                this.movement.collisionFlags = controller.Move(motion);

                // Calculate the velocity based on the current and previous position.  
                // This means our velocity will only be the amount the character actually moved as a result of collisions.
                // Function is Frame rate independent
                this.movement.velocity = (transform.position - lastPosition) / Time.deltaTime;

                if (controller.isGrounded) {
                    // Reset the velocity since we don't want to move up and down anymore
                    // If -= was used.. there would be scaling issues since velocity is used as a direction
                    this.movement.inAirVelocity = Vector3.zero;

                    // DidLand goes out only on the first grounded frame after a jump, because
                    // jumping is cleared here.
                    if (jump.jumping) {
                        jump.jumping = false;
                        SendMessage("DidLand", SendMessageOptions.DontRequireReceiver);

                        // A negative verticalSpeed would immediately trigger a new land event for slopes
                        Vector3 jumpDir = this.movement.direction * this.movement.speed + this.movement.inAirVelocity;

                        // If we land on a slope, we're going to be accelerated down the slope due to
                        // the movement.direction set above

                        if (jumpDir.sqrMagnitude > 0.01f) {
                            // Keeps moving along the landing motion only when its speed is above
                            // about 0.1, since a squared magnitude of 0.01 is a speed of 0.1.
                            this.movement.direction = jumpDir.normalized;
                        }
                    }
                }
            }
        } // END OF GRAPPLE HOOK CHECK
        else
        {
            // While grappling, crouching, jump input and ground movement are all skipped.
            UpdateGrapple();
        }
    }

    public virtual void UpdateSmoothedMovementDirection() {
        var h = Input.GetAxisRaw("Horizontal");

        // Dead zone: |h| must be above 0.1. Otherwise direction keeps its last value, so the
        // character keeps facing the same way.
        movement.isMoving = Mathf.Abs(h) > 0.1f;

        if (movement.isMoving) {
            movement.direction = new Vector3(h, 0, 0);
        }

        if (controller) {
            if (controller.isGrounded) {
                float curSmooth = movement.speedSmoothing * Time.deltaTime;
                // With keys the raw axis is -1, 0 or 1. For example, h = -1 with Fire2 held and
                // runSpeed 6 gives a target of 6, and speed moves a speedSmoothing*deltaTime
                // fraction of the remaining gap towards it each frame.
                float targetSpeed = Mathf.Min(Mathf.Abs(h), 1.0f);
                // Running is blocked while crouched, which shows up as walkSpeed having been set
                // to crouchSpeed.
                if (Input.GetButton("Fire2") && movement.walkSpeed != crouchSpeed) {
                    targetSpeed *= movement.runSpeed;
                }
                else
                {
                    targetSpeed *= movement.walkSpeed;
                }

                if (stopmoving == false) {
                    movement.speed = Mathf.Lerp(movement.speed, targetSpeed, curSmooth);
                } else {
                    movement.speed = 0;
                }

                // Reset the hang time
                movement.hangTime = 0.0f;

            } else {
                // Counts time off the ground; each grounded frame resets it.
                movement.hangTime += Time.deltaTime;

                if (movement.isMoving) {
                    // Air control pushes along the sign of the input, scaled by
                    // inAirControlAcceleration and staticJumpVelocity; Update clears inAirVelocity
                    // on landing.
                    movement.inAirVelocity += new Vector3(Mathf.Sign(h), 0, 0) * Time.deltaTime * movement.inAirControlAcceleration * movement.staticJumpVelocity;
                }
            }
        }
    }

    /// <summary>
    /// Runs after ApplyGravity, so a jump that starts here replaces this frame's gravity-adjusted
    /// vertical speed.
    /// </summary>
    public virtual void ApplyJumping() {
        // Prevent jumping too fast after each other
        if (jump.lastTime + jump.repeatTime > Time.time) {
            return;
        }
        if (stopmoving) {
            return;
        }

        if (controller) {
            if (controller.isGrounded) {
                // Jump
                // - Only when pressing the button down
                // - With a timeout so you can press the button slightly before landing       		
                if (jump.enabled && Time.time < jump.lastButtonTime + jump.timeout) {
                    // The jump itself only sets vertical speed; DidJump, reached through
                    // SendMessage, records the jump state and clears the buffered press so one
                    // press gives one jump.
                    movement.verticalSpeed = CalculateJumpVerticalSpeed(jump.height);
                    SendMessage("DidJump", SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }

    public virtual void ApplyGravity() {
        // This local hides the public jumpButton field; whether the real button is held decides
        // the extra jump height.
        bool jumpButton = Input.GetButton("Jump");

        // When we reach the apex of the jump we send out a message
        if (jump.jumping && !jump.reachedApex && movement.verticalSpeed <= 0.0) {
            jump.reachedApex = true;
            SendMessage("DidJumpReachApex", SendMessageOptions.DontRequireReceiver);
        }

        // While rising with the button held and below take-off height plus extraHeight, gravity is
        // skipped, so holding jump gives a higher jump.
        bool extraPowerJump = (jump.jumping && movement.verticalSpeed > 0.0 && jumpButton && transform.position.y < jump.lastStartHeight + jump.extraHeight);

        if (controller) {
            if (extraPowerJump) {
                return;
            } else if (controller.isGrounded) {
                // On the ground, vertical speed is reset to one frame of gravity, which keeps the
                // controller pressed into the floor so isGrounded stays true.
                movement.verticalSpeed = -movement.gravity * Time.deltaTime;
            } else {
                movement.verticalSpeed -= movement.gravity * Time.deltaTime;
            }
        }
        // Make sure we don't fall any faster than maxFallSpeed. This gives our character a terminal velocity.
        movement.verticalSpeed = Mathf.Max(movement.verticalSpeed, -movement.maxFallSpeed);

    }

    /// <summary>
    /// Follows v² = 2gh; for example, height 1 and gravity 20 give sqrt(40), about 6.32.
    /// </summary>
    public virtual float CalculateJumpVerticalSpeed(float targetJumpHeight) {
        // From the jump height and gravity we deduce the upwards speed 
        // for the character to reach at the apex.
        return Mathf.Sqrt(2 * targetJumpHeight * movement.gravity);
    }

    /// <summary>
    /// Receives the DidJump message; setting lastButtonTime to -10 moves the buffered press outside
    /// the timeout window.
    /// </summary>
    public virtual void DidJump() {
        jump.jumping = true;
        jump.reachedApex = false;
        jump.lastTime = Time.time;
        jump.lastStartHeight = transform.position.y;
        jump.lastButtonTime = -10;
    }

    /// <summary>
    /// One swing step: rope length follows vertical input, horizontal input adds to direction, and
    /// gravity applies. The part of the motion along the rope and the distance error are then
    /// removed, which keeps the body on a circle around grapplePoint.
    /// </summary>
    public virtual void UpdateGrapple() {
        var up = Input.GetAxis("Vertical");

        if (up != 0) {
            // Positive input shortens the rope by half the axis value each frame; up = 1 shrinks
            // it by 0.5.
            ropeLength -= up / 2;
        }

        var oldPos = transform.position;

        movement.direction += new Vector3(Input.GetAxis("Horizontal"), 0, 0);

        ApplyGravity();
        
        Vector3 ropeDirection = transform.position - grapplePoint;
        // proj is the part of the current direction that lies along the rope.
        Vector3 proj = ropeDirection.normalized * Vector3.Dot(ropeDirection.normalized, movement.direction);
        // rad is how far the body is beyond (positive) or inside ropeLength, measured along the
        // rope; subtracting it pulls the body back to ropeLength.
        Vector3 rad = (ropeDirection.magnitude - ropeLength) * ropeDirection.normalized;
        Vector3 finalMove = movement.direction + new Vector3(0, movement.verticalSpeed, 0);
        // After both are removed, mostly tangential motion is left; direction carries over from
        // frame to frame and so acts as the swing velocity.
        Vector3 newDirection = finalMove - (proj + rad);

        movement.direction = newDirection;

        if (grappleFall == false)
        {
            if (controller)
            {
                // Motion is scaled by 0.1, so direction is ten times the real speed in units per
                // second.
                movement.collisionFlags = controller.Move(movement.direction * 0.1f * Time.deltaTime);
                // Calculate the velocity based on the current and previous position.  
                // This means our velocity will only be the amount the character actually moved as a result of collisions.
                // Function is Frame rate independent
                movement.velocity = (transform.position - oldPos) / Time.deltaTime;
            }

            // Releasing the right mouse button lets go of the rope: the hook is told to stow, and
            // the last measured velocity becomes the fall direction.
            if (Input.GetMouseButtonUp(1))
            {
                grappleFall = true;

                GetComponent("GrappleShoot").SendMessage("StowHook");

                movement.direction = movement.velocity;
                this.finalDirection = movement.direction;
            }
        } else
        {
            // Adds 0.5 downward each frame, not each second, so how fast the fall speeds up
            // depends on frame rate.
            finalDirection += new Vector3(0, -0.5f, 0);

            if (controller) movement.collisionFlags = controller.Move(finalDirection * Time.deltaTime);
            // Calculate the velocity based on the current and previous position.  
            // This means our velocity will only be the amount the character actually moved as a result of collisions.
            // Function is Frame rate independent
            movement.velocity = (transform.position - oldPos) / Time.deltaTime;

            // Landing ends the grapple state and clears direction, so normal movement starts from
            // rest.
            if(controller && controller.isGrounded == true)
            {
                grappleFall = false;
                grappleOn = false;

                movement.direction = new Vector3(0, 0, 0);
            }
        }
    }

    /// <summary>
    /// Gives the point at an angle in radians and a radius in the xy plane; for example, angle π/2
    /// with radius 2 gives (0, 2, 0).
    /// </summary>
    public virtual Vector3 Polar2Point(float angle, float radius) {
        return new Vector3(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius, 0);
    }

    public virtual float GetSpeed() {
        return movement.speed;
    }

    public virtual Vector3 GetVelocity() {
        return movement.velocity;
    }

    public virtual bool IsMoving() {
        return movement.isMoving;
    }

    public virtual bool IsJumping() {
        return jump.jumping;
    }

    public virtual Vector3 GetDirection() {
        return movement.direction;
    }

    public virtual float GetHangTime() {
        return movement.hangTime;
    }

    public virtual void StopMoving() {
        stopmoving = true;
    }

    public virtual void StartMoving() {
        stopmoving = false;
    }

    /// <summary>
    /// Starts the swing with the rope length fixed to the current distance to the anchor.
    /// </summary>
    public virtual void GrappleOn(Vector3 grapplePoint) {
        grappleOn = true;
        this.grapplePoint = grapplePoint;

        ropeLength = Vector3.Distance(transform.position, grapplePoint);
    }
    
    public virtual void GrappleOff() {
        grappleOn = false;
    }

    public virtual void OnHit(Ray ray) {
        // Pushes the body sideways along the ray's x direction at 50 units per second for this
        // frame, by moving the transform rather than the controller.
        transform.Translate(new Vector3(ray.direction.x, 0, 0) * Time.deltaTime * 50);
    }

    /// <summary>
    /// Every hit plays the grunt, and the death coroutine starts once health is zero or below.
    /// </summary>
    public virtual void ApplyDamage(int dmg) {
        healthPoints -= dmg;
        audiosource.PlayOneShot(grunt);

        if (healthPoints <= 0) {
            StartCoroutine_Auto(handleDeath());
        }
    }

    /// <summary>
    /// Tips the model over, restores the class's starting health, waits one second, then respawns
    /// and takes one from the level's totalLives.
    /// </summary>
    public virtual IEnumerator handleDeath() {
        audiosource.PlayOneShot(death);

        if (mouseScreenPos.x > transform.position.x) {
            Vector3 deathAngles = charModel.eulerAngles;
            deathAngles.x = 90;
            charModel.eulerAngles = deathAngles;
        } else {
            Vector3 deathAngles = charModel.eulerAngles;
            deathAngles.x = 90;
            charModel.eulerAngles = deathAngles;
        }

        // A name that matches none of the four keeps index 0 and so gets Chaser health.
        var charSelect = 0;

        if (charType == "Chaser") {
            charSelect = 0;
        }
        if (charType == "Commando") {
            charSelect = 1;
        }
        if (charType == "Tracer") {
            charSelect = 2;
        }
        if (charType == "Saboteur") {
            charSelect = 3;
        }

        // Health is restored before the wait, so hits during the delay count against the new
        // total.
        healthPoints = (int)characterHealth[charSelect];

        yield return new WaitForSeconds(1);

        Respawn();
        // levelControl is typed as object, so totalLives is read, reduced by 1 and written back
        // through runtime calls that resolve the subtraction at run time.
        object totalLives = UnityScript.Lang.UnityRuntimeServices.GetProperty(levelControl, "totalLives");
        Boo.Lang.Runtime.RuntimeServices.SetProperty(levelControl, "totalLives", Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", totalLives, 1));
    }

    /// <summary>
    /// Turns the model upright again (x = -90) and moves the body to (0, 10, 0); speed, direction
    /// and jump state are left unchanged.
    /// </summary>
    public virtual void Respawn() {
        print("Respawning!");

        Vector3 standAngles = charModel.eulerAngles;
        standAngles.x = -90;
        charModel.eulerAngles = standAngles;

        var distanceToCamera = Vector3.Distance(transform.position, Camera.main.transform.position);

        transform.position = new Vector3(0, 10, 0);
    }

    /// <summary>
    /// Wraps by at most one turn when the angle is beyond ±360, then clamps; 370 becomes 10 before
    /// clamping to [min, max].
    /// </summary>
    public static float ClampAngle(float angle, float min, float max) {
        if (angle < -360) {
            angle += 360;
        }
        if (angle > 360) {
            angle -= 360;
        }

        return Mathf.Clamp(angle, min, max);
    }

    public virtual void Main() {
        // Looks up the CharacterController on this object; until this runs, controller is null and
        // the movement code skips Move.
        controller = (CharacterController)GetComponent(typeof(CharacterController));
    }

}
