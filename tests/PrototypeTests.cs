/*
 * Exercises the prototype scripts end to end through the Engine harness: each test builds a scene
 * inside Engine.Build, drives it with Input, Network and Click calls, advances time with
 * Engine.Step (one frame) or Engine.Run (seconds), then asserts on transforms, components, GUI
 * labels, outgoing RPCs and Engine.Errors. Static helpers assemble the recurring pieces (camera,
 * characters, blocks, enemy, bullet prefab) and compute mouse positions and aim rotations. The
 * tests share one geometry: a floor whose top face is at y 0, characters starting at (0, 1, 0),
 * and, in most grapple tests, a ceiling block whose underside is at y 5.5. Every test ends by
 * requiring that Engine.Errors stayed empty.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The prototype scenes' scripts (lobby and spawn, platformer, weapons and enemy, grapples), built the way their scenes hold them.
public class PrototypeTests : World {
	/// <summary>
	/// Creates an empty child placed at the parent's origin; gun, model and muzzle positions in
	/// later tests depend on that zero local position.
	/// </summary>
	static GameObject Child(GameObject parent, string name) {
		var go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		return go;
	}

	/// <summary>
	/// The tag lets Camera.main find this camera, and CameraScrolling is present so tests can check
	/// which transform it follows.
	/// </summary>
	static Camera MainCamera() {
		var go = new GameObject("Main Camera", typeof(Camera), typeof(CameraScrolling));
		go.tag = "MainCamera";
		// Starts 10 units in front of the z = 0 play plane and 2 units up; Mouse relies on this
		// camera when it projects aim points.
		go.transform.position = new Vector3(0, 2, -10);
		return go.camera;
	}

	// A character as the prototype scenes hold it: controller, model child "<name>Model", GunMesh child.
	static GameObject Character(string name, params System.Type[] first) {
		// The types in `first` are added before CharacterControl, so they are already on the
		// object when CharacterControl is added.
		var go = new GameObject(name, typeof(CharacterController), typeof(AudioSource));
		foreach (var t in first) go.AddComponent(t);
		go.tag = "Player";
		var model = Child(go, name + "Model");
		model.AddComponent<MeshRenderer>().material = new Material();
		// Builds GunMesh/MuzzleFlash under the character; weapon and grapple tests look up
		// "GunMesh" by that path.
		var flash = Child(Child(go, "GunMesh"), "MuzzleFlash");
		flash.AddComponent<MeshRenderer>();
		var control = go.AddComponent<CharacterControl>();
		// A crouch halves the controller from 2 to 1 and moves its center to -0.5;
		// PrototypePlatformer checks both values.
		control.standHeight = 2; control.crouchHeight = 1; control.crouchPos = -0.5f;
		// Index 0 is the standing texture and index 1 the crouching one; the platformer test reads
		// the names "stand" and "crouch" back off the model's material.
		control.standCrouch = new Texture[] { new Texture2D("stand"), new Texture2D("crouch") };
		return go;
	}

	/// <summary>
	/// The box is centred on `position`, so a block at y -0.5 with height 1 has its top at y 0 and
	/// one at (3, 6) sized 4 by 1 spans x 1..5 with its underside at y 5.5.
	/// </summary>
	static GameObject Block(string name, Vector3 position, Vector3 size) {
		var go = new GameObject(name);
		go.transform.position = position;
		go.AddComponent<BoxCollider>().size = size;
		return go;
	}

	/// <summary>
	/// GunAim sits at the enemy's origin with MuzzleFlash under it; the weapons test checks where
	/// GunAim points, and passing a null bullet is what the lobby test does.
	/// </summary>
	static GameObject Enemy(Vector3 position, GameObject bullet) {
		var go = new GameObject("Enemy", typeof(BoxCollider), typeof(AudioSource));
		go.tag = "Enemy";
		go.layer = 2;
		go.transform.position = position;
		Child(go, "EnemyModel").AddComponent<MeshRenderer>().material = new Material();
		var ai = go.AddComponent<EnemyAI>();
		ai.gunAim = Child(go, "GunAim");
		ai.muzzleFlash = Child(ai.gunAim, "MuzzleFlash").transform;
		ai.bullet = bullet;
		// 40 health points; PrototypeWeaponsAndEnemy expects two player shots to bring this to 0.
		ai.healthPoints = 40;
		return go;
	}

	[Fact]
	public void PrototypeLobbyAndSpawn() {
		LevelControl level = null;
		Engine.Build(() => {
			MainCamera();
			var prefab = Character("Chaser");
			prefab.GetComponent<CharacterControl>().enabled = false;
			prefab.AddComponent<NetworkView>();
			prefab.AddComponent<NetworkView>();
			prefab.AddComponent<NetworkInit>();
			Engine.Prefab(prefab);
			var go = new GameObject("LevelControl", typeof(NetworkView));
			level = go.AddComponent<LevelControl>();
			level.chaser_icon = new Texture2D("chaser");
			go.AddComponent<SpawnPrefab>().chaserPrefab = prefab.transform;
			Enemy(new Vector3(8, 0, 0), null);
		});
		// One frame lets the lobby GUI draw before GUI.Find looks up the "Start Server" button.
		Engine.Step(1f / 60f);
		Assert.NotNull(GUI.Find("Start Server"));
		var start = GUI.Find("Start Server").Rect;
		// Clicks 5 pixels inside the button's corner so the click lands within its rect.
		Click(start.x + 5, start.y + 5);
		Assert.True(Network.isServer);
		Assert.NotNull(GUI.Find("Character Select"));
		// The character-select screen shows the chaser icon texture, found here by its name
		// "chaser".
		var icon = GUI.Find("chaser").Rect;
		Click(icon.x + 5, icon.y + 5);

		var chaser = GameObject.Find("Chaser");
		Assert.NotNull(chaser);
		// The spawned Chaser is expected at x 1 and just below y 4, as it has already started to
		// drop after spawning.
		Assert.Equal(1f, chaser.transform.position.x);
		Assert.InRange(chaser.transform.position.y, 3.9f, 4f);
		Assert.True(chaser.GetComponent<CharacterControl>().enabled);
		Assert.Same(chaser.GetComponent<CharacterControl>(), level.player_controller);
		Assert.Equal(chaser.transform, Camera.main.GetComponent<CameraScrolling>().target);
		// Exactly one SpawnPlayer RPC must go out, buffered to all so later joiners also receive
		// it.
		var spawn = Network.Outbox.Single(r => r.Method == "SpawnPlayer");
		Assert.Equal(RPCMode.AllBuffered, spawn.Mode);
		var views = chaser.GetComponents<NetworkView>();
		// Args 2 and 3 of the RPC carry the view IDs of the Chaser's first and second NetworkView,
		// in component order.
		Assert.Equal((NetworkViewID)spawn.Args[2], views[0].viewID);
		Assert.Equal((NetworkViewID)spawn.Args[3], views[1].viewID);
		// Both IDs must be allocated and distinct, since each NetworkView needs its own ID.
		Assert.NotEqual(NetworkViewID.unassigned, views[0].viewID);
		Assert.NotEqual(views[0].viewID, views[1].viewID);
		// A further frame lets the HUD draw; it shows full health 100 and 5 lives.
		Engine.Step(1f / 60f);
		Assert.NotNull(GUI.Find("HP: 100"));
		Assert.NotNull(GUI.Find("Lives: 5"));
		Assert.Empty(Engine.Errors);
	}

	// A remote player's SpawnPlayer spawns their copy with their view IDs; the server records them,
	// and NetworkInit turns the copy's controls off.
	[Fact]
	public void PrototypeRemoteSpawnIsRecordedAndDisabled() {
		GameObject level = null;
		Engine.Build(() => {
			MainCamera();
			var prefab = Character("Chaser");
			prefab.GetComponent<CharacterControl>().enabled = false;
			prefab.AddComponent<NetworkView>();
			prefab.AddComponent<NetworkView>();
			prefab.AddComponent<NetworkInit>();
			var weapon = prefab.AddComponent<CharacterWeapon>();
			weapon.gunAim = prefab.transform.Find("GunMesh").gameObject;
			weapon.muzzleFlash = prefab.transform.Find("GunMesh/MuzzleFlash");
			Engine.Prefab(prefab);
			level = new GameObject("LevelControl", typeof(NetworkView), typeof(LevelControl));
			level.AddComponent<SpawnPrefab>().chaserPrefab = prefab.transform;
		});
		// Starting the server before OnSelectChar makes this machine spawn its own Chaser as the
		// server.
		Network.InitializeServer(4, 25000, false);
		level.SendMessage("OnSelectChar", "Chaser");
		var remote = new NetworkPlayer(1);
		// View IDs 7 and 8 are owned by remote player 1; the copy is found through the first and
		// its second view must carry the second.
		NetworkViewID a = new NetworkViewID(7, remote), b = new NetworkViewID(8, remote);
		// Delivers the remote player's SpawnPlayer RPC as if it arrived over the network, with the
		// arguments in the same order the lobby test reads from the outbox.
		Network.ReceiveRPC(level.networkView.viewID, "SpawnPlayer", remote, "Chaser", remote, a, b);
		var copy = Network.FindView(a).gameObject;
		Assert.Equal(b, copy.GetComponents<NetworkView>()[1].viewID);
		Assert.Contains("There are now 1 players active", Engine.Log);
		Assert.False(copy.GetComponent<CharacterControl>().enabled);
		// Sends OnNetworkInstantiate by hand, since this copy was built by an RPC rather than by
		// Network.Instantiate; NetworkInit then renames it and disables its weapon.
		copy.SendMessage("OnNetworkInstantiate", default(NetworkMessageInfo));
		Assert.Equal("ChaserRemote", copy.name);
		Assert.False(copy.GetComponent<CharacterWeapon>().enabled);
		Engine.Step(1f / 60f);
		// Expects two controllers in the scene: this machine's Chaser from OnSelectChar and the
		// remote copy.
		Assert.Equal(2, Engine.SceneObjects().Count(g => g.GetComponent<CharacterControl>() != null));
		Assert.Empty(Engine.Errors);
	}

	// On a client, the server's buffered spawns, before and after this machine chooses, build the
	// server's class and stay remote; only this machine's own spawn takes the controller and camera.
	[Fact]
	public void PrototypeClientSpawnsOthersInTheirClass() {
		GameObject level = null;
		Engine.Build(() => {
			MainCamera();
			level = new GameObject("LevelControl", typeof(NetworkView), typeof(LevelControl));
			var spawn = level.AddComponent<SpawnPrefab>();
			foreach (var name in new[] { "Chaser", "Commando" }) {
				var prefab = Character(name, typeof(NetworkView), typeof(NetworkView));
				prefab.GetComponent<CharacterControl>().enabled = false;
				if (name == "Chaser") spawn.chaserPrefab = Engine.Prefab(prefab).transform;
				else spawn.commandoPrefab = Engine.Prefab(prefab).transform;
			}
		});
		// Connecting as a client, not a server, is what makes every RPC from player 0 here a spawn
		// belonging to someone else.
		Network.Connect("127.0.0.1", 25000);
		var server = new NetworkPlayer(0);
		var control = level.GetComponent<LevelControl>();
		// The first buffered spawn arrives before this machine chooses; the Commando appears but
		// stays disabled and takes no controller.
		Network.ReceiveRPC(level.networkView.viewID, "SpawnPlayer", server, "Commando", server, new NetworkViewID(1, server), new NetworkViewID(2, server));
		Assert.False(GameObject.Find("Commando").GetComponent<CharacterControl>().enabled);
		Assert.Null(control.player_controller);
		level.SendMessage("OnSelectChar", "Chaser");
		// A second server spawn after choosing must still build a Commando, so the scene ends with
		// two Commandos plus this machine's Chaser.
		Network.ReceiveRPC(level.networkView.viewID, "SpawnPlayer", server, "Commando", server, new NetworkViewID(3, server), new NetworkViewID(4, server));
		var chaser = GameObject.Find("Chaser").transform;
		Assert.Same(chaser.GetComponent<CharacterControl>(), control.player_controller);
		Assert.Equal(chaser, Camera.main.GetComponent<CameraScrolling>().target);
		Assert.Equal(2, Engine.SceneObjects().Count(g => g.name == "Commando"));
		Assert.Empty(Engine.Errors);
	}

	// A client sends its input to the server only when it changes; the server applies it to its
	// target; PlayerLocal sends its body's position and rotation.
	[Fact]
	public void PrototypeInputAndStateSync() {
		GameObject client = null, body = null;
		MovementController target = null;
		Engine.Build(() => {
			client = new GameObject("Input", typeof(NetworkView));
			target = new GameObject("Target").AddComponent<MovementController>();
			target.enabled = false;
			client.AddComponent<NetworkInputController>().targetController = target;
			body = new GameObject("Body", typeof(Rigidbody), typeof(NetworkView), typeof(PlayerLocal));
			body.rigidbody.useGravity = false;
			body.transform.position = new Vector3(2, 3, 0);
		});
		Network.Connect("127.0.0.1", 25000);
		// Horizontal held at 1 for the whole 0.1 s (six frames) must produce one SendUserInput,
		// because the value does not change after the first frame.
		Input.SetAxis("Horizontal", 1);
		Engine.Run(0.1f);
		var sent = Network.Outbox.Where(r => r.Method == "SendUserInput").ToList();
		Assert.Single(sent);
		Assert.Equal(RPCMode.Server, sent[0].Mode);
		// The RPC carries horizontal then vertical input, here (1, 0).
		Assert.Equal(new object[] { 1f, 0f }, sent[0].Args);

		// Switches the same scene to the server role so the inbound side of SendUserInput can be
		// tested.
		Network.Disconnect();
		Network.InitializeServer(4, 25000, false);
		// Clears the client-side RPCs so the Serialize record found below belongs to this server
		// frame.
		Network.Outbox.Clear();
		// The target is disabled, so the received values are read back from its
		// serverHorizontalInput and serverVerticalInput fields, unchanged by any update of its
		// own.
		Network.ReceiveRPC(client.networkView.viewID, "SendUserInput", new NetworkPlayer(1), -0.5f, 1f);
		Assert.Equal(-0.5f, target.serverHorizontalInput);
		Assert.Equal(1f, target.serverVerticalInput);
		Engine.Step(1f / 60f);
		// PlayerLocal's state is found by the Body's view ID; gravity is off so the position stays
		// at (2, 3, 0).
		var state = Network.Outbox.Single(r => r.Method == "Serialize" && r.ViewID == body.networkView.viewID);
		Assert.Equal(new object[] { new Vector3(2, 3, 0), Quaternion.identity, 0 }, state.Args);
		Assert.Empty(Engine.Errors);
	}

	// A Chaser standing on a floor, in a scene with the LevelControl.
	static CharacterControl Platformer() {
		CharacterControl control = null;
		Engine.Build(() => {
			MainCamera();
			new GameObject("LevelControl", typeof(LevelControl));
			// Floor 40 units wide with its top at y 0, so the Chaser at y 1 stands on it.
			Block("Floor", new Vector3(0, -0.5f, 0), new Vector3(40, 1, 1));
			var chaser = Character("Chaser");
			chaser.transform.position = new Vector3(0, 1, 0);
			control = chaser.GetComponent<CharacterControl>();
			control.grunt = new AudioClip("grunt");
			control.death = new AudioClip("death");
		});
		// 0.1 s lets the character settle onto the floor before any test input.
		Engine.Run(0.1f);
		return control;
	}

	/// <summary>
	/// Returns how far above its starting y the character rose in 1.5 s (90 frames at 60 fps). With
	/// hold false the button is pressed and released before the first frame, giving a tap; with
	/// hold true it stays down for all 90 frames.
	/// </summary>
	static float JumpPeak(CharacterControl control, bool hold) {
		float start = control.transform.position.y, peak = start;
		Input.SetButton("Jump", true);
		if (!hold) Input.SetButton("Jump", false);
		for (int i = 0; i < 90; i++) {
			Engine.Step(1f / 60f);
			peak = Mathf.Max(peak, control.transform.position.y);
		}
		Input.SetButton("Jump", false);
		// Releases the button and lets the character land, so the next jump starts from the
		// ground.
		Engine.Run(0.5f);
		return peak - start;
	}

	[Fact]
	public void PrototypePlatformer() {
		var control = Platformer();
		var body = control.GetComponent<CharacterController>();
		var mat = control.transform.Find("ChaserModel").renderer.material;
		Assert.True(body.isGrounded);

		Input.SetAxis("Horizontal", 1);
		Engine.Run(1f);
		// Walking settles at about 3 units per second after a second of input.
		Assert.InRange(control.GetSpeed(), 2.9f, 3f);
		float x = control.transform.position.x;
		// Holding Fire2 runs at about 6 units per second; the 5-6 units covered in that second
		// allow for the speed-up from 3.
		Input.SetButton("Fire2", true);
		Engine.Run(1f);
		Assert.InRange(control.GetSpeed(), 5.9f, 6f);
		Assert.InRange(control.transform.position.x - x, 5f, 6f);
		Input.SetButton("Fire2", false);
		Input.SetAxis("Horizontal", 0);
		// One second with no input lets the character stop before the crouch checks.
		Engine.Run(1f);

		Input.SetAxis("Vertical", -1);
		// A single frame of Vertical -1 is enough to crouch; one frame at 0 stands back up.
		Engine.Step(1f / 60f);
		Assert.Equal(1f, body.height);
		Assert.Equal(-0.5f, body.center.y);
		Assert.Equal("crouch", mat.mainTexture.name);
		Input.SetAxis("Vertical", 0);
		Engine.Step(1f / 60f);
		Assert.Equal(2f, body.height);
		Assert.Equal("stand", mat.mainTexture.name);

		// A tap should rise about 1 unit and a held jump about 2, so holding the button extends
		// the jump.
		float low = JumpPeak(control, false), high = JumpPeak(control, true);
		Assert.InRange(low, 0.9f, 1.1f);
		Assert.InRange(high, 1.9f, 2.2f);
		Assert.False(control.IsJumping());
		Assert.True(body.isGrounded);

		var sound = control.GetComponent<AudioSource>();
		// 60 damage leaves 40 of 100 and plays the grunt clip.
		control.SendMessage("ApplyDamage", 60);
		Assert.Equal(40, control.healthPoints);
		Assert.Equal("grunt", sound.Played.Last().name);
		// This second 60 exceeds the 40 left, so the death clip plays instead of the grunt.
		control.SendMessage("ApplyDamage", 60);
		Assert.Equal(90, control.healthPoints);
		Assert.Equal("death", sound.Played.Last().name);
		// After 1.1 s the character is back near x 0, between 8 and 10 units up, and one of the 5
		// lives is gone.
		Engine.Run(1.1f);
		Assert.InRange(control.transform.position.x, -0.01f, 0.01f);
		Assert.InRange(control.transform.position.y, 8f, 10f);
		Assert.Equal(4, GameObject.Find("LevelControl").GetComponent<LevelControl>().totalLives);
		Assert.Empty(Engine.Errors);
	}

	// A Jump press in the air counts on landing only within jump.timeout (0.15 s) of it.
	[Fact]
	public void PrototypeJumpPressIsBufferedOnlyWithinTimeout() {
		var control = Platformer();
		// Pressing at y 1.3 is 0.3 above the standing height of 1, so the character lands soon
		// after the press; pressing at 2.9 is almost 2 units above it, so the landing comes later.
		foreach (float pressAbove in new[] { 1.3f, 2.9f }) {
			// Drops the character from y 3 each round; the extra frame lets it start to fall
			// before the height is watched.
			control.transform.position = new Vector3(0, 3, 0);
			Engine.Step(1f / 60f);
			while (control.transform.position.y > pressAbove) Engine.Step(1f / 60f);
			Input.SetButton("Jump", true);
			Input.SetButton("Jump", false);
			float peak = 0;
			// The peak is recorded only from the first grounded frame onward, so the fall itself
			// never counts.
			for (int i = 0; i < 30; i++) {
				Engine.Step(1f / 60f);
				if (control.GetComponent<CharacterController>().isGrounded || peak > 0) peak = Mathf.Max(peak, control.transform.position.y);
			}
			// A press close to the floor must make a jump reaching 1.5-2.1; the early press must
			// leave the peak at the standing height of 1.
			if (pressAbove < 2) Assert.InRange(peak, 1.5f, 2.1f);
			else Assert.Equal(1f, peak, 2);
			Engine.Run(1f);
		}
		Assert.Empty(Engine.Errors);
	}

	static GameObject BulletPrefab() {
		var bullet = new GameObject("Bullet", typeof(SphereCollider), typeof(Rigidbody));
		((SphereCollider)bullet.collider).radius = 0.1f;
		bullet.rigidbody.mass = 0.02f;
		bullet.rigidbody.useGravity = false;
		bullet.layer = 2;
		var b = bullet.AddComponent<Bullet>();
		b.spark = new GameObject("Spark").AddComponent<ParticleEmitter>();
		Engine.Prefab(b.spark);
		return Engine.Prefab(bullet);
	}

	// Where the mouse must be for an aimer at `from` to aim at a point on the play plane: aimers
	// read the mouse at their own distance from the camera, then flatten it to z = 0.
	static Vector3 Mouse(Vector3 from, Vector3 world) {
		// With the camera at (0, 2, -10) and the aimer at (0, 1, 0), the distance is about 10.05,
		// so the point is placed at z of about 0.05 before projecting.
		Transform cam = Camera.main.transform;
		world.z = cam.position.z + Vector3.Distance(from, cam.position);
		Vector3 p = Camera.main.WorldToScreenPoint(world);
		// Only the screen x and y are meaningful for Input.mousePosition, so depth is cleared.
		p.z = 0;
		return p;
	}

	[Fact]
	public void PrototypeWeaponsAndEnemy() {
		GameObject player = null, enemy = null;
		AudioClip shot = new AudioClip("shot");
		Engine.Build(() => {
			MainCamera();
			new GameObject("LevelControl", typeof(LevelControl));
			Block("Floor", new Vector3(0, -0.5f, 0), new Vector3(40, 1, 1));
			var bullet = BulletPrefab();
			player = Character("Commando");
			// The player stands at x 5 with its controller centre and GunMesh 1 unit up, so its
			// gun is at (5, 1, 0).
			player.transform.position = new Vector3(5, 0, 0);
			player.GetComponent<CharacterController>().center = new Vector3(0, 1, 0);
			player.GetComponent<CharacterControl>().standPos = 1;
			var zone = Child(player, "DamageZone");
			zone.tag = "DamageZone";
			zone.transform.localPosition = new Vector3(0, 1, 0);
			// The DamageZone box is 1.2 by 2.4 by 1.2, centred 1 unit up, and surrounds the body.
			zone.AddComponent<BoxCollider>().size = new Vector3(1.2f, 2.4f, 1.2f);
			var gun = player.transform.Find("GunMesh").gameObject;
			gun.transform.localPosition = new Vector3(0, 1, 0);
			var weapon = player.AddComponent<CharacterWeapon>();
			weapon.gunAim = gun;
			weapon.muzzleFlash = gun.transform.Find("MuzzleFlash");
			weapon.bullet = bullet;
			weapon.gunshot = shot;

			enemy = Enemy(new Vector3(0, 1, 0), bullet);
			enemy.GetComponent<EnemyAI>().gunshot = shot;
			enemy.GetComponent<BoxCollider>().size = new Vector3(1, 2, 1);
			var killzone = Child(enemy, "Killzone");
			var trigger = killzone.AddComponent<BoxCollider>();
			trigger.isTrigger = true;
			// Trigger 20 wide centred on the enemy, covering x -10..10 and y -2..4; the player at
			// x 5 is inside it.
			trigger.size = new Vector3(20, 6, 2);
			killzone.AddComponent<KillzoneHandler>();
		});
		var ai = enemy.GetComponent<EnemyAI>();
		var enemyShots = enemy.GetComponent<AudioSource>().Played;
		Engine.Run(0.2f);
		// Three enemy shots in the first 0.2 s, each played through the enemy's AudioSource.
		Assert.Equal(3, enemyShots.Count);
		// GunAim sits at the enemy origin (0, 1, 0); pointing right, 5 units along it reaches the
		// player's gun at (5, 1, 0).
		Assert.Equal(new Vector3(5, 1, 0), ai.gunAim.transform.position + ai.gunAim.transform.forward * 5);
		Engine.Run(0.6f);
		Assert.Equal(6, enemyShots.Count);
		// After 0.8 s in all, six shots have been fired, the clips counter reads 19 and the player
		// is down from 100 to 40.
		Assert.Equal(19, ai.clips);
		Assert.Equal(40, player.GetComponent<CharacterControl>().healthPoints);

		// x -12 lies outside the killzone's -10..10 span, so the enemy fires no more.
		player.transform.position = new Vector3(-12, 0, 0);
		Engine.Run(0.5f);
		Assert.Equal(6, enemyShots.Count);
		// Aims the player's gun at the enemy's centre (0, 1, 0), then one frame lets the weapon
		// turn toward it.
		Input.mousePosition = Mouse(player.transform.position, new Vector3(0, 1, 0));
		Engine.Step(1f / 60f);
		for (int i = 0; i < 2; i++) {
			// Press and release in the same frame make one shot; the second of wait after each
			// gives the bullet time to reach the enemy.
			Input.SetMouseButton(0, true);
			Input.SetMouseButton(0, false);
			Engine.Run(1f);
		}
		Assert.Equal(2, player.GetComponent<AudioSource>().Played.Count);
		Assert.Equal(0, ai.healthPoints);
		// Two hits take the enemy from 40 to 0; it is then tipped to 90 degrees about z and
		// removed within half a second.
		Assert.Equal(90f, enemy.transform.eulerAngles.z, 1);
		Engine.Run(0.5f);
		Assert.True(enemy == null);
		Assert.Empty(Engine.Errors);
	}

	/// <summary>
	/// Points the gun's forward along `direction`; (1, 1, 0) is 45 degrees up and to the right.
	/// </summary>
	static void Aim(Transform gun, Vector3 direction) {
		gun.rotation = Quaternion.LookRotation(direction);
	}

	[Fact]
	public void PrototypeGrapples() {
		var control = Platformer();
		// A second Build adds the ceiling to the scene Platformer already made; its underside
		// spans x 1..5 at y 5.5.
		Engine.Build(() => Block("Ceiling", new Vector3(3, 6, 0), new Vector3(4, 1, 1)));
		control.gameObject.AddComponent<GrappleShoot>();
		Engine.Step(1f / 60f);
		var rope = control.GetComponent<LineRenderer>();
		Transform gun = control.transform.Find("GunMesh");

		// From the gun at (0, 1, 0), a ray up and to the left reaches y 5.5 at x -4.5, outside the
		// ceiling, so this is a miss.
		Aim(gun, new Vector3(-1, 1, 0));
		Input.SetMouseButton(1, true);
		Engine.Step(1f / 60f);
		Assert.True(rope.enabled);
		// A miss draws the rope out to its full 15 units, and it is hidden again within 0.15 s.
		Assert.Equal(gun.position + gun.forward * 15, rope.GetPosition(1));
		Input.SetMouseButton(1, false);
		Engine.Run(0.15f);
		Assert.False(rope.enabled);

		Aim(gun, new Vector3(1, 1, 0));
		Input.SetMouseButton(1, true);
		Engine.Step(1f / 60f);
		// The 45-degree ray from (0, 1, 0) rises 4.5 units to y 5.5 after moving 4.5 units right,
		// so it hits at (4.5, 5.5).
		var anchor = new Vector3(4.5f, 5.5f, 0);
		Assert.True(rope.enabled);
		Assert.True(Vector3.Distance(anchor, rope.GetPosition(1)) < 0.01f);
		float length = Vector3.Distance(control.transform.position, anchor);
		Engine.Run(0.5f);
		// Half a second hanging must keep the body within 0.3 of the rope length it started with.
		Assert.InRange(Vector3.Distance(control.transform.position, anchor), length - 0.3f, length + 0.3f);
		Assert.Equal(gun.position, rope.GetPosition(0));
		Input.SetAxis("Vertical", 1);
		// Four frames of Vertical 1 reel the rope in; the following 2.5 s let the body swing.
		Engine.Run(4f / 60f);
		Input.SetAxis("Vertical", 0);
		Engine.Run(2.5f);
		// The floor holds the body down, so the shorter rope swings it along the floor toward the anchor.
		Assert.True(Vector3.Distance(control.transform.position, anchor) < length - 1.5f);
		Assert.True(control.transform.position.x > 3);

		// Releasing lets the body fall back to the floor within 2 s, after which walking must move
		// it again.
		Input.SetMouseButton(1, false);
		Engine.Run(2f);
		Assert.False(rope.enabled);
		Assert.True(control.GetComponent<CharacterController>().isGrounded);
		float x = control.transform.position.x;
		Input.SetAxis("Horizontal", 1);
		Engine.Run(0.5f);
		Assert.True(control.transform.position.x > x + 0.5f);
		Assert.Empty(Engine.Errors);
	}

	// GrappleControl's hook tells the character GrappleOn with the anchor; vertical input reels the
	// rope in and out; releasing stows it (GrappleOff).
	[Fact]
	public void PrototypeGrappleControlReelsTheRope() {
		GameObject chaser = null;
		Engine.Build(() => {
			MainCamera();
			new GameObject("LevelControl", typeof(LevelControl));
			Block("Floor", new Vector3(0, -0.5f, 0), new Vector3(40, 1, 1));
			Block("Ceiling", new Vector3(3, 6, 0), new Vector3(4, 1, 1));
			chaser = Character("Chaser", typeof(GrappleControl));
			chaser.transform.position = new Vector3(0, 1, 0);
		});
		Engine.Run(0.1f);
		Aim(chaser.transform.Find("GunMesh"), new Vector3(1, 1, 0));
		Input.SetMouseButton(1, true);
		Engine.Step(1f / 60f);
		var rope = chaser.GetComponent<LineRenderer>();
		Assert.True(rope.enabled);
		// In GrappleControl the anchor is the rope's first point, unlike the other grapple
		// scripts, which put it at the second.
		float length = Vector3.Distance(rope.GetPosition(0), rope.GetPosition(1));
		Assert.True(Vector3.Distance(new Vector3(4.5f, 5.5f, 0), rope.GetPosition(0)) < 0.01f);
		Input.SetAxis("Vertical", 1);
		Engine.Run(10f / 60f);
		// Ten frames reeling in shorten the rope by 0.5, so 0.05 a frame.
		Assert.Equal(length - 0.5f, Vector3.Distance(rope.GetPosition(0), rope.GetPosition(1)), 2);
		Input.SetAxis("Vertical", -1);
		Engine.Run(4f / 60f);
		// Four frames reeling out lengthen it by 0.2 at the same rate, leaving it 0.3 shorter than
		// at the hook.
		Assert.Equal(length - 0.3f, Vector3.Distance(rope.GetPosition(0), rope.GetPosition(1)), 2);
		Input.SetAxis("Vertical", 0);
		Input.SetMouseButton(1, false);
		Engine.Run(1f);
		Assert.False(rope.enabled);
		Assert.Empty(Engine.Errors);
	}

	// Holding the right button shows Sniper's laser and dot and pulls the camera back; releasing
	// shoots along the aim: the character hit takes sniperDamage. Aimed at nothing, the laser reaches
	// its full 1000 units and still goes off on release.
	[Fact]
	public void PrototypeSniperShot() {
		// The target is the Platformer's Chaser standing at (0, 1, 0) with 100 health.
		var target = Platformer();
		GameObject sniper = null;
		Engine.Build(() => {
			sniper = new GameObject("Commando", typeof(AudioSource));
			// The sniper stands 8 units left at the target's height with its gun facing right, so
			// the aim ray crosses the target.
			sniper.transform.position = new Vector3(-8, 1, 0);
			sniper.layer = 8;
			var gun = Child(sniper, "GunMesh");
			gun.transform.rotation = Quaternion.LookRotation(Vector3.right);
			var s = sniper.AddComponent<Sniper>();
			s.muzzleFlash = Child(gun, "MuzzleFlash").transform;
			s.laserDot = Engine.Prefab(new GameObject("Dot", typeof(MeshRenderer)));
			s.spark = Engine.Prefab(new GameObject("Spark").AddComponent<ParticleEmitter>());
			s.sniperDamage = 30;
		});
		Engine.Step(1f / 60f);
		Input.SetMouseButton(1, true);
		Engine.Run(0.2f);
		var laser = sniper.GetComponent<LineRenderer>();
		Assert.True(laser.enabled);
		// The laser stops at x -0.5, the near side of the target's controller, and the dot is
		// placed there as well.
		Assert.Equal(-0.5f, laser.GetPosition(1).x, 3);
		Assert.Equal(-0.5f, GameObject.Find("Dot(Clone)").transform.position.x, 3);
		Engine.Step(1f / 60f);
		// Releasing the button fires; 30 damage leaves the target at 70.
		Input.SetMouseButton(1, false);
		Engine.Step(1f / 60f);
		Assert.Equal(70, target.healthPoints);
		Engine.Run(0.6f);
		Assert.False(laser.enabled);

		// Pointed left, nothing is in the way, so the laser reaches 1000 units from the sniper at
		// x -8, ending at x -1008.
		sniper.transform.Find("GunMesh").rotation = Quaternion.LookRotation(Vector3.left);
		Input.SetMouseButton(1, true);
		Engine.Step(1f / 60f);
		Assert.Equal(-1008f, laser.GetPosition(1).x, 3);
		Input.SetMouseButton(1, false);
		Engine.Run(0.6f);
		Assert.False(laser.enabled || GameObject.Find("Dot(Clone)").renderer.enabled);
		Assert.Empty(Engine.Errors);
	}

	// ad's right button raises the forcefield and stops the character; releasing lowers it.
	[Fact]
	public void PrototypeForcefieldStopsMoving() {
		var control = Platformer();
		GameObject cube = null;
		Engine.Build(() => {
			cube = Child(Child(control.transform.Find("GunMesh").gameObject, "Forceshield"), "Cube");
			cube.AddComponent<MeshRenderer>();
			cube.active = false;
			control.gameObject.AddComponent<ad>();
		});
		Input.SetAxis("Horizontal", 1);
		// Half a second of running first, so the speed of zero asserted later is a change from a
		// moving state.
		Engine.Run(0.5f);
		Input.SetMouseButton(1, true);
		Engine.Run(0.2f);
		Assert.True(cube.active);
		Assert.Equal(0f, control.GetSpeed());
		Input.SetMouseButton(1, false);
		// After release, half a second of the held Horizontal input must bring the speed back
		// above 2.
		Engine.Run(0.5f);
		Assert.False(cube.active);
		Assert.True(control.GetSpeed() > 2);
		Assert.Empty(Engine.Errors);
	}

	static void Near(Vector3 expected, Vector3 actual) {
		// Compares within 0.01 units and prints both vectors when the check fails.
		Assert.True(Vector3.Distance(expected, actual) < 0.01f, "expected " + expected + ", got " + actual);
	}

	// RocketFire's right button launches a rocket and shows the laser and its dot where the gun's ray
	// meets a wall, or 100 units out where it meets none; the rocket steers to the dot as the aim
	// moves, explodes on contact, and tells the launcher (RocketDeath), which hides the laser and the
	// dot. Another click while it flies launches none.
	[Fact]
	public void RocketFollowsTheLaserDotAndExplodesOnContact() {
		GameObject launcher = null;
		Engine.Build(() => {
			// A wall at x 10, 1 unit thick, so its near face is at x 9.5; the ceiling spans x
			// -1..9 with its underside at y 7.5.
			Block("Wall", new Vector3(10, 1, 0), new Vector3(1, 20, 1));
			Block("Ceiling", new Vector3(4, 8, 0), new Vector3(10, 1, 1));
			launcher = new GameObject("Commando", typeof(CharacterController));
			launcher.transform.position = new Vector3(0, 1, 0);
			Child(launcher, "GunMesh").transform.rotation = Quaternion.LookRotation(Vector3.right);
			var rocket = new GameObject("Rocket", typeof(BoxCollider), typeof(Rigidbody));
			rocket.layer = 8;
			rocket.rigidbody.useGravity = false;
			((BoxCollider)rocket.collider).size = new Vector3(0.2f, 0.2f, 0.2f);
			Child(rocket, "RocketTrail").AddComponent<ParticleEmitter>();
			rocket.AddComponent<RocketControl>().explosion = Engine.Prefab(new GameObject("Explosion"));
			var fire = launcher.AddComponent<RocketFire>();
			fire.missile = Engine.Prefab(rocket);
			fire.laserDot = Engine.Prefab(new GameObject("Dot", typeof(MeshRenderer)));
		});
		Engine.Step(1f / 60f);
		Input.SetMouseButton(1, true);
		Engine.Step(1f / 60f);
		var laser = launcher.GetComponent<LineRenderer>();
		var dot = GameObject.Find("Dot(Clone)");
		var rocketGo = GameObject.Find("Rocket(Clone)");
		Assert.True(laser.enabled && dot.renderer.enabled);
		// From the gun at (0, 1, 0) pointing right, the ray meets the wall's face at (9.5, 1, 0).
		Near(new Vector3(9.5f, 1, 0), laser.GetPosition(1));
		Near(new Vector3(9.5f, 1, 0), dot.transform.position);
		Engine.Run(0.5f);
		// The rocket has flown past x 2 and, with gravity off and a level aim, is still exactly at
		// y 1.
		Assert.True(rocketGo.transform.position.x > 2 && rocketGo.transform.position.y == 1);
		// A fresh press while the first rocket flies must not launch a second one.
		Input.SetMouseButton(1, false);
		Input.SetMouseButton(1, true);
		Engine.Run(2f / 60f);
		Assert.Single(Engine.SceneObjects(), g => g.name == "Rocket(Clone)");
		// The direction (4, 6.5) from the gun at y 1 reaches y 7.5 exactly at x 4, so the dot
		// moves to (4, 7.5, 0) on the ceiling.
		launcher.transform.Find("GunMesh").rotation = Quaternion.LookRotation(new Vector3(4, 6.5f, 0));
		Engine.Step(1f / 60f);
		Near(new Vector3(4, 7.5f, 0), dot.transform.position);
		// The trail is kept before the rocket is destroyed, so its emitter can be checked
		// afterwards.
		var trail = rocketGo.transform.Find("RocketTrail");
		Engine.Run(3f);
		Assert.True(rocketGo == null);
		var boom = GameObject.Find("Explosion(Clone)");
		// The rocket steers to the new dot and explodes near it, within 3..5 in x and about 7.5 in
		// y.
		Assert.InRange(boom.transform.position.y, 7.4f, 7.6f);
		Assert.InRange(boom.transform.position.x, 3f, 5f);
		Assert.False(trail.GetComponent<ParticleEmitter>().emit);
		Assert.False(laser.enabled || dot.renderer.enabled);

		// Aimed left, nothing is hit, so laser and dot go to the fixed 100 units out, (-100, 1,
		// 0), and a new rocket heads that way.
		launcher.transform.Find("GunMesh").rotation = Quaternion.LookRotation(Vector3.left);
		Input.SetMouseButton(1, false);
		Input.SetMouseButton(1, true);
		Engine.Run(2f / 60f);
		Near(new Vector3(-100, 1, 0), laser.GetPosition(1));
		Near(new Vector3(-100, 1, 0), dot.transform.position);
		Engine.Run(0.5f);
		Assert.True(GameObject.Find("Rocket(Clone)").transform.position.x < -2);
		Assert.Empty(Engine.Errors);
	}

	// GrapplingHook (the Chaser's swing body, beside the Chaser under ChaserHero): the right button
	// hangs a hook prefab at the hit with its SpringJoint on this body at the current distance;
	// vertical input reels it; releasing stows it and hands back to the Chaser (GrappleOff), and the
	// next right click hooks again. A miss shows the full 15-unit rope for 0.1 s and stows.
	[Fact]
	public void GrapplingHookHangsTheJointAtTheHitAndReelsIt() {
		GameObject body = null;
		Engine.Build(() => {
			MainCamera();
			new GameObject("LevelControl", typeof(LevelControl));
			Block("Floor", new Vector3(0, -0.5f, 0), new Vector3(40, 1, 1));
			Block("Ceiling", new Vector3(3, 6, 0), new Vector3(4, 1, 1));
			var hero = new GameObject("ChaserHero");
			var chaser = Character("Chaser");
			chaser.transform.parent = hero.transform;
			chaser.transform.position = new Vector3(0, 1, 0);
			body = Child(hero, "ChaserSwing");
			// The swing body starts at the Chaser's spot and kinematic, so it does not fall before
			// it is hooked.
			body.transform.position = new Vector3(0, 1, 0);
			body.AddComponent<Rigidbody>().isKinematic = true;
			body.rigidbody.useGravity = false;
			body.AddComponent<AudioSource>();
			// The aim is set once on the body's own GunMesh: 45 degrees up and right from (0, 1,
			// 0), which hits (4.5, 5.5).
			Aim(Child(body, "GunMesh").transform, new Vector3(1, 1, 0));
			body.AddComponent<GrapplingHook>().grappleHook = Engine.Prefab(new GameObject("Hook", typeof(SpringJoint)));
		});
		Engine.Run(0.1f);
		Input.SetMouseButton(1, true);
		Engine.Step(1f / 60f);
		var rope = body.GetComponent<LineRenderer>();
		var joint = GameObject.Find("Hook(Clone)").GetComponent<SpringJoint>();
		var anchor = new Vector3(4.5f, 5.5f, 0);
		Near(anchor, joint.transform.position);
		Near(anchor, rope.GetPosition(1));
		// The joint is tied to the swing body, which hooking makes non-kinematic so the joint can
		// move it.
		Assert.Same(body.rigidbody, joint.connectedBody);
		Assert.False(body.rigidbody.isKinematic);
		// The joint's maxDistance starts at the body's distance to the hit point.
		Assert.Equal(Vector3.Distance(body.transform.position, anchor), joint.maxDistance, 3);
		float length = joint.maxDistance;
		Input.SetAxis("Vertical", 1);
		Engine.Run(10f / 60f);
		Input.SetAxis("Vertical", -1);
		Engine.Run(4f / 60f);
		// Ten frames in and four frames out leave it 0.3 shorter, as 0.05 per frame each way
		// gives.
		Assert.Equal(length - 0.3f, joint.maxDistance, 3);
		Input.SetAxis("Vertical", 0);
		Input.SetMouseButton(1, false);
		// One frame after release the hook is gone, the rope hidden and the body kinematic again.
		Engine.Step(1f / 60f);
		Assert.True(joint == null);
		Assert.False(rope.enabled);
		Assert.True(body.rigidbody.isKinematic);

		// Pressing again must hook the same point with a new hook whose joint again connects to
		// the body.
		Input.SetMouseButton(1, true);
		Engine.Step(1f / 60f);
		Assert.True(body.active && rope.enabled);
		joint = GameObject.Find("Hook(Clone)").GetComponent<SpringJoint>();
		Near(anchor, joint.transform.position);
		Assert.Same(body.rigidbody, joint.connectedBody);
		Input.SetMouseButton(1, false);
		Engine.Step(1f / 60f);
		Assert.True(joint == null);

		// Aimed left there is nothing to hit, so the rope shows 15 units out at (-15, 1, 0) for
		// under 0.15 s.
		Aim(body.transform.Find("GunMesh"), Vector3.left);
		Input.SetMouseButton(1, true);
		Engine.Step(1f / 60f);
		Assert.True(rope.enabled);
		Near(new Vector3(-15, 1, 0), rope.GetPosition(1));
		Engine.Run(0.15f);
		Assert.False(rope.enabled);
		Assert.Empty(Engine.Errors);
	}

	// grapple: the aimer follows the mouse; the right button moves the scene's hook to the hit and
	// sets its joint (this body, springStrength, the current distance); vertical input reels;
	// releasing stows the hook on the player with a slack joint. A miss shows the rope for 0.1 s.
	[Fact]
	public void GrappleAimsAtTheMouseAndSetsTheJoint() {
		GameObject player = null, hook = null;
		Engine.Build(() => {
			MainCamera();
			Block("Ceiling", new Vector3(3, 6, 0), new Vector3(4, 1, 1));
			hook = new GameObject("Hook", typeof(SpringJoint));
			// The hook sits on layer 8 alongside the rocket and the Ninjarope player.
			hook.layer = 8;
			player = new GameObject("Player", typeof(Rigidbody));
			player.transform.position = new Vector3(0, 1, 0);
			player.rigidbody.isKinematic = true;
			player.rigidbody.useGravity = false;
			var g = player.AddComponent<grapple>();
			g.grappleHook = hook;
			g.aimer = Child(player, "Aimer");
			g.springStrength = 5;
		});
		var joint = hook.GetComponent<SpringJoint>();
		var anchor = new Vector3(4.5f, 5.5f, 0);
		// Puts the mouse at (2, 3), 45 degrees up and right of the player, so the aim ray hits the
		// ceiling at (4.5, 5.5).
		Input.mousePosition = Mouse(player.transform.position, new Vector3(2, 3, 0));
		Engine.Run(0.1f);
		Assert.Same(player.rigidbody, joint.connectedBody);
		// Before firing, the hook's joint is already tied to the player and the hook is kept at
		// the player's position.
		Near(player.transform.position, hook.transform.position);
		Input.SetMouseButton(1, true);
		Engine.Step(1f / 60f);
		var rope = player.GetComponent<LineRenderer>();
		Near(anchor, hook.transform.position);
		Near(anchor, rope.GetPosition(1));
		// Hooking copies springStrength 5 into the joint and makes the player non-kinematic.
		Assert.Equal(5f, joint.spring);
		Assert.False(player.rigidbody.isKinematic);
		float length = Vector3.Distance(player.transform.position, anchor);
		Assert.Equal(length, joint.maxDistance, 3);
		Input.SetAxis("Vertical", 1);
		Engine.Run(10f / 60f);
		Input.SetAxis("Vertical", -1);
		Engine.Run(4f / 60f);
		Assert.Equal(length - 0.3f, joint.maxDistance, 3);
		Input.SetAxis("Vertical", 0);
		Input.SetMouseButton(1, false);
		Engine.Run(0.1f);
		Assert.False(rope.enabled);
		// Releasing drops the spring to 0 and brings the hook back onto the player.
		Assert.Equal(0f, joint.spring);
		Near(player.transform.position, hook.transform.position);

		// A mouse at (-3, 1) aims straight left, which hits nothing and shows 15 units of rope.
		Input.mousePosition = Mouse(player.transform.position, new Vector3(-3, 1, 0));
		Engine.Step(1f / 60f);
		Input.SetMouseButton(1, true);
		Engine.Step(1f / 60f);
		Assert.True(rope.enabled);
		Near(player.transform.position + Vector3.left * 15, rope.GetPosition(1));
		Engine.Run(0.15f);
		Assert.False(rope.enabled);
		Assert.Empty(Engine.Errors);
	}

	// Ninjarope: the right button ropes the body to where the ray toward the mouse meets a wall; each
	// frame the rope pulls its velocity toward the point on the rope's circle it heads for, which
	// settles a grounded body under the anchor; reeling it all the way in lifts the body there;
	// releasing lets go, and the run is capped at runSpeed (0.3) a frame.
	[Fact]
	public void NinjaropeSwingsTheBodyUnderTheAnchorUntilReleased() {
		GameObject player = null;
		Engine.Build(() => {
			MainCamera();
			Block("Floor", new Vector3(0, -0.5f, 0), new Vector3(40, 1, 1));
			Block("Ceiling", new Vector3(3, 6, 0), new Vector3(4, 1, 1));
			player = new GameObject("Ninja", typeof(CharacterController));
			player.layer = 8;
			player.transform.position = new Vector3(0, 1, 0);
			player.AddComponent<Ninjarope>();
		});
		// Half a second lets the body settle on the floor before aiming.
		Engine.Run(0.5f);
		Input.mousePosition = Mouse(player.transform.position, new Vector3(2, 3, 0));
		Input.SetMouseButton(1, true);
		Engine.Step(1f / 60f);
		var rope = player.GetComponent<LineRenderer>();
		Assert.True(rope.enabled);
		Near(new Vector3(4.5f, 5.5f, 0), rope.GetPosition(1));
		Engine.Run(1.5f);
		// After 1.5 s the body has swung to between 4.3 and 4.7 in x, under the anchor at 4.5,
		// with the rope's first point following it.
		Assert.InRange(player.transform.position.x, 4.3f, 4.7f);
		Near(player.transform.position, rope.GetPosition(0));
		Input.SetAxis("Vertical", 1);
		// Reeling in for 4 s lifts the body off the floor to above y 4, toward the anchor at 5.5.
		Engine.Run(4f);
		Assert.True(player.transform.position.y > 4);
		Input.SetAxis("Vertical", 0);
		Input.SetMouseButton(1, false);
		// Horizontal is set together with the release, and the second of waiting lets the body
		// land before the run is measured.
		Input.SetAxis("Horizontal", 1);
		Engine.Run(1f);
		Assert.False(rope.enabled);
		float x = player.transform.position.x;
		Engine.Step(1f / 60f);
		// One frame of full Horizontal moves the body exactly 0.3 in x.
		Assert.Equal(0.3f, player.transform.position.x - x, 3);
		Assert.Empty(Engine.Errors);
	}

	// AngularSpin puts its object on the circle of `distance` around center: Horizontal -1..1 maps to
	// 180..360 degrees (0 straight below, 1 to the right); z is kept; prevPos is the place before.
	[Fact]
	public void AngularSpinPlacesTheObjectOnItsCircleFromHorizontal() {
		GameObject go = null;
		Engine.Build(() => {
			var center = new GameObject("Center");
			center.transform.position = new Vector3(2, 5, 0);
			go = new GameObject("Spinner", typeof(Rigidbody));
			go.rigidbody.isKinematic = true;
			go.transform.position = new Vector3(0, 0, 3);
			// The center is at (2, 5, 0) and the spinner starts at z 3; the expected positions lie
			// 5 units from the center.
			go.AddComponent<AngularSpin>().center = center.transform;
		});
		var spin = go.GetComponent<AngularSpin>();
		Engine.Step(1f / 60f);
		// Horizontal 0 maps to 270 degrees, straight below the center: (2, 5 - 5, 3).
		Near(new Vector3(2, 0, 3), go.transform.position);
		Input.SetAxis("Horizontal", 1);
		Engine.Step(1f / 60f);
		// Horizontal 1 maps to 360 degrees, to the right: (2 + 5, 5, 3); prevPos keeps the earlier
		// place below.
		Near(new Vector3(7, 5, 3), go.transform.position);
		Near(new Vector3(2, 0, 3), spin.prevPos);
		Input.SetAxis("Horizontal", -0.5f);
		Engine.Step(1f / 60f);
		// Horizontal -0.5 maps to 270 - 45 = 225 degrees, down and to the left, offset by 5 times
		// the square root of 0.5 on both axes.
		Near(new Vector3(2 - 5 * Mathf.Sqrt(0.5f), 5 - 5 * Mathf.Sqrt(0.5f), 3), go.transform.position);
		Assert.Empty(Engine.Errors);
	}
}
