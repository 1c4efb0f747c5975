// The game's scenes, built the way the engine's scene files would hold them: objects, components,
// inspector values and prefabs. Art is blank placeholders. Public, so the tests play the same scenes.
using UnityEngine;

public static class Scenes {
	/// <summary>
	/// Scene numbers: 0 is the main menu, 8, 16 and 24 are the level-select screens of the three
	/// classes, 25 is multiplayer.
	/// </summary>
	public static void Register() {
		Engine.RegisterScene(0, MainMenuScene);
		Engine.RegisterScene(8, () => LevelSelectScene(CharacterClass.Saboteur));
		Engine.RegisterScene(16, () => LevelSelectScene(CharacterClass.Traceur));
		Engine.RegisterScene(24, () => LevelSelectScene(CharacterClass.Chasseur));
		// Offline levels are 1 to 23 without the multiples of 8, that is 1 to 7, 9 to 15 and 17 to
		// 23, since 8 and 16 belong to the select screens.
		for (int i = 1; i <= 23; i++) {
			// A for loop shares one variable across iterations, so each lambda needs its own copy;
			// without it every registered level would build level 24.
			int level = i;
			if (level % 8 != 0) Engine.RegisterScene(level, () => OfflineLevelScene(level));
		}
		Engine.RegisterScene(25, MultiplayerScene);
	}

	/// <summary>
	/// The camera stands at negative z, in front of the play plane at z 0; CameraScrolling takes
	/// its follow distance from this z.
	/// </summary>
	static GameObject MainCamera(Vector3 position) {
		var cam = new GameObject("Main Camera", typeof(Camera), typeof(AudioListener));
		cam.tag = "MainCamera";
		cam.transform.position = position;
		return cam;
	}

	public static void MainMenuScene() {
		MainCamera(new Vector3(0, 0, -10));
		var menu = new GameObject("MainMenu").AddComponent<MainMenu>();
		menu.menuTexture = new Texture2D("menu");
	}

	public static void LevelSelectScene(CharacterClass chartype) {
		MainCamera(new Vector3(0, 0, -10));
		new GameObject("LevelSelect").AddComponent<LevelSelect>().chartype = chartype;
	}

	/// <summary>
	/// A box collider sized in world units around the given centre; trigger boxes report overlaps
	/// instead of blocking movement.
	/// </summary>
	static GameObject Box(string name, Vector3 position, Vector3 size, bool trigger = false) {
		var go = new GameObject(name, typeof(MeshRenderer));
		go.transform.position = position;
		var box = go.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = trigger;
		return go;
	}

	static GameObject Child(GameObject parent, string name, Vector3 localPosition) {
		var go = new GameObject(name);
		// The parent is set before localPosition, so the position is measured from the parent.
		go.transform.parent = parent.transform;
		go.transform.localPosition = localPosition;
		return go;
	}

	static TextMesh Text(string name, Vector3 position, GameObject parent = null) {
		var go = new GameObject(name);
		if (parent) go.transform.parent = parent.transform;
		// Here position is set after parenting, so it is a world position whether or not a parent
		// is given.
		go.transform.position = position;
		var text = go.AddComponent<TextMesh>();
		text.font = new Font { material = new Material() };
		return text;
	}

	// A spark: particles that remove themselves.
	static GameObject Spark() {
		var spark = new GameObject("Spark", typeof(ParticleEmitter), typeof(SparkController));
		// Each call builds a new spark, so every bullet gets its own.
		return Engine.Prefab(spark);
	}

