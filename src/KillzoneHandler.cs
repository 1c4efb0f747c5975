/*
 * Relays a Player-tagged collider entering or leaving this trigger to the root object as
 * killzoneEnter or killzoneExit, which EnemyAI uses to start and stop targeting.
 */
using UnityEngine;


public class KillzoneHandler : MonoBehaviour {
	/// <summary>
	/// Set true in the constructor and never changed here, so both checks pass for any
	/// Player-tagged collider.
	/// </summary>
	bool isAlive;

	public KillzoneHandler() {
		isAlive = true;
	}
	
	// Start
	void Start () {
	}
	
	void OnTriggerEnter(Collider other)
	{
		//checks to see if the killzone hasn't been triggered and the triggering object is the player
		if(isAlive && other.tag == "Player") {
			//Send a message up the hierarchy
			transform.root.gameObject.SendMessage("killzoneEnter", other.gameObject);
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		//checks to see if the killzone hasn't been triggered and the triggering object is the player
		if(isAlive && other.tag == "Player") {
			//Send a message up the hierarchy
			transform.root.gameObject.SendMessage("killzoneExit", other.gameObject);
		}
	}
}
