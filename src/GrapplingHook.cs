using UnityEngine;
using System.Collections;
using UnityScript.Lang;

[System.Serializable]
public class GrapplingHook : MonoBehaviour {
	
	public Material tracerMaterial;
	public GameObject grappleHook;
	
	private CharacterController controller;
	private Transform gunAim;
	private LineRenderer ropeRender;
	private AudioSource audiosource;
	private Camera mainCam;

	private bool grappleOn; //use this to do the forceMode
	private SpringJoint grappleJoint; //use this for what grapple's its on.
	private GameObject hookObject;
	private GameObject chaserControl;
	
	private Rigidbody chaserRigid;
	public Array controllerSettings; 	//To keep the chaser's original settings, need this to restore settings.
			
	public virtual void  Start (){
		chaserControl = GameObject.Find("ChaserHero/Chaser");
		
		controller = (CharacterController)GameObject.Find("Chaser").GetComponent(typeof(CharacterController));
		controllerSettings = new Array(controller.height, controller.radius, controller.slopeLimit, controller.stepOffset, controller.center);
		print(controllerSettings);
		gunAim = transform.Find("GunMesh");
		
		chaserRigid = GetComponent<Rigidbody>();
		
		ropeRender = (LineRenderer)gameObject.AddComponent(typeof(LineRenderer));
		ropeRender.SetPosition(0, gunAim.transform.position);
		ropeRender.SetPosition(1, gunAim.transform.position);
		ropeRender.SetWidth(0.1f, 0.1f);
		ropeRender.SetColors(new Color(1, 0, 0, 1), new Color(0, 1, 0, 1));//Red to green
		ropeRender.material = tracerMaterial;
		
		audiosource = audio;
		mainCam = Camera.main;
		
		grappleOn = false;
		
	}
	
	
	public virtual void  Update (){
		
		//==================Hook controls==================
		if (Input.GetMouseButtonDown(1)) { ropeRender.enabled = true; StartCoroutine(ShootHook()); }
		if (grappleOn) {
			UpdateRope();
			
			//StowHook on mouse 2 button up
			if (Input.GetMouseButtonUp(1)) {
				StowHook();
			}
			
			//Shorten the rope by : if you press 'w' or the up arrow and the rope's length is longer than 0
			if ((Input.GetAxis("Vertical") > 0) && (grappleJoint.maxDistance > 0.05f)) {
				grappleJoint.maxDistance = grappleJoint.maxDistance - 0.05f;
				if (grappleJoint.maxDistance < 0) {
						grappleJoint.maxDistance = 0;
						
					}
			}
			
			//lengthen the rope
			if ((Input.GetAxis("Vertical") < 0)) {
				grappleJoint.maxDistance = grappleJoint.maxDistance + 0.05f; //then it can be reeled back in (longer)
			}
			
			
			
			
			//Move left and right
			if (Input.GetAxis("Horizontal") > 0) {
				chaserRigid.AddForce(0.1f, 0, 0);
				
			}
			if (Input.GetAxis("Horizontal") < 0) {
				chaserRigid.AddForce(-0.1f, 0, 0);
				
			}
		
		}
	}
	
	public virtual void  FixedUpdate (){
		if(!grappleOn){ if(hookObject)
			hookObject.transform.position = transform.position;}
	}
	
	//This is the method that handles the grapple hook being on and off
	public virtual void  GrappleOn (Array args){
		
		//Grapple Object where the player is.
		//1.Sets the chaser to change its Rigidbody to non-Kinematic,
		//2.Activates the grapple by changing the gameObject's position
		//to GunMesh (for 'aim mode') and instantiate a grapple hook
		// prefab where it hit the object (grappleHook).
		//3.Connects the Chaser and the gameObject via SpringJoint.
		
		//Let physics move the player
		chaserRigid.isKinematic = false;
		
		//Instantiate grappleHook prefab, and connect it to the player:
		transform.position = (Vector3)args[0];
		hookObject = (GameObject)GameObject.Instantiate(grappleHook);
		hookObject.transform.position = (Vector3)args[1];
		grappleJoint = (SpringJoint)hookObject.GetComponent(typeof(SpringJoint));
		grappleJoint.connectedBody = chaserRigid; 	//grappleJoint connected to Chaser;
		grappleJoint.spring = 1;
		grappleJoint.damper = 0.2f;
		grappleJoint.maxDistance = Vector3.Distance((Vector3)args[1], transform.position); 	//Set the length of the rope here
		
		grappleOn = true;
		ropeRender.SetPosition(0, (Vector3)args[0]);
		ropeRender.SetPosition(1, (Vector3)args[1]);
	}
	