	// A projectile: a small kinematic-free body that flies along its direction and hits by contact.
	public static GameObject Bullet(string name, int damage, bool rocket) {
		var bullet = new GameObject(name, typeof(AudioSource), typeof(NetworkView), typeof(TrailRenderer));
		var body = bullet.AddComponent<Rigidbody>();
		// Without gravity the bullet keeps a straight line along its direction.
		body.useGravity = false;
		var capsule = bullet.AddComponent<CapsuleCollider>();
		capsule.radius = 0.05f;
		capsule.height = 0.2f;
		var mesh = Child(bullet, "BulletMesh", Vector3.zero);
		mesh.AddComponent<MeshRenderer>();
		var controller = bullet.AddComponent<BulletController>();
		// Rockets fly at 10 and live 5, other bullets fly at 25 and live 1.
		controller.bulletSpeed = rocket ? 10 : 25;
		controller.damage = damage;
		controller.spark = Spark();
		controller.explosion = Engine.Prefab(new GameObject("Explosion", typeof(ParticleEmitter)));
		controller.hitAudio = new AudioClip("bullethit");
		controller.isRocket = rocket;
		controller.bulletMesh = mesh.transform;
		controller.bulletLife = rocket ? 5 : 1;
		// Only rockets get the "Rocket" tag.
		if (rocket) bullet.tag = "Rocket";
		// Layer 8 is the shot layer that MultiplayerScene stops from colliding with the player
		// body on layer 10.
		bullet.layer = 8;
		return Engine.Prefab(bullet);
	}

	// A gun: Weapon stats, a laser sight, its light, muzzle flash and barrel.
	public static Transform Gun(string name, GameObject projectile, bool laser) {
		var gun = new GameObject(name, typeof(LineRenderer), typeof(MeshRenderer));
		var weapon = gun.AddComponent<Weapon>();
		// The gun light starts switched off.
		Child(gun, "GunLight", Vector3.zero).AddComponent<Light>().enabled = false;
		var flash = Child(gun, "MuzzleFlash", new Vector3(0.8f, 0, 0));
		flash.AddComponent<MeshRenderer>().sharedMaterial = new Material();
		flash.AddComponent<ShowMuzzleFlash>().particleSpawnPosition = flash.transform;
		// The barrel sits 0.7 along the gun's x, just behind the muzzle flash at 0.8, the axis the
		// gun shoots along.
		weapon.barrel = Child(gun, "Barrel", new Vector3(0.7f, 0, 0)).transform;
		weapon.muzzleFlash = flash.transform;
		weapon.fireRate = 0.2f;
		weapon.magazineSize = 6;
		weapon.reloadTime = 1;
		weapon.isProjectile = true;
		weapon.projectile = projectile;
		// The secondary fire uses the same projectile as the primary.
		weapon.secondaryProjectile = projectile;
		weapon.secondaryFireRate = 1;
		weapon.laserSight = laser;
		weapon.laserMaterial = new Material();
		// The line renderer and the weapon share one laser material.
		gun.GetComponent<LineRenderer>().sharedMaterial = weapon.laserMaterial;
		var dot = new GameObject("LaserDot", typeof(MeshRenderer));
		weapon.laserDot = Engine.Prefab(dot);
		// The caller gets the transform of the gun returned by Engine.Prefab, not of the object
		// built here.
		return Engine.Prefab(gun).transform;
	}

