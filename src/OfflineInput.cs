/*
 * Reads the movement axes and the Special button each frame for an offline player. It copies the
 * axes into the public server fields when either has changed since the last frame. While the
 * StatusController reports authorized, a Special press sends HandleSpecial true to leave normal
 * mode or false to leave special mode. The StatusController is fetched in Start, so it must sit on
 * the same GameObject.
 */
using UnityEngine;

[System.Serializable]
public class OfflineInput : MonoBehaviour {
	private float verticalInput;
	private float horizontalInput;
	private float lastVerticalInput;
	private float lastHorizontalInput;
	private PlayerNetworkSetup networkSetup;
	private StatusController statusController;

	public float serverHorizontalInput;
	public float serverVerticalInput;
	public bool serverSpecialInput;

	public void Start () {
		statusController = GetComponent<StatusController>();
	}

	public void Update () {
		verticalInput = Input.GetAxisRaw("Vertical");
		horizontalInput = Input.GetAxis("Horizontal");
		
		// If neither axis changed, the fields already hold the same values from an earlier frame.
		if (verticalInput != lastVerticalInput || horizontalInput != lastHorizontalInput ) {
			serverHorizontalInput = horizontalInput;
			serverVerticalInput = verticalInput;
		}
			
		if (statusController.authorized && !statusController.specialMode && (Input.GetButtonDown("Special"))) {
			SendMessage("HandleSpecial", true);
		}
		else if (statusController.authorized && statusController.specialMode && (Input.GetButtonDown("Special"))) {	
			SendMessage("HandleSpecial", false);
		}

		// These are stored after the comparison so the next frame compares against this frame's
		// values.
		lastVerticalInput = verticalInput;
		lastHorizontalInput = horizontalInput;		
	}
}
