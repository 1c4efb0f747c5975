/*
 * Fires a grappling hook along the aimer's facing, which MouseLook keeps pointed at the mouse
 * while no hook is attached. A right-click starts ShootHook, which casts a ray up to 15 units. On
 * a hit it moves the hook object to the hit point, sets the hook's SpringJoint, whose connected
 * body is this rigidbody, to the current distance, and draws the rope. On a miss it shows a
 * full-length rope for 0.1 seconds and stows it. While attached, Update keeps the rope's player
 * end in place, changes the joint's maxDistance, nudges the body sideways, and stows on
 * right-button release.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class grapple : MonoBehaviour
{
	public GameObject grappleHook;
	public Material ropeMaterial;
	public GameObject aimer;
	public float springStrength;
	/// <summary>
	/// Switches between aiming mode and hanging mode; set only by ShootHook on a hit and cleared
	/// only by StowHook.
	/// </summary>
	private bool grappleOn = false;
	
	private LineRenderer ropeRender;
	
	private SpringJoint grappleJoint;
	
	// Use this for initialization
	public void Start ()
	{
		// The rope renderer is added at runtime and both its ends start on the player.
		ropeRender = (LineRenderer) gameObject.AddComponent(typeof(LineRenderer));
        ropeRender.SetPosition(0, transform.position);
        ropeRender.SetPosition(1, transform.position);
        ropeRender.SetWidth(0.1f, 0.1f);
        ropeRender.SetColors(Color.white, Color.white);
        ropeRender.material = ropeMaterial;
        
        // made into grappleJoint so we can edit it easier when shooting grapple
        grappleJoint = (SpringJoint)grappleHook.GetComponent(typeof(SpringJoint));
        grappleJoint.connectedBody = this.rigidbody;
        // With zero spring the joint stays slack until a hook lands.
        grappleJoint.spring = 0;	
	}
	
	// Update is called once per frame
	public void Update ()
	{
		if(grappleOn == true) {
           // keeps the front end of rope attached to item
           UpdateRope();
			
			// stows grapple mid grapple
			if (Input.GetMouseButtonUp(1))
				StowHook();
				
			// dynamically shorten rope
			if (Input.GetAxis("Vertical") > 0) {
				// Shortening steps only while the length is above 0.05. Example: 0.08 becomes 0.03
				// and then stays there.
				if (grappleJoint.maxDistance > 0.05f) {
					grappleJoint.maxDistance -= 0.05f;
				}
				if (grappleJoint.maxDistance < 0) {
					grappleJoint.maxDistance = 0;
				}
			}
			// dynamically lengthen rope
			if (Input.GetAxis("Vertical") < 0) {
				// Lengthening has no upper limit and adds 0.05 each frame, so the rope pays out
				// faster at higher frame rates.
				grappleJoint.maxDistance += 0.05f;
			}
			
			if (Input.GetAxis("Horizontal") > 0) {
				// A small force is added every frame the key is held, which builds up the swing.
				rigidbody.AddForce(0.1f, 0, 0);
			}
			
			if (Input.GetAxis("Horizontal") < 0) {
				rigidbody.AddForce(-0.1f, 0, 0);
			}
		} else {
			MouseLook();
			
			// if player fires grapple, first check if existing grapple and stow if so
			if(Input.GetMouseButtonDown(1))
			{
				ropeRender.enabled = true;
				StartCoroutine(ShootHook());
			}
		}
	}
	
	// Fixed update is only used here for hard lock feel; 
	public void FixedUpdate() {
		// While stowed, the hook object is put back on the player every physics step, so each shot
		// starts from the player.
		if(grappleOn == false)
        	grappleHook.transform.position = transform.position;
	}
				
	// when grapple is fired
	public IEnumerator ShootHook()
	{
		// Update starts this coroutine only while grappleOn is false, so from there only the else
		// branch runs.
		if(grappleOn == true)
		{
			StowHook();
		}
		else {
			// used to detect collisions with all objects that are not the grapple hook
			int layerMask = 256; // layer 8 is grapple; innnverts the numbers to ignore layer 8;
			layerMask = ~layerMask;
			
			Vector3 originPos = transform.position;
			Vector3 shootDir = aimer.transform.forward;
			
			// creates ray
			Ray ray = new Ray(transform.position, shootDir);
			RaycastHit hit;
			
			// if ray hits something not on layer 8
			if (Physics.Raycast (ray, out hit, 15, layerMask))
			{

				grappleOn = true;
				
				// grapple positioning and becomes active on hit target
	            ropeRender.SetPosition(0, transform.position);
	            ropeRender.SetPosition(1, hit.point); 
	            grappleHook.transform.position = hit.point;
			
				// becomes interactive
				rigidbody.isKinematic = false;
			
				// Keeps the man up
				grappleJoint.spring = springStrength;
				grappleJoint.damper = 0.2f;
			
				// keeps the rope the same length
				grappleJoint.maxDistance = Vector3.Distance(transform.position, hit.point);
				
			} else {
				Vector3 mousePos = Input.mousePosition;
				float cameraDist = Vector3.Distance(transform.position, Camera.main.transform.position);
				Vector3 mouseScreenPos = Camera.main.ScreenToWorldPoint(new Vector3(mousePos.x, mousePos.y, cameraDist));
				mouseScreenPos.z = 0;
			
				Ray ropeRay = new Ray(originPos, shootDir);
				ropeRender.SetPosition(0, originPos);
				// it misses and caps out at 15
				ropeRender.SetPosition(1, ropeRay.GetPoint(15));
				// The missed rope stays on screen for 0.1 seconds before StowHook hides it, unless a
				// later shot has hooked meanwhile.
				yield return new WaitForSeconds(0.1f);
				if (!grappleOn) StowHook();
			}
		}
	}
	
	// used for stowing hook quickly
	public void StowHook() {
		grappleOn = false;
		ropeRender.enabled = false;
        grappleJoint.maxDistance = 0;
        // grappleJoint sits on the hook object, so this moves the hook back to the player; the
        // zero spring and damper below stop the joint pulling.
        grappleJoint.transform.position = transform.position;
		grappleJoint.spring = 0;
		grappleJoint.damper = 0;
	}
	
	// Updates the rope to front end of character
	public void UpdateRope () {
		// Only the player end moves each frame; the hook end stays at the hit point set in
		// ShootHook.
		ropeRender.SetPosition(0, transform.position);
	}
	
	// for mouse looking
	public void MouseLook () {
		Vector3 mousePos = Input.mousePosition;
		// mousePos.x and mousePos.y are 2-dimensional screen coordinates
		// Camera distance will calcuate proper distance between camera and THIS
		float cameraDist = Vector3.Distance(transform.position, Camera.main.transform.position);
		// Translate the screen coordinates to 3d coordinates
		Vector3 mouseScreenPos = Camera.main.ScreenToWorldPoint(new Vector3(mousePos.x, mousePos.y, cameraDist));
		// 2d game, must make sure everything is on the same layer
		mouseScreenPos.z = 0;
		// Point the aimer towards the mouse
		aimer.transform.LookAt(mouseScreenPos, Vector3.up);
	}
}
