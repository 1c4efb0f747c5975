/*
 * On network instantiation, copies owned by another peer get a "Remote" name suffix and have their
 * CharacterControl and CharacterWeapon disabled.
 */
using System;
using UnityEngine;

[Serializable]
public class NetworkInit : MonoBehaviour
{
	public virtual void OnNetworkInstantiate(NetworkMessageInfo msg)
	{
		print(Convert.ToString(transform.name) + " instantiated");
		if (networkView.isMine)
		{
			return;
		}
		name = name + "Remote";
		Boo.Lang.Runtime.RuntimeServices.SetProperty(GetComponent(typeof(CharacterControl)), "enabled", false);
		Boo.Lang.Runtime.RuntimeServices.SetProperty(GetComponent(typeof(CharacterWeapon)), "enabled", false);
	}

	public virtual void Main()
	{
	}
}