	//Spawn the grappling hook object, shoot it, and attach it to third person character
	//Uses a Raycast, but spawns a prefab
	public virtual IEnumerator  ShootHook (){
		
		//==========If Grappling hook is out=============================
		if (grappleOn) {
			StowHook();
		}else { 	//If it is not, hook it up
			int layerMask = 1 << 8;
			layerMask = ~ layerMask; 	//Raycast should respect Player (ignore Layer 8)
			
			//Get current position and default forward position
			Vector3 originPos = gunAim.transform.position;
			Vector3 shootDir = gunAim.transform.forward;
			
			//Ray, first takes the position of the player
			Ray ray = new Ray(transform.position, shootDir);
			RaycastHit hit = new RaycastHit();
						
			//If Rope could attach to anything	
			if (Physics.Raycast(ray, out hit, 15, layerMask)) {
				grappleOn = true;
				ropeRender.SetPosition(0, gunAim.transform.position);
				ropeRender.SetPosition(1, hit.point);//Draw rope between the gun and the point hit
				
				//Add the hook after shooting the grapple, not using SendMessage.
				hookObject = (GameObject)GameObject.Instantiate(grappleHook); 	//Instantiate a grapplehook prefab
				//Set the endpoints of the grapplehook and chaser:
				hookObject.transform.position = hit.point;
				grappleJoint = (SpringJoint)hookObject.GetComponent(typeof(SpringJoint));
				grappleJoint.connectedBody = chaserRigid; 	//grappleJoint connected to Chaser; 			
				grappleJoint.spring = 1;
				grappleJoint.damper = 0.2f;
				grappleJoint.maxDistance = Vector3.Distance(hit.point, transform.position); 	//Set the length of the rope here

				chaserRigid.isKinematic = false;
				
			} else {
				
				//If the hook is fired but didn't hit anything			
				Vector3 ropeOrigin = gunAim.transform.position; 	//Need this for the ropeRay's origin
				Vector3 ropeDirection = gunAim.transform.forward; 	//Shooting forward from the gun mesh
				
				Vector3 mousePos = Input.mousePosition;
				
				float cameraDist = Vector3.Distance(transform.position, Camera.main.transform.position);
				Vector3 mouseScreenPos = Camera.main.ScreenToWorldPoint(new Vector3(mousePos.x, mousePos.y, cameraDist));
				
				//2D
				mouseScreenPos.z = 0;
				Ray ropeRay = new Ray(ropeOrigin, ropeDirection);
				ropeRender.SetPosition(0, ropeOrigin);
				ropeRender.SetPosition(1, ropeRay.GetPoint(15)); 	//Set the max cast distance for the hook
			
				//Disable rope after a tenth of a second
				yield return new WaitForSeconds(0.1f);
				if (!grappleOn) StowHook();
				
			}
			 
		}
		
		
	}
	
	public virtual void  StowHook (){
		//Reeling back the hook: make the Rigidbody kinematic again
		//and destroy the hook object
		
		chaserRigid.isKinematic = true;
		grappleOn = false;
		ropeRender.enabled = false;
		Destroy(hookObject);
		
		//Also don't show hook render
		Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>(true);
		foreach (Renderer hookRenderer in renderers){ 
			hookRenderer.enabled = false;
		}
		
		//Bring back the Chaser, show the renderers
		chaserControl.active = true;
		renderers = chaserControl.GetComponentsInChildren<Renderer>(true);
		foreach (Renderer chaserRenderer in renderers){ 
			chaserRenderer.enabled = true;
		}
		
		chaserControl.SendMessage("GrappleOff", transform.position);
		
	}
	
	public virtual void  UpdateRope (){
		ropeRender.SetPosition(0, transform.position);
	}
	
	
}
