/*
 * Draws a line from an origin transform to this object while the hook is on. SetHook and Unhook
 * switch the line and the hook mesh on or off together, and Update refreshes the line only while
 * the hook is on.
 */
using UnityEngine;

[System.Serializable]
public class HookController : MonoBehaviour {
	public Transform originPoint;
	public Transform hookMesh;
	
	private MeshRenderer hookMeshRenderer;
	
	private bool hookOn = false;
	
	private LineRenderer hookLine;
	private TrailRenderer hookTrail;

	public virtual void Awake () {
		hookLine = (LineRenderer)GetComponent(typeof(LineRenderer));
		hookLine.enabled = false;

		hookMeshRenderer = (MeshRenderer)hookMesh.GetComponent(typeof(MeshRenderer));
	}

	public virtual void Update () {
		if(hookOn)
			ShowLine();
	}
	
	public virtual void SetHook () {
		hookOn = true;
		hookLine.enabled = true;
		hookMeshRenderer.enabled = true;
	}
	public virtual void Unhook () {
		hookOn = false;
		hookLine.enabled = false;
		hookMeshRenderer.enabled = false;
	}

	public virtual void ShowLine () {
		// Both endpoints are rewritten every frame so the line keeps following the origin and this
		// object as either one moves.
		hookLine.SetPosition(0, originPoint.position);
		hookLine.SetPosition(1, transform.position);
	}
}
