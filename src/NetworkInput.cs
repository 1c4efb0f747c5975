/*
 * Sends the owning player's movement axes to the server and toggles special mode on every peer.
 * Input is read only on the owner's machine once StatusController reports online. Movement goes
 * out only when an axis changes, and the server stores the latest values in the public server
 * fields.
 */
using System;
using UnityEngine;

[Serializable]
public class NetworkInput : MonoBehaviour
{
	private float verticalInput;
	private float horizontalInput;
	private float lastVerticalInput;
	private float lastHorizontalInput;
	private PlayerNetworkSetup networkSetup;
	private StatusController statusController;
	public float serverHorizontalInput;
	public float serverVerticalInput;
	public bool serverSpecialInput;

	public virtual void Start()
	{
		networkSetup = (PlayerNetworkSetup)GetComponent(typeof(PlayerNetworkSetup));
		statusController = (StatusController)GetComponent(typeof(StatusController));
	}

	public virtual void Update()
	{
		if (statusController.online && Network.player == networkSetup.owner)
		{
			verticalInput = Input.GetAxisRaw("Vertical");
			// GetAxis is smoothed, so horizontal input changes over several frames and sends one
			// update per frame while it ramps.
			horizontalInput = Input.GetAxis("Horizontal");
			if (verticalInput != lastVerticalInput || horizontalInput != lastHorizontalInput)
			{
				if (Network.isServer)
				{
					SendMovementInput(horizontalInput, verticalInput);
				}
				else if (Network.isClient)
				{
					networkView.RPC("SendMovementInput", RPCMode.Server, new object[] { horizontalInput, verticalInput });
				}
			}
			// Special toggles mode: it turns on if currently off and off if on, applied locally
			// and on the other peers. Only an authorized player can toggle.
			if (statusController.authorized && !statusController.specialMode && Input.GetButtonDown("Special"))
			{
				SendMessage("HandleSpecial", true);
				networkView.RPC("HandleSpecial", RPCMode.Others, new object[] { true });
			}
			else if (statusController.authorized && statusController.specialMode && Input.GetButtonDown("Special"))
			{
				SendMessage("HandleSpecial", false);
				networkView.RPC("HandleSpecial", RPCMode.Others, new object[] { false });
			}
			// Remembered after every frame so unchanged input sends nothing.
			lastVerticalInput = verticalInput;
			lastHorizontalInput = horizontalInput;
		}
	}

	[RPC]
	public virtual void SendMovementInput(float HInput, float VInput)
	{
		serverHorizontalInput = HInput;
		serverVerticalInput = VInput;
	}

	public virtual void Main()
	{
	}
}
