/*
 * Runs each player's class special ability, chosen by the playerClass string on StatusController.
 * Start caches sibling components, spawns a special weapon for "Commando" and "Saboteur", and sets
 * up animation layers; for "Chaser" it also spawns the one hook object that every shot reuses.
 * HandleSpecial turns the ability on or off by flipping statusController.specialMode and starting
 * weapon-swap crossfades. Update then runs the per-frame ability logic only on the owning or
 * offline instance, and only while specialMode or forceFieldPause is set. For "Chaser", ShootHook,
 * GrappleOn and GrappleOff move a set of shared bool flags through firing, pulling, missing and
 * settling, and a settle block finishes the fall and reels in the hook even after the mode ends.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class SpecialController : MonoBehaviour
{
    /// <summary>
    /// Each swap and Action animation state adds this transform as a mixing transform, so those
    /// animations drive only this bone and its children.
    /// </summary>
    public Transform rootBone;
    AnimationState action;
    AnimationState weaponSwap1;
    AnimationState weaponSwap2;
    WeaponController weaponController;
    StatusController statusController;
    GunAimController gunAimController;
    MovementController movementController;
    PlayerNetworkSetup networkSetup;

    /// <summary>
    /// Found by child path for "Tracer" only; it stays null for other classes, and the shield
    /// methods use it without a null check.
    /// </summary>
    Transform forceField;
    /// <summary>
    /// True from the end of EnableForcefield until 0.15 s after DisableForcefield starts, because
    /// the coroutine clears it only after the exit animation has played.
    /// </summary>
    bool forceFieldOn;
    /// <summary>
    /// Set when movement drops the shield. It keeps Update's special block open after specialMode
    /// has been cleared, so the shield can come back once the player stands still.
    /// </summary>
    bool forceFieldPause;

    AnimationState swingMid;
    AnimationState swingPeak;

    /// <summary>
    /// ChangeWeaponMesh uses weapon1 without a null check, so it must be set before any mesh swap.
    /// </summary>
    [NonSerialized]
    public Transform weapon1;
    /// <summary>
    /// Holds the spawned special weapon for "Commando" and "Saboteur"; it stays null for other
    /// classes, which ChangeWeaponMesh checks for.
    /// </summary>
    [NonSerialized]
    public Transform weapon2;
    public Transform weaponStrap;
    public Transform specialWeapon;

    /// <summary>
    /// Resting spot of the hook on the character. Ray origin, pull target and reel-in destination
    /// are all measured from it, and its MeshRenderer is hidden while shotHook is out.
    /// </summary>
    public Transform attachedHook;
    public Transform launcher;
    public GameObject hookFX;
    bool hookAttached;
    bool isGrappling;
    /// <summary>
    /// Raycast hit point on a successful shot, or the point 15 units along the aim ray on a miss,
    /// where the missed hook flies before it returns.
    /// </summary>
    Vector3 grapplePoint;
    /// <summary>
    /// The single hook instance spawned in Start and repositioned for each shot; it is never
    /// destroyed here.
    /// </summary>
    Transform shotHook;
    /// <summary>
    /// Marks the after-grapple phase in which the character falls under custom air control and the
    /// hook is reeled back. It is cleared only once the character is grounded and the hook is
    /// within 0.5 units of attachedHook.
    /// </summary>
    bool settleChar;
    /// <summary>
    /// hookMissed and hookMaxed form a two-step miss animation: the hook goes out until hookMaxed,
    /// then comes back and both are cleared.
    /// </summary>
    bool hookMissed;
    bool hookMaxed;
    /// <summary>
    /// Makes sure the ceiling settle, which snaps and lowers the character, happens only once per
    /// shot.
    /// </summary>
    bool reachedGrapple;
    /// <summary>
    /// Set by ShootHook when the hit normal leans sideways (|x| &gt; 0.1); only GrappleOff clears
    /// it.
    /// </summary>
    bool sideGrapple;
    /// <summary>
    /// Angle in degrees between the pull direction and the character's forward at GrappleOn;
    /// GrappleVault turns it into a vertical boost.
    /// </summary>
    float grappleAngle;

    [NonSerialized]
    public Vector3 newDirection;

    #region Unity lifecycle

    // Use this for initialization
    public virtual void Start()
    {
        // Start expects all five components on the same GameObject; each is used later without a
        // null check.
        weaponController = GetComponent<WeaponController>();
        statusController = GetComponent<StatusController>();
        gunAimController = GetComponent<GunAimController>();
        networkSetup = GetComponent<PlayerNetworkSetup>();
        movementController = GetComponent<MovementController>();

        #region special weapons

        // Both classes get a copy of specialWeapon parked on weaponStrap, to be moved into the
        // hand by ChangeWeaponMesh.
        if (statusController.playerClass == "Commando")
        {
            weapon2 = (Transform) Instantiate(specialWeapon, weaponStrap.position, weaponStrap.rotation);
            weapon2.name = "SNIPER";
            weapon2.parent = weaponStrap;
        }

        if (statusController.playerClass == "Saboteur")
        {
            weapon2 = (Transform) Instantiate(specialWeapon, weaponStrap.position, weaponStrap.rotation);
            weapon2.name = "EXXPRO";
            weapon2.parent = weaponStrap;
        }

        #endregion

        #region weapon swap

        // Every class except "Tracer" gets the swap animations, since HandleSpecial never swaps
        // weapons for "Tracer".
        if (statusController.playerClass != "Tracer")
        {
            print("playerclass: " + statusController.playerClass);
            weaponSwap1 = animation["WeaponSwap1"];
            weaponSwap1.layer = 4;
            weaponSwap1.blendMode = AnimationBlendMode.Blend;
            weaponSwap1.AddMixingTransform(this.rootBone);

            weaponSwap2 = animation["WeaponSwap2"];
            weaponSwap2.layer = 4;
            weaponSwap2.blendMode = AnimationBlendMode.Blend;
            weaponSwap2.AddMixingTransform(this.rootBone);
        }

        #endregion

        #region super shot

        // Configured for every class, on layer 5 above the swap layer.
        action = animation["Action"];
        action.layer = 5;
        action.blendMode = AnimationBlendMode.Blend;
        action.AddMixingTransform(rootBone);

        #endregion

        #region Shield virus

        if (statusController.playerClass == "Tracer")
        {
            forceField = transform.Find("Bip01/Forcefield");
        }

        #endregion

        #region Hook virus

        // For "Chaser", specialWeapon is the hook prefab rather than a gun.
        if (statusController.playerClass == "Chaser")
        {
            swingMid = animation["SwingMid"];
            swingMid.layer = 2;
            swingMid.blendMode = AnimationBlendMode.Blend;
            swingPeak = animation["SwingPeak"];
            swingPeak.layer = 2;
            swingPeak.blendMode = AnimationBlendMode.Blend;

            // The hook is spawned once at attachedHook and then set to its unhooked state.
            // ShootHook and the reel-in code only move this instance and toggle it.
            shotHook =
                (Transform)
                    Instantiate(specialWeapon, attachedHook.position, attachedHook.rotation);
            // The property is set by name at runtime through Boo's RuntimeServices rather than by
            // a typed call.
            RuntimeServices.SetProperty(shotHook.GetComponent(typeof(HookController)), "originPoint",
                attachedHook);
            shotHook.GetComponent<HookController>().Unhook();

            // These locals only configure the states; the states themselves stay in the Animation
            // component and are later played by name.
            AnimationState grappleVault = animation["GrappleVault"];
            grappleVault.layer = 5;
            grappleVault.blendMode = AnimationBlendMode.Blend;

            AnimationState grappleSettle = animation["GrappleSettle"];
            grappleSettle.layer = 2;
            grappleSettle.blendMode = AnimationBlendMode.Blend;

            AnimationState grappleLand = animation["GrappleLand"];
            grappleLand.layer = 2;
            grappleLand.blendMode = AnimationBlendMode.Blend;
        }

        #endregion
    }

    // Update is called once per frame
    public virtual void Update()
    {
        // Remote copies never pass the ownership check, so on them only the settle block at the
        // end of Update runs.
        if ((statusController.authorized) && (statusController.specialMode || forceFieldPause))
            if ((Network.player == networkSetup.owner) || (!statusController.online))
            {
                #region Tracer code

                // Moving, jumping or falling drops the shield once. forceFieldPause stops the
                // coroutine from starting again each frame during the 0.15 s before forceFieldOn
                // clears.
                if (statusController.playerClass == "Tracer")
                    if ((movementController.isMoving) || (movementController.movement.isJumping) ||
                        (movementController.movement.isFalling))
                    {
                        if (forceFieldOn && !forceFieldPause)
                        {
                            StartCoroutine(DisableForcefield());
                            forceFieldPause = true;
                        }
                    }
                    else
                    {
                        // Standing still brings the shield back when it is off and clears the
                        // pause. While the player stands, the shield follows the aim rotation and
                        // is sent to other clients every frame when online.
                        if (!forceFieldOn)
                        {
                            EnableForcefield();
                            forceFieldPause = false;
                        }
                        forceField.rotation = gunAimController.aimOrigin.rotation;
                        if (statusController.online)
                            networkView.RPC("SyncForcefield", RPCMode.Others, forceField.rotation);
                    }
                #endregion

                #region Commando code

                // Any movement ends sniper mode at once. Clearing specialMode closes Update's
                // gate, so this runs only once.
                if (statusController.playerClass == "Commando")
                    if ((movementController.isMoving) || (movementController.movement.isJumping) ||
                        (movementController.movement.isFalling))
                    {
                        Camera.main.SendMessage("SniperMode", false);
                        SwapWeapon(2);
                        statusController.specialMode = false;
                    }
                #endregion

                #region Chaser code

                if (statusController.playerClass == "Chaser")
                {
                    // Holding the button is checked before the cancel tests. If the hook attaches
                    // while the button is still down, GrappleOn sets isGrappling first and the two
                    // cancels below are skipped in that frame.
                    if (Input.GetMouseButtonDown(0) && !hookAttached) StartCoroutine(ShootHook());

                    if ((Input.GetMouseButton(0)) && (hookAttached) && (!isGrappling)) GrappleOn();

                    // An attached hook that is not yet pulling is dropped by any horizontal input
                    // or by leaving the ground.
                    if ((hookAttached) && (!isGrappling))
                        if (Input.GetAxis("Horizontal") != 0)
                        {
                            StartCoroutine(GrappleOff());
                        }

                    if ((hookAttached) && (!isGrappling))
                        if (!movementController.characterController.isGrounded)
                        {
                            StartCoroutine(GrappleOff());
                        }

                    if ((Input.GetMouseButtonUp(0)) && (isGrappling) && (hookAttached))
                        StartCoroutine(GrappleOff());

                    // While pulling, the character is tilted toward the hook point as long as that
                    // point is more than 1 unit away horizontally in the facing direction.
                    if (isGrappling)
                    {
                        float dist = Vector3.Distance(attachedHook.position, grapplePoint);

                        if (dist > 1)
                        {
                            if (gunAimController.facingFront)
                            {
                                if ((transform.position.x + 1) < grapplePoint.x)
                                {
                                    // LookRotation's pitch is shifted by 90 degrees, read back as
                                    // an angle from 0 to 360 and clamped to 0..70. For example,
                                    // aiming 45 degrees up gives a pitch of 315; adding 90 gives
                                    // 405, which reads back as 45 and passes the clamp.
                                    Quaternion targetRotation = Quaternion.LookRotation(grapplePoint - transform.position);
                                    Vector3 angles = targetRotation.eulerAngles;
                                    angles.x = angles.x + 90;
                                    targetRotation.eulerAngles = angles;
                                    angles = targetRotation.eulerAngles;
                                    angles.x = Mathf.Clamp(angles.x, 0, 70);
                                    targetRotation.eulerAngles = angles;

                                    // With a factor of deltaTime*15, each frame at 60 fps closes
                                    // about a quarter of the remaining rotation.
                                    transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation,
                                        Time.deltaTime*15);
                                }
                            }
                            else
                            {
                                if ((transform.position.x - 1) > grapplePoint.x)
                                {
                                    Quaternion targetRotation = Quaternion.LookRotation(grapplePoint - transform.position);
                                    Vector3 angles = targetRotation.eulerAngles;
                                    angles.x = angles.x + 90;
                                    targetRotation.eulerAngles = angles;
                                    angles = targetRotation.eulerAngles;
                                    angles.x = Mathf.Clamp(angles.x, 0, 70);
                                    targetRotation.eulerAngles = angles;

                                    transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation,
                                        Time.deltaTime*15);
                                }
                            }

                            // Once the hook point on the body rises above the grapple point, the
                            // pull has overshot and the grapple is released.
                            if (attachedHook.position.y > grapplePoint.y)
                                StartCoroutine(GrappleOff());

                            // Side grapples switch to the landing animation within 5 units, before
                            // the vault.
                            if ((sideGrapple) && (dist < 5))
                            {
                                animation.CrossFade("GrappleLand", 0.1f);
                            }
                        }
                        else
                        {
                            print("getting closer to wall");

                            // Within 1 unit, a side grapple levels the character and vaults.
                            // GrappleVault starts GrappleOff, which clears isGrappling, so this
                            // branch does not repeat.
                            if (!reachedGrapple)
                                if (sideGrapple)
                                {
                                    print("going to grapple vault");
                                    transform.rotation = Quaternion.Lerp(transform.rotation,
                                        Quaternion.Euler(0, transform.eulerAngles.y, 0), Time.deltaTime*15);
                                    GrappleVault(grappleAngle);
                                }
                                else
                                {
                                    // For a ceiling grapple, motion is stopped once, x is snapped
                                    // under the hit point and the character is lowered 0.3 units;
                                    // reachedGrapple keeps this from running again.
                                    print("not side grapple");
                                    animation.CrossFade("GrappleSettle", 0.2f);
                                    reachedGrapple = true;
                                    movementController.movement.direction = new Vector3(0, 0, 0);
                                    transform.rotation = Quaternion.Euler(0, transform.eulerAngles.y, 0);
                                    Vector3 newPosition = transform.position;
                                    newPosition.x = grapplePoint.x;
                                    transform.position = newPosition;
                                    newPosition = transform.position;
                                    newPosition.y = newPosition.y - 0.3f;
                                    transform.position = newPosition;
                                }
                        }
                    }

                    // Miss animation: the hook is lerped out at 15*deltaTime until it is within
                    // 0.5 units of grapplePoint, then lerped back to attachedHook and hidden.
                    if (hookMissed)
                        if (!hookMaxed)
                        {
                            shotHook.position = Vector3.Lerp(shotHook.position, grapplePoint, Time.deltaTime * 15.0f);

                            if (Vector3.Distance(shotHook.position, grapplePoint) < 0.5f)
                                hookMaxed = true;
                        }
                        else
                        {
                            shotHook.position = Vector3.Lerp(shotHook.position, attachedHook.position,
                                Time.deltaTime * 15.0f);

                            if (Vector3.Distance(shotHook.position, attachedHook.position) <= 0.5f)
                            {
                                hookMissed = false;
                                hookMaxed = false;
                                HideHook();
                            }
                        }

                    // Settling while the mode is still on. On the ground, the grapple flag is
                    // cleared, the character is leveled and the hook is reeled in until it is
                    // close enough to end the settle.
                    if ((statusController.specialMode) && (settleChar))
                    {
                        if (movementController.characterController.isGrounded)
                        {
                            movementController.isGrappling = false;
                            transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
                            SendMessage("PlayLanded");

                            if (Vector3.Distance(shotHook.position, attachedHook.position) <= 0.5f)
                            {
                                settleChar = false;
                                HideHook();
                            }
                            else
                            {
                                // A missed hook is left to its own return animation rather than
                                // being reeled here.
                                if (!hookMissed)
                                    shotHook.position = Vector3.Lerp(shotHook.position, attachedHook.position,
                                        Time.deltaTime * 20.0f);
                            }
                        }
                        else
                        {
                            animation.CrossFade("GrappleSettle", 0.1f);
                            // Air control: input adds up to 10*deltaTime per frame, x is clamped
                            // to ±10 and then nudged 0.05 toward zero. For example, 3 becomes
                            // 2.95; an exact 0 becomes +0.05.
                            movementController.movement.direction.x += Input.GetAxis("Horizontal")*Time.deltaTime*10f;
                            var horiMove = Mathf.Clamp(movementController.movement.direction.x, -10.0f, 10.0f);

                            if (horiMove > 0)
                                movementController.movement.direction.x = horiMove - 0.05f;
                            else
                                movementController.movement.direction.x = horiMove + 0.05f;

                            settleChar = true;
                            // Gravity is applied at ten times the frame rate, and the result is
                            // kept at -20 or above.
                            movementController.movement.direction.y =
                                movementController.movement.direction.y + movementController.movement.gravity*Time.deltaTime*10;
                            movementController.movement.direction.y = Mathf.Max(movementController.movement.direction.y,
                                -20);
                            transform.rotation = Quaternion.Lerp(transform.rotation,
                                Quaternion.Euler(0, transform.eulerAngles.y, 0), Time.deltaTime*15f);

                            if (!hookMissed)
                                shotHook.position = Vector3.Lerp(shotHook.position, attachedHook.position,
                                    Time.deltaTime*20.0f);
                            // The hook is hidden once it is back, but settleChar stays set so that
                            // landing is still handled.
                            if (
                                Vector3.Distance(shotHook.position,
                                    attachedHook.position)
                                <= 0.5f) HideHook();
                        }
                    }
                }

                #endregion
            }

        #region Chaser hook settle

        // The same settle logic runs after the mode is turned off, outside the ownership gate, so
        // it runs on every instance. Air control here is looser: 15*deltaTime per frame, clamped
        // to ±15.
        if (!statusController.specialMode)
            if (settleChar)
            {
                if (movementController.characterController.isGrounded)
                {
                    movementController.isGrappling = false;
                    // Euler angles are rewritten only when the character is not already level.
                    if (transform.eulerAngles != new Vector3(0, transform.eulerAngles.y, 0))
                        transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);

                    // PlayLanded is sent only when no idle or run animation is playing, so an
                    // ongoing run is not interrupted.
                    if (!animation.IsPlaying("Idle") &&
                        !animation.IsPlaying("Run") &&
                        !animation.IsPlaying("RunBack")) SendMessage("PlayLanded");

                    if (
                        Vector3.Distance(shotHook.position, attachedHook.position) <= 0.5f)
                    {
                        settleChar = false;
                        HideHook();
                    }
                    else
                    {
                        if (!hookMissed)
                            shotHook.position = Vector3.Lerp(shotHook.position, attachedHook.position,
                                Time.deltaTime*20.0f);
                    }
                }
                else
                {
                    movementController.movement.direction.x = movementController.movement.direction.x +
                                                              Input.GetAxis("Horizontal")*Time.deltaTime*15f;
                    var horiMove = Mathf.Clamp(movementController.movement.direction.x, -15, 15);
                    if (horiMove > 0) movementController.movement.direction.x = horiMove - 0.05f;
                    else movementController.movement.direction.x = horiMove + 0.05f;

                    settleChar = true;
                    movementController.movement.direction.y = movementController.movement.direction.y +
                                                              movementController.movement.gravity*
                                                              Time.deltaTime*10;

                    movementController.movement.direction.y = Mathf.Max(movementController.movement.direction.y, -20);

                    transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(0,
                        transform.eulerAngles.y, 0), Time.deltaTime*15f);

                    if (!hookMissed)
                        shotHook.position = Vector3.Lerp(shotHook.position, attachedHook.position,
                            Time.deltaTime*20.0f);

                    if (Vector3.Distance(shotHook.position, attachedHook.position) <= 0.5f)
                        HideHook();
                }
            }

        #endregion
    }

    #endregion

    #region Chaser vault

    /// <summary>
    /// The boost is 90 divided by the angle, with a cap that depends on the range. For example, 30
    /// degrees gives 3, capped to 1.6; 55 degrees gives 1.64, capped to 1.4; 75 degrees gives 1.2,
    /// which is kept. An angle of 0 reaches the last branch, where 90/0 is float infinity and is
    /// clamped to 1.8.
    /// </summary>
    public virtual void GrappleVault(float boostAngle)
    {
        print("grapplevault");
        animation.Play("GrappleVault");

        float boost;
        if ((boostAngle > 0) && (boostAngle < 50))
            boost = Mathf.Clamp(90 / boostAngle, 1, 1.6f);
        else if ((boostAngle >= 50) && (boostAngle <= 60))
            boost = Mathf.Clamp(90 / boostAngle, 1, 1.4f);
        else
            boost = Mathf.Clamp(90 / boostAngle, 1, 1.8f);

        // Only the vertical speed is scaled, and then the grapple is released so the settle phase
        // takes over.
        movementController.movement.direction.y = movementController.movement.direction.y * boost;
        StartCoroutine(GrappleOff());
    }

    #endregion

    #region Tracer

    /// <summary>
    /// Turns the laser off, sets specialMode, plays the shield's enter animation and sets it to
    /// full size. forceFieldOn is set last.
    /// </summary>
    public virtual void EnableForcefield()
    {
        SendMessage("PlaySound", "ShieldUp");
        weaponController.LaserOff();
        statusController.specialMode = true;
        forceField.animation.Play("Enter");
        forceField.localScale = new Vector3(1.372426f, 1.372426f, 1.372426f);
        forceFieldOn = true;
    }

    /// <summary>
    /// specialMode is cleared at once, but the shield stays visible for 0.15 s while the exit
    /// animation plays. Only then is it scaled to zero and the laser turned back on.
    /// </summary>
    public virtual IEnumerator DisableForcefield()
    {
        SendMessage("PlaySound", "ShieldDown");
        statusController.specialMode = false;
        forceField.animation.Play("Exit");
        yield return new WaitForSeconds(0.15f);
        forceField.localScale = new Vector3(0, 0, 0);
        forceFieldOn = false;
        weaponController.LaserOn();
    }

    #endregion

    #region Special 'mode' code

    /// <summary>
    /// Coroutine reachable as an RPC. ownCamera limits camera mode messages to the local owner, or
    /// to any instance when offline. A class string matching no case does nothing.
    /// </summary>
    [RPC]
    public virtual IEnumerator HandleSpecial(bool enableSpecial)
    {
        bool ownCamera = (Network.player == networkSetup.owner) || (!statusController.online);
        if (enableSpecial)
        {
            #region Activate

            switch (statusController.playerClass)
            {
                #region Tracer - shield

                // The shield starts only when standing still; otherwise specialMode stays false
                // and nothing else happens.
                case "Tracer":
                    if ((!movementController.isMoving) && (!movementController.movement.isJumping) &&
                        (!movementController.movement.isFalling))
                        EnableForcefield();
                    break;

                #endregion

                #region Chaser - hook

                case "Chaser":
                    weaponController.LaserOff();
                    statusController.specialMode = true;

                    SwapWeapon(1);
                    break;

                #endregion

                #region Saboteur - rocket launcher

                case "Saboteur":
                    weaponController.LaserOff();
                    SwapWeapon(1);
                    statusController.specialMode = true;
                    if (ownCamera) Camera.main.SendMessage("RocketMode", true);

                    break;

                #endregion

                #region Commando - sniper

                // Sniper mode is refused while moving, jumping or falling, just as Update ends it
                // on movement.
                case "Commando":
                    if ((!movementController.isMoving) && (!movementController.movement.isJumping) &&
                        (!movementController.movement.isFalling))
                    {
                        weaponController.LaserOff();
                        statusController.specialMode = true;
                        SwapWeapon(1);
                        if (ownCamera) Camera.main.SendMessage("SniperMode", true);
                    }
                    break;

                #endregion
            }

            #endregion
        }
        else
        {
            #region Deactivate

            switch (statusController.playerClass)
            {
                #region Tracer - shield

                // Clearing the pause closes Update's gate, so the shield does not come back when
                // the player stops.
                case "Tracer":
                    StartCoroutine(DisableForcefield());
                    forceFieldPause = false;
                    break;

                #endregion

                #region Chaser - hook

                // Shooting is blocked for 0.5 s during the swap. An active hook is released and
                // hidden at once; otherwise settleChar hands any fall in progress to the settle
                // block at the end of Update.
                case "Chaser":
                    SendMessage("DisableShooting", true);
                    if (isGrappling || hookAttached)
                    {
                        StartCoroutine(GrappleOff());
                        HideHook();
                    }
                    else
                    {
                        settleChar = true;
                    }
                    SwapWeapon(2);
                    weaponController.LaserOn();
                    statusController.specialMode = false;
                    yield return new WaitForSeconds(0.5f);
                    SendMessage("DisableShooting", false);
                    break;

                #endregion

                #region Saboteur - rocket launcher

                case "Saboteur":
                    weaponController.LaserOff();
                    SwapWeapon(2);
                    statusController.specialMode = false;
                    if (ownCamera) Camera.main.SendMessage("RocketMode", false);
                    break;

                #endregion

                #region Commando - sniper

                case "Commando":
                    weaponController.LaserOff();
                    SwapWeapon(2);
                    statusController.specialMode = false;
                    if (ownCamera) Camera.main.SendMessage("SniperMode", false);
                    break;

                #endregion
            }

            #endregion
        }
    }

    #endregion

    #region RPC

    #region Tracer

    /// <summary>
    /// Applies the shield rotation that the owner broadcasts from Update.
    /// </summary>
    [RPC]
    public virtual void SyncForcefield(Quaternion rot)
    {
        forceField.rotation = rot;
    }

    #endregion

    #endregion

    #region Weapon handling

    /// <summary>
    /// Only starts the swap crossfade: 1 selects WeaponSwap1 and any other value selects
    /// WeaponSwap2. The meshes are exchanged in ChangeWeaponMesh, which this method does not call.
    /// </summary>
    public virtual void SwapWeapon(int weapon)
    {
        switch (weapon)
        {
            case 1:
                animation.CrossFade("WeaponSwap1", 0.2f);
                break;
            default:
                animation.CrossFade("WeaponSwap2", 0.2f);
                break;
        }
    }

    /// <summary>
    /// Weapon 1 hands weapon2 to WeaponController, moves weapon1 to the strap and moves weapon2 to
    /// the gun attach point. Any other value does the reverse.
    /// </summary>
    public virtual void ChangeWeaponMesh(int weapon)
    {
        if (weapon == 1)
        {
            weaponController.StartCoroutine(weaponController.ChangeWeapon(weapon2));
            weapon1.position = weaponStrap.position;
            weapon1.rotation = weaponStrap.rotation;
            weapon1.parent = weaponStrap;
            if (weapon2 != null)
            {
                weapon2.position = weaponController.attachPoint.position;
                weapon2.rotation = weaponController.attachPoint.rotation;
                weapon2.parent = weaponController.gunParent;
            }
        }
        else
        {
            weaponController.StartCoroutine(weaponController.ChangeWeapon(weapon1));
            if (weapon2 != null)
            {
                weapon2.position = weaponStrap.position;
                weapon2.rotation = weaponStrap.rotation;
                weapon2.parent = weaponStrap;
            }
            weapon1.position = weaponController.attachPoint.position;
            weapon1.rotation = weaponController.attachPoint.rotation;
            weapon1.parent = weaponController.gunParent;
        }
    }

    #endregion

    #region Hook shooting

    /// <summary>
    /// Shots are possible only while gun aiming is enabled. A hit disables aiming until GrappleOff
    /// turns it back on 0.2 s later, which blocks a new shot during a grapple.
    /// </summary>
    public virtual IEnumerator ShootHook()
    {
        if (gunAimController.enabled)
        {
            SendMessage("FireSpecial");
            SendMessage("PlaySound", "GrappleShoot");

            if (hookFX)
                Instantiate(hookFX, launcher.position, launcher.rotation);
            // The ray starts at the hook's resting spot, goes along the aim and reaches 15 units.
            // The mask constant is inverted, so the layers it names are excluded.
            var ray = new Ray(
                attachedHook.position,
                gunAimController.aimVector);
            var hit = new RaycastHit();
            int layerMask = 9984;
            layerMask = ~layerMask;

            hookMissed = false;
            hookMaxed = false;

            if (Physics.Raycast(ray, out hit, 15f, layerMask))
            {
                // Only hits above the hook's height count. A hit at or below it is treated like a
                // miss.
                if (hit.point.y > attachedHook.position.y)
                {
                    var hitNormal = hit.normal;
                    if ((hitNormal.x > 0.1f) || (hitNormal.x < -0.1f))
                    {
                        sideGrapple = true;
                        print("side grapple is true");
                    }
                    else
                    {
                        print("ceiling grapple");
                    }

                    settleChar = false;

                    shotHook.position = attachedHook.position;
                    shotHook.rotation = attachedHook.rotation;
                    ShowHook();

                    grapplePoint = hit.point;
                    // iTween flies the hook to the hit in 0.2 s. hookAttached is set after 0.15 s
                    // on the ground or 0.1 s in the air, so pulling can start before the hook
                    // visually arrives.
                    iTween.MoveTo(shotHook.gameObject, grapplePoint, 0.2f);
                    gunAimController.enabled = false;
                    reachedGrapple = false;

                    if (movementController.characterController.isGrounded)
                    {
                        yield return new WaitForSeconds(0.15f);
                        hookAttached = true;
                    }
                    else
                    {
                        yield return new WaitForSeconds(0.1f);
                        hookAttached = true;
                    }
                }
                else
                {
                    // On a miss, grapplePoint becomes the end of the 15-unit ray, and Update's
                    // miss animation carries the hook out and back.
                    shotHook.position = attachedHook.position;
                    shotHook.rotation = attachedHook.rotation;
                    ShowHook();
                    hookMissed = true;
                    grapplePoint = ray.GetPoint(15f);
                }
            }
            else
            {
                shotHook.position = attachedHook.position;
                shotHook.rotation = attachedHook.rotation;
                ShowHook();
                hookMissed = true;
                grapplePoint = ray.GetPoint(15f);
            }
        }
    }

    /// <summary>
    /// Sets the pull velocity to 18 units toward grapplePoint from the hook spot. For example, a
    /// point straight above gives (0, 18, 0).
    /// </summary>
    public virtual void GrappleOn()
    {
        movementController.isGrappling = true;
        isGrappling = true;
        var move = movementController.movement;
        move.direction = 18f * (grapplePoint - attachedHook.position).normalized;
        grappleAngle = Vector3.Angle(movementController.movement.direction, transform.forward);

        animation.Play("SwingMid");
    }

    /// <summary>
    /// The flags are cleared at once and settleChar is set, so the settle logic takes over in the
    /// next Update. Aiming and the AimFront animation return only after 0.2 s.
    /// </summary>
    public virtual IEnumerator GrappleOff()
    {
        isGrappling = false;
        hookAttached = false;
        sideGrapple = false;
        settleChar = true;

        movementController.movement.isFalling = true;
        yield return new WaitForSeconds(0.2f);
        gunAimController.enabled = true;
        animation.CrossFade("AimFront", 0.1f);
    }

    #endregion

    #region Hook attaching

    /// <summary>
    /// HideHook and ShowHook keep the two hook visuals opposite: while the shot hook is set, the
    /// renderer on attachedHook is off.
    /// </summary>
    public virtual void HideHook()
    {
        shotHook.GetComponent<HookController>().Unhook();
        RuntimeServices.SetProperty(attachedHook.GetComponent<MeshRenderer>(), "enabled", true);
    }

    public virtual void ShowHook()
    {
        shotHook.GetComponent<HookController>().SetHook();
        RuntimeServices.SetProperty(attachedHook.GetComponent<MeshRenderer>(), "enabled", false);
    }

    /// <summary>
    /// Only "Chaser" reacts, by releasing the grapple; for other classes this call does nothing.
    /// </summary>
    public virtual void HandleCollide()
    {
        if (statusController.playerClass == "Chaser") StartCoroutine(GrappleOff());
    }

    #endregion

    public virtual void OnDrawGizmos()
    {
    }
}
