/*
 * Blends a character's gun aim and turns the character toward the side of the mouse. Start puts
 * AimUp2 and AimDown2 on layer 1 in Blend mode, limited to rootBone, so they combine with the leg
 * animations. The AimGun RPC weights one of them by a signed aim value. Turning reports the facing
 * through a RunningForwards message, which AnimationController receives.
 */
using UnityEngine;

public class SyncGunAim : MonoBehaviour {

	[System.NonSerialized]
	public float aimBlend;
	[System.NonSerialized]
	public Vector3 mouseScreenPos;
	public Transform rootBone;
	private AnimationState aimUp;
	private AnimationState aimDown;
	private bool aimEnabled;
	[System.NonSerialized]
	public bool runningForwards = true;
	
	private Vector3 serverMousePos;
	private Vector3 previousMousePos;
	
	private PlayerNetworkSetup networkSetup;

	
	 public void Start () {
	networkSetup = (PlayerNetworkSetup)GetComponent(typeof(PlayerNetworkSetup));
	
	aimUp = animation["AimUp2"];
	aimDown = animation["AimDown2"];
	
	//start off any aim animations as being in layer 1
	aimUp.layer = 1;
	aimDown.layer = 1;
	
	aimUp.blendMode = AnimationBlendMode.Blend;
	aimDown.blendMode = AnimationBlendMode.Blend;
	
	//Add in the character's torso bone as a mixing transform.  This means that the aim and normal animations
	//will be resolved together to give combined aiming/running/walking, but its limited to just the mixing transform
	aimUp.AddMixingTransform(rootBone);
	aimDown.AddMixingTransform(rootBone);
	
	
}

 public void Update () {
	//This line will check if the network scripts have already started, and if this script is on the networked owners prefab - 
	//don't come in if its on someone elses.
	
	if(networkSetup.owner != null && Network.player == networkSetup.owner){
		}
	
}

 public void  UpdateAim(float newBlend, Vector3 mouseScreenPos){
	
	aimBlend = newBlend; 
	this.mouseScreenPos = mouseScreenPos;
}



[RPC]
 public void AimGun(float gunAim, Vector3 mousePos){
	
	// The sign picks the clip and the size sets its weight. For example, 0.6 plays AimUp2 at
	// weight 0.6, and -0.4 plays AimDown2 at weight 0.4. Zero takes the up branch with weight 0.
	if(gunAim >= 0){
		animation.Play("Idle");
		animation.Play("AimUp2");
		aimUp.weight = gunAim;
	}
	if(gunAim < 0){
		animation.Play("Idle");
		animation.Play("AimDown2");
		aimDown.weight = gunAim * -1;
		
	}
	// Turning happens only when the mouse position has changed since the last call.
	if(mousePos != previousMousePos){
	
	var spinAngle = transform.eulerAngles.y;
	
	if(mousePos.x > transform.position.x){
		// Each call turns by the gap to the target yaw times deltaTime times 18, easing toward 90°
		// (right) or 270° (left). For example, at yaw 0 with deltaTime 0.02 it turns 90 × 0.02 ×
		// 18 = 32.4°.
		transform.Rotate(new Vector3(0, -spinAngle + 90, 0) * Time.deltaTime * 18);
		SendMessage("RunningForwards", true);
	
	}else{
		transform.Rotate(new Vector3(0, 180 - spinAngle + 90, 0) * Time.deltaTime * 18);
		SendMessage("RunningForwards", false);
	}
	
	previousMousePos = mousePos;
	}
	
	
}//end of AimGun
}
