/*
 * Moves the object around a closed loop made of its own starting position followed by the authored
 * waypoints, tweening to each point in turn and pausing at each for a set time. Start builds the
 * loop and, for untriggered objects, begins movement after the start delay. Triggered objects wait
 * for Triggered, which starts the delay from that moment. Update checks arrival every frame and
 * issues one tween per leg.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MoveWayPoints : MonoBehaviour {

	public bool triggeredObject;
	public Vector3[] waypoints;
	/// <summary>
	/// Index 0 is the starting position and indices 1..n are the waypoints, so two waypoints give
	/// three entries.
	/// </summary>
	private UnityScript.Lang.Array waypointList;
	private int currentWaypoint = 0;
	private int nextWaypoint = 0;
	public int moveSpeed = 5;
	public float waypointWaitTime;
	private float waypointWaitStart;

	public float startDelay;

	private bool startMoving = false;
	private float triggeredTime;

	public IEnumerator Start () {
		if (waypoints.Length > 0) {
			waypointList = new UnityScript.Lang.Array();
			// The start position comes first so the loop returns there after the last waypoint.
			waypointList.Add(transform.position);
			foreach (Vector3 waypoint in waypoints) {
				waypointList.Add(waypoint);
			}
			currentWaypoint = 0;
			nextWaypoint = 0;
		}
		
		if (!triggeredObject) {
			if (startDelay > 0) {
				yield return new WaitForSeconds(startDelay);
				startMoving = true;
			} else {
				startMoving = true;
			}
		}
	}
	

	public void Update () {

		// triggeredTime stays 0 unless Triggered runs, so untriggered objects compare raw
		// Time.time with startDelay.
		if (startMoving && waypoints.Length > 0 && !(Time.time - triggeredTime <= startDelay)) {

			float distanceToWaypoint = Vector3.Distance(transform.position, (Vector3)waypointList[nextWaypoint]);
	
			if (distanceToWaypoint > 0.1f) {
				// The wait clock keeps resetting until the object is within 0.1, so the wait time
				// counts from near arrival, not from entering the 1-unit radius.
				waypointWaitStart = Time.time;
			}
	
			if (distanceToWaypoint < 1 && !(Time.time - waypointWaitStart <= waypointWaitTime)) {
				currentWaypoint = nextWaypoint;
	
				// With three entries, the index runs 1, 2, then wraps to 0.
				if (nextWaypoint < waypointList.length - 1) {
					nextWaypoint += 1;
				} else {
					nextWaypoint = 0;
				}
				
				iTween.MoveTo(gameObject, iTween.Hash("position", waypointList[nextWaypoint], "speed", moveSpeed, "easetype", "easeInOutSine"));
			}
		}

	}

	public void OnDrawGizmosSelected () {
		if (waypoints.Length > 0) {
			for (int i = 0; i < waypoints.Length; i++) { 
				// Labels only the authored points, not the start position; index 0 is drawn as
				// "waypoint01".
				TextGizmo.Draw (waypoints[i], "waypoint0" + (i + 1));
		 		Gizmos.color = Color.blue;
	        	Gizmos.DrawSphere(waypoints[i], 0.5f); 
			}
		}
	}
	
	public void Triggered () {
		triggeredTime = Time.time;
		startMoving = true;
	}
	
}
