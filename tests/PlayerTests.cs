/*
 * Loads offline levels and drives one player character with axis, button and mouse input, then
 * checks its position, animation, collider shape, weapons, audio and health. Level registers the
 * scenes and can rebuild one through a setUp hook; AimAt converts a world point to a screen point
 * on each frame, so the aim holds while the camera scrolls; Click, Press and Hit wrap input and
 * damage. PlayerProbe is added to the player or to a wall to record what those objects receive, so
 * a test can check that a landing or a hit reached them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Records messages the player's own scripts send, as another script on the player would receive them.
public class PlayerProbe : MonoBehaviour {
	/// <summary>
	/// Entries stay in arrival order; a hit is stored with its damage, as in "OnHit 10".
	/// </summary>
	public List<string> got = new List<string>();
	public void PlayLanded() { got.Add("PlayLanded"); }
	public void OnHit(HitInfo hit) { got.Add("OnHit " + hit.damage); }
}

// The player in an offline level of the example: movement, aiming, shooting, damage and death, class specials, with input through OfflineInput and the mouse.
public class PlayerTests : World {
	// setUp changes the player as the scene builds it, before its scripts wake.
	static GameObject Level(int scene, string player, System.Action<GameObject> setUp = null) {
		Scenes.Register();
		// With setUp the scene is registered again over Scenes.Register's builder: the usual level
		// is built, then setUp runs on the player it finds by name. Without setUp the registered
		// scene loads unchanged.
		if (setUp != null) Engine.RegisterScene(scene, () => { Scenes.OfflineLevelScene(scene); setUp(GameObject.Find(player)); });
		Engine.LoadScene(scene);
		// One frame so that the scripts have started before the player is returned.
		Engine.Step(1 / 60f);
		return GameObject.Find(player);
	}

	/// <summary>
	/// Turns off the laser of the first gun in the list, the one the player starts with, so
	/// laserRender stays null.
	/// </summary>
	static void NoLaserSight(GameObject p) { p.GetComponent<WeaponController>().weaponsList[0].GetComponent<Weapon>().laserSight = false; }

	/// <summary>
	/// Each step is 1/60 s, so Frames(30) is half a second.
	/// </summary>
	static void Frames(int n) { for (int i = 0; i < n; i++) Engine.Step(1 / 60f); }

	// Holds the mouse over a point of the play plane (z = 0) for some frames, following the camera.
	static void AimAt(Vector3 world, int frames = 1) {
		for (int i = 0; i < frames; i++) {
			// Recomputed on each frame because the camera follows the player and the same world
			// point moves on screen.
			Input.mousePosition = Camera.main.WorldToScreenPoint(world);
			Engine.Step(1 / 60f);
		}
	}

	[Fact]
	public void Movement() {
		var p = Level(2, "Saboteur");
		var probe = p.AddComponent<PlayerProbe>();
		var move = p.GetComponent<MovementController>().movement;
		var body = p.GetComponent<CharacterController>();
		Input.mousePosition = new Vector3(0, Screen.height / 2, 0);	// aim left: running left is forwards
		Input.SetAxis("Horizontal", -1);
		// Half a second of full left input brings the player to about x -3.
		Engine.Run(0.5f);
		Assert.Equal(-3f, p.transform.position.x, 1);
		Assert.Equal("Run", p.animation.Playing);
		// Running right while aiming left plays RunBack.
		Input.SetAxis("Horizontal", 1);
		Engine.Run(0.25f);
		Assert.Equal("RunBack", p.animation.Playing);
		// Crouched, the walk covers 1.5 units in half a second, and the collider shrinks to height
		// 1.4 with its centre lowered to -0.3.
		Input.SetAxis("Vertical", -1);
		float x = p.transform.position.x;
		Engine.Run(0.5f);
		Assert.Equal(x + 1.5f, p.transform.position.x, 1);
		Assert.Equal("CrouchWalkBack", p.animation.Playing);
		Assert.Equal(1.4f, body.height);
		Assert.Equal(-0.3f, body.center.y);
		Input.SetAxis("Horizontal", 0);
		Engine.Run(0.1f);
		Assert.Equal("Crouch", p.animation.Playing);

		// Jump, release and press again in the air: a double jump, then the landing.
		Input.SetAxis("Vertical", 1);
		Frames(2);
		Assert.True(move.isJumping);
		// A jump restores the standing height of 2.
		Assert.Equal(2f, body.height);
		Assert.Equal("Fall", p.animation.Playing);
		Frames(10);
		// Vertical must go back to 0 before the second press; a held jump does not double jump.
		Input.SetAxis("Vertical", 0);
		Frames(2);
		Input.SetAxis("Vertical", 1);
		Frames(2);
		Assert.True(move.isDoubleJumping);
		Assert.Equal("DoubleJump", p.animation.Playing);
		Input.SetAxis("Vertical", 0);
		// At most 180 frames (3 s), so a landing that never comes fails the assert instead of
		// looping forever.
		for (int i = 0; i < 180 && !body.isGrounded; i++) Frames(1);
		Assert.True(body.isGrounded);
		Frames(2);
		// The landing is reported once.
		Assert.Equal(new[] { "PlayLanded" }, probe.got);
		Assert.Equal("Idle", p.animation.Playing);

		// A ceiling stops the rise.
		var ceiling = new GameObject("Ceiling");
		// The ceiling is 1 unit thick, centred at y 4.5, so its underside is at y 4; the player
		// must stay at or below y 3.01.
		ceiling.transform.position = new Vector3(p.transform.position.x, 4.5f, 0);
		ceiling.AddComponent<BoxCollider>().size = new Vector3(3, 1, 4);
		Input.SetAxis("Vertical", 1);
		Engine.Run(0.5f);
		Assert.True(p.transform.position.y <= 3.01f);
		// Striking the ceiling also takes away the double jump.
		Assert.False(move.canDoubleJump);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void Aiming() {
		var p = Level(2, "Saboteur");
		var aim = p.GetComponent<GunAimController>();
		Input.SetAxis("Horizontal", 1);
		// Aiming up and right while running right: the body faces front at a yaw of 90, and
		// aimBlend lies in 0.2 to 0.8 and is the AimUp weight.
		AimAt(p.transform.position + new Vector3(4, 3, 0), 30);
		Assert.True(aim.facingFront);
		Assert.InRange(aim.aimBlend, 0.2f, 0.8f);
		Assert.Equal(aim.aimBlend, p.animation["AimUp"].weight);
		Assert.True(aim.aimVector.x > 0 && aim.aimVector.y > 0);
		Assert.Equal(90f, p.transform.eulerAngles.y, 0);
		Assert.Equal("Run", p.animation.Playing);
		// Aiming down and left while still running right: the body turns to 270, the run becomes
		// RunBack, and the negative aimBlend drives AimDown with its sign flipped.
		AimAt(p.transform.position + new Vector3(-4, -1, 0), 30);
		Assert.False(aim.facingFront);
		Assert.InRange(aim.aimBlend, -0.8f, -0.1f);
		Assert.Equal(-aim.aimBlend, p.animation["AimDown"].weight);
		Assert.True(aim.aimVector.x < 0 && aim.aimVector.y < 0);
		Assert.Equal(270f, p.transform.eulerAngles.y, 0);
		Assert.Equal("RunBack", p.animation.Playing);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AimBlendIsClampedWhileTheBodyTurns() {
		var p = Level(2, "Saboteur");
		var aim = p.GetComponent<GunAimController>();
		// Thirty frames aiming slightly up and to the right let the body settle facing right.
		AimAt(p.transform.position + new Vector3(3, 0.3f, 0), 30);
		AimAt(p.transform.position + new Vector3(-3, 3.3f, 0));
		// On the first frame after the aim jumps behind the body, aimBlend reads 1.
		Assert.Equal(1f, aim.aimBlend);
		AimAt(p.transform.position + new Vector3(-3, 3.3f, 0), 30);
		// After the turn it settles between 0.4 and 0.6.
		Assert.InRange(aim.aimBlend, 0.4f, 0.6f);
	}

	[Fact]
	public void Shooting() {
		var p = Level(2, "Saboteur");
		var weapons = p.GetComponent<WeaponController>();
		var wall = GameObject.Find("Wall");
		var probe = wall.AddComponent<PlayerProbe>();
		// A point on the wall at x -5.5, the same target as in the other shooting tests.
		var target = new Vector3(-5.5f, 1.6f, 0);
		AimAt(target, 30);
		Assert.Equal("P15", weapons.currentWeapon.name);
		Assert.Same(p.transform.Find("Bip01/AimOrigin/GunParent"), weapons.currentWeapon.parent);
		Assert.True(weapons.laserRender.enabled);
		// The barrel's right axis points along the aim, with a dot product above 0.99.
		Assert.True(Vector3.Dot(weapons.weaponStats.barrel.right, p.GetComponent<GunAimController>().aimVector) > 0.99f);
		Assert.Equal(-5.5f, weapons.laserHitPos.x, 2);
		// The laser's far end and the dot both sit on the wall hit at x -5.5.
		Assert.Equal(weapons.laserHitPos, weapons.laserRender.GetPosition(1));
		var dot = GameObject.Find("LaserDot(Clone)");
		Assert.True(dot.renderer.enabled);
		Assert.Equal(weapons.laserHitPos, dot.transform.position);

		Input.SetMouseButton(0, true);
		// One pressed frame fires: a bullet, the gunshot1 clip, the muzzle flash and the Fire
		// animation.
		AimAt(target);
		Input.SetMouseButton(0, false);
		var bullet = GameObject.Find("Bullet(Clone)");
		Assert.NotNull(bullet);
		Assert.Contains("gunshot1", p.audio.Played.Select(c => c.name));
		Assert.True(weapons.currentWeapon.Find("MuzzleFlash").renderer.enabled);
		Assert.True(p.animation.IsPlaying("Fire"));
		AimAt(target, 20);
		// Within 20 frames the bullet reaches the wall and its OnHit carries damage 10.
		Assert.Equal(new[] { "OnHit 10" }, probe.got);
		Assert.NotNull(GameObject.Find("Spark(Clone)"));
		Assert.Contains("bullethit", bullet.audio.Played.Select(c => c.name));
		// After 60 more frames both the spark and the bullet are gone.
		AimAt(target, 60);
		Assert.Null(GameObject.Find("Spark(Clone)"));
		Assert.Null(GameObject.Find("Bullet(Clone)"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheEquippedWeaponIsItsOwnGun() {
		// A second gun in the list, without laser sight, equipped as the EXXPro.
		var equipped = Level(2, "Saboteur", p => {
			var weapons = p.GetComponent<WeaponController>();
			var gun = weapons.weaponsList[0];
			// Two guns, the starting one and a second without laser sight, with the EXXPro chosen
			// before the scripts wake.
			weapons.weaponsList = new[] { gun, Scenes.Gun("Gun2", gun.GetComponent<Weapon>().projectile, false) };
			p.GetComponent<StatusController>().equippedWeapon = Weapons.EXXPro;
		}).GetComponent<WeaponController>();
		// currentWeapon is named EXXPro, and without a laser sight no laserRender is made.
		Assert.Equal("EXXPro", equipped.currentWeapon.name);
		Assert.False(equipped.weaponStats.laserSight);
		Assert.Null(equipped.laserRender);
	}

	/// <summary>
	/// One gunshot1 clip per shot fired.
	/// </summary>
	static int Shots(GameObject p) { return p.audio.Played.Count(c => c.name == "gunshot1"); }

	/// <summary>
	/// One frame pressed, then 15 frames (0.25 s) released, so the next click is a fresh press
	/// after fireRate has passed.
	/// </summary>
	static void Click(Vector3 target) {
		Input.SetMouseButton(0, true);
		AimAt(target);
		Input.SetMouseButton(0, false);
		AimAt(target, 15);
	}

	[Fact]
	public void ClipEmptiesAndReloadRefillsIt() {
		var p = Level(2, "Saboteur");
		var target = new Vector3(-5.5f, 1.6f, 0);
		AimAt(target, 10);
		// Seven clicks fire only six shots: the sixth empties the clip and starts the reload, and
		// the seventh click comes during it.
		for (int i = 0; i < 7; i++) Click(target);
		Assert.Equal(6, Shots(p));
		Assert.True(p.GetComponent<WeaponController>().reloading);
		Assert.Contains("reload", p.audio.Played.Select(c => c.name));
		Assert.True(p.animation.IsPlaying("Reload"));
		// 50 frames, about 0.83 s, finish the reload, so the next click fires.
		AimAt(target, 50);
		Click(target);
		Assert.Equal(7, Shots(p));
		// The Reload button refills a part-used clip after reloadTime.
		Input.SetButton("Reload", true);
		AimAt(target);
		Input.SetButton("Reload", false);
		// 65 frames, about 1.08 s, pass reloadTime; seven clicks then fire six more, 13 in all, so
		// the clip is full again.
		AimAt(target, 65);
		for (int i = 0; i < 7; i++) Click(target);
		Assert.Equal(13, Shots(p));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void RaycastAndAutomaticWeapons() {
		var p = Level(2, "Saboteur");
		var weapons = p.GetComponent<WeaponController>();
		var probe = GameObject.Find("Wall").AddComponent<PlayerProbe>();
		var target = new Vector3(-5.5f, 1.6f, 0);
		AimAt(target, 10);
		// With isProjectile off, the bullet appears at the wall the same frame, x -5.5, and the
		// hit is reported within two frames.
		weapons.weaponStats.isProjectile = false;
		Input.SetMouseButton(0, true);
		AimAt(target);
		Assert.Equal(-5.5f, GameObject.Find("Bullet(Clone)").transform.position.x, 1);
		AimAt(target, 2);
		Assert.Equal(new[] { "OnHit 10" }, probe.got);
		// Automatic: held down, it fires by fireRate (0.2 s) until the clip is empty.
		weapons.weaponStats.automatic = true;
		AimAt(target, 40);
		// 40 frames held is about 0.67 s: at one shot per 0.2 s the total is 4.
		Assert.Equal(4, Shots(p));
		Input.SetMouseButton(0, false);
		AimAt(target, 30);
		// Releasing the button stops the automatic fire.
		Assert.Equal(4, Shots(p));
		Assert.Empty(Engine.Errors);
	}

	static void Hit(GameObject p, string zone, int damage) {
		var part = p.transform.Find(zone);
		// The message goes to the named body-part child, with the hit coming from the right and
		// travelling left.
		part.SendMessage("OnHit", new HitInfo(damage, part.position, Vector3.left));
	}

	[Fact]
	public void DamageAndDeath() {
		var p = Level(2, "Saboteur");
		var status = p.GetComponent<StatusController>();
		// Two frames let the status script start before the first hit.
		Frames(2);
		Hit(p, "Head", 10);
		Assert.Equal(85, status.healthPoints);
		Hit(p, "Torso", 10);
		Assert.Equal(75, status.healthPoints);
		Hit(p, "Legs", 10);
		// The same 10 damage costs 15 on the head, 10 on the torso and 7 on the legs: 100 - 15 -
		// 10 - 7 = 68.
		Assert.Equal(68, status.healthPoints);
		Assert.Equal(3, p.audio.Played.Count(c => c.name == "grunt"));
		Frames(1);
		// The health text updates one frame later.
		Assert.Equal("HP:68", GameObject.Find("Health").GetComponent<TextMesh>().text);

		// A grounded kill: Death, the controls stop, and the level reloads after 2 s.
		Hit(p, "Torso", 80);
		// Health is not clamped: 68 - 80 = -12.
		Assert.Equal(-12, status.healthPoints);
		Assert.Contains("death", p.audio.Played.Select(c => c.name));
		Assert.True(p.animation.IsPlaying("Death"));
		Assert.False(p.GetComponent<MovementController>().enabled);
		Assert.False(p.GetComponent<WeaponController>().enabled);
		Engine.Run(1.9f);
		Assert.Same(p, GameObject.Find("Saboteur"));
		// At 1.9 s the player is still the same object; by 2.1 s the level has reloaded with a new
		// player at 100.
		Engine.Run(0.2f);
		var again = GameObject.Find("Saboteur");
		Assert.NotSame(p, again);
		Assert.Equal(2, Application.loadedLevel);
		Assert.Equal(100, again.GetComponent<StatusController>().healthPoints);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AnAirborneKillWaitsForTheLanding() {
		// A gun without laser sight: Die leaves the absent laser alone.
		var p = Level(2, "Saboteur", NoLaserSight);
		Assert.Null(p.GetComponent<WeaponController>().laserRender);
		var status = p.GetComponent<StatusController>();
		Input.SetAxis("Vertical", 1);
		// Ten frames into a jump the player is in the air.
		Frames(10);
		Hit(p, "Head", 100);
		Assert.True(status.isDead);
		// Killed in the air it is marked dead, but the death sound waits and movement stays on.
		Assert.DoesNotContain("death", p.audio.Played.Select(c => c.name));
		Assert.True(p.GetComponent<MovementController>().enabled);
		Input.SetAxis("Vertical", 0);
		while (!p.GetComponent<CharacterController>().isGrounded) Frames(1);
		// One frame after landing the death plays, movement stops, health is back at 100 and
		// isDead is cleared.
		Frames(1);
		Assert.False(status.isDead);
		Assert.Equal(100, status.healthPoints);
		Assert.Contains("death", p.audio.Played.Select(c => c.name));
		Assert.False(p.GetComponent<MovementController>().enabled);
		Engine.Run(2.1f);
		Assert.NotSame(p, GameObject.Find("Saboteur"));
		Assert.Empty(Engine.Errors);
	}

	static void Press(string button, Vector3 aim) {
		// The button is held for one aimed frame and released; the release takes effect on the
		// next step.
		Input.SetButton(button, true);
		AimAt(aim);
		Input.SetButton(button, false);
	}

	[Fact]
	public void ClassSpecials() {
		var p = Level(2, "Saboteur");
		var status = p.GetComponent<StatusController>();
		var weapons = p.GetComponent<WeaponController>();
		var wall = GameObject.Find("Wall");
		var probe = wall.AddComponent<PlayerProbe>();
		var low = new Vector3(-5.5f, 1.3f, 0);
		// The low point is aimed for 30 frames so that the aim settles before the special.
		AimAt(low, 30);
		float cameraZ = Camera.main.transform.position.z;
		Press("Special", low);
		Assert.True(status.specialMode);
		AimAt(low, 60);
		// Over 60 frames the camera pulls back about 5 units.
		Assert.InRange(Camera.main.transform.position.z, cameraZ - 5.2f, cameraZ - 4.8f);
		Assert.Equal("EXXPRO", weapons.currentWeapon.name);
		// The normal gun moves to the weapon strap while EXXPRO is held.
		Assert.Same(p.transform.Find("Bip01/WeaponStrap"), p.GetComponent<SpecialController>().weapon1.parent);
		Assert.Equal(-5.5f, weapons.laserHitPos.x, 2);

		// A rocket flies along the aim and homes on the laser point as it moves up the wall.
		Input.SetMouseButton(0, true);
		AimAt(low);
		Input.SetMouseButton(0, false);
		var rocket = GameObject.Find("Rocket(Clone)");
		Assert.NotNull(rocket);
		Assert.Contains("gunshot2", p.audio.Played.Select(c => c.name));
		var high = new Vector3(-5.5f, 4f, 0);
		AimAt(high, 45);
		// After 45 frames aiming higher, the rocket hits the wall with damage 40.
		Assert.Equal(new[] { "OnHit 40" }, probe.got);
		var explosion = GameObject.Find("Explosion(Clone)");
		// The explosion is above y 2.5, well over the first aim at y 1.3, so the rocket followed
		// the moving laser point.
		Assert.True(explosion.transform.position.y > 2.5f);

		Press("Special", high);
		Assert.False(status.specialMode);
		AimAt(high, 60);
		// A second Special brings the camera back within 0.2 of its start and returns the P15.
		Assert.InRange(Camera.main.transform.position.z, cameraZ - 0.2f, cameraZ + 0.2f);
		Assert.Equal("P15", weapons.currentWeapon.name);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheRocketLauncherAimsByLaserWhenTheGunHasNone() {
		var weapons = Level(2, "Saboteur", NoLaserSight).GetComponent<WeaponController>();
		var low = new Vector3(-5.5f, 1.3f, 0);
		AimAt(low, 10);
		Press("Special", low);
		AimAt(low, 30);
		Assert.Equal("EXXPRO", weapons.currentWeapon.name);
		// The launcher shows a laser and dot even though the gun has none.
		Assert.True(weapons.laserRender.enabled);
		var dot = GameObject.Find("LaserDot(Clone)");
		Assert.True(dot.renderer.enabled);
		Assert.Equal(weapons.laserHitPos, dot.transform.position);
		Press("Special", low);
		AimAt(low, 30);
		Assert.Equal("P15", weapons.currentWeapon.name);
		// Switching back hides both again.
		Assert.False(weapons.laserRender.enabled);
		Assert.False(dot.renderer.enabled);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void SpecialModeWithNoLaserSightAtAll() {
		var weapons = Level(2, "Saboteur", p => {
			NoLaserSight(p);
			p.GetComponent<SpecialController>().specialWeapon.GetComponent<Weapon>().laserSight = false;
		}).GetComponent<WeaponController>();
		var low = new Vector3(-5.5f, 1.3f, 0);
		Press("Special", low);
		AimAt(low, 10);
		Assert.Equal("EXXPRO", weapons.currentWeapon.name);
		// With neither weapon having a laser sight, no laserRender is ever made.
		Assert.Null(weapons.laserRender);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TracerShieldGoesUpOnlyStandingStill() {
		var p = Level(10, "Tracer");
		var status = p.GetComponent<StatusController>();
		var shield = p.transform.Find("Bip01/Forcefield");
		var aim = new Vector3(3, 2, 0);
		Input.SetAxis("Horizontal", -1);
		AimAt(aim, 5);
		Press("Special", aim);
		AimAt(aim, 5);
		Assert.False(status.specialMode);
		// While moving, Special does nothing and the shield keeps a zero scale.
		Assert.Equal(Vector3.zero, shield.localScale);
		Input.SetAxis("Horizontal", 0);
		AimAt(aim, 5);
		Press("Special", aim);
		AimAt(aim, 5);
		Assert.True(status.specialMode);
		Assert.True(shield.localScale.x > 1);
		Assert.True(shield.animation.IsPlaying("Enter"));
		Assert.Contains("shieldup", p.audio.Played.Select(c => c.name));
		// With the shield up the laser is hidden.
		Assert.False(p.GetComponent<WeaponController>().laserRender.enabled);
		// Moving drops it.
		Input.SetAxis("Horizontal", -1);
		AimAt(aim, 15);
		Assert.False(status.specialMode);
		Assert.Equal(Vector3.zero, shield.localScale);
		Assert.Contains("shielddown", p.audio.Played.Select(c => c.name));
		// Moving ends the special: the shield shrinks to zero, shielddown plays and the laser
		// returns.
		Assert.True(p.GetComponent<WeaponController>().laserRender.enabled);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void SpecialNeedsAuthorization() {
		var p = Level(2, "Saboteur");
		// Cleared after the level loads, so the special is refused.
		p.GetComponent<StatusController>().authorized = false;
		var aim = new Vector3(-3, 2, 0);
		Press("Special", aim);
		AimAt(aim, 30);
		Assert.False(p.GetComponent<StatusController>().specialMode);
		Assert.Equal("P15", p.GetComponent<WeaponController>().currentWeapon.name);
	}

	[Fact]
	public void CommandoSniperEndsWhenMoving() {
		GameObject p = null;
		Engine.Build(() => {
			var camera = new GameObject("Main Camera", typeof(Camera), typeof(CameraScrolling));
			camera.tag = "MainCamera";
			// The camera stands 15 units back and follows the player.
			camera.transform.position = new Vector3(0, 2, -15);
			p = Scenes.Player("Commando", false);
			// The ground's top is at y 0 and the player starts just above it.
			p.transform.position = new Vector3(0, 1.01f, 0);
			var status = p.GetComponent<StatusController>();
			status.playerClass = "Commando";
			status.authorized = true;
			camera.GetComponent<CameraScrolling>().target = p.transform;
			var ground = new GameObject("Ground");
			ground.transform.position = new Vector3(0, -0.5f, 0);
			ground.AddComponent<BoxCollider>().size = new Vector3(40, 1, 4);
		});
		var weapons = p.GetComponent<WeaponController>();
		var aim = new Vector3(5, 2, 0);
		AimAt(aim, 30);
		float cameraZ = Camera.main.transform.position.z;
		Press("Special", aim);
		AimAt(aim, 90);
		Assert.True(p.GetComponent<StatusController>().specialMode);
		Assert.Equal("SNIPER", weapons.currentWeapon.name);
		// Sniper mode pulls the camera back about 10 units.
		Assert.InRange(Camera.main.transform.position.z, cameraZ - 10.2f, cameraZ - 9.8f);
		Input.SetAxis("Horizontal", 1);
		AimAt(aim, 90);
		// Moving ends the sniper mode, restoring the P15 and the camera depth.
		Assert.False(p.GetComponent<StatusController>().specialMode);
		Assert.Equal("P15", weapons.currentWeapon.name);
		Assert.InRange(Camera.main.transform.position.z, cameraZ - 0.2f, cameraZ + 0.2f);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ChaserHookSwingsAndSettles() {
		var p = Level(18, "Chaser");
		// The hook exists from the start, so it can be checked before and after each shot.
		var hook = GameObject.Find("Hook(Clone)");
		var attached = p.transform.Find("Bip01/AttachedHook");
		var movement = p.GetComponent<MovementController>();
		var up = new Vector3(-5.5f, 5, 0);
		AimAt(up, 30);
		Press("Special", up);
		AimAt(up, 5);
		Assert.True(p.GetComponent<StatusController>().specialMode);
		// Shoot: the hook flies to the wall above and attaches; held, the Chaser swings toward it.
		Input.SetMouseButton(0, true);
		AimAt(up);
		Assert.Contains("grappleshoot", p.audio.Played.Select(c => c.name));
		Assert.True(hook.GetComponent<LineRenderer>().enabled);
		// While the hook is out, the copy on the body is hidden.
		Assert.False(attached.renderer.enabled);
		AimAt(up, 11);
		// Vector2 drops z, so the hook must reach the aimed x and y within 0.05.
		Assert.True(Vector2.Distance(up, hook.transform.position) < 0.05f);
		Assert.True(movement.isGrappling);
		Assert.True(p.animation.IsPlaying("SwingMid"));
		AimAt(up, 10);
		// Ten frames of swinging carry the Chaser up and to the left, toward the wall.
		Assert.True(p.transform.position.x < -2 && p.transform.position.y > 2);
		// At the wall it vaults and lets go (or the button is released): it falls, lands and settles; the hook comes back.
		Input.SetMouseButton(0, false);
		// At most 300 frames (5 s) for the grapple to end.
		for (int i = 0; i < 300 && movement.isGrappling; i++) AimAt(up);
		AimAt(up, 30);
		Assert.True(p.GetComponent<CharacterController>().isGrounded);
		// After settling the body stands upright again, with an x rotation of 0.
		Assert.Equal(0f, p.transform.eulerAngles.x);
		Assert.False(hook.GetComponent<LineRenderer>().enabled);
		Assert.True(attached.renderer.enabled);

		// A miss: the hook flies out along the aim and returns.
		var sky = p.transform.position + new Vector3(0, 10, 0);
		Input.SetMouseButton(0, true);
		AimAt(sky);
		Input.SetMouseButton(0, false);
		AimAt(sky, 10);
		Assert.True(hook.GetComponent<LineRenderer>().enabled);
		// After 10 frames the hook is more than 8 units up, yet the Chaser is not grappling.
		Assert.True(hook.transform.position.y > p.transform.position.y + 8);
		Assert.False(movement.isGrappling);
		AimAt(sky, 30);
		// Thirty frames later the line is off, so the hook has come back.
		Assert.False(hook.GetComponent<LineRenderer>().enabled);
		Assert.Empty(Engine.Errors);
	}
}
