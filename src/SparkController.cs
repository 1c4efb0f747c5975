using UnityEngine;
using System.Collections;

[System.Serializable]
public class SparkController : MonoBehaviour {
	public virtual IEnumerator Start() {
		yield return new WaitForSeconds(0.5f);

		Destroy(gameObject);
	}
	
	public virtual void AddDeflection(float xDeflection) {
		float clampedDeflection = (xDeflection * 0.05f);
		
		
		ParticleEmitter component = (ParticleEmitter)GetComponent(typeof(ParticleEmitter));
		Vector3 localVelocity = component.localVelocity;
		localVelocity.x = clampedDeflection;
		component.localVelocity = localVelocity;
	}
}
