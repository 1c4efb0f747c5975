/*
 * Drives an enemy that aims at a player inside its trigger zone, turns its model toward them and
 * fires physics bullets when a raycast confirms sight. Zone messages set the target and the
 * inKillzone flag that Update checks each frame. lookatPlayer then aims, shows a tracer, turns the
 * model and calls Fire, which paces Shoot by fireRate. Shoot spends the clip and starts Reload
 * when it is empty. Hits arrive through OnHit, which can tip the enemy over and destroy it.
 */
using UnityEngine;
using System.Collections;

public class EnemyAI : MonoBehaviour {
	public EnemyAI() {
		fireRate = 0.03f;
		bulletsPerClip = 3;
		clips = 20;
		reloadTime = 0.5f;
		damage = 20;
		reactionTime = 0.2f;
		force = 3;
	}

	public float fireRate;
	public int bulletsPerClip;
	public int clips;
	public float reloadTime;
	public int damage;
	public int healthPoints;
	public float reactionTime;
	public float force;
	public AudioClip gunshot;
	public GameObject gunAim;
	public Transform muzzleFlash; //Fire effect
	private LineRenderer tracerRender; //Drawn line to target
	public Material tracerMaterial;
	public Texture[] standCrouch;
	public GameObject bullet;
	private GameObject playerTarget;
	private AudioSource gunAudiosource;
	private Material statusMat;
	private bool inKillzone;
	private GameObject playerChar;
	private float nextFireTime;
	private int bulletsLeft;
	private Transform charModel;
	
	// Use this for initialization
	void Start () {
		gunAudiosource = audio;
		// The tracer line is created once and reused; both ends start at the gun, so nothing shows
		// until ShowTracer moves the far end.
		tracerRender = (LineRenderer)gameObject.AddComponent(typeof(LineRenderer));
		tracerRender.SetPosition(0, gunAim.transform.position);
		tracerRender.SetPosition(1, gunAim.transform.position);
		tracerRender.SetWidth(0.05f, 0.05f);
		tracerRender.SetColors(new Color(1,1,1,0.5f), new Color(1,1,1,0.5f));
		tracerRender.material = tracerMaterial;
		
		muzzleFlash.gameObject.SetActiveRecursively(false);
		charModel = transform.Find("EnemyModel");
		statusMat = charModel.renderer.material;
		bulletsLeft = bulletsPerClip;
	}
	
	void selectChar(GameObject character) {
		playerTarget = character;
	}
	
	// Update is called once per frame
	void Update () {
		if(inKillzone) {
			lookatPlayer();
		}
	}
	
	void killzoneEnter(GameObject target)
	{
		inKillzone = true;
		playerTarget = target;
	}

	void killzoneExit(GameObject target)
	{
		inKillzone = false;
		playerTarget = null;
	}
	
	void lookatPlayer()
	{
		// Lookat xy-plane
		if(playerTarget != null) {
			Vector3 playerPlane = playerTarget.transform.position;
			// Aims one unit above the target's origin, with world z as the up vector.
			playerPlane.y = playerPlane.y +1;
			gunAim.transform.LookAt(playerPlane, new Vector3(0,0,1));
			
			// A tracer coroutine starts in every frame the target is in the zone, whether or not a
			// shot is fired.
			StartCoroutine(ShowTracer(playerTarget.transform.position));
			
			// Rotate 2D graphic accordingly
			float modelAngle = charModel.eulerAngles.y;
			
			if(playerTarget.transform.position.x > transform.position.x)
			{
				// The turn about z is the current y angle scaled by 7 × deltaTime; for example, y
				// = 90 at 60 fps gives a turn of −10.5 degrees this frame.
				charModel.Rotate(new Vector3(0,0,-modelAngle) * Time.deltaTime*7);
			}
			else
			{
				charModel.Rotate(new Vector3(0, 0, 180-modelAngle) * Time.deltaTime*7);
			}
			
			if(lineOfSight())
				Fire();
		}
	}
	
	// Check when to fire automatic weapon
	void Fire() {
		// If the schedule has fallen more than one fireRate behind, it resets to one frame ago, so
		// a pause does not release a backlog of shots.
		if(Time.time - fireRate > nextFireTime)
			nextFireTime = Time.time - Time.deltaTime;
			
		// Fires each shot whose time has passed: after a reset at 60 fps, nextFireTime is t −
		// 0.0167, so one shot moves it to t + 0.0133 and the loop stops. An empty clip also ends
		// the loop.
		while(nextFireTime < Time.time && bulletsLeft != 0) {
			Shoot();
			nextFireTime += fireRate;
		}
	}
	
	// Physik bullet
	void Shoot() {
		// Add bullet to world
		var bulletInstance = (GameObject)Instantiate(bullet, gunAim.transform.position+gunAim.transform.forward, gunAim.transform.rotation);
		Physics.IgnoreCollision(bulletInstance.collider, transform.root.collider); // to avoid colliding with character model
		Physics.IgnoreCollision(bulletInstance.collider, (Collider)playerTarget.GetComponent(typeof(CharacterController))); // to avoid colliding with character model
		
		// displays muzzle flash
		StartCoroutine(ShowMuzzleFlash());
		
		gunAudiosource.PlayOneShot(gunshot);
		
		bulletsLeft--;
		
		// Reload starts once, when the count reaches exactly zero, and Fire shoots nothing until
		// the clip refills.
		if(bulletsLeft == 0)
			StartCoroutine(Reload());
	}
	
	bool lineOfSight()
	{
        RaycastHit hit;
        // Inverting a mask that has only bit 2 set makes the ray skip layer 2. The ray reaches 100
        // units, and only a first hit tagged DamageZone counts as sight.
        int mask = (1 << 2);
        mask = ~mask;

        return (Physics.Raycast(gunAim.transform.position, gunAim.transform.forward, out hit, 100, mask)
            && hit.transform.tag == "DamageZone");
	}
	
	// Damage received
	IEnumerator ApplyDamage(int dmg) {
		// Once health is at or below zero, the enemy is rolled to 90 degrees on z and removed half
		// a second later.
		healthPoints -= dmg;
		if(healthPoints <= 0) {
			transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, 90);
			yield return  new WaitForSeconds(0.5f);
			Destroy(gameObject);
		}
	}
	
	void OnHit(int dmg)
	{
		// Apply damage
		StartCoroutine(ApplyDamage(dmg));
	}
	
	// Reroll clip
	IEnumerator Reload() {
		yield return  new WaitForSeconds(reloadTime);
		// A clip is used only if one remains; with none left, bulletsLeft stays 0 and Fire never
		// shoots again.
		if(clips > 0)
		{
			clips-=1;
			bulletsLeft = bulletsPerClip;
		}
	}
	
	// Bullet trail
	IEnumerator ShowTracer(Vector3 hitpoint) {
		tracerRender.enabled = true;
		tracerRender.SetPosition(0, gunAim.transform.position);
		tracerRender.SetPosition(1, hitpoint);
		
		// The line stays visible for 0.03 s, then collapses back to the gun and hides.
		yield return new WaitForSeconds(0.03f);
		tracerRender.SetPosition(1, gunAim.transform.position);
		tracerRender.enabled = false;
	}
	
	// Visual effect of muzzle fire
	IEnumerator ShowMuzzleFlash() {
		// The flash stays on for 0.05 s per shot.
		muzzleFlash.gameObject.SetActiveRecursively(true);
		
		yield return new WaitForSeconds(0.05f);
		muzzleFlash.gameObject.SetActiveRecursively(false);
	}
	
}
