using System.Linq;
using UnityEngine;
using Xunit;

// The prototype scenes' scripts (jobs 19-22), built the way their scenes hold them.
public class PrototypeTests : World {
	static GameObject Child(GameObject parent, string name) {
		var go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		return go;
	}

	static Camera MainCamera() {
		var go = new GameObject("Main Camera", typeof(Camera), typeof(CameraScrolling));
		go.tag = "MainCamera";
		go.transform.position = new Vector3(0, 2, -10);
		return go.camera;
	}

	// A character as the prototype scenes hold it: controller, model child "<name>Model", GunMesh child.
	static GameObject Character(string name) {
		var go = new GameObject(name, typeof(CharacterController), typeof(AudioSource));
		go.tag = "Player";
		var model = Child(go, name + "Model");
		model.AddComponent<MeshRenderer>().material = new Material();
		var flash = Child(Child(go, "GunMesh"), "MuzzleFlash");
		flash.AddComponent<MeshRenderer>();
		var control = go.AddComponent<CharacterControl>();
		control.standHeight = 2; control.crouchHeight = 1; control.crouchPos = -0.5f;
		control.standCrouch = new Texture[] { new Texture2D("stand"), new Texture2D("crouch") };
		return go;
	}

	static GameObject Block(string name, Vector3 position, Vector3 size) {
		var go = new GameObject(name);
		go.transform.position = position;
		go.AddComponent<BoxCollider>().size = size;
		return go;
	}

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
		Engine.Step(1f / 60f);
		Assert.NotNull(GUI.Find("Start Server"));
		var start = GUI.Find("Start Server").Rect;
		Click(start.x + 5, start.y + 5);
		Assert.True(Network.isServer);
		Assert.NotNull(GUI.Find("Character Select"));
		var icon = GUI.Find("chaser").Rect;
		Click(icon.x + 5, icon.y + 5);

		var chaser = GameObject.Find("Chaser");
		Assert.NotNull(chaser);
		Assert.Equal(1f, chaser.transform.position.x);
		Assert.InRange(chaser.transform.position.y, 3.9f, 4f);
		Assert.True(chaser.GetComponent<CharacterControl>().enabled);
		Assert.Same(chaser.GetComponent<CharacterControl>(), level.player_controller);
		Assert.Equal(chaser.transform, Camera.main.GetComponent<CameraScrolling>().target);
		var spawn = Network.Outbox.Single(r => r.Method == "SpawnPlayer");
		Assert.Equal(RPCMode.AllBuffered, spawn.Mode);
		var views = chaser.GetComponents<NetworkView>();
		Assert.Equal((NetworkViewID)spawn.Args[1], views[0].viewID);
		Assert.Equal((NetworkViewID)spawn.Args[2], views[1].viewID);
		Assert.NotEqual(NetworkViewID.unassigned, views[0].viewID);
		Assert.NotEqual(views[0].viewID, views[1].viewID);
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
		Network.InitializeServer(4, 25000, false);
		level.SendMessage("OnSelectChar", "Chaser");
		var remote = new NetworkPlayer(1);
		NetworkViewID a = new NetworkViewID(7, remote), b = new NetworkViewID(8, remote);
		Network.ReceiveRPC(level.networkView.viewID, "SpawnPlayer", remote, remote, a, b);
		var copy = Network.FindView(a).gameObject;
		Assert.Equal(b, copy.GetComponents<NetworkView>()[1].viewID);
		Assert.Contains("There are now 1 players active", Engine.Log);
		Assert.False(copy.GetComponent<CharacterControl>().enabled);
		copy.SendMessage("OnNetworkInstantiate", default(NetworkMessageInfo));
		Assert.Equal("ChaserRemote", copy.name);
		Assert.False(copy.GetComponent<CharacterWeapon>().enabled);
		Engine.Step(1f / 60f);
		Assert.Equal(2, Engine.SceneObjects().Count(g => g.GetComponent<CharacterControl>() != null));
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
		Input.SetAxis("Horizontal", 1);
		Engine.Run(0.1f);
		var sent = Network.Outbox.Where(r => r.Method == "SendUserInput").ToList();
		Assert.Single(sent);
		Assert.Equal(RPCMode.Server, sent[0].Mode);
		Assert.Equal(new object[] { 1f, 0f }, sent[0].Args);