	// A playable character of one class ("Saboteur", "Tracer", "Chaser" or "Commando"), as its prefab holds it.
	public static GameObject Player(string playerClass, bool online) {
		var player = new GameObject(playerClass, typeof(AudioSource), typeof(AudioListener), typeof(Animation), typeof(NetworkView));
		player.tag = "Player";
		player.layer = 10;	// the body turrets look for; its hit zones are on the default layer
		var controller = player.AddComponent<CharacterController>();
		controller.height = 2;
		controller.radius = 0.4f;
		// The root bone stands 0.5 above the player origin, and both aim origins 0.3 above it, so
		// shots start 0.8 above the origin.
		var bone = Child(player, "Bip01", new Vector3(0, 0.5f, 0));
		var aimOrigin = Child(bone, "AimOrigin", new Vector3(0, 0.3f, 0));
		var aimOriginSpecial = Child(bone, "AimOriginSpecial", new Vector3(0, 0.3f, 0));
		var aimForward = Child(bone, "AimForward", Vector3.zero);
		// Looks along the model's forward (+z), which faces the screen side once the body turns (y 90 or 270).
		var gunParent = Child(aimOrigin, "GunParent", Vector3.zero);
		gunParent.transform.localRotation = Quaternion.Euler(0, -90, 0);	// a gun shoots along its +x (barrel.right): turned onto the aim
		var strap = Child(bone, "WeaponStrap", new Vector3(0, 0.2f, -0.3f));
		var forcefield = Child(bone, "Forcefield", Vector3.zero);
		forcefield.AddComponent<MeshRenderer>();
		forcefield.AddComponent<Animation>();
		forcefield.AddComponent<SphereCollider>().radius = 1.2f;
		forcefield.transform.localScale = Vector3.zero;	// the shield shows by its scale (SpecialController)
		// The forcefield has its own layer, 9, apart from the body on 10 and the hit zones.
		forcefield.layer = 9;
		var attachedHook = Child(bone, "AttachedHook", new Vector3(0.3f, 0.3f, 0));
		attachedHook.AddComponent<MeshRenderer>();
		var launcher = Child(bone, "Launcher", new Vector3(0.3f, 0.3f, 0));
		// Three hit zones hang off the player itself, not the bone: head centred at 0.75, torso at
		// 0.15, legs at -0.6.
		foreach (var zone in new[] { LocalizedDamage.Head, LocalizedDamage.Torso, LocalizedDamage.Legs }) {
			float y = zone == LocalizedDamage.Head ? 0.75f : zone == LocalizedDamage.Torso ? 0.15f : -0.6f;
			var part = Child(player, zone.ToString(), new Vector3(0, y, 0));
			// Heights are 0.7 for the torso and 0.5 otherwise, so the head spans 0.5 to 1.0, the
			// torso -0.2 to 0.5 and the legs -0.85 to -0.35, with gaps between them.
			part.AddComponent<BoxCollider>().size = new Vector3(0.6f, zone == LocalizedDamage.Torso ? 0.7f : 0.5f, 0.6f);
			var damage = part.AddComponent<DamageController>();
			damage.colliderLocation = zone;
			// Each zone points back to the player's root transform rather than to itself.
			damage.player = player.transform;
		}

		var status = player.AddComponent<StatusController>();
		status.healthPoints = 100;
		status.equippedWeapon = Weapons.P15;
		player.AddComponent<PlayerNetworkSetup>();
		// Only offline players get OfflineInput; NetworkInput is added in both cases.
		if (!online) player.AddComponent<OfflineInput>();
		player.AddComponent<NetworkInput>();
		var movement = player.AddComponent<MovementController>();
		movement.userInput = true;
		// Jump tuning as the prefab holds it (per second: the script scales by deltaTime).
		movement.movement.jumpInterval = 9;
		movement.movement.jumpDrag = 6;
		movement.movement.doubleJumpEnabled = true;
		var aim = player.AddComponent<GunAimController>();
		aim.aimForward = aimForward.transform;
		aim.aimOrigin = aimOrigin.transform;
		aim.aimOriginSpecial = aimOriginSpecial.transform;
		aim.rootBone = bone.transform;
		var animation = player.AddComponent<AnimationController>();
		animation.rootBone = bone.transform;
		// Standing height 2 matches the character controller's height; crouching drops to 1.4 and
		// moves the bone down by 0.3.
		animation.standHeight = 2;
		animation.crouchHeight = 1.4f;
		animation.standPos = 0;
		animation.crouchPos = -0.3f;
		player.animation.clip = new AnimationClip("Idle");
		// Two swap clips, each firing ChangeWeaponMesh 0.3 seconds in with its own number:
		// WeaponSwap1 passes 1, WeaponSwap2 passes 2.
		for (int n = 1; n <= 2; n++) {
			var swap = new AnimationClip("WeaponSwap" + n);
			swap.AddEvent(new AnimationEvent { functionName = "ChangeWeaponMesh", intParameter = n, time = 0.3f });
			player.animation.AddClip(swap, swap.name);
		}
		var weapons = player.AddComponent<WeaponController>();
		// The list holds one gun: laser sight on, bullets of 10 damage.
		weapons.weaponsList = new[] { Gun("Gun", Bullet("Bullet", 10, false), true) };
		weapons.attachPoint = gunParent.transform;
		// Attach point and gun parent are the same transform, the one turned onto the aim.
		weapons.gunParent = gunParent.transform;
		var special = player.AddComponent<SpecialController>();
		special.rootBone = bone.transform;
		special.weaponStrap = strap.transform;
		special.attachedHook = attachedHook.transform;
		special.launcher = launcher.transform;
		special.hookFX = Engine.Prefab(new GameObject("HookFX", typeof(ParticleEmitter)));
		// The Chaser gets the hook; every other class gets a special gun firing 40-damage shots,
		// which are real rockets (speed 10, life 5, "Rocket" tag) only for the Saboteur.
		if (playerClass == "Chaser") special.specialWeapon = Hook();
		else special.specialWeapon = Gun("Special", Bullet("Rocket", 40, playerClass == "Saboteur"), true);
		var audio = player.AddComponent<AudioController>();
		audio.grunt = new AudioClip("grunt");
		audio.death = new AudioClip("death");
		audio.gunshot1 = new AudioClip("gunshot1");
		audio.gunshot2 = new AudioClip("gunshot2");
		audio.reload = new AudioClip("reload");
		audio.shieldup = new AudioClip("shieldup");
		audio.shielddown = new AudioClip("shielddown");
		audio.grappleShoot = new AudioClip("grappleshoot");
		var attributes = player.AddComponent<CameraTargetAttributes>();
		attributes.heightOffset = 1;
		player.AddComponent<NetworkInterpolation>();
		status.online = online;
		return player;
	}

