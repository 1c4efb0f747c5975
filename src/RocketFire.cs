/*
 * Fires one steered missile on right-click and guides it while it flies. Each frame in flight,
 * ShowTracer raycasts along the gun's forward axis, draws a tracer to the hit point, moves the
 * laser dot there and passes that point to the missile as its target. The firedRocket flag blocks
 * a second launch until the missile's RocketControl.Kill sends RocketDeath back to this object,
 * which hides the tracer and dot.
 */
using UnityEngine;

[System.Serializable]
public class RocketFire : MonoBehaviour
{
	public GameObject missile; //missiles fired
	public Material tracerMaterial; //material to render
	public GameObject laserDot; //prefab of red dot
	
	private Transform gunAim; //aim for gun
	private LineRenderer tracerRender; //render source
	
	private GameObject tempMissile; //temporary missile source
	
	private GameObject tempDot; //temporary dot source
	private Renderer dotRenderer; //renderer
	
	/// <summary>
	/// True from launch until RocketDeath; it blocks a new launch and keeps ShowTracer running.
	/// </summary>
	private bool firedRocket;
	
	private RocketControl rocket;
	
	public void Start()
	{
		gunAim = transform.Find("GunMesh");
		
		tracerRender = (LineRenderer)gameObject.AddComponent(typeof(LineRenderer));
		tracerRender.SetPosition(0,gunAim.transform.position);
		tracerRender.SetPosition(1,gunAim.transform.position);
		tracerRender.SetWidth(0.05f,0.05f);
		tracerRender.SetColors(new Color(1,0.5f,0,1),new Color(1,0,0,0.5f));
		tracerRender.material = tracerMaterial;
		
		// A single dot is created here and reused for every launch, hidden until a missile is
		// fired.
		tempDot = (GameObject) Instantiate(laserDot, gunAim.position + gunAim.forward, gunAim.rotation);
		dotRenderer = (Renderer)tempDot.GetComponent(typeof(Renderer));
		dotRenderer.enabled = false;
	}
	
	public void Update()
	{
		if (Input.GetMouseButtonDown(1) && !firedRocket)
		{
			SpecialAction();
		}
		if (firedRocket)
			ShowTracer();
	}
	
	public void SpecialAction()
	{
		// The missile spawns one unit ahead of the gun mesh along its forward axis.
		tempMissile = (GameObject) Instantiate(missile,gunAim.position+gunAim.forward,gunAim.rotation);
		rocket = (RocketControl)tempMissile.GetComponent("RocketControl");
		// Lets RocketControl.Kill send RocketDeath back to this launcher.
		rocket.SetLauncher(gameObject);
		
		//Ignore hitting self
		Physics.IgnoreCollision(tempMissile.collider,
			transform.root.collider);
			
		tracerRender.enabled = true;
		firedRocket = true;
		dotRenderer.enabled = true;
	}

	public void ShowTracer()
	{
		//fires raycast and updates tracer
		
		int layerMask = 1 << 8;
		// The ray hits every layer except layer 8.
		layerMask = ~layerMask;
		
		Vector3 direction = gunAim.transform.forward;
		
		Ray ray = new Ray(gunAim.transform.position,direction);
		
		RaycastHit hit;
		
		// On a miss the end point is set 100 units along the ray, so the tracer, dot and missile
		// still get a target.
		if (!Physics.Raycast(ray,out hit,100,layerMask))
			hit.point = ray.GetPoint(100);
			
		//update tracer render
		tracerRender.SetPosition(0,gunAim.transform.position);
		tracerRender.SetPosition(1,hit.point);
		
		//update dot position
		if (tempDot)
		{
			tempDot.transform.position = hit.point;
		}
		
		//update missile target
		UpdateRocket(hit.point);
	}
	
	/// <summary>
	/// Uses the rocket set in SpecialAction; it is called only while firedRocket is true.
	/// </summary>
	public void UpdateRocket(Vector3 target)
	{
		rocket.UpdateTarget(target);
	}
	
	/// <summary>
	/// Undoes what SpecialAction turned on, so the next right-click can launch again.
	/// </summary>
	public void RocketDeath()
	{
		tracerRender.enabled = false;
		firedRocket = false;
		dotRenderer.enabled = false;
	}
	
}
