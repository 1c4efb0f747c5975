/*
 * Removes its spark object half a second after it starts, and AddDeflection can set a sideways
 * particle velocity before then.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class SparkController : MonoBehaviour {
	public virtual IEnumerator Start() {
		yield return new WaitForSeconds(0.5f);

		Destroy(gameObject);
	}
	
	public virtual void AddDeflection(float xDeflection) {
		// For example, an input of 20 gives a local x velocity of 1.
		float scaledDeflection = (xDeflection * 0.05f);
		
		
		ParticleEmitter emitter = (ParticleEmitter)GetComponent(typeof(ParticleEmitter));
		Vector3 localVelocity = emitter.localVelocity;
		localVelocity.x = scaledDeflection;
		emitter.localVelocity = localVelocity;
	}
}
