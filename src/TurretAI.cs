/*
 * Runs a turret as a string-keyed state machine. FixedUpdate picks the first listed object within
 * engageRange, search plans a rotation, rotate slerps toward it and replans on arrival, and fire
 * shoots once and returns to search. CalculateRotation drops targets that move beyond engageRange
 * and switches to fire only when the remaining turn is under 2 degrees and reloadTime has passed.
 * A shot is either a ballistic physics projectile or an instant raycast, and clip and reload
 * timing set when the next shot may happen.
 */
using UnityEngine;
using System;

public class TurretAI : MonoBehaviour {
	public bool showRangesInEditor;
	
	public TurretAI() {
		showRangesInEditor = true;
		engageRange = 20;
		fireRange = 15;
		thinkDelay = 0.5f;
		fireSpeed = 0.5f;
		reloadSpeed = 4;
		// With −1, clipCount never enters the decrement branch, so the turret never reloads and
		// waits only fireSpeed between shots.
		clipSize = -1;
		rotateSpeed = 90;
		targetLockAnimation = "targetlocked";
		fireAnimation = "fire";
		reloadAnimation = "reload";
		mode = "search";

	}
	
	public GameObject[] attackThese;
	
	private GameObject currentTarget;
	
	public Transform rotatingPart;
	public Transform endOfBarrel;
	public float engageRange;
	public float fireRange;
	public GameObject fireEffect;
	public GameObject hitEffect;
	public GameObject missEffect;
	public GameObject reloadEffect;
	public GameObject targetLockEffect;
	
	public bool isAngledProjectile;
	public TurretAIProjectile projectilePrefab;
	
	//Turret behaviour
	public float thinkDelay;
	public float fireSpeed;
	public float reloadSpeed;
	public int clipSize;
	public float rotateSpeed;
	
	//Turret animation
	public Animation animationComponent;
	public String targetLockAnimation;
	public String fireAnimation;
	public String reloadAnimation;
	
	private String mode;
	private Vector3 targetPoint;
	private float thinkTime;
	private Quaternion rotateStart;
	private Quaternion rotateTarget;
	private float rotateAngle;
	private float rotateStartTime;
	private float elevAngle;
	private float projectileSpeedSq;
	private float reloadTime;
	private float projectileSpeed;
	private int clipCount;
	private bool moved;

	// Use this for initialization
	void Start () {
		// Launch speed is chosen so that v² = 2·g·fireRange; with g = 9.81 and fireRange 15, v² =
		// 294.3 and v ≈ 17.2, which gives a flat-ground maximum range of v²/g = 30.
		projectileSpeedSq = -Physics.gravity.y * fireRange * 2f;
		projectileSpeed = Mathf.Sqrt(projectileSpeedSq);
		clipCount = clipSize;
	}
	
	// Update is called once per frame
	void Update () {
		if(mode == "search") {
			if(currentTarget) {
				mode = "rotate";
				CalculateRotation();
			}
		}
		
		if(mode == "rotate") {
			if(currentTarget) {
				float phase = 1;
				if(rotateAngle != 0)
					phase = (Time.time - rotateStartTime) * (rotateSpeed/rotateAngle);
				if(phase < 1) {
					rotatingPart.transform.rotation = Quaternion.Slerp(rotateStart, rotateTarget, phase);
				} else {
					// Replanning from the new pose either fires when aligned or starts another
					// turn toward the target's current position.
					CalculateRotation();
				}
			}
		}
		
		if(mode == "fire") {
			// thinkTime moves forward only when the turret had to turn before locking, so a turret
			// that is already aimed fires at once.
			if(Time.time > thinkTime) {
				if(isAngledProjectile)
					FireAngledProjectile();
				else
					FireRaycastProjectile();
				// Only a positive count is decremented. After the last round of a clip the wait is
				// reloadSpeed (4 s by default) and the clip refills; otherwise the wait is
				// fireSpeed.
				if(clipCount > 0) {
					clipCount--;
					if(clipCount == 0) {
						reloadTime = Time.time + reloadSpeed;
						clipCount = clipSize;
						if(animationComponent != null && reloadAnimation != null)
							animationComponent.Play(reloadAnimation);
						if(reloadEffect != null)
							Instantiate(reloadEffect, endOfBarrel.transform.position, rotatingPart.rotation);
					} else {
						reloadTime = Time.time + fireSpeed;
					}
				} else {
					reloadTime = Time.time + fireSpeed;
				}
				// Clearing moved and returning to search makes the turret re-aim before every
				// shot.
				moved = false;
				mode = "search";
			}
		}
	}
	
	void FixedUpdate() {
		// A destroyed target also compares equal to null, so a new one is sought.
		if(currentTarget == null)
			AcquireTarget();
	}
	
