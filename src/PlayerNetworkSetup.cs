/*
 * Assigns a spawned player object to its owner and class. For the local player it sets ID and
 * class, points the camera and level controls at it, and sets authorized to true on the server and
 * false on clients. Remote copies lose their AudioListener.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerNetworkSetup : MonoBehaviour
{
	[NonSerialized] public NetworkPlayer owner;
	[NonSerialized] public int playerNumber;
	private StatusController statusController;

	public bool isMine { get { return owner == Network.player; } }

	[RPC]
	public virtual void SetPlayer(NetworkPlayer newPlayer, string characterClass)
	{
		statusController = (StatusController)GetComponent("StatusController");
		owner = newPlayer;
		Boo.Lang.Runtime.RuntimeServices.SetProperty(GetComponent(typeof(StatusController)), "playerClass", characterClass);
		statusController.online = true;
		if (newPlayer == Network.player)
		{
			// The player ID is parsed from the NetworkPlayer's string form.
			int playerId = global::UnityScript.Lang.UnityBuiltins.parseInt(newPlayer + string.Empty);
			Camera.main.SendMessage("CameraLock", transform);
			statusController.myID = playerId;
			statusController.playerClass = characterClass;
			GameObject levelControl = GameObject.Find("LevelControl");
			Boo.Lang.Runtime.RuntimeServices.SetProperty(levelControl.GetComponent(typeof(LevelController)), "player_status", GetComponent(typeof(StatusController)));
			// SendMessage reaches every component on the LevelControl object that has
			// SetLocalPlayer.
			levelControl.SendMessage("SetLocalPlayer", transform);
			if (Network.isServer)
			{
				// The server player broadcasts its own authorization to all peers, buffered for
				// late joiners.
				levelControl.networkView.RPC("BroadcastAuthorization", RPCMode.AllBuffered, new object[] { playerId, characterClass });
				statusController.authorized = true;
			}
			else
			{
				statusController.authorized = false;
			}
		}
		else
		{
			// Disabling the audio listener leaves only the local player's copy listening.
			Boo.Lang.Runtime.RuntimeServices.SetProperty(GetComponent(typeof(AudioListener)), "enabled", false);
		}
	}

	public virtual void OnServerInitialized()
	{
		Debug.Log("Server player is " + Network.player);
	}

	public virtual void OnPlayerConnected(NetworkPlayer newPlayer)
	{
		Debug.Log("Client player is " + newPlayer);
	}

	public virtual void Main()
	{
	}
}
