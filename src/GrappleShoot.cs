using UnityEngine;
using System.Collections;

[System.Serializable]
public class GrappleShoot : MonoBehaviour {
	
	public Material tracerMaterial;
	
	private CharacterController controller;
	private Transform gunAim;
	private LineRenderer ropeRender;
	private AudioSource audiosource;
	private Camera mainCam;

	private bool grappleOn;
	
	
	private object charControl;
	
	// Use this for initialization
	public virtual void  Start (){
		gunAim = transform.Find("GunMesh");
		ropeRender = (LineRenderer)gameObject.AddComponent(typeof(LineRenderer));
		ropeRender.SetPosition(0, gunAim.transform.position);
		ropeRender.SetPosition(1, gunAim.transform.position);
		ropeRender.SetWidth(0.1f, 0.1f);
		ropeRender.SetColors(new Color(1, 1, 1, 1), new Color(1, 1, 1, 1));
		ropeRender.material = tracerMaterial;
		
		audiosource = audio;
		mainCam = Camera.main;
		
		grappleOn = false;
		
		this.charControl = GetComponent("CharacterControl");
		
		
		controller = (CharacterController)GetComponent(typeof(CharacterController));
	}
	
	// Update is called once per frame
	public virtual void  Update (){
		
		if (Input.GetMouseButtonDown(1)) {
			ropeRender.enabled = true;
			StartCoroutine(ShootHook());
		}
		
		if (grappleOn) {	//Keep hook fired with the line going through the shoot out
			ropeRender.SetPosition(0, gunAim.transform.position);
	} }
	
	//Releoad the hook for one shot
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
			
			//Ray
			Ray ray = new Ray(transform.position, shootDir);
			RaycastHit hit = new RaycastHit();
						
			float ropeMaxCastDistance = 15;
			
			//If Rope could attach to anything	
			if (Physics.Raycast(ray, out hit, ropeMaxCastDistance, layerMask)) {
				grappleOn = true; 	//Grapple on
				ropeRender.SetPosition(0, gunAim.transform.position);
				ropeRender.SetPosition(1, hit.point);//Draw rope between the gun and the point hit
				
				SendMessageUpwards("GrappleOn", hit.point);
			} else {
				
				//If the hook is fired but didn't hit anything
				Vector3 ropeOrigin = gunAim.transform.position;
				Vector3 ropeDirection = gunAim.transform.forward;
				Vector3 mousePos = Input.mousePosition;
				
				
				float cameraDist = Vector3.Distance(transform.position, Camera.main.transform.position);
				Vector3 mouseScreenPos = Camera.main.ScreenToWorldPoint(new Vector3(mousePos.x, mousePos.y, cameraDist));
				
				//2D
				mouseScreenPos.z = 0;
				Ray ropeRay = new Ray(ropeOrigin, ropeDirection);
				ropeRender.SetPosition(0, ropeOrigin);
				ropeRender.SetPosition(1, ropeRay.GetPoint(ropeMaxCastDistance)); 	//Set the max cast distance for the hook
				//Disable rope after a tenth of a second
				yield return new WaitForSeconds(0.1f);
				
				if (!grappleOn) StowHook();
				
			}
			 
		}
		
	}
	
	public virtual void  StowHook (){ 	//Reeling back the hook
		
		grappleOn = false;
		ropeRender.enabled = false;
		
		ropeRender.SetPosition(1, transform.position);
		
	}
}
