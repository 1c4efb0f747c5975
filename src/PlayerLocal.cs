/*
 * Makes the network view observe this component and write the rigidbody's position and rotation
 * plus a zero integer on each serialization.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerLocal : MonoBehaviour
{
	private Vector3 position;
	private Quaternion rotation;
	private int m;

	public virtual void Start()
	{
		networkView.observed = this;
	}

	public virtual void OnSerializeNetworkView(BitStream stream)
	{
		position = rigidbody.position;
		rotation = rigidbody.rotation;
		m = 0;
		stream.Serialize(ref position);
		stream.Serialize(ref rotation);
		stream.Serialize(ref m);
	}

	public virtual void Main()
	{
	}
}