	// The Chaser's grappling hook, shot from the launcher.
	static Transform Hook() {
		var hook = new GameObject("Hook", typeof(LineRenderer), typeof(TrailRenderer));
		var mesh = Child(hook, "HookMesh", Vector3.zero);
		mesh.AddComponent<MeshRenderer>();
		hook.AddComponent<HookController>().hookMesh = mesh.transform;
		return Engine.Prefab(hook).transform;
	}

	public static LevelType TypeOf(int level) {
		// Levels below 8 are Saboteur, 8 to 15 Traceur, the rest Chasseur: level 12 gives Traceur
		// and level 20 gives Chasseur.
		return level < 8 ? LevelType.Saboteur : level < 16 ? LevelType.Traceur : LevelType.Chasseur;
	}

	static GameObject Ring(string name, Vector3 position, GameObject scoreObject, bool active) {
		// A 1 by 2 by 1 trigger box at the ring's centre.
		var ring = Box(name, position, new Vector3(1, 2, 1), true);
		ring.AddComponent<AudioSource>();
		var trigger = ring.AddComponent<TriggerScript>();
		trigger.triggerAction = TriggerActions.TriggerSelf;
		trigger.triggerRing = new AudioClip("ring");
		trigger.triggerGate = new AudioClip("gate");
		trigger.isActive = active;
		ring.AddComponent<cn>().scoreObject = scoreObject;
		var combo = ring.AddComponent<TriggerAction>();	// passing the ring adds to the combo
		combo.triggeredAction = TriggeredActions.Combo;
		combo.isActive = active;	// TriggerScript starts in its action's state
		foreach (var side in new[] { TriggerType.Front, TriggerType.Back }) {
			// Front and back slabs sit 0.3 either side of the centre, 0.2 thick: for Ring1 at x 8
			// the front is at 7.7 and the back at 8.3, so a player running toward +x meets the
			// front first.
			var part = Box(side.ToString(), position + new Vector3(side == TriggerType.Front ? -0.3f : 0.3f, 0, 0), new Vector3(0.2f, 2, 1), true);
			// The parent is set after the world position, and Unity keeps the world position when
			// reparenting, so the slabs stay where placed.
			part.transform.parent = ring.transform;
			part.AddComponent<RingTrigger>().ringTrigger = side;
		}
		return ring;
	}

