/*
 * Shootable orb that ignores hits until isActive is set. Each hit plays a sound and subtracts
 * damage. When hp drops to zero or below, it adds orbBonus to the level score, asks for a score
 * pop-up, counts itself off on the DestroyOrbs above it (Triggered), turns off its visibility
 * control, spawns an explosion, and removes its collider and mesh. A second later, it hands the
 * line from BasicVectorShapes and this object to VectorManager.DestroyObject.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class OrbController : MonoBehaviour
{
	public int hp;

	public int orbBonus;

	public bool isActive;

	public ParticleEmitter orbExplode;

	public AudioClip orbExplodeSnd;

	public AudioClip orbHitSnd;

	public OrbController()
	{
		hp = 20;
		orbBonus = 50;
	}

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
	}

	public virtual IEnumerator OnHit(HitInfo hitInfo)
	{
		if (!isActive)
		{
			yield break;
		}
		audio.PlayOneShot(orbHitSnd, 0.6f);
		hp = checked(hp - hitInfo.damage);
		// At hp 20, two 10-damage hits finish it. Any hp of 1 or more just returns.
		if (hp >= 1)
		{
			yield break;
		}
		UnityRuntimeServices.Invoke(GameObject.Find("OfflineLevelControl").GetComponent(typeof(OfflineLevel)), "AddScore", new object[1] { orbBonus }, typeof(MonoBehaviour));
		// DontRequireReceiver keeps this working when nothing on the object handles SpawnScore.
		SendMessage("SpawnScore", orbBonus, SendMessageOptions.DontRequireReceiver);
		SendMessageUpwards("Triggered", SendMessageOptions.DontRequireReceiver);
		audio.PlayOneShot(orbExplodeSnd);
		RuntimeServices.SetProperty(GetComponent(typeof(VisibilityControlAlways)), "enabled", false);
		Instantiate(orbExplode, transform.position, transform.rotation);
		Destroy(GetComponent(typeof(SphereCollider)));
		Destroy(GetComponent(typeof(MeshRenderer)));
		yield return new WaitForSeconds(1f);
		VectorLine line = (VectorLine)RuntimeServices.Coerce(UnityRuntimeServices.GetProperty(GetComponent(typeof(BasicVectorShapes)), "vectorline"), typeof(VectorLine));
		VectorManager.DestroyObject(line, gameObject);
	}

	public virtual void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(transform.position, 1f);
	}

	public virtual void Main()
	{
	}
}
