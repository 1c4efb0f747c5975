/*
 * Drives a player's gun. Each frame it reads mouse and Reload input on the owning machine and
 * draws a laser sight by raycasting from the barrel. It forwards the fire input to the server, or
 * to itself when offline. The server or an offline game then limits shots by fireRate and the
 * magazine and runs Shoot, which spawns a projectile or an impact object and replays it on other
 * peers through InstantiateNetworkBullet. Fields such as clipCount, shootStart, firstShot,
 * muzzleRiseAngle and the server* input copies carry state between LateUpdate, the RPCs and the
 * coroutines. Start must equip a weapon before weaponStats is read, and ChangeWeapon swaps it
 * later.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[System.Serializable]
public class WeaponController : MonoBehaviour
{
	[System.NonSerialized]
	public Transform currentWeapon;
	/// <summary>
	/// Prefabs indexed by EquipWeapon: 0 P15, 1 EXXPro, 2 SABER, 3 PULSE, 4 GATLING.
	/// </summary>
	public Transform[] weaponsList;
	public Transform attachPoint;
	public Transform gunParent;
	private StatusController statusController;
	private GunAimController gunAimController;
	[System.NonSerialized]
	public Weapon weaponStats;
	private bool leftMouseInput;
	private bool rightMouseInput;
	/// <summary>
	/// Last fire state received through SendFireInput; on the server or offline, LateUpdate decides
	/// shooting from this copy, not from leftMouseInput.
	/// </summary>
	public bool serverLeftMouseInput;
	public bool serverRightMouseInput;
	/// <summary>
	/// Aim direction that Shoot builds its ray from, set only by SendFireInput.
	/// </summary>
	private Vector3 serverAimVector;
	[System.NonSerialized] public LineRenderer laserRender;
	private Ray ray;
	private RaycastHit hit;
	[System.NonSerialized]
	public Vector3 laserHitPos;
	private Light gunLight;
	private ShowMuzzleFlash muzzleFlash;
	/// <summary>
	/// Time.time of the last shot; zero lets the next shot fire at once, so Start and ChangeWeapon
	/// both begin with it at zero.
	/// </summary>
	private float shootStart = 0.0f;
	/// <summary>
	/// Rounds left; -1 marks a weapon without a magazine, which never empties because decrements
	/// happen only when magazineSize &gt; 0.
	/// </summary>
	private int clipCount;
	private float reloadStart = 0.0f;
	[System.NonSerialized]
	public bool reloading;
	/// <summary>
	/// The first shot of a burst goes straight along the aim; later shots in the burst get accuracy
	/// spread.
	/// </summary>
	private bool firstShot = true;
	[System.NonSerialized]
	public float muzzleRiseAngle;
	[System.NonSerialized]
	public bool autoFiring;
	[System.NonSerialized]
	public bool recoilRecover;
	/// <summary>
	/// Set through DisableShooting; only the non-special branch of LateUpdate checks it.
	/// </summary>
	private bool stopShooting;
	[System.NonSerialized]
	public PlayerNetworkSetup networkSetup;
	private Ray laserRay;
	private GameObject laserDot;
	
	public virtual void Start ()
	{
		networkSetup = (PlayerNetworkSetup)this.GetComponent(typeof(PlayerNetworkSetup));
		statusController = (StatusController)this.GetComponent("StatusController");
		gunAimController = (GunAimController)this.GetComponent("GunAimController");
		// Order matters: EquipWeapon needs statusController, and the weaponStats lookup needs the
		// currentWeapon that EquipWeapon creates.
		EquipWeapon(statusController.equippedWeapon);
		weaponStats = (Weapon)currentWeapon.GetComponent("Weapon");
		if (weaponStats.laserSight) {
			laserRender = (LineRenderer)currentWeapon.GetComponent(typeof(LineRenderer));
			// Both laser ends start at the player so no stray line shows before LateUpdate
			// positions it.
			laserRender.SetPosition(0, transform.position);
			laserRender.SetPosition(1, transform.position);
			laserRender.SetWidth(0.07f, 0.07f);
			laserRender.SetColors(new Color(1f, 0.5f, 0f, 1f), new Color(1f, 0f, 0f, 0.5f));
			laserRender.material.renderQueue += 1;
			laserRender.enabled = true;
			// The dot is created once and stays hidden until a laser raycast hits something.
			laserDot = (GameObject)Instantiate(weaponStats.laserDot, transform.position, Quaternion.identity);
			RuntimeServices.SetProperty((object)(laserDot.GetComponent(typeof(MeshRenderer))), "enabled", (object)(false));
		}
		if (weaponStats.magazineSize > 0) {
			clipCount = weaponStats.magazineSize;
		}
		else {
			clipCount = -1;
		}
		gunLight = (Light)currentWeapon.Find("GunLight").GetComponent(typeof(Light));
		muzzleFlash = (ShowMuzzleFlash)currentWeapon.Find("MuzzleFlash").GetComponent(typeof(ShowMuzzleFlash));
	}

	public virtual void LateUpdate ()
	{
		// Three stages: gather local input by mode and player class, send it to the authority,
		// then, on the server or offline, turn the received input into shots.
		if (statusController.specialMode == true) {
			// Tracer and Chaser skip this laser and input block in special mode; Tracer's clicks
			// are handled below.
			if (statusController.playerClass != "Tracer" && statusController.playerClass != "Chaser") {
				// The laser is drawn only for the owning player, or for anyone when offline.
				if (weaponStats.laserSight && (Network.player == networkSetup.owner || statusController.online == false)) {
					if (gunAimController.shouldLook == true) {
						laserRay.origin = weaponStats.barrel.position;
						laserRay.direction = gunAimController.aimVector;
					}
					else {
						laserRay.origin = weaponStats.barrel.position;
						laserRay.direction = weaponStats.barrel.right;
					}
					Vector3 origin = laserRay.origin;
					// The origin is flattened onto the z = 0 plane so the laser and its raycast
					// stay in the gameplay plane.
					origin.z = 0f;
					laserRay.origin = origin;
					laserRender.SetPosition(0, laserRay.origin);
					hit = default(RaycastHit);
					int layerMask = 12032;
					// Inverting the constant makes the raycast hit every layer except those whose
					// bits are set; normal mode uses a different constant below.
					layerMask = ~layerMask;
					if (Physics.Raycast(laserRay, out hit, 50, layerMask)) {
						laserRender.SetPosition(1, hit.point);
						laserHitPos = hit.point;
						RuntimeServices.SetProperty((object)(laserDot.GetComponent(typeof(MeshRenderer))), "enabled", (object)(true));
						laserDot.transform.position = hit.point;
						laserDot.transform.rotation = Quaternion.FromToRotation(Vector3.up, hit.normal);
					}
					else {
						RuntimeServices.SetProperty((object)(laserDot.GetComponent(typeof(MeshRenderer))), "enabled", (object)(false));
						// On a miss the beam ends at the full 50-unit range.
						laserHitPos = laserRay.GetPoint(50f);
						laserRender.SetPosition(1, laserHitPos);
					}
				}
				else if (laserRender) {
					laserRender.enabled = false;
				}
				// Automatic weapons fire while the button is held; others only on the frame it
				// goes down.
				if (weaponStats.automatic == true) {
					leftMouseInput = Input.GetMouseButton(0);
				}
				else {
					leftMouseInput = Input.GetMouseButtonDown(0);
				}
				rightMouseInput = Input.GetMouseButtonDown(1);
			}
			if (statusController.playerClass == "Tracer") {
				if (Input.GetButtonDown("Reload")) {
					StartCoroutine_Auto(Reload());
					this.SendMessage("DisableForcefield");
					leftMouseInput = false;
				}
				if (weaponStats.automatic == true) {
					leftMouseInput = Input.GetMouseButton(0);
				}
				else {
					leftMouseInput = Input.GetMouseButtonDown(0);
				}
				// Clearing the input after dropping the forcefield consumes the click, so a Tracer
				// in special mode never sends fire input.
				if (leftMouseInput == true) {
					this.SendMessage("DisableForcefield");
					leftMouseInput = false;
				}
			}
		}
		else {
			// This branch tests ownership alone, without the offline alternative used in special
			// mode.
			if (weaponStats.laserSight && Network.player == networkSetup.owner) {
				if (gunAimController.shouldLook == true) {
					laserRay.origin = weaponStats.barrel.position;
					laserRay.direction = gunAimController.aimVector;
				}
				else {
					laserRay.origin = weaponStats.barrel.position;
					laserRay.direction = weaponStats.barrel.right;
				}
				Vector3 origin = laserRay.origin;
				origin.z = 0f;
				laserRay.origin = origin;
				laserRender.SetPosition(0, laserRay.origin);
				int layerMask = 9984;
				layerMask = ~layerMask;
				if (Physics.Raycast(laserRay, out hit, 50, layerMask)) {
					laserRender.SetPosition(1, hit.point);
					laserHitPos = hit.point;
					laserDot.transform.position = hit.point;
					laserDot.transform.rotation = Quaternion.FromToRotation(Vector3.up, hit.normal);
					RuntimeServices.SetProperty((object)(laserDot.GetComponent(typeof(MeshRenderer))), "enabled", (object)(true));
				}
				else {
					laserHitPos = laserRay.GetPoint(50f);
					laserRender.SetPosition(1, laserHitPos);
					RuntimeServices.SetProperty((object)(laserDot.GetComponent(typeof(MeshRenderer))), "enabled", (object)(false));
				}
			}
			else if (laserRender) {
				laserRender.enabled = false;
				RuntimeServices.SetProperty((object)(laserDot.GetComponent(typeof(MeshRenderer))), "enabled", (object)(false));
			}
			// While DisableShooting(true) is in effect, input and Reload are not read here.
			if (!stopShooting) {
				if (weaponStats.automatic == true) {
					leftMouseInput = Input.GetMouseButton(0);
				}
				else {
					leftMouseInput = Input.GetMouseButtonDown(0);
				}
				rightMouseInput = Input.GetMouseButtonDown(1);
			
				if (Input.GetButtonDown("Reload")) {
					StartCoroutine_Auto(Reload());
					if (statusController.playerClass == "Tracer") this.SendMessage("DisableForcefield");
					// A reload press cancels this frame's fire input.
					leftMouseInput = false;
				}
			}
		}
		
		// && binds tighter than ||, so this reads (host and owner) or offline: those call
		// SendFireInput directly, a client owner sends it as an RPC, and non-owners send nothing.
		if (Network.isServer == true && Network.player == networkSetup.owner || statusController.online == false) {
			SendFireInput(leftMouseInput, rightMouseInput, gunAimController.aimVector);
		}
		else {
			if (Network.isClient == true && networkSetup.owner != null && Network.player == networkSetup.owner) {
				networkView.RPC("SendFireInput", RPCMode.Server, leftMouseInput, rightMouseInput, gunAimController.aimVector);
			}
		}
	
		// Only the server or an offline game simulates shots; clients see them through
		// InstantiateNetworkBullet.
		if (Network.isServer == true || statusController.online == false) {
			if (serverLeftMouseInput == true) {
				// Example: fireRate 0.1 and a last shot at 3.00 s; a frame at 3.05 s is blocked
				// and one at 3.10 s fires.
				if (Time.time - shootStart >= weaponStats.fireRate || shootStart == 0) {
					// A non-zero count is either ammo left or -1 for no magazine.
					if (clipCount > 0 || clipCount < 0) {
						StartCoroutine_Auto(Shoot());
						shootStart = Time.time;
						// The first shot only sets autoFiring; each later shot adds muzzleRise, so
						// a rise of 2 gives 0, 2, then 4 over three shots.
						if (autoFiring == true) {
							muzzleRiseAngle += weaponStats.muzzleRise;
						}
						autoFiring = true;
					}
					else {
						// Empty clip: burst state resets; the reload was already started by Shoot
						// after the last round.
						autoFiring = false;
						muzzleRiseAngle = 0;
						firstShot = true;
					}
				}
			}
			else {
				// Releasing after the rise passed 5 flags recoilRecover for the release frame.
				if (muzzleRiseAngle > 5) {
					recoilRecover = true;
				}
				else {
					recoilRecover = false;
				}
				autoFiring = false;
				muzzleRiseAngle = 0;
				firstShot = true;
			}
		}
	}
	
	[RPC]
	public virtual void SendFireInput (bool leftMouse, bool rightMouse, Vector3 aimVector)
	{
		serverLeftMouseInput = leftMouse;
		serverRightMouseInput = rightMouse;
		serverAimVector = aimVector;
	}
	
	[RPC]
	public virtual IEnumerator Shoot ()
	{
		ray = new Ray(weaponStats.barrel.position, serverAimVector);
		// Hides the laser for 0.15 s around each shot unless reloading.
		StartCoroutine_Auto(HideLaser());
		if (statusController.specialMode) {
			this.SendMessage("FireSpecial");
		}
		else {
			this.SendMessage("FireGun");
		}
		if (Network.isServer || statusController.online == false) {
			// The first shot consumes firstShot, so spread applies from the second shot of a
			// burst.
			if (weaponStats.accuracy > 0 && !firstShot) {
				ray = RandomizeRay(ray, weaponStats.accuracy);
			}
			else {
				firstShot = false;
			}
			if (weaponStats.recoil.x > 0 || weaponStats.recoil.y > 0) {
				// Shakes the main camera for 0.5 s, scaled by the weapon's recoil.
				iTween.ShakePosition(Camera.main.gameObject, new Vector3(weaponStats.recoil.x, weaponStats.recoil.y, 0f), 0.5f);
			}

			// Aims the spawned object along the ray with world z as its up axis.
			Quaternion bulletRotation = Quaternion.LookRotation(ray.direction, new Vector3(0, 0, 1));
			if (weaponStats.isProjectile) {
				// Projectiles spawn 1 unit along the ray, flattened to z = 0.
				Vector3 bulletPos = ray.GetPoint(1f);
				bulletPos.z = 0;
				object bullet = Instantiate(weaponStats.projectile, bulletPos, bulletRotation);
				BulletController bulletController = (BulletController)RuntimeServices.Coerce(UnityRuntimeServices.Invoke(bullet, "GetComponent", new object[1] {typeof(BulletController)}, typeof(MonoBehaviour)), typeof(BulletController));
				bulletController.online = statusController.online;
				bulletController.SetDirection(ray.direction);
				if (bulletController.isRocket) {
					// Rockets get a reference back to this controller.
					bulletController.weaponController = this;
				}
				if (statusController.specialMode == true) {
					this.SendMessage("PlaySound", "Gunshot2");
				}
				else {
					this.SendMessage("PlaySound", "Gunshot1");
				}
				if (statusController.online == true) {
					// Other peers replay the visual from this position, rotation and direction.
					networkView.RPC("InstantiateNetworkBullet", RPCMode.Others, UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(bullet, "transform"), "position"), UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(bullet, "transform"), "rotation"), ray.direction);
				}
			}
			else {
				// Hitscan weapons raycast up to 50 units past the masked layer and spawn the
				// projectile prefab at the hit point as the impact; a miss only plays the sound.
				int layerMask = 256;
				layerMask = ~layerMask;
				hit = default(RaycastHit);
				if (Physics.Raycast(ray, out hit, 50, layerMask)) {
					if (statusController.specialMode == true) {
						this.SendMessage("PlaySound", "Gunshot2");
					}
					else {
						this.SendMessage("PlaySound", "Gunshot1");
					}
					object bullet = Instantiate(weaponStats.projectile, new Vector3(hit.point.x, hit.point.y, 0f), bulletRotation);
					BulletController bulletController = (BulletController)RuntimeServices.Coerce(UnityRuntimeServices.Invoke(bullet, "GetComponent", new object[1] {typeof(BulletController)}, typeof(MonoBehaviour)), typeof(BulletController));
					bulletController.online = statusController.online;
					bulletController.SetDirection(ray.direction);
					if (statusController.online == true) {
						networkView.RPC("InstantiateNetworkBullet", RPCMode.Others, UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(bullet, "transform"), "position"), UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(bullet, "transform"), "rotation"), ray.direction);
					}
				}
				else {
					if (statusController.specialMode == true) {
						this.SendMessage("PlaySound", "Gunshot2");
					}
					else {
						this.SendMessage("PlaySound", "Gunshot1");
					}
				}
			}
			
			if (weaponStats.magazineSize > 0) {
				clipCount -= 1;
			}
		}
		gunLight.enabled = true;
		muzzleFlash.ShowMuzzle();
		// The light and muzzle flash show for 0.05 s.
		yield return new WaitForSeconds(0.05f);
		gunLight.enabled = false;
		muzzleFlash.HideMuzzle();
		// Auto-reload after the last round of a finite magazine, checked after the flash delay.
		if (clipCount == 0 && weaponStats.magazineSize > 0) {
			StartCoroutine_Auto(Reload());
		}
	}
	
	[RPC]
	public virtual IEnumerator InstantiateNetworkBullet (Vector3 pos, Quaternion rot, Vector3 dir)
	{
		StartCoroutine_Auto(HideLaser());
		gunLight.enabled = true;
		muzzleFlash.ShowMuzzle();
		yield return new WaitForSeconds(0.05f);
		gunLight.enabled = false;
		muzzleFlash.HideMuzzle();
		
		object networkBullet = Instantiate(weaponStats.projectile, pos, rot);
		RuntimeServices.SetProperty((object)(RuntimeServices.Invoke(networkBullet, "GetComponent", new object[1] {typeof(BulletController)})), "isFakeBullet", (object)(true));
		UnityRuntimeServices.Invoke(RuntimeServices.Invoke(networkBullet, "GetComponent", new object[1] {typeof(BulletController)}), "SetDirection", new object[1] {dir}, typeof(MonoBehaviour));
		if (RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(RuntimeServices.Invoke(networkBullet, "GetComponent", new object[1] {typeof(BulletController)}), "isRocket"))) {
			RuntimeServices.SetProperty((object)(RuntimeServices.Invoke(networkBullet, "GetComponent", new object[1] {typeof(BulletController)})), "weaponController", (object)(this));
		}
		if (statusController.specialMode == true) {
			this.SendMessage("PlaySound", "Gunshot2");
		}
		else {
			this.SendMessage("PlaySound", "Gunshot1");
		}
	}
	
	public virtual IEnumerator ShootSecondary ()
	{
		StartCoroutine_Auto(HideLaser());
		this.SendMessage("FireGun");
		if (weaponStats.secondaryRecoil.x > 0 || weaponStats.secondaryRecoil.y > 0) {
			iTween.ShakePosition(Camera.main.gameObject, new Vector3(weaponStats.secondaryRecoil.x, weaponStats.secondaryRecoil.y, 0f), 0.5f);
		}

		Quaternion bulletRotation = Quaternion.LookRotation(ray.direction, new Vector3(0, 0, 1));
		object bullet = Instantiate(weaponStats.secondaryProjectile, ray.GetPoint(1f), bulletRotation);
		UnityRuntimeServices.Invoke(RuntimeServices.Invoke(bullet, "GetComponent", new object[1] {typeof(BulletController)}), "SetDirection", new object[1] {ray.direction}, typeof(MonoBehaviour));
		BulletController bulletController = (BulletController)RuntimeServices.Coerce(UnityRuntimeServices.Invoke(bullet, "GetComponent", new object[1] {typeof(BulletController)}, typeof(MonoBehaviour)), typeof(BulletController));
		bulletController.online = statusController.online;
		bulletController.SetDirection(ray.direction);
		if (bulletController.isRocket) {
			bulletController.weaponController = this;
		}
		RuntimeServices.SetProperty((object)(currentWeapon.Find("GunLight").GetComponent(typeof(Light))), "enabled", (object)(true));
		yield return new WaitForSeconds(0.05f);
		RuntimeServices.SetProperty((object)(currentWeapon.Find("GunLight").GetComponent(typeof(Light))), "enabled", (object)(false));

		if (weaponStats.magazineSize > 0) {
			clipCount -= 1;
		}
		// A count of -1 never equals 0, so weapons without magazines never reload here.
		if (clipCount == 0) {
			StartCoroutine_Auto(Reload());
		}
	}

 	public virtual IEnumerator Reload ()
	{
		this.SendMessage("ReloadGun");
		this.SendMessage("PlaySound", "Reload");
		reloading = true;
		if (weaponStats.laserSight) {
			laserRender.enabled = false;
		}
		yield return new WaitForSeconds(weaponStats.reloadTime);
		if (weaponStats.laserSight) {
			laserRender.enabled = true;
		}
		if (weaponStats.magazineSize > 0) {
			clipCount = weaponStats.magazineSize;
		}
		reloading = false;
	}
	
	public virtual Ray RandomizeRay (Ray originalRay, float randomZone)
	{
		Vector3 intermediatePoint = originalRay.GetPoint(10000f);
		Vector3 rotatedVector = default(Vector3);
		float randomAngle = randomZone * UnityEngine.Random.Range(-1f, 1f);
		rotatedVector.x = intermediatePoint.x * Mathf.Cos(randomAngle * Mathf.Deg2Rad) - intermediatePoint.y * Mathf.Sin(randomAngle * Mathf.Deg2Rad);
		rotatedVector.y = intermediatePoint.x * Mathf.Sin(randomAngle * Mathf.Deg2Rad) + intermediatePoint.y * Mathf.Cos(randomAngle * Mathf.Deg2Rad);
		rotatedVector.z = 0;
		return new Ray(originalRay.origin, rotatedVector - originalRay.origin);
	}

	public virtual IEnumerator HideLaser ()
	{
		if (!reloading) {
			if (weaponStats.laserSight) {
				LaserOff();
			}
			yield return new WaitForSeconds(0.15f);
			if (weaponStats.laserSight && !reloading) {
				LaserOn();
			}
		}
	}

	public virtual void LaserOff ()
	{
		if (weaponStats.laserSight) {
			laserRender.enabled = false;
		}
	}

	public virtual void LaserOn ()
	{
		if (weaponStats.laserSight) {
			laserRender.enabled = true;
		}
	}
	
	public virtual IEnumerator ChangeWeapon (Transform weapon)
	{
		shootStart = 0;
		Debug.Log("Changing weapon");
		if (laserRender) {
			laserRender.enabled = false;
		}
		currentWeapon = weapon;
		// A null weapon leaves only the laser switched off and currentWeapon null.
		if (currentWeapon) {
			weaponStats = (Weapon)currentWeapon.GetComponent("Weapon");
			if (weaponStats.magazineSize > 0) {
				clipCount = weaponStats.magazineSize;
			}
			else {
				clipCount = -1;
			}
			gunLight = (Light)currentWeapon.Find("GunLight").GetComponent(typeof(Light));
			muzzleFlash = (ShowMuzzleFlash)currentWeapon.Find("MuzzleFlash").GetComponent(typeof(ShowMuzzleFlash));
			if (weaponStats.laserSight) {
				laserRender = (LineRenderer)currentWeapon.GetComponent(typeof(LineRenderer));
				laserRender.SetPosition(0, transform.position);
				laserRender.SetPosition(1, transform.position);
				laserRender.SetWidth(0.1f, 0.1f);
				laserRender.SetColors(new Color(1f, 0.5f, 0f, 1f), new Color(1f, 0f, 0f, 0.5f));
				laserRender.material.renderQueue += 1;
				// An existing laser dot is reused across weapon changes.
				if (!laserDot) {
					laserDot = (GameObject)Instantiate(weaponStats.laserDot, transform.position, Quaternion.identity);
					RuntimeServices.SetProperty((object)(laserDot.GetComponent(typeof(MeshRenderer))), "enabled", (object)(false));
				}
				// The laser reappears 0.3 s after the swap.
				yield return new WaitForSeconds(0.3f);
				laserRender.enabled = true;
			}
		}
	}

	public virtual void DisableShooting (bool stopShooting)
	{
		this.stopShooting = stopShooting;
	}

	public virtual void EquipWeapon (Weapons weapon)
	{
		if (weapon == Weapons.P15) {
			currentWeapon = (Transform)Instantiate(weaponsList[0], attachPoint.position, attachPoint.rotation);
			currentWeapon.name = "P15";
			currentWeapon.parent = gunParent;
		}
		if (weapon == Weapons.EXXPro) {
			currentWeapon = (Transform)Instantiate(weaponsList[1], attachPoint.position, attachPoint.rotation);
			currentWeapon.name = "EXXPro";
			currentWeapon.parent = gunParent;
		}
		if (weapon == Weapons.SABER) {
			currentWeapon = (Transform)Instantiate(weaponsList[2], attachPoint.position, attachPoint.rotation);
			currentWeapon.name = "SABER";
			currentWeapon.parent = gunParent;
		}
		if (weapon == Weapons.PULSE) {
			currentWeapon = (Transform)Instantiate(weaponsList[3], attachPoint.position, attachPoint.rotation);
			currentWeapon.name = "PULSE";
			currentWeapon.parent = gunParent;
		}
		if (weapon == Weapons.GATLING) {
			currentWeapon = (Transform)Instantiate(weaponsList[4], attachPoint.position, attachPoint.rotation);
			currentWeapon.name = "GATLING";
			currentWeapon.parent = gunParent;

		}
		// Hands the equipped instance to SpecialController's weapon1 property.
		RuntimeServices.SetProperty((object)(this.GetComponent(typeof(SpecialController))), "weapon1", (object)(currentWeapon));
	}
}
