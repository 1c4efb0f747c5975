using UnityEngine;

[System.Serializable]
public class GunAimController : MonoBehaviour {
	public Transform    aimForward;
	public Transform    aimOrigin;
	public Transform    aimOriginSpecial;
	[System.NonSerialized]
	public Vector3      aimVector;
	[System.NonSerialized]
	public float        aimBlend;
	[System.NonSerialized]
	public float        aimAngle;
	[System.NonSerialized]
	public Vector3      mouseScreenPos;
	public Transform    rootBone;
	private AnimationState aimFront;
	private AnimationState aimUp;
	private AnimationState aimDown;
	
	private AnimationState aimUpSpecial;
	private AnimationState aimDownSpecial;
	private AnimationState aimFrontSpecial;
	
	private bool        aimEnabled = false;
	
	[System.NonSerialized]
	public Vector3 serverMousePos;
	private WeaponController weaponController;
	private StatusController statusController;
	private PlayerNetworkSetup networkSetup;
	
	public bool facingFront;
	private bool previousDir;
	public bool shouldLook = false;

	// Use this for initialization
	public virtual void Start () {
		weaponController = (WeaponController)GetComponent("WeaponController");
		statusController = (StatusController)GetComponent("StatusController");
		networkSetup = (PlayerNetworkSetup)GetComponent(typeof(PlayerNetworkSetup));
		
		// Setup the animations
		aimUp = animation["AimUp"];
		aimDown = animation["AimDown"];
		
		aimUp.layer = 2;
		aimDown.layer = 2;
		
		aimUp.blendMode = AnimationBlendMode.Blend;
		aimDown.blendMode = AnimationBlendMode.Blend;
	
		aimUp.AddMixingTransform( rootBone );
		aimDown.AddMixingTransform( rootBone );
		
		aimFront = animation["AimFront"];
		
		aimFront.layer = 1;
		aimFront.blendMode = AnimationBlendMode.Blend;
		aimFront.AddMixingTransform( rootBone );
		
		aimFrontSpecial = animation["AimFrontSpecial"];
		
		aimFrontSpecial.layer = 1;
		aimFrontSpecial.blendMode = AnimationBlendMode.Blend;
		if(statusController.playerClass != "Tracer")
			aimFrontSpecial.AddMixingTransform( rootBone );
		
		aimUpSpecial = animation["AimUpSpecial"];
		aimDownSpecial = animation["AimDownSpecial"];
		
		aimUpSpecial.layer = 2;
		aimDownSpecial.layer = 2;
		
		aimUpSpecial.blendMode = AnimationBlendMode.Blend;
		aimDownSpecial.blendMode = AnimationBlendMode.Blend;
	
		aimUpSpecial.AddMixingTransform( rootBone );
		aimDownSpecial.AddMixingTransform( rootBone );
	}
	
	// Update is called once per frame
	public virtual void Update () {
		// If we are either local and offline or online and master
		if( ( networkSetup.owner != null && Network.player == networkSetup.owner ) ||
		     !statusController.online ) {
			
			mouselook();
		
			AimGun(aimBlend, facingFront);
			
			// Sync all aimController data accross network
			if(statusController.online)
				networkView.RPC("AimGun", RPCMode.Others, aimBlend, facingFront);
		}
	}
	
