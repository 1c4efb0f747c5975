/*
 * Draws the same three-stage connection, character-select and disconnect GUI. Here a character
 * pick is sent as a SpawnPlayer RPC to every peer instead of a local message. player_status is set
 * from outside by PlayerNetworkSetup when the local player is spawned.
 */
using System;
using UnityEngine;

[Serializable]
public class LevelController : MonoBehaviour
{
	public int totalLives = 5;
	public Texture2D chaser_icon;
	public Texture2D commando_icon;
	public Texture2D tracer_icon;
	public Texture2D saboteur_icon;
	/// <summary>
	/// NonSerialized keeps this from being saved with the component. It holds the local player's
	/// StatusController.
	/// </summary>
	[NonSerialized] public object player_status;
	private bool char_selected;
	private bool isServer;
	public string remoteIP = "127.0.0.1";
	public int remotePort = 25000;
	public int listenPort = 25000;
	public bool useNAT;

	public virtual void OnGUI()
	{
		if (Network.peerType == NetworkPeerType.Disconnected)
		{
			GUILayout.BeginVertical(new GUILayoutOption[] {  });
			if (GUILayout.Button("Connect", new GUILayoutOption[] {  }))
			{
				Network.Connect(remoteIP, remotePort);
			}
			if (GUILayout.Button("Start Server", new GUILayoutOption[] {  }))
			{
				isServer = true;
				Network.InitializeServer(4, listenPort, useNAT);
			}
			GUILayout.EndVertical();
			remoteIP = GUILayout.TextField(remoteIP, new GUILayoutOption[] { GUILayout.MinWidth(100f) });
			int port;
			// A failed parse keeps the old port, so the field falls back to it on the next frame.
			if (int.TryParse(GUILayout.TextField(Convert.ToString(remotePort), new GUILayoutOption[] {  }), out port))
			{
				remotePort = port;
			}
		}
		else if (!char_selected)
		{
			GUI.Box(new Rect(10f, 10f, 370f, 140f), "Character Select");
			GUI.Label(new Rect(20f, 120f, 80f, 20f), "Chaser");
			GUI.Label(new Rect(110f, 120f, 80f, 20f), "Commando");
			GUI.Label(new Rect(200f, 120f, 80f, 20f), "Tracer");
			GUI.Label(new Rect(290f, 120f, 80f, 20f), "Saboteur");
			if (GUI.Button(new Rect(20f, 40f, 80f, 80f), chaser_icon))
			{
				// AllBuffered runs SpawnPlayer on every peer, including this one and any that join
				// later, with the chosen class and the picking player.
				networkView.RPC("SpawnPlayer", RPCMode.AllBuffered, new object[] { "Chaser", Network.player });
				char_selected = true;
			}
			if (GUI.Button(new Rect(110f, 40f, 80f, 80f), commando_icon))
			{
				networkView.RPC("SpawnPlayer", RPCMode.AllBuffered, new object[] { "Commando", Network.player });
				char_selected = true;
			}
			if (GUI.Button(new Rect(200f, 40f, 80f, 80f), tracer_icon))
			{
				networkView.RPC("SpawnPlayer", RPCMode.AllBuffered, new object[] { "Tracer", Network.player });
				char_selected = true;
			}
			if (GUI.Button(new Rect(290f, 40f, 80f, 80f), saboteur_icon))
			{
				networkView.RPC("SpawnPlayer", RPCMode.AllBuffered, new object[] { "Saboteur", Network.player });
				char_selected = true;
			}
		}
		else if (GUILayout.Button("Disconnect", new GUILayoutOption[] {  }))
		{
			Network.Disconnect(200);
		}
	}

	public virtual void Main()
	{
	}
}
