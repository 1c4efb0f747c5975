/*
 * Reloads the current level when an object tagged Player enters this trigger.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class DeathTrigger : MonoBehaviour
{
	private int levelNumber;

	public DeathTrigger()
	{
	}

	public virtual void Start()
	{
		// Read once in Start, so OfflineLevelControl must exist when the scene starts.
		levelNumber = RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(GameObject.Find("OfflineLevelControl").GetComponent(typeof(OfflineLevel)), "levelNumber"));
	}

	public virtual void Update()
	{
	}

	public virtual void OnTriggerEnter(Collider other)
	{
		if (other.transform.tag == "Player")
		{
			Application.LoadLevel(levelNumber);
			// Removes this component so it can't request the load again.
			Destroy(this);
		}
	}

	public virtual void Main()
	{
	}
}