		Network.Disconnect();
		Network.InitializeServer(4, 25000, false);
		Network.Outbox.Clear();
		Network.ReceiveRPC(client.networkView.viewID, "SendUserInput", new NetworkPlayer(1), -0.5f, 1f);
		Assert.Equal(-0.5f, target.serverHorizontalInput);
		Assert.Equal(1f, target.serverVerticalInput);
		Engine.Step(1f / 60f);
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
			Block("Floor", new Vector3(0, -0.5f, 0), new Vector3(40, 1, 1));
			var chaser = Character("Chaser");
			chaser.transform.position = new Vector3(0, 1, 0);
			control = chaser.GetComponent<CharacterControl>();
			control.grunt = new AudioClip("grunt");
			control.death = new AudioClip("death");
		});
		Engine.Run(0.1f);
		return control;
	}

	static float JumpPeak(CharacterControl control, bool hold) {
		float start = control.transform.position.y, peak = start;
		Input.SetButton("Jump", true);
		if (!hold) Input.SetButton("Jump", false);
		for (int i = 0; i < 90; i++) {
			Engine.Step(1f / 60f);
			peak = Mathf.Max(peak, control.transform.position.y);
		}
		Input.SetButton("Jump", false);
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
		Assert.InRange(control.GetSpeed(), 2.9f, 3f);
		float x = control.transform.position.x;
		Input.SetButton("Fire2", true);
		Engine.Run(1f);
		Assert.InRange(control.GetSpeed(), 5.9f, 6f);
		Assert.InRange(control.transform.position.x - x, 5f, 6f);
		Input.SetButton("Fire2", false);
		Input.SetAxis("Horizontal", 0);
		Engine.Run(1f);

		Input.SetAxis("Vertical", -1);
		Engine.Step(1f / 60f);
		Assert.Equal(1f, body.height);
		Assert.Equal(-0.5f, body.center.y);
		Assert.Equal("crouch", mat.mainTexture.name);
		Input.SetAxis("Vertical", 0);
		Engine.Step(1f / 60f);
		Assert.Equal(2f, body.height);
		Assert.Equal("stand", mat.mainTexture.name);

		float low = JumpPeak(control, false), high = JumpPeak(control, true);
		Assert.InRange(low, 0.9f, 1.1f);
		Assert.InRange(high, 1.9f, 2.2f);
		Assert.False(control.IsJumping());
		Assert.True(body.isGrounded);

		var sound = control.GetComponent<AudioSource>();
		control.SendMessage("ApplyDamage", 60);
		Assert.Equal(40, control.healthPoints);
		Assert.Equal("grunt", sound.Played.Last().name);
		control.SendMessage("ApplyDamage", 60);
		Assert.Equal(90, control.healthPoints);
		Assert.Equal("death", sound.Played.Last().name);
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
		foreach (float pressAbove in new[] { 1.3f, 2.9f }) {
			control.transform.position = new Vector3(0, 3, 0);
			Engine.Step(1f / 60f);
			while (control.transform.position.y > pressAbove) Engine.Step(1f / 60f);
			Input.SetButton("Jump", true);
			Input.SetButton("Jump", false);
			float peak = 0;
			for (int i = 0; i < 30; i++) {
				Engine.Step(1f / 60f);
				if (control.GetComponent<CharacterController>().isGrounded || peak > 0) peak = Mathf.Max(peak, control.transform.position.y);
			}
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

	// Screen point of a world point on the play plane, where the mouse must be to aim there.
	static Vector3 Mouse(Vector3 world) {
		Vector3 p = Camera.main.WorldToScreenPoint(world);
		p.z = 0;
		return p;
	}

	[Fact]
	public void PrototypeWeaponsAndEnemy() {
		GameObject player = null, enemy = null;
		AudioClip shot = new AudioClip("shot");
		Engine.Build(() => {
			MainCamera();
			var bullet = BulletPrefab();
			player = new GameObject("Commando", typeof(CharacterController), typeof(AudioSource));
			player.tag = "Player";
			player.transform.position = new Vector3(5, 0, 0);
			player.GetComponent<CharacterController>().center = new Vector3(0, 1, 0);
			var zone = Child(player, "DamageZone");
			zone.tag = "DamageZone";
			zone.transform.localPosition = new Vector3(0, 1, 0);
			zone.AddComponent<BoxCollider>().size = new Vector3(1.2f, 2.4f, 1.2f);
			Child(player, "CommandoModel");
			var gun = Child(player, "GunMesh");
			gun.transform.localPosition = new Vector3(0, 1, 0);
			var weapon = player.AddComponent<CharacterWeapon>();
			weapon.gunAim = gun;
			weapon.muzzleFlash = Child(gun, "MuzzleFlash").transform;
			weapon.bullet = bullet;
			weapon.gunshot = shot;

			enemy = Enemy(new Vector3(0, 1, 0), bullet);
			enemy.GetComponent<EnemyAI>().gunshot = shot;
			enemy.GetComponent<BoxCollider>().size = new Vector3(1, 2, 1);
			var killzone = Child(enemy, "Killzone");
			var trigger = killzone.AddComponent<BoxCollider>();
			trigger.isTrigger = true;
			trigger.size = new Vector3(20, 6, 2);
			killzone.AddComponent<KillzoneHandler>();
		});
		var ai = enemy.GetComponent<EnemyAI>();
		var enemyShots = enemy.GetComponent<AudioSource>().Played;
		Engine.Run(0.2f);
		Assert.Equal(3, enemyShots.Count);
		Assert.Equal(new Vector3(5, 1, 0), ai.gunAim.transform.position + ai.gunAim.transform.forward * 5);
		Engine.Run(0.6f);
		Assert.Equal(6, enemyShots.Count);
		Assert.Equal(19, ai.clips);

		Input.mousePosition = Mouse(new Vector3(0, 1, 0));
		Engine.Step(1f / 60f);
		for (int i = 0; i < 2; i++) {
			Input.SetMouseButton(0, true);
			Input.SetMouseButton(0, false);
			Engine.Run(0.5f);
		}
		Assert.Equal(2, player.GetComponent<AudioSource>().Played.Count);
		System.IO.File.WriteAllText("/tmp/out.txt", string.Join("\n", Engine.Errors) + "\n--\n" + string.Join("\n", Engine.Log));
		Assert.Equal(0, ai.healthPoints);
		Assert.Equal(90f, enemy.transform.eulerAngles.z, 1);
		Engine.Run(0.5f);
		Assert.True(enemy == null);
		Assert.Empty(Engine.Errors);
	}
}
