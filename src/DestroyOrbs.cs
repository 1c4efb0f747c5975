/*
 * Counts down from the length of the orbs array each time Triggered is received. When the count
 * reaches zero, it sends Triggered on this object.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class DestroyOrbs : MonoBehaviour
{
	public GameObject[] orbs;

	public int orbCount;

	public OfflineLevel offlineLevel;

	public DestroyOrbs()
	{
	}

	public virtual void Start()
	{
		orbCount = Extensions.get_length(orbs);
	}

	public virtual void Update()
	{
	}

	public virtual void Triggered()
	{
		orbCount = checked(orbCount - 1);
		if (orbCount == 0)
		{
			SendMessage("Triggered");
		}
	}

	public virtual void Main()
	{
	}
}
