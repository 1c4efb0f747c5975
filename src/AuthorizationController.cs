/*
 * Tracks which class and player ID hold authorization across the network. The server resolves a
 * requested class to a player ID and broadcasts the result to the other peers. Each peer flags its
 * local player as authorized if the ID matches.
 */
using System;
using UnityEngine;

[Serializable]
public class AuthorizationController : MonoBehaviour
{
	/// <summary>
	/// Parallel lists: entry i of playerClass belongs to the ID at entry i of playerIDList.
	/// </summary>
	public UnityScript.Lang.Array playerIDList = new UnityScript.Lang.Array();
	public UnityScript.Lang.Array playerClass = new UnityScript.Lang.Array();
	public int authorizedID;
	public string authorizedClass;
	private StatusController statusController;
	private Transform localPlayer;

	[RPC]
	public virtual void SetAuthorized(string pclass)
	{
		if (Network.isServer)
		{
			authorizedClass = pclass;
			authorizedID = -1;
			// If several entries share the class, the last match wins; -1 remains if none match.
			for (int i = 0; i < playerIDList.length; i++)
			{
				if (object.Equals(playerClass[i], pclass))
				{
					authorizedID = Convert.ToInt32(playerIDList[i]);
				}
			}
			// OthersBuffered lets peers that join later receive the current holder too.
			networkView.RPC("BroadcastAuthorization", RPCMode.OthersBuffered, new object[] { authorizedID, authorizedClass });
			if ((bool)localPlayer && statusController.myID == authorizedID)
			{
				statusController.authorized = true;
			}
		}
	}

	[RPC]
	public virtual void BroadcastAuthorization(int id, string pClass)
	{
		authorizedID = id;
		authorizedClass = pClass;
		if ((bool)localPlayer && statusController.myID == id)
		{
			statusController.authorized = true;
		}
	}

	public virtual void SetLocalPlayer(Transform t)
	{
		localPlayer = t;
		statusController = (StatusController)localPlayer.GetComponent(typeof(StatusController));
	}

	public virtual void Main()
	{
	}
}
