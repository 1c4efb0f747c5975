/*
 * CharacterControl's jump settings and jump state. Jump height 1 (with gravity 20 a take-off speed
 * of about 6.32); a press is buffered for timeout seconds, holding the button rises up to
 * extraHeight more, and a new jump waits repeatTime after the last.
 */
[System.Serializable]
public class PlatformerControllerJumping {
	public bool enabled;
	public float height;
	public float extraHeight;
	public float repeatTime;
	public float timeout;

	[System.NonSerialized]
	public bool jumping;
	[System.NonSerialized]
	public bool reachedApex;
	[System.NonSerialized]
	public float lastButtonTime;
	[System.NonSerialized]
	public float lastTime;
	[System.NonSerialized]
	public float lastStartHeight;

	public PlatformerControllerJumping() {
		enabled = true;
		height = 1;
		extraHeight = 1;
		repeatTime = 0.05f;
		timeout = 0.15f;
		lastButtonTime = -10;
		lastTime = -1;
	}
}
