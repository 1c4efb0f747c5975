/*
 * Holds per-target camera tuning values, with the constructor setting a distance modifier of 1, a
 * velocity look-ahead of 0.15 and a maximum look-ahead of 3 by 3.
 */
using UnityEngine;

public class CameraTargetAttributes : MonoBehaviour {
	public CameraTargetAttributes() {
		distanceModifier = 1;
		velocityLookAhead = 0.15f;
		maxLookAhead = new Vector2(3,3);
	}
	
	public float heightOffset;
	public float distanceModifier;
	public float velocityLookAhead;
	public Vector2 maxLookAhead;
}
