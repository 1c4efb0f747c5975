/*
 * Aims and fires a hitscan sniper shot with the right mouse button. Pressing it shows the laser
 * tracer and dot and tells the main camera to enter sniper mode, holding it updates the laser
 * every frame through ShowLaser, and releasing it fires through SpecialAction and leaves sniper
 * mode 0.5 s later through SniperOff. The same LineRenderer serves as a thin orange laser while
 * aiming and, for 0.05 s, as a wider white shot tracer before ShowTracer restores the laser look
 * and hides both tracer and dot.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Sniper : MonoBehaviour
{
	public Transform muzzleFlash; //Muzzle flash prefab
	public Material tracerMaterial; //material for tracer
	
	public GameObject laserDot; //prefab of red dot
	
	public AudioClip gunshot; //Sound of gun shooting
	public ParticleEmitter spark; //Spark of hit contact
	
	/// <summary>
	/// Amount sent with ApplyDamage to whatever the shot hits.
	/// </summary>
	public int sniperDamage; //sniper damage
	
	private Transform gunAim; //transform of weapon
	private LineRenderer tracerRender; //render source
	
	private GameObject tempDot; //temporary dot source
	private Renderer dotRenderer; //renderer
	
	private AudioSource audiosource; //sound source
	private Camera mainCam; //reference to main camera
	
	public void Start()
	{
		gunAim = transform.Find("GunMesh"); //Scope and rifle is located here
		
		tracerRender = (LineRenderer)gameObject.AddComponent(typeof(LineRenderer));
		tracerRender.SetPosition(0,gunAim.transform.position);
		tracerRender.SetPosition(1,gunAim.transform.position);
		tracerRender.SetWidth(0.05f,0.05f);
		tracerRender.SetColors(new Color(1,0.5f,0,1),new Color(1,0,0,0.5f));
		tracerRender.material = tracerMaterial;
		
		// A single dot is created here and reused, hidden until aiming starts.
		tempDot = (GameObject) Instantiate(laserDot, gunAim.position + gunAim.forward, gunAim.rotation);
		dotRenderer = (Renderer)tempDot.GetComponent(typeof(Renderer));
		dotRenderer.enabled = false;
		
		// This object's AudioSource, used to play the gunshot on a hit.
		audiosource = audio;
		mainCam = Camera.main;
	}
	
	public void Update()
	{
		if (Input.GetMouseButtonDown(1)) {
			//Mousebindings pressed
			tracerRender.enabled = true;
			dotRenderer.enabled = true;
			Camera.main.SendMessage("SniperMode", true);
		}
		// GetMouseButton is also true on the press frame, so the laser is placed on the same frame
		// it appears.
		if (Input.GetMouseButton(1)){
			ShowLaser();
		}
		// The shot fires once, on the release frame.
		if (Input.GetMouseButtonUp(1)){
			SpecialAction();
			StartCoroutine(SniperOff());
		}
	}
	
	public void ShowLaser()
	{
		//fires raycast and updates tracer
		
		int layerMask = 1 << 8;
		layerMask = ~layerMask;
		
		Vector3 direction = gunAim.transform.forward;
		
		Ray ray = new Ray(gunAim.transform.position,direction);
		
		RaycastHit hit;
		
		// The aiming laser reaches 1000 units while the shot ray in SpecialAction reaches only
		// 100.
		if (!Physics.Raycast(ray,out hit,1000,layerMask))
			hit.point = ray.GetPoint(1000);
			
		//update tracer render
		tracerRender.SetPosition(0,gunAim.transform.position);
		tracerRender.SetPosition(1,hit.point);
		
		//update dot position
		if (tempDot)
		{
			tempDot.transform.position = hit.point;
		}
	}

	public void SpecialAction()
	{
		int layerMask = 1 << 8;
		layerMask = ~layerMask;
		
		Ray ray = new Ray(gunAim.transform.position,gunAim.transform.forward);
		
		RaycastHit hit;
		
		if (Physics.Raycast(ray,out hit,100,layerMask)) {
			// The ray is passed to OnHit, and DontRequireReceiver means targets without that
			// method are skipped.
			hit.transform.SendMessage("OnHit", ray, SendMessageOptions.DontRequireReceiver);
			StartCoroutine(showSpark(hit));
			StartCoroutine(ShowTracer(hit.point));
			// SendMessageUpwards lets a parent object with ApplyDamage receive damage from a hit
			// on a child collider.
			hit.collider.SendMessageUpwards("ApplyDamage",sniperDamage,SendMessageOptions.DontRequireReceiver);
			StartCoroutine(ShowMuzzleFlash());
			// The muzzle flash and gunshot sound are started only in this hit branch; a miss shows
			// just the tracer.
			audiosource.PlayOneShot(gunshot);
		} else {
			// A miss draws the tracer to a point 100 units along the ray.
			StartCoroutine(ShowTracer(ray.GetPoint(100)));
		}
	}
	
	/// <summary>
	/// Restoring the width and colors after the wait leaves the renderer in laser style for the
	/// next aim.
	/// </summary>
	public IEnumerator ShowTracer(Vector3 hitpoint)
	{
			//update tracer render
		tracerRender.SetWidth(0.1f,0.1f);
		tracerRender.SetPosition(0,gunAim.transform.position);
		tracerRender.SetPosition(1,hitpoint);
		tracerRender.SetColors(new Color(1,1,1),new Color(1,1,1,1));
		
		//wait 0.05 seconds
		yield return new WaitForSeconds(0.05f);
			
		tracerRender.SetWidth(0.05f,0.05f);
		tracerRender.SetColors(new Color(1,0.5f,0,1),new Color(1,0,0,0.5f));

		tracerRender.enabled = false;
		dotRenderer.enabled = false;
	}
	
	public IEnumerator ShowMuzzleFlash()
	{
		// Shows the flash object and its children for 0.05 s.
		muzzleFlash.gameObject.SetActiveRecursively(true);
		yield return new WaitForSeconds(0.05f);
		muzzleFlash.gameObject.SetActiveRecursively(false);
	}
	
	public IEnumerator showSpark(RaycastHit contact)
	{
		// The spark is turned so its up axis matches the surface normal and stops emitting after
		// 0.1 s.
		ParticleEmitter tempSpark = (ParticleEmitter)Instantiate(spark,contact.point,Quaternion.FromToRotation(Vector3.up,contact.normal));
		yield return new WaitForSeconds(0.1f);
		tempSpark.emit = false;
	}
	
	public IEnumerator SniperOff()
	{
		//used to simulate the recock
		yield return new WaitForSeconds(0.5f);
		// Sent 0.5 s after release, so the camera stays in sniper mode through the shot.
		Camera.main.SendMessage("SniperMode", false);
	}
	
}