	// One level layout for every offline level: a floor, a start gate that starts the timer, three
	// rings close enough to chain a combo, two orbs behind a gate counted off by DestroyOrbs, a
	// turret, a capsule, a death zone, a pause menu and the HUD.
	public static void OfflineLevelScene(int levelNumber) {
		LevelType type = TypeOf(levelNumber);
		// Offline levels use only these three classes; the Commando appears only in multiplayer.
		string playerClass = type == LevelType.Saboteur ? "Saboteur" : type == LevelType.Traceur ? "Tracer" : "Chaser";
		var camera = MainCamera(new Vector3(0, 2, -15));
		camera.AddComponent<CameraScrolling>();
		new GameObject("LineData").AddComponent<LineData>();

		var player = Player(playerClass, false);
		// The ground's top is at y 0 (centre -0.5, height 1), so the player starts just above it;
		// the ground spans x -20 to 80 and the wall stands just behind the start.
		player.transform.position = new Vector3(0, 1.01f, 0);
		Box("Ground", new Vector3(30, -0.5f, 0), new Vector3(100, 1, 4));
		Box("Wall", new Vector3(-6, 3, 0), new Vector3(1, 8, 4));

		var hud = new GameObject("HUD");
		var timer = Text("Timer", new Vector3(-5, 7, 0), hud);
		timer.gameObject.AddComponent<TriggerAction>().triggeredAction = TriggeredActions.Timer;
		var combo = Text("Combo", new Vector3(0, 7, 0), hud);
		var health = Text("Health", new Vector3(5, 7, 0), hud);
		var gameover = new GameObject("GameOver");
		gameover.transform.position = new Vector3(0, 20, -50);
		// The game-over texts are named time, ring, score and hiscore, children of a panel placed
		// off-view at the same point as the pause menu.
		foreach (var n in new[] { "time", "ring", "score", "hiscore" }) Text(n, Vector3.zero, gameover);

		var scoreText = Text("Score", Vector3.zero).gameObject;
		scoreText.AddComponent<MeshRenderer>().sharedMaterial = new Material();
		scoreText.AddComponent<ScoreScroll>();
		// The score text is made a prefab, and that same object is handed to every ring and orb as
		// its scoreObject.
		Engine.Prefab(scoreText);

		// The start gate at x 3 is the first trigger the player crosses, and it triggers the timer
		// text.
		var start = Box("StartGate", new Vector3(3, 1, 0), new Vector3(0.5f, 3, 4), true);
		start.AddComponent<AudioSource>();
		var gate = start.AddComponent<TriggerScript>();
		gate.isGate = true;
		gate.isActive = true;
		gate.triggerAction = TriggerActions.TriggerObject;
		gate.triggerObjects = new[] { timer.transform };
		gate.triggerGate = new AudioClip("gate");

		// The rings stand 2.5 apart, at x 8, 10.5 and 13, all active from the start.
		var rings = new[] { Ring("Ring1", new Vector3(8, 1, 0), scoreText, true), Ring("Ring2", new Vector3(10.5f, 1, 0), scoreText, true), Ring("Ring3", new Vector3(13, 1, 0), scoreText, true) };

		var orbs = new GameObject("Orbs").AddComponent<DestroyOrbs>();
		// The orbs are children of the Orbs object whose DestroyOrbs lists them.
		orbs.orbs = new[] { Orb("Orb", new Vector3(20, 3, 0), scoreText, orbs.gameObject), Orb("Orb2", new Vector3(22, 3, 0), scoreText, orbs.gameObject) };
		// The orb gate at x 18 comes before the orbs at 20 and 22 and triggers both, so they are
		// woken before the player reaches them.
		var orbGate = Box("OrbGate", new Vector3(18, 1, 0), new Vector3(0.5f, 3, 4), true);
		orbGate.AddComponent<AudioSource>();
		var orbTrigger = orbGate.AddComponent<TriggerScript>();
		orbTrigger.isGate = true;
		orbTrigger.isActive = true;
		orbTrigger.triggerAction = TriggerActions.TriggerObject;
		orbTrigger.triggerObjects = new[] { orbs.orbs[0].transform, orbs.orbs[1].transform };

		// The turret stands at x 40; its engage range of 15 reaches back to x 25, where the
		// capsule stands.
		var turret = Turret(new Vector3(40, 0.5f, 0));
		var capsule = new GameObject("Capsule", typeof(AudioSource), typeof(MeshRenderer));
		capsule.transform.position = new Vector3(25, 0.5f, 0);
		capsule.AddComponent<CapsuleCollider>();
		var capsuleScript = capsule.AddComponent<Capsule>();
		capsuleScript.explosion = Engine.Prefab(new GameObject("CapsuleExplosion", typeof(ParticleEmitter)));
		capsuleScript.hitAudio = new AudioClip("capsulehit");
		capsuleScript.explodeAudio = new AudioClip("capsuleexplode");
		// The death zone lies at y -10, 4 high, spanning x -70 to 130, wider than the ground, so a
		// fall off either end reaches it.
		Box("DeathZone", new Vector3(30, -10, 0), new Vector3(200, 4, 10), true).AddComponent<DeathTrigger>();

		var pause = new GameObject("PauseMenu");
		pause.transform.position = new Vector3(0, 20, -50);
		var pauseMenu = pause.AddComponent<PauseMenu>();
		// The pause menu stops the timer as well as the player and turret; the level's own stop
		// list leaves the timer out.
		pauseMenu.stopList = new[] { player, turret, timer.gameObject };

		var control = new GameObject("OfflineLevelControl");
		var level = control.AddComponent<OfflineLevel>();
		level.levelType = type;
		level.levelNumber = levelNumber;
		level.avgLevelTime = 30;
		level.offlinePlayer = player;
		level.TimerUI = timer.gameObject;
		level.comboUI = combo.gameObject;
		level.healthUI = health.gameObject;
		level.gameover = gameover;
		// The level is given the ring count, 3, not the rings themselves.
		level.rings = rings.Length;
		level.stopList = new[] { player, turret };
	}

