/*
 * Damageable capsule. Each hit plays a sound and subtracts damage. Once health drops below zero,
 * it loses its mesh and collider, explodes, and after 1.5 seconds reloads the level number held by
 * OfflineLevel on OfflineLevelControl.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Capsule : MonoBehaviour
{
	public int health;

	public GameObject explosion;

	public AudioClip hitAudio;

	public AudioClip explodeAudio;

	public Capsule()
	{
		health = 60;
	}

	public virtual void Update()
	{
	}

	public virtual IEnumerator OnHit(HitInfo hitInfo)
	{
		audio.PlayOneShot(hitAudio, 0.5f);
		health = checked(health - hitInfo.damage);
		// The test is strictly below zero, so from 60, exactly 60 damage leaves it alive at 0.
		if (health < 0)
		{
			Destroy(GetComponent(typeof(MeshRenderer)));
			Destroy(GetComponent(typeof(CapsuleCollider)));
			audio.PlayOneShot(explodeAudio, 0.5f);
			Instantiate(explosion, transform.position, transform.rotation);
			yield return new WaitForSeconds(1.5f);
			int levelNumber = RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(GameObject.Find("OfflineLevelControl").GetComponent(typeof(OfflineLevel)), "levelNumber"));
			Application.LoadLevel(levelNumber);
		}
	}

	public virtual void Main()
	{
	}
}
