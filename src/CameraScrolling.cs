/*
 * The main camera's follower. After everything has moved (LateUpdate) it eases toward its target
 * in the play plane (x, y), keeping its own z distance from that plane. A target with
 * CameraTargetAttributes moves the view up by heightOffset, scales the distance by
 * distanceModifier and looks ahead along the target's velocity (times velocityLookAhead, at most
 * maxLookAhead). CameraLock and selectChar set a new target; SniperMode and RocketMode pull the
 * camera back while on.
 */
using UnityEngine;

[System.Serializable]
public class CameraScrolling : MonoBehaviour {
	public CameraScrolling() {
		springiness = 4;
		sniperDistance = 10;
		rocketDistance = 5;
	}

	public Transform target;
	public float springiness;
	public float sniperDistance;
	public float rocketDistance;

	private float distance;
	private bool sniperMode;
	private bool rocketMode;
	private Transform lastTarget;
	private Vector3 lastTargetPos;

	void Awake() {
		// The camera's own distance to the play plane (z = 0), as the scene placed it.
		distance = -transform.position.z;
	}

	void LateUpdate() {
		if (!target) return;
		if (target != lastTarget) {
			lastTarget = target;
			lastTargetPos = target.position;
		}
		Vector3 velocity = (target.position - lastTargetPos) / Time.deltaTime;
		lastTargetPos = target.position;

		float height = 0;
		float modifier = 1;
		Vector2 lookAhead = Vector2.zero;
		CameraTargetAttributes attributes = target.GetComponent<CameraTargetAttributes>();
		if (attributes) {
			height = attributes.heightOffset;
			modifier = attributes.distanceModifier;
			lookAhead.x = Mathf.Clamp(velocity.x * attributes.velocityLookAhead, -attributes.maxLookAhead.x, attributes.maxLookAhead.x);
			lookAhead.y = Mathf.Clamp(velocity.y * attributes.velocityLookAhead, -attributes.maxLookAhead.y, attributes.maxLookAhead.y);
		}

		float pullBack = (sniperMode ? sniperDistance : 0) + (rocketMode ? rocketDistance : 0);
		Vector3 goal = new Vector3(target.position.x + lookAhead.x, target.position.y + height + lookAhead.y, target.position.z - (distance * modifier + pullBack));
		transform.position = Vector3.Lerp(transform.position, goal, springiness * Time.deltaTime);
	}

	void CameraLock(Transform newTarget) {
		target = newTarget;
	}

	void selectChar(Transform newTarget) {
		target = newTarget;
	}

	void SniperMode(bool on) {
		sniperMode = on;
	}

	void RocketMode(bool on) {
		rocketMode = on;
	}
}
