/*
 * Sends raw vertical and smoothed horizontal axes to the server whenever either changes. The
 * server writes them into targetController.
 */
using System;
using UnityEngine;

[Serializable]
public class NetworkInputController : MonoBehaviour
{
	public MovementController targetController;
	private float verticalInput;
	private float horizontalInput;
	private float lastVerticalInput;
	private float lastHorizontalInput;

	public virtual void Update()
	{
		verticalInput = Input.GetAxisRaw("Vertical");
		horizontalInput = Input.GetAxis("Horizontal");
		if (verticalInput != lastVerticalInput || horizontalInput != lastHorizontalInput)
		{
			// Skips sending until the network view has an assigned ID.
			if (networkView.viewID != NetworkViewID.unassigned)
			{
				networkView.RPC("SendUserInput", RPCMode.Server, new object[] { horizontalInput, verticalInput });
			}
		}
		lastVerticalInput = verticalInput;
		lastHorizontalInput = horizontalInput;
	}

	[RPC]
	public virtual void SendUserInput(float h, float v)
	{
		// targetController must be set, or this RPC has nowhere to store the input.
		targetController.serverHorizontalInput = h;
		targetController.serverVerticalInput = v;
	}

	public virtual void Main()
	{
	}
}