	public virtual void mouselook () {
		// Look towards the mouse position on screen.
		// Take the 2d mouse coord on screen and map it 
		// to the as far as the camera can see at the players z position.
		Ray mousePointer = Camera.main.ScreenPointToRay(Input.mousePosition);
		
		mouseScreenPos = mousePointer.GetPoint( -mousePointer.origin.z / mousePointer.direction.z);
		
		if(!statusController.specialMode)
			shouldLook = (Vector3.Distance(mouseScreenPos, aimOrigin.position) >= 0.5f);
		else
			shouldLook = (Vector3.Distance(mouseScreenPos, aimOriginSpecial.position) >= 0.5f);
		
		// If the mouse distance is greater than 0.5 from the origin of us aiming then look towards it
		if(shouldLook) {
			// Look down the vector from body position to mouse position
			// and store the angle that is turned onto the 3rd axis
			if(!statusController.specialMode)
				aimOrigin.LookAt(mouseScreenPos, new Vector3(0, 1, 0));
			else
				aimOriginSpecial.LookAt(mouseScreenPos, new Vector3(0, 1, 0));
		}
		
		if(!statusController.specialMode)
			aimVector = aimOrigin.forward;
		else
			aimVector = aimOriginSpecial.forward;
		
		Vector3 beginningForward = aimForward.forward;
		aimAngle = Vector3.Angle(beginningForward, aimVector);
		
		// Face the side of the screen the mouse is on
		if(mouseScreenPos.x >= transform.position.x)
			facingFront = true;
		else
			facingFront = false;
		
		Ray testRay;
		Vector3 testPoint;
		
		// Adjust for recoil during autofiring weapons
		if(weaponController.autoFiring) {
			// We need to adjust the actual aim forward vector to offset recoil
			// Start by calculating the additional vertical aim angle
			if(mouseScreenPos.y > aimOrigin.position.y)
				aimAngle += weaponController.muzzleRiseAngle;
			else
				aimAngle -= weaponController.muzzleRiseAngle;
			
			// Cast a ray from the point of the barrel towards our aim vector
			testRay = new Ray(weaponController.weaponStats.barrel.position, aimVector);
			
			// Get a test point far along that vector
			testPoint = testRay.GetPoint(10000);
			
			// Depending on which side we are firring from
			// rotate the test point around by the angle
			if(facingFront)
				aimVector = RotatePoint(testPoint, weaponController.muzzleRiseAngle) - aimOrigin.position;
			else
				aimVector = RotatePoint(testPoint, -weaponController.muzzleRiseAngle) - aimOrigin.position;
		}
		
		// For every degree we turned the body towards the mouse
		// increment our aimBlend factor towards aiming up/down
		// -90 = full emphasis to down
		// 90 = full emphasis to up
		if(shouldLook) {
			if(!statusController.specialMode) {
				if(mouseScreenPos.y >= aimOrigin.position.y)
					aimBlend = aimAngle / 90;
				else
					aimBlend = -aimAngle / 90;
			}
			else {
				if(mouseScreenPos.y >= aimOriginSpecial.position.y)
					aimBlend = aimAngle / 90;
				else
					aimBlend = -aimAngle / 90;
			}
		}
		
		aimBlend = Mathf.Clamp(aimBlend, -1, 1);
	}
	
	[RPC]
	public virtual void AimGun (float aimAnimBlend, bool facingForward) {
		if(statusController.specialMode) {
			animation.CrossFade("AimFrontSpecial", .2f);
			if(aimAnimBlend >= 0) {
				animation.Play("AimUpSpecial");
				aimUpSpecial.weight = aimAnimBlend;
			}
			if(aimAnimBlend < 0) {
				animation.Play("AimDownSpecial");
				aimDownSpecial.weight = aimAnimBlend * -1;
			}
		}
		else {
			animation.CrossFade("AimFront", .2f);
			if(aimAnimBlend >= 0) {
				animation.Play("AimUp");
				aimUp.weight = aimAnimBlend;
			}
			if(aimAnimBlend < 0) {
				animation.Play("AimDown");
				aimDown.weight = aimAnimBlend * -1;
			}
		}
		
		float yEuler = transform.eulerAngles.y;
		if(facingForward) {
			transform.Rotate(new Vector3(0, -yEuler+90, 0) * Time.deltaTime *30, Space.World);
			SendMessage("RunningForwards", true);
		}
		else {
			transform.Rotate(new Vector3(0, (180-yEuler+90), 0) * Time.deltaTime *30, Space.World);
			SendMessage("RunningForwards", false);
		}
	}
	
	public virtual Vector3 RotatePoint(Vector3 rotatePoint, float rotateAngle) {
		return
			new Vector3()
			{
				x = (rotatePoint.x * Mathf.Cos(rotateAngle*Mathf.Deg2Rad)) - (rotatePoint.y * Mathf.Sin(rotateAngle*Mathf.Deg2Rad)), 
				y = (rotatePoint.x * Mathf.Sin(rotateAngle*Mathf.Deg2Rad)) + (rotatePoint.y * Mathf.Cos(rotateAngle*Mathf.Deg2Rad))
			};
    }
}