	// A dormant orb that a gate's SetActive wakes; its death counts it off on the DestroyOrbs above it.
	static GameObject Orb(string name, Vector3 position, GameObject scoreObject, GameObject counter) {
		var orb = new GameObject(name, typeof(AudioSource), typeof(MeshRenderer));
		// Parented first, then given a world position, as in Text.
		orb.transform.parent = counter.transform;
		orb.transform.position = position;
		orb.AddComponent<SphereCollider>().radius = 0.5f;
		var orbController = orb.AddComponent<OrbController>();
		orbController.hp = 20;
		orbController.orbBonus = 100;
		// The particle emitter is read from the prefab that Engine.Prefab returns.
		orbController.orbExplode = Engine.Prefab(new GameObject("OrbExplode", typeof(ParticleEmitter))).GetComponent<ParticleEmitter>();
		orbController.orbExplodeSnd = new AudioClip("orbexplode");
		orbController.orbHitSnd = new AudioClip("orbhit");
		orb.AddComponent<BasicVectorShapes>().lineMaterial = new Material();
		orb.AddComponent<TriggerAction>().triggeredAction = TriggeredActions.SetActive;
		orb.AddComponent<cn>().scoreObject = scoreObject;
		return orb;
	}

	public static GameObject Turret(Vector3 position) {
		var turret = new GameObject("Turret", typeof(AudioSource));
		turret.transform.position = position;
		// The turret sits on layer 11, apart from the players and shots.
		turret.layer = 11;
		turret.AddComponent<BoxCollider>().size = new Vector3(1, 1, 1);
		// The holder rides 0.8 above the base; the barrel sits 0.8 along the gun's z, the axis the
		// gun part turns with.
		var holder = Child(turret, "TurretHolder", new Vector3(0, 0.8f, 0));
		var gun = Child(holder, "TurretGun", Vector3.zero);
		Child(gun, "Barrel", new Vector3(0, 0, 0.8f));
		var controller = turret.AddComponent<TurretController>();
		controller.turretType = TurretTypes.Ground;
		controller.engageRange = 15;
		controller.fireRange = 12;
		controller.rotateSection = gun.transform;
		controller.turretHolder = holder.transform;
		controller.weaponAttach = gun.transform;
		// The turret's gun has no laser and fires 5-damage bullets; it is stored as a GameObject,
		// not a transform.
		controller.weapon = Gun("TurretWeapon", Bullet("TurretBullet", 5, false), false).gameObject;
		controller.explosion = Engine.Prefab(new GameObject("TurretExplosion", typeof(ParticleEmitter)));
		controller.hitAudio = new AudioClip("turrethit");
		controller.fireAudio = new AudioClip("turretfire");
		controller.dieAudio = new AudioClip("turretdie");
		controller.reloadAudio = new AudioClip("turretreload");
		turret.AddComponent<TurretScores>();
		// TurretScores sends OnDeathTrigger here: a death trigger with nothing linked yet.
		var death = turret.AddComponent<TriggerScript>();
		death.triggerAction = TriggerActions.TriggerObject;
		// An empty array rather than null, so the trigger has a list with nothing in it.
		death.triggerObjects = new Transform[0];
		return turret;
	}

