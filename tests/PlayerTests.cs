using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

// Records messages the player's own scripts send, as another script on the player would receive them.
public class PlayerProbe : MonoBehaviour {
	public List<string> got = new List<string>();
	public void PlayLanded() { got.Add("PlayLanded"); }
	public void OnHit(HitInfo hit) { got.Add("OnHit " + hit.damage); }
}

// The player's jobs in an offline level of the example (jobs 3-7): input through OfflineInput and the mouse.
public class PlayerTests : World {
	readonly ITestOutputHelper o;
	public PlayerTests(ITestOutputHelper o) { this.o = o; }

	static GameObject Level(int scene, string player) {
		Scenes.Register();
		Engine.LoadScene(scene);
		Engine.Step(1 / 60f);
		return GameObject.Find(player);
	}

	static void Frames(int n) { for (int i = 0; i < n; i++) Engine.Step(1 / 60f); }

	// Holds the mouse over a point of the play plane (z = 0) for some frames, following the camera.
	static void AimAt(Vector3 world, int frames = 1) {
		for (int i = 0; i < frames; i++) {
			Input.mousePosition = Camera.main.WorldToScreenPoint(world);
			Engine.Step(1 / 60f);
		}
	}

	[Fact]
	public void PlayerMoves() {
		var p = Level(2, "Saboteur");
		var probe = p.AddComponent<PlayerProbe>();
		var move = p.GetComponent<MovementController>().movement;
		var body = p.GetComponent<CharacterController>();
		Input.mousePosition = new Vector3(0, Screen.height / 2, 0);	// aim left: running left is forwards
		Input.SetAxis("Horizontal", -1);
		Engine.Run(0.5f);
		Assert.Equal(-3f, p.transform.position.x, 1);
		Assert.Equal("Run", p.animation.Playing);
		Input.SetAxis("Horizontal", 1);
		Engine.Run(0.25f);
		Assert.Equal("RunBack", p.animation.Playing);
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
		Assert.Equal(2f, body.height);
		Assert.Equal("Fall", p.animation.Playing);
		Frames(10);
		Input.SetAxis("Vertical", 0);
		Frames(2);
		Input.SetAxis("Vertical", 1);
		Frames(2);
		Assert.True(move.isDoubleJumping);
		Assert.Equal("DoubleJump", p.animation.Playing);
		Input.SetAxis("Vertical", 0);
		float top = 0;
		for (int i = 0; i < 180 && !body.isGrounded; i++) { Frames(1); top = Mathf.Max(top, p.transform.position.y); }
		o.WriteLine("top " + top);
		Assert.True(body.isGrounded);
		Frames(2);
		Assert.Equal(new[] { "PlayLanded" }, probe.got);
		Assert.Equal("Idle", p.animation.Playing);

		// A ceiling stops the rise.
		var ceiling = new GameObject("Ceiling");
		ceiling.transform.position = new Vector3(p.transform.position.x, 4.5f, 0);
		ceiling.AddComponent<BoxCollider>().size = new Vector3(3, 1, 4);
		Input.SetAxis("Vertical", 1);
		Engine.Run(0.5f);
		Assert.True(p.transform.position.y <= 3.01f);
		Assert.False(move.canDoubleJump);
		o.WriteLine(string.Join("\n", Engine.Log.Where(l => l.Contains("Exception")).Distinct().Take(3)));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void PlayerAims() {
		var p = Level(2, "Saboteur");
		var aim = p.GetComponent<GunAimController>();
		Input.SetAxis("Horizontal", 1);
		AimAt(p.transform.position + new Vector3(4, 3, 0), 30);
		Assert.True(aim.facingFront);
		Assert.InRange(aim.aimBlend, 0.2f, 0.8f);
		Assert.Equal(aim.aimBlend, p.animation["AimUp"].weight);
		Assert.True(aim.aimVector.x > 0 && aim.aimVector.y > 0);
		Assert.Equal(90f, p.transform.eulerAngles.y, 0);
		Assert.Equal("Run", p.animation.Playing);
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
		AimAt(p.transform.position + new Vector3(3, 0.3f, 0), 30);
		AimAt(p.transform.position + new Vector3(-3, 3.3f, 0));
		Assert.Equal(1f, aim.aimBlend);
		AimAt(p.transform.position + new Vector3(-3, 3.3f, 0), 30);
		Assert.InRange(aim.aimBlend, 0.4f, 0.6f);
	}

	[Fact]
	public void PlayerShoots() {
		var p = Level(2, "Saboteur");
		var weapons = p.GetComponent<WeaponController>();
		var wall = GameObject.Find("Wall");
		var probe = wall.AddComponent<PlayerProbe>();
		var target = new Vector3(-5.5f, 1.6f, 0);
		AimAt(target, 30);
		Assert.Equal("P15", weapons.currentWeapon.name);
		Assert.Same(p.transform.Find("Bip01/AimOrigin/GunParent"), weapons.currentWeapon.parent);
		Assert.True(weapons.laserRender.enabled);
		Assert.Equal(-5.5f, weapons.laserHitPos.x, 2);
		Assert.Equal(weapons.laserHitPos, weapons.laserRender.GetPosition(1));
		var dot = GameObject.Find("LaserDot(Clone)");
		Assert.True(dot.renderer.enabled);
		Assert.Equal(weapons.laserHitPos, dot.transform.position);

		Input.SetMouseButton(0, true);
		AimAt(target);
		Input.SetMouseButton(0, false);
		var bullet = GameObject.Find("Bullet(Clone)");
		Assert.NotNull(bullet);
		Assert.Contains("gunshot1", p.audio.Played.Select(c => c.name));
		Assert.True(weapons.currentWeapon.Find("MuzzleFlash").renderer.enabled);
		Assert.Equal("Fire", p.animation.Playing);
		AimAt(target, 20);
		Assert.Equal(new[] { "OnHit 10" }, probe.got);
		Assert.NotNull(GameObject.Find("Spark(Clone)"));
		Assert.Contains("bullethit", bullet.audio.Played.Select(c => c.name));
		AimAt(target, 60);
		Assert.Null(GameObject.Find("Spark(Clone)"));
		Assert.Null(GameObject.Find("Bullet(Clone)"));
		o.WriteLine(string.Join("\n", Engine.Log.Where(l => l.Contains("Exception")).Distinct().Take(3)));
		Assert.Empty(Engine.Errors);
	}
}