	void CalculateRotation() {
		targetPoint = currentTarget.transform.position;
		rotateStart = rotatingPart.transform.rotation;
		Vector3 direction = targetPoint - rotatingPart.transform.position;
		
		if(direction.magnitude > engageRange) {
			currentTarget = null;
			UPMessenger.Broadcast("TurretLostTarget", this); //UP Messaging
			mode = "search";
		} else {
			rotateStartTime = Time.time;
			rotateTarget = Quaternion.LookRotation(direction);
			
			if(isAngledProjectile) {
				float gravity = Physics.gravity.y;
				// Solves range = v²·sin(2θ)/g for θ. Because gravity is negative the angle is
				// negative, which tilts the barrel up about x. For a target 15 units away with v²
				// = 294.3: asin(−9.81·15/294.3) = asin(−0.5) = −30°, halved to −15°. Targets
				// beyond 2·fireRange push the asin argument past 1 and give NaN.
				elevAngle = 0.5f * Mathf.Asin(gravity * direction.magnitude / projectileSpeedSq) * Mathf.Rad2Deg;
				if (float.IsNaN(elevAngle))
					elevAngle = -89; //this will make the turret point directly up
				rotateTarget = rotateTarget * Quaternion.Euler(elevAngle, 0, 0);
			}
			
			rotateAngle = Quaternion.Angle(rotateStart, rotateTarget);
			
			//The cleverness of the line below is that if there is no rotation at
			//all then we don't need to hang about waiting for it to begin.
			if(Mathf.Abs(rotateAngle) < 2 && Time.time > reloadTime) {
				mode = "fire";
				if(animationComponent != null && targetLockAnimation != null)
					animationComponent.Play(targetLockAnimation);
				if(targetLockEffect != null)
					Instantiate(targetLockEffect, endOfBarrel.transform.position, rotatingPart.rotation);
				if(moved)
					thinkTime = Time.time + thinkDelay;
			} else {
				moved = true;
			}
		}
	}
	
	void FireAngledProjectile() {
		// The turret is set on the prefab itself, so each copy made from it carries this turret as
		// the owner it reports in ShotByTurret.
		projectilePrefab.turret = this;
		if(fireEffect != null)
			Instantiate(fireEffect, endOfBarrel.position, rotatingPart.rotation);
		GameObject instProjectile = (GameObject)Instantiate(projectilePrefab.gameObject, endOfBarrel.position, rotatingPart.rotation);
		Rigidbody instProjectileRigidbody = instProjectile.rigidbody;
		// VelocityChange sets the launch speed directly, regardless of mass.
		instProjectileRigidbody.AddForce(rotatingPart.transform.TransformDirection(Vector3.forward).normalized * projectileSpeed, ForceMode.VelocityChange);
	}
	
	void FireRaycastProjectile() {
		Vector3 direction = targetPoint - endOfBarrel.position;
		RaycastHit hit = new RaycastHit();
		if(fireEffect != null)
			Instantiate(fireEffect, endOfBarrel.position, rotatingPart.rotation);
		// The ray aims at the point recorded when the rotation was planned, not at the target's
		// current position, and is limited to fireRange.
		if(Physics.Raycast(endOfBarrel.position, direction, out hit, fireRange)) {
			if(hitEffect != null) {
				Instantiate(hitEffect, hit.point, rotatingPart.rotation);
			}
			GameObject hitObject = hit.collider.gameObject;
			hitObject.BroadcastMessage("ShotByTurret", this, SendMessageOptions.DontRequireReceiver);
		} else {
			if(missEffect != null) {
				Instantiate(missEffect, targetPoint, rotatingPart.rotation);
			}
		}
	}
	
	void AcquireTarget() {
		// This routine is run by FixedUpdate while there is no current target
		for(int i = 0; i < attackThese.Length; i++) {
			// Distance is measured from the turret's origin, and the first entry in array order
			// within range wins, not the nearest.
			if(attackThese[i] && (transform.position - (attackThese[i].transform.position)).magnitude < engageRange) {
				currentTarget = attackThese[i];
				UPMessenger.Broadcast("TurretSeenPlayer", this); //UP Messaging
				break;
			}
		}
	}
	
	//This renders extra debugging info in the Scene view
	void OnDrawGizmos() {
		if(showRangesInEditor) {
			Gizmos.color = new Color(1,0.6f,0.2f);
			Gizmos.DrawWireSphere(transform.position,engageRange);
			// The fire-range sphere is drawn only for raycast turrets.
			if(!isAngledProjectile) {
				Gizmos.color = new Color(1,0.2f,0.2f);
				Gizmos.DrawWireSphere(transform.position,fireRange);
			}
		}
	}
}
