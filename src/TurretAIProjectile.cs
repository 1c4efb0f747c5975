/*
 * Acts as a projectile that, on any trigger contact, broadcasts ShotByTurret with its owning
 * turret to the object hit, then removes itself and spawns an optional explosion. Awake logs an
 * error unless its collider is a trigger.
 */
using UnityEngine;

public class TurretAIProjectile : MonoBehaviour {
	public TurretAI turret;
	public GameObject explosionEffect;
	
	void Awake() {
		if(collider == null)
			Debug.LogError("TurretAIProjectile: must have a Collider attached (and set to trigger).");
		else if(!collider.isTrigger)
			Debug.LogError("TurretAIProjectile: attached collider must be a trigger");
	}
	
	void OnTriggerEnter(Collider other) {
		other.gameObject.BroadcastMessage("ShotByTurret", turret, SendMessageOptions.DontRequireReceiver);
		Destroy(gameObject);
		if(explosionEffect)
			Instantiate(explosionEffect, transform.position, transform.rotation);
	}
}