	// Scene 25: the hosted multiplayer level.
	public static void MultiplayerScene() {
		MainCamera(new Vector3(0, 3, -15)).AddComponent<CameraScrolling>();
		Physics.IgnoreLayerCollision(8, 10);	// the project's layer settings: shots (8) pass a player's body (10), as BulletController's ray does, and reach its hit zones
		Box("Floor", new Vector3(0, -0.5f, 0), new Vector3(60, 1, 4));
		var control = new GameObject("LevelControl", typeof(NetworkView));
		var level = control.AddComponent<LevelController>();
		level.chaser_icon = new Texture2D("chaser");
		level.commando_icon = new Texture2D("commando");
		level.tracer_icon = new Texture2D("tracer");
		level.saboteur_icon = new Texture2D("saboteur");
		var server = control.AddComponent<ServerConnection>();
		// Each class prefab is built with online set, so none of them gets OfflineInput.
		server.chaserPrefab = Engine.Prefab(Player("Chaser", true)).transform;
		server.commandoPrefab = Engine.Prefab(Player("Commando", true)).transform;
		server.tracerPrefab = Engine.Prefab(Player("Tracer", true)).transform;
		server.saboteurPrefab = Engine.Prefab(Player("Saboteur", true)).transform;
		control.AddComponent<AuthorizationController>();
		var menu = control.AddComponent<AuthMenuController>();
		var container = new GameObject("AuthMenu");
		// The faces' pixel insets are measured from the container at (0.5, 0.5).
		container.transform.position = new Vector3(0.5f, 0.5f, 0);
		menu.menuContainer = container.transform;
		GUITexture Face(string name, float x, float y) {
			var face = Child(container, name, Vector3.zero).AddComponent<GUITexture>();
			face.pixelInset = new Rect(x, y, 64, 64);
			return face;
		}
		menu.menuBG = Face("Background", -100, -100);
		// The 64-pixel faces form a 2 by 2 grid: chaser and tracer at y 0, commando and saboteur
		// at y -64, with the left column at x -64.
		menu.chaserGui = Face("ChaserFace", -64, 0);
		menu.tracerGui = Face("TracerFace", 0, 0);
		menu.commandoGui = Face("CommandoFace", -64, -64);
		menu.saboteurGui = Face("SaboteurFace", 0, -64);
		// Each name must be a public field of AuthMenuController: GetField returns null for any
		// other name, and SetValue then throws; each field gets a texture carrying its own name.
		foreach (var f in new[] { "chaserTex", "tracerTex", "commandoTex", "saboteurTex", "mOverChaserTex", "mOverTracerTex", "mOverCommandoTex", "mOverSaboteurTex", "mAuthChaserTex", "mAuthTracerTex", "mAuthCommandoTex", "mAuthSaboteurTex" })
			typeof(AuthMenuController).GetField(f).SetValue(menu, new Texture2D(f));
	}
}
