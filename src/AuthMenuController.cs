/*
 * Shows a pop-up of four class icons while the AuthMenu button is held, so an authorized local
 * player can hand authorization to another class. Update places the menu at the cursor, highlights
 * the icon under the mouse and records that class in passAuthTo. Releasing the button hides the
 * menu, sends SetAuthorized for the recorded class and clears the player's own authorized flag.
 * SetLocalPlayer must run first; until then Update does nothing.
 */
using System;
using UnityEngine;

[Serializable]
public class AuthMenuController : MonoBehaviour
{
	public Transform menuContainer;
	public GUITexture chaserGui;
	public GUITexture tracerGui;
	public GUITexture commandoGui;
	public GUITexture saboteurGui;
	public GUITexture menuBG;
	public Texture chaserTex;
	public Texture tracerTex;
	public Texture commandoTex;
	public Texture saboteurTex;
	public Texture mOverChaserTex;
	public Texture mOverTracerTex;
	public Texture mOverCommandoTex;
	public Texture mOverSaboteurTex;
	public Texture mAuthChaserTex;
	public Texture mAuthTracerTex;
	public Texture mAuthCommandoTex;
	public Texture mAuthSaboteurTex;
	private StatusController statusController;
	private PlayerNetworkSetup networkSetup;
	private Transform localPlayer;
	private Transform currAuthPlayer;
	private bool isMenuShowing;
	private AuthorizationController authController;
	/// <summary>
	/// The class to hand authorization to when the menu closes. "None" means no class is chosen.
	/// </summary>
	private string passAuthTo = "None";

	public virtual void Start()
	{
		chaserGui.enabled = false;
		tracerGui.enabled = false;
		commandoGui.enabled = false;
		saboteurGui.enabled = false;
		menuBG.enabled = false;
		isMenuShowing = false;
	}

	public virtual void SetLocalPlayer(Transform player)
	{
		localPlayer = player;
		statusController = (StatusController)localPlayer.GetComponent(typeof(StatusController));
		networkSetup = (PlayerNetworkSetup)localPlayer.GetComponent(typeof(PlayerNetworkSetup));
		// The authorization controller is taken from this object rather than the player, the same
		// object HideMenu's SendMessage reaches.
		authController = (AuthorizationController)GetComponent(typeof(AuthorizationController));
	}

	public virtual void Update()
	{
		// UpdateFaces resets every icon first, so a highlight lasts only while the cursor is over
		// that icon. Hovering the class that already holds authorization leaves passAuthTo
		// unchanged. Moving off all icons does not clear passAuthTo, so the last other class
		// hovered stays the target.
		if ((bool)localPlayer && statusController.authorized && isMenuShowing)
		{
			UpdateFaces();
			if (chaserGui.HitTest(Input.mousePosition, Camera.main))
			{
				if (authController.authorizedClass == "Chaser")
				{
					chaserGui.texture = mAuthChaserTex;
				}
				else
				{
					chaserGui.texture = mOverChaserTex;
					passAuthTo = "Chaser";
				}
			}
			else if (tracerGui.HitTest(Input.mousePosition, Camera.main))
			{
				if (authController.authorizedClass == "Tracer")
				{
					tracerGui.texture = mAuthTracerTex;
				}
				else
				{
					tracerGui.texture = mOverTracerTex;
					passAuthTo = "Tracer";
				}
			}
			else if (commandoGui.HitTest(Input.mousePosition, Camera.main))
			{
				if (authController.authorizedClass == "Commando")
				{
					commandoGui.texture = mAuthCommandoTex;
				}
				else
				{
					commandoGui.texture = mOverCommandoTex;
					passAuthTo = "Commando";
				}
			}
			else if (saboteurGui.HitTest(Input.mousePosition, Camera.main))
			{
				if (authController.authorizedClass == "Saboteur")
				{
					saboteurGui.texture = mAuthSaboteurTex;
				}
				else
				{
					saboteurGui.texture = mOverSaboteurTex;
					passAuthTo = "Saboteur";
				}
			}
		}
		// An open menu closes on any frame where the button is not held or there is no local
		// player, and closing is what triggers the hand-off.
		if ((bool)localPlayer && Input.GetButton("AuthMenu"))
		{
			if (!isMenuShowing)
			{
				ShowMenu();
			}
		}
		else if (isMenuShowing)
		{
			HideMenu();
		}
	}

	public virtual void ShowMenu()
	{
		float coordinate;
		Vector3 containerPosition;
		UpdateFaces();
		// Converts the cursor to viewport units and subtracts half the background's width. For
		// example, with an 800-pixel screen, the cursor at 400 and a 200-pixel background: 0.5 -
		// 0.125 = 0.375. The y axis below works the same way.
		coordinate = Input.mousePosition.x / Screen.width - menuBG.pixelInset.width / Screen.width / 2;
		containerPosition = menuContainer.position;
		containerPosition.x = coordinate;
		menuContainer.position = containerPosition;
		coordinate = Input.mousePosition.y / Screen.height - menuBG.pixelInset.height / Screen.height / 2;
		containerPosition = menuContainer.position;
		containerPosition.y = coordinate;
		menuContainer.position = containerPosition;
		chaserGui.enabled = true;
		tracerGui.enabled = true;
		commandoGui.enabled = true;
		saboteurGui.enabled = true;
		menuBG.enabled = true;
		isMenuShowing = true;
	}

	public virtual void HideMenu()
	{
		chaserGui.enabled = false;
		tracerGui.enabled = false;
		commandoGui.enabled = false;
		saboteurGui.enabled = false;
		menuBG.enabled = false;
		isMenuShowing = false;
		// The server calls SetAuthorized directly and clients ask the server by RPC. The local
		// flag is cleared at once without waiting for a reply.
		if (statusController.authorized && "None" != passAuthTo)
		{
			if (Network.isServer)
			{
				SendMessage("SetAuthorized", passAuthTo);
			}
			else
			{
				networkView.RPC("SetAuthorized", RPCMode.Server, new object[] { passAuthTo });
			}
			statusController.authorized = false;
			passAuthTo = "None";
		}
	}

	/// <summary>
	/// Each icon shows its authorized face if it matches authorizedClass, otherwise its plain face.
	/// </summary>
	public virtual void UpdateFaces()
	{
		if (authController.authorizedClass == "Chaser")
		{
			chaserGui.texture = mAuthChaserTex;
		}
		else
		{
			chaserGui.texture = chaserTex;
		}
		if (authController.authorizedClass == "Tracer")
		{
			tracerGui.texture = mAuthTracerTex;
		}
		else
		{
			tracerGui.texture = tracerTex;
		}
		if (authController.authorizedClass == "Commando")
		{
			commandoGui.texture = mAuthCommandoTex;
		}
		else
		{
			commandoGui.texture = commandoTex;
		}
		if (authController.authorizedClass == "Saboteur")
		{
			saboteurGui.texture = mAuthSaboteurTex;
		}
		else
		{
			saboteurGui.texture = saboteurTex;
		}
	}

	public virtual void Main()
	{
	}
}
