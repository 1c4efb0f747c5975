using System;
using UnityEngine;

[Serializable]
public class PlayerLocal : MonoBehaviour
{
	private Vector3 p;
	private Quaternion r;
	private int m;

	public virtual void Start()
	{
		networkView.observed = this;
	}

	public virtual void OnSerializeNetworkView(BitStream stream)
	{
		p = rigidbody.position;
		r = rigidbody.rotation;
		m = 0;
		stream.Serialize(ref p);
		stream.Serialize(ref r);
		stream.Serialize(ref m);
	}

	public virtual void Main()
	{
	}
}
