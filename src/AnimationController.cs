/*
 * Chooses a character's animation clip from movement state, plays it, and resizes the
 * CharacterController collider for crouching. The owner or the server chooses the clip every frame
 * and sends its name to the other machines through the AnimateCharacter RPC. Otherwise the inputs
 * come from the UpdateAnimation RPC or from MovementController. One-shot actions such as landing,
 * firing and reloading play locally and are sent the same way. runningForwards is set by
 * RunningForwards messages from SyncGunAim.
 */
using UnityEngine;

public class AnimationController : MonoBehaviour {

public float standHeight;
public float crouchHeight;
public float standPos;
public float crouchPos;
private MovementController movementController;
private CharacterController characterController;
private StatusController statusController;
private bool isRunning;
private GunAimController gunAimController;
public Transform rootBone;
private PlayerNetworkSetup networkSetup;
private bool runningForwards;

private string currentAnimation;
private string previousAnimation;
private float localInput;
private bool localIsCrouching;
private bool localIsDoubleJump;
private bool localOnSlope;
private AnimationState deathAnim;

public void Start(){
statusController = (StatusController)GetComponent("StatusController");
networkSetup = GetComponent<PlayerNetworkSetup>();
AnimationState reload = animation["Reload"];
	// Layer 3 sits above the aim layer 1, so reload, death and fire override the aim poses. Fire
	// is additive and limited to rootBone, so it plays on top of the running legs.
	reload.layer = 3;
	reload.AddMixingTransform(rootBone);

AnimationState deathAnim = animation["Death"];
	deathAnim.layer = 3;

AnimationState gun = animation["Fire"];
	gun.layer = 3;
	gun.AddMixingTransform(rootBone);
	gun.blendMode = AnimationBlendMode.Additive;

// Tracer characters skip setting up FireSpecial.
if(statusController.playerClass != "Tracer"){
AnimationState gunSpecial = animation["FireSpecial"];
	gunSpecial.layer = 3;
	gunSpecial.AddMixingTransform(rootBone);
	gunSpecial.blendMode = AnimationBlendMode.Additive;
}


movementController = (MovementController)GetComponent("MovementController");
characterController = GetComponent<CharacterController>();
gunAimController = (GunAimController)GetComponent("GunAimController");
}
public void Update(){
//server does the animation updates
if((networkSetup.isMine && statusController.online) || Network.isServer){
	if(Network.isServer) UpdateAnimation(movementController.serverHorizontalInput, movementController.movement.isCrouching, movementController.movement.isDoubleJumping, movementController.movement.onSlope);
	ChooseAnimation();
	AnimateCharacter(currentAnimation);
	if(statusController.online){
		// Others sends only the clip name, so receivers play it without choosing one themselves.
		networkView.RPC("AnimateCharacter", RPCMode.Others, currentAnimation);
	}
}else{
//clients do animation but get the info from the controller
	if(networkSetup.isMine || !statusController.online){
	
	localInput = movementController.serverHorizontalInput;
	localIsCrouching = movementController.movement.isCrouching;
	localIsDoubleJump = movementController.movement.isDoubleJumping;
	localOnSlope = movementController.movement.onSlope;
	
	ChooseAnimation();
	AnimateCharacter(currentAnimation);
	}
}

}

[RPC]
public void UpdateAnimation(float serverInput, bool isCrouching, bool isDoubleJump, bool onSlope){
	localInput = serverInput;
	localIsCrouching =  isCrouching;
	localIsDoubleJump = isDoubleJump;
	localOnSlope = onSlope;
}

public void ChooseAnimation(){

	// Input within ±0.2 is a dead zone. The run direction is flipped by facing: with
	// runningForwards true, input -0.5 gives RunBack, or CrouchWalkBack when crouching.
	if(localInput > 0.2f){
		isRunning = true;
		if(runningForwards){
			if(localIsCrouching){
				currentAnimation = "CrouchWalk";
			}else{
				currentAnimation = "Run";
			}
		}else{
			if(localIsCrouching){
			currentAnimation = "CrouchWalkBack";
			}else{
			currentAnimation = "RunBack";
			}
		}
	}
	if(localInput < -0.2f){
		isRunning = true;
		if(runningForwards){
			if(localIsCrouching){
			currentAnimation = "CrouchWalkBack";
			}else{
			currentAnimation = "RunBack";
			}
		}
		else{
			if(localIsCrouching){
				currentAnimation = "CrouchWalk";
			}else{
				currentAnimation = "Run";
			}	
		}
	}
	if(localInput >= -0.2f && localInput <= 0.2f){
		isRunning = false;
		if(localIsCrouching){
		currentAnimation = "Crouch";
		}else{
		currentAnimation = "Idle";
		}
	}
	// Being airborne overrides run and idle. The isFalling check below wins over everything else.
	if(!characterController.isGrounded && !localOnSlope && !movementController.movement.isFalling){
			if(!localIsDoubleJump){
			currentAnimation = "Fall";
		}else{
			currentAnimation = "DoubleJump";
		}
		}
		
	if(movementController.movement.isFalling && !localOnSlope){
				currentAnimation = "Fall";
				}
	/**********crouching**************/
if(localIsCrouching){
			if(characterController.height != crouchHeight){
				characterController.height = crouchHeight;
				//set the height of the collider so the player is standing at its ground level
				Vector3 crouchCenter = characterController.center;
				crouchCenter.y = crouchPos;
				characterController.center = crouchCenter;
			}
		}
		else{
			if(characterController.height != standHeight){
				characterController.height = standHeight;
				Vector3 standCenter = characterController.center;
				standCenter.y = standPos;
				characterController.center = standCenter;
			}
		}

}//end of choose animation

[RPC] public void AnimateCharacter(string anim){
					
						// Land, Fire, FireSpecial and DoubleJump restart at once. Reload
						// crossfades with the default time, and every other clip crossfades over
						// 0.2 s.
						if(anim == "Land" || anim == "Fire" || anim == "FireSpecial" || anim == "DoubleJump"){
							animation.Play(anim);
						}else if(anim == "Reload"){
							animation.CrossFade(anim);
						}else{
							animation.CrossFade(anim, 0.2f);
						}
						
					}
public void RunningForwards(bool facingFront){
		this.runningForwards = facingFront;
}


/// <summary>
/// Each one-shot action plays locally and then sends the clip name to the others, bypassing
/// ChooseAnimation.
/// </summary>
public void PlayLanded(){
	animation.Play("Land");
	networkView.RPC("AnimateCharacter", RPCMode.Others, "Land");
}

public void PlayFall(){
	animation.Play("Fall");
	networkView.RPC("AnimateCharacter", RPCMode.Others, "Fall");
}

public void FireGun(){
	animation.Play("Fire");
	networkView.RPC("AnimateCharacter", RPCMode.Others, "Fire");
}

public void FireSpecial(){
	animation.Play("FireSpecial");
	networkView.RPC("AnimateCharacter", RPCMode.Others, "FireSpecial");
}	

public void ReloadGun(){
	animation.CrossFade("Reload");
	networkView.RPC("AnimateCharacter", RPCMode.Others, "Reload");
}	
}
