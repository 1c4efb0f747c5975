/*
 * Draws the connection and character-select GUI for a level in three stages. While disconnected it
 * offers connect and server buttons with IP and port fields. Once connected, four icon buttons
 * send OnSelectChar with a class name to this object. After a selection, it shows a disconnect
 * button, HP and lives.
 */
using System;
using UnityEngine;

[Serializable]
public class LevelControl : MonoBehaviour
{
	public int totalLives = 5;
	public Texture2D chaser_icon;
	public Texture2D commando_icon;
	public Texture2D tracer_icon;
	public Texture2D saboteur_icon;
	public object player_controller;
	private bool char_selected;
	public string remoteIP = "127.0.0.1";
	public int remotePort = 25000;
	public int listenPort = 25000;
	public bool useNAT;

	public virtual void Start()
	{
	}

	public virtual void OnGUI()
	{
		if (Network.peerType == NetworkPeerType.Disconnected)
		{
			// Connect uses remotePort, while Start Server listens on listenPort and accepts up to
			// 4 connections.
			GUILayout.BeginVertical(new GUILayoutOption[] {  });
			if (GUILayout.Button("Connect", new GUILayoutOption[] {  }))
			{
				Network.Connect(remoteIP, remotePort);
			}
			if (GUILayout.Button("Start Server", new GUILayoutOption[] {  }))
			{
				Network.InitializeServer(4, listenPort, useNAT);
			}
			GUILayout.EndVertical();
			remoteIP = GUILayout.TextField(remoteIP, new GUILayoutOption[] { GUILayout.MinWidth(100f) });
			int port;
			// Unparseable port text leaves remotePort unchanged, so the field shows the last valid
			// number on the next frame.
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
			// Each button sets char_selected, which moves the GUI to its final stage on the next
			// OnGUI call.
			if (GUI.Button(new Rect(20f, 40f, 80f, 80f), chaser_icon))
			{
				SendMessage("OnSelectChar", "Chaser");
				char_selected = true;
			}
			if (GUI.Button(new Rect(110f, 40f, 80f, 80f), commando_icon))
			{
				SendMessage("OnSelectChar", "Commando");
				char_selected = true;
			}
			if (GUI.Button(new Rect(200f, 40f, 80f, 80f), tracer_icon))
			{
				SendMessage("OnSelectChar", "Tracer");
				char_selected = true;
			}
			if (GUI.Button(new Rect(290f, 40f, 80f, 80f), saboteur_icon))
			{
				SendMessage("OnSelectChar", "Saboteur");
				char_selected = true;
			}
		}
		else
		{
			if (GUILayout.Button("Disconnect", new GUILayoutOption[] {  }))
			{
				Network.Disconnect(200);
			}
			// HP is read by name from player_controller at run time, so that object must expose
			// healthPoints.
			global::UnityScript.Lang.UnityRuntimeServices.Invoke(typeof(GUI), "Label", new object[] { new Rect(20f, 20f, 80f, 20f), "HP: " + global::UnityScript.Lang.UnityRuntimeServices.GetProperty(player_controller, "healthPoints") }, typeof(MonoBehaviour));
			GUI.Label(new Rect(20f, 40f, 80f, 20f), "Lives: " + System.Convert.ToString(totalLives));
		}
	}

	public virtual void Main()
	{
	}
}
