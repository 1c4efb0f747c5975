/*
 * Checks level mechanics in the example's registered scenes and in hand-built objects: rings and
 * gates, triggered actions, turrets, orbs and their counter, hazards, waypoint movers and cameras.
 * Level loads a scene, steps one frame and returns its OfflineLevel; StepUntil advances 1/60 s at
 * a time until a condition holds or a time limit runs out; XRange samples a transform's x each
 * frame to check patrol extremes. Hits are delivered by sending OnHit with a HitInfo. The
 * constructor clears Vector.lines because orbs draw lines kept in that static list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// A scene object that counts the Triggered messages it hears (a listener beside DestroyOrbs).
public class TriggeredCounter : MonoBehaviour {
	public int count;
	void Triggered() { count++; }
}

// Rings and gates, turrets, orbs, hazards and movers, cameras.
public class LevelTests : World {
	public LevelTests() {
		// Orbs register their outlines here; clearing keeps each test's lines its own.
		Vector.lines.Clear();
	}

	static OfflineLevel Level(int n) {
		Scenes.Register();
		Engine.LoadScene(n);
		Engine.Step(1 / 60f);
		return GameObject.Find("OfflineLevelControl").GetComponent<OfflineLevel>();
	}

	static void StepUntil(System.Func<bool> done, float seconds) {
		// At most seconds × 60 frames, stopping early once done holds, so callers still assert the
		// state afterwards in case the limit was reached.
		for (int i = 0; i < seconds * 60 && !done(); i++) Engine.Step(1 / 60f);
	}

	static IEnumerable<GameObject> Named(string name) { return Engine.SceneObjects().Where(g => g.name == name); }

	// Runs for some seconds and gives the lowest and highest x the transform took.
	static Vector2 XRange(Transform t, float seconds) {
		// Min starts at MaxValue and max at MinValue so the first sample replaces both.
		Vector2 r = new Vector2(float.MaxValue, float.MinValue);
		for (int i = 0; i < seconds * 60; i++) {
			Engine.Step(1 / 60f);
			r = new Vector2(Mathf.Min(r.x, t.position.x), Mathf.Max(r.y, t.position.x));
		}
		return r;
	}

	static HitInfo Hit(int damage) { return new HitInfo(damage, Vector3.zero, Vector3.left); }

	[Fact]
	public void RingsAndGates() {
		var level = Level(2);
		var timer = GameObject.Find("Timer").GetComponent<TextMesh>();
		var start = GameObject.Find("StartGate");
		var ring = GameObject.Find("Ring1");
		GameObject door = null;
		Engine.Build(() => {
			door = new GameObject("Door");
			door.transform.position = new Vector3(5, 1, 0);
			var move = door.AddComponent<TriggerAction>();
			move.triggeredAction = TriggeredActions.Move;
			move.newPosition = new Vector3(5, 5, 0);
		});
		var gate = start.GetComponent<TriggerScript>();
		// Appends the door to the start gate's targets, so passing the gate also moves the door.
		gate.triggerObjects = gate.triggerObjects.Concat(new[] { door.transform }).ToArray();

		Input.SetAxis("Horizontal", 1);
		// The timer text is empty until the start gate is passed, then starts at "0".
		StepUntil(() => timer.text != "", 2);
		Assert.Equal("0", timer.text);
		// Once passed, the gate's collider stops being a trigger.
		Assert.False(start.collider.isTrigger);
		// Ring1 counted: 3 rings left becomes 2, worth 5 points.
		StepUntil(() => level.rings < 3, 3);
		Assert.Equal(2, level.rings);
		Assert.Equal(5, level.ringScore);
		Assert.NotEqual("", timer.text);
		var popup = Engine.SceneObjects().Single(g => g.GetComponent<ScoreScroll>());
		Assert.Equal("+5", popup.GetComponent<TextMesh>().text);
		ring.SendMessage("OnHit", Hit(10));	// a counted ring is not counted again before it is gone
		Assert.Equal(2, level.rings);
		Engine.Run(0.25f);
		// The passed ring spins and shrinks before it is removed.
		Assert.InRange(ring.transform.eulerAngles.y, 1, 359);
		Assert.True(ring.transform.localScale.x < 1);
		Engine.Run(0.3f);
		Assert.False(ring);
		Assert.True(float.Parse(timer.text) > 1);
		// The door, moved by the gate, is near its new position.
		Assert.True(Vector3.Distance(door.transform.position, new Vector3(5, 5, 0)) < 0.5f);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void RocketCrossingFrontThenBackScoresByAccuracy() {
		var level = Level(2);
		GameObject Rocket(Vector3 at, float vx) {
			GameObject r = null;
			Engine.Build(() => {
				r = new GameObject("Rocket") { tag = "Rocket" };
				r.transform.position = at;
				r.AddComponent<SphereCollider>().radius = 0.05f;
				var body = r.AddComponent<Rigidbody>();
				body.useGravity = false;
				body.velocity = new Vector3(vx, 0, 0);
			});
			return r;
		}
		Engine.Run(0.6f);	// past the combo window from the level's start
		// Ring1 (x 8): front to back, 0.5 above its centre: 5 / 0.5 = 10 points.
		Rocket(new Vector3(7, 1.5f, 0), 5);
		// Ring2 (x 10.5): back to front: the back side has no open window, nothing counts.
		Rocket(new Vector3(11.5f, 1.5f, 0), -5);
		Engine.Run(0.6f);
		Assert.Equal(2, level.rings);
		Assert.Equal(10, level.ringScore);
		// Ring1 is spent; Ring2 stays live since its crossing did not count.
		Assert.False(GameObject.Find("Ring1").GetComponent<TriggerScript>().isActive);
		Assert.True(GameObject.Find("Ring2").GetComponent<TriggerScript>().isActive);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TriggeredActionsSetActiveComboAndNextLevel() {
		var level = Level(1);
		TriggerScript gate = null, finish = null, dormant = null;
		Engine.Build(() => {
			var ring = new GameObject("Dormant", typeof(AudioSource));
			dormant = ring.AddComponent<TriggerScript>();
			dormant.isActive = true;
			ring.AddComponent<TriggerAction>().triggeredAction = TriggeredActions.SetActive;
			var combo1 = new GameObject("Combo1");
			combo1.AddComponent<TriggerAction>().triggeredAction = TriggeredActions.Combo;
			var combo2 = new GameObject("Combo2");
			combo2.AddComponent<TriggerAction>().triggeredAction = TriggeredActions.Combo;
			var next = new GameObject("Exit");
			next.AddComponent<TriggerAction>().triggeredAction = TriggeredActions.NextLevel;
			gate = new GameObject("Gate", typeof(AudioSource)).AddComponent<TriggerScript>();
			gate.isActive = true;
			gate.triggerAction = TriggerActions.TriggerObject;
			gate.triggerObjects = new[] { ring.transform, combo1.transform, combo2.transform };
			finish = new GameObject("Finish", typeof(AudioSource)).AddComponent<TriggerScript>();
			finish.isActive = true;
			finish.triggerAction = TriggerActions.TriggerObject;
			finish.triggerObjects = new[] { next.transform };
		});
		Engine.Step(1 / 60f);
		// A ring with a SetActive action starts as dormant as the action.
		Assert.False(dormant.isActive);
		Engine.Run(1);
		// The gate triggers the dormant ring, then two combo actions, so the ring wakes and the
		// combo reaches 2x.
		gate.SendMessage("OnHit", Hit(10));
		Assert.True(dormant.isActive);
		Assert.Equal("2x COMBO", level.comboUI.GetComponent<TextMesh>().text);
		Engine.Step(1 / 60f);
		// The gate has no NextLevel target, so the scene is unchanged.
		Assert.Equal(1, Application.loadedLevel);
		finish.SendMessage("OnHit", Hit(10));
		Engine.Step(1 / 60f);
		Assert.Equal(2, Application.loadedLevel);
		// Progress is saved as the level just finished.
		Assert.Equal(1, PlayerPrefs.GetInt("SaboteurCurrentLevel"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void Turrets() {
		var level = Level(2);
		var player = GameObject.Find("Saboteur");
		var turretGo = GameObject.Find("Turret");
		var turret = turretGo.GetComponent<TurretController>();
		// At x 30 the player is inside the turret's engage range.
		player.transform.position = new Vector3(30, 1.01f, 0);
		Engine.Step(1 / 60f);
		// The player's body is the layer-10 collider in engageRange.
		Assert.Equal("Saboteur", turret.playerTarget.name);
		Engine.Run(1.9f);
		// Turned to face -x, toward the player.
		Assert.True(turret.rotateSection.forward.x < -0.99f);
		Assert.Empty(Named("TurretBullet(Clone)"));
		Engine.Run(0.2f);
		var first = Named("TurretBullet(Clone)").Single();
		float x = first.transform.position.x;
		Engine.Step(1 / 60f);
		// The bullet moves toward -x, where the player is.
		Assert.True(first.transform.position.x < x);
		// fireRate 0.2 and a magazine of 6: empty after six shots, then reloadTime 1 refills it.
		Engine.Run(1.1f);
		// 1.1 s at fireRate 0.2 covers the six shots of the magazine.
		Assert.Equal(0, turret.clipCount);
		Engine.Run(1);
		Assert.True(turret.clipCount > 3);
		Assert.InRange(player.GetComponent<StatusController>().healthPoints, 1, 99);	// the shots reach its hit zones

		var hull = new GameObject("Hull");
		hull.transform.parent = turretGo.transform;
		// TurretHit forwards its damage to turretParent.
		hull.AddComponent<TurretHit>().turretParent = turretGo;
		hull.SendMessage("OnHit", Hit(30));
		// 50 - 30.
		Assert.Equal(20, turret.turretHP);
		int score = level.ringScore;
		turretGo.SendMessage("OnHit", Hit(30));
		turretGo.SendMessage("OnHit", Hit(30));
		turretGo.SendMessage("OnHit", Hit(30));
		// Only the first of the three hits counts: 20 - 30 = -10, and the 500 kill points are
		// added once.
		Assert.Equal(score + 500, level.ringScore);
		Assert.Equal(-10, turret.turretHP);
		Engine.Step(1 / 60f);
		// The turret's holder is removed on the next frame, the explosion spawned, and the root
		// destroyed 1 s later.
		Assert.False(GameObject.Find("Turret/TurretHolder"));
		Assert.Single(Named("TurretExplosion(Clone)"));
		Engine.Run(1);
		Assert.False(turretGo);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TurretThinksAgainForANewTarget() {
		Level(2);
		var turret = GameObject.Find("Turret").GetComponent<TurretController>();
		GameObject Target() {
			GameObject t = null;
			Engine.Build(() => {
				// Layer 10 with a CharacterController is what the turret engages.
				t = new GameObject("Target", typeof(CharacterController)) { layer = 10 };
				t.transform.position = new Vector3(33, 1, 0);
			});
			return t;
		}
		var first = Target();
		Engine.Run(2.1f);
		Object.Destroy(first);	// destroyed in fire range after thinkTime
		Engine.Step(1 / 60f);
		int clip = turret.clipCount;
		// Some shots were fired at the first target.
		Assert.InRange(clip, 1, 5);
		Target();
		Engine.Run(1);
		// The clip is unchanged for a second: the turret thinks anew before firing at the new
		// target.
		Assert.Equal(clip, turret.clipCount);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void OnlineTurretDiesOnAClientAfterTheServersHp() {
		Level(2);
		var turretGo = GameObject.Find("Turret");
		turretGo.GetComponent<TurretController>().online = true;
		Network.Connect("server", 25000);
		turretGo.SendMessage("OnHit", Hit(60));	// the killing hit: a client leaves HP to the server
		// The server's HP of -10 reaches the client.
		turretGo.SendMessage("UpdateStatus", -10);
		// A hit once the server's HP is below zero kills the turret on the client.
		turretGo.SendMessage("OnHit", Hit(10));
		Engine.Step(1 / 60f);
		Assert.False(GameObject.Find("Turret/TurretHolder"));
		Engine.Run(1);
		Assert.False(turretGo);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AirTurretPatrolsWaypointsWithoutTarget() {
		TurretController turret = null;
		Engine.Build(() => {
			turret = Scenes.Turret(new Vector3(0, 5, 0)).GetComponent<TurretController>();
			turret.turretType = TurretTypes.Air;
			turret.waypoints = new[] { new Vector3(4, 5, 0) };
			turret.moveSpeed = 4;
		});
		// Out to the waypoint; within 0.5 of it the turret turns back to its spawn point, and so on.
		Assert.InRange(XRange(turret.transform, 1).y, 3.5f, 4);
		Assert.InRange(XRange(turret.transform, 1).x, 0, 0.5f);
		Assert.InRange(XRange(turret.transform, 1).y, 3.5f, 4);
		// Air patrol keeps its height of 5.
		Assert.Equal(5, turret.transform.position.y, 3);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void Orbs() {
		var level = Level(2);
		var player = GameObject.Find("Saboteur");
		var orb = GameObject.Find("Orb");
		var orbController = orb.GetComponent<OrbController>();
		var line = orb.GetComponent<BasicVectorShapes>().vectorline;
		// 24 points are the 12 edges of a unit cube as pairs.
		Assert.Equal(24, line.drawn3.Length);
		// The first corner is the orb's centre minus 0.5 on each axis.
		Assert.Equal(orb.transform.position + new Vector3(-0.5f, -0.5f, -0.5f), line.drawn3[0]);
		orb.SendMessage("OnHit", Hit(10));
		// An inactive orb still takes damage: 30 - 10.
		Assert.Equal(20, orbController.hp);

		// Moved near the orb so walking wakes it.
		player.transform.position = new Vector3(16.5f, 1.01f, 0);
		Input.SetAxis("Horizontal", 1);
		StepUntil(() => orbController.isActive, 1);
		Input.SetAxis("Horizontal", 0);
		Assert.True(orbController.isActive);
		int score = level.ringScore;
		orb.SendMessage("OnHit", Hit(10));
		Assert.Equal(10, orbController.hp);
		// Damage that leaves it alive scores nothing.
		Assert.Equal(score, level.ringScore);
		var counter = GameObject.Find("Orbs").GetComponent<DestroyOrbs>();
		Assert.Equal(2, counter.orbCount);
		orb.SendMessage("OnHit", Hit(10));
		// The killing hit scores 100.
		Assert.Equal(score + 100, level.ringScore);
		Assert.Equal(1, counter.orbCount);	// its death counts it off
		// 20 damage takes Orb2's 20 HP to 0.
		GameObject.Find("Orb2").SendMessage("OnHit", Hit(20));
		Assert.Equal(-1, counter.orbCount);	// at zero it sends Triggered on its own object, and hears it too
		Assert.Contains(Engine.SceneObjects(), g => g.GetComponent<ScoreScroll>() && g.GetComponent<TextMesh>().text == "+100");
		// One explosion per dead orb.
		Assert.Equal(2, Named("OrbExplode(Clone)").Count());
		Assert.False(orb.GetComponent<VisibilityControlAlways>().enabled);
		Engine.Step(1 / 60f);
		// Collider and renderer are removed a frame later; the outline line lasts a further
		// second.
		Assert.False(orb.GetComponent<SphereCollider>());
		Assert.False(orb.GetComponent<MeshRenderer>());
		Assert.False(line.destroyed);
		Engine.Run(1);
		Assert.True(line.destroyed);
		Assert.DoesNotContain(line, Vector.lines);
		Assert.False(orb);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void DestroyOrbsSendsTriggeredWhenTheLastOrbIsCountedOff() {
		DestroyOrbs counter = null;
		TriggeredCounter heard = null;
		Engine.Build(() => {
			var go = new GameObject("OrbCounter");
			counter = go.AddComponent<DestroyOrbs>();
			// Two orbs, so the count starts at 2.
			counter.orbs = new[] { new GameObject("OrbA"), new GameObject("OrbB") };
			heard = go.AddComponent<TriggeredCounter>();
		});
		Engine.Step(1 / 60f);
		Assert.Equal(2, counter.orbCount);
		counter.gameObject.SendMessage("Triggered");
		Assert.Equal(1, heard.count);
		counter.gameObject.SendMessage("Triggered");
		// The count reaches 0 and DestroyOrbs sends Triggered on its own object, so the listener
		// hears the test's message and that one: 1 + 2 = 3.
		Assert.Equal(3, heard.count);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void HazardsAndMovers() {
		Level(2);
		// The capsule survives at exactly 0 and explodes below it; the level reloads 1.5 s later.
		var capsule = GameObject.Find("Capsule");
		// 60 damage leaves exactly 0, so the renderer stays.
		capsule.SendMessage("OnHit", Hit(60));
		Engine.Step(1 / 60f);
		Assert.True(capsule.GetComponent<MeshRenderer>());
		// One more point takes it below zero.
		capsule.SendMessage("OnHit", Hit(1));
		Engine.Step(1 / 60f);
		Assert.False(capsule.GetComponent<MeshRenderer>());
		Assert.False(capsule.GetComponent<CapsuleCollider>());
		Assert.Single(Named("CapsuleExplosion(Clone)"));
		Engine.Run(1.4f);
		// 1.4 s after the blast the level has not reloaded.
		Assert.True(capsule);
		Engine.Run(0.2f);
		Assert.False(capsule);
		// The reloaded scene's capsule has full health.
		Assert.Equal(60, GameObject.Find("Capsule").GetComponent<Capsule>().health);

		// Past the floor's end the player falls into the death zone: the level reloads.
		var player = GameObject.Find("Saboteur");
		// Past the floor's end.
		player.transform.position = new Vector3(90, 1.01f, 0);
		StepUntil(() => !player, 2);
		Assert.False(player);
		Assert.Equal(2, Application.loadedLevel);
		// The new player starts at the spawn.
		Assert.Equal(0, GameObject.Find("Saboteur").transform.position.x, 1);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void MoveWayPointsPatrolAfterDelayOrTrigger() {
		MoveWayPoints delayed = null, triggered = null;
		Engine.Build(() => {
			delayed = new GameObject("Lift").AddComponent<MoveWayPoints>();
			delayed.waypoints = new[] { new Vector3(4, 0, 0) };
			delayed.moveSpeed = 4;
			// Waits 1 s before moving, so at 0.9 s it is still at the origin.
			delayed.startDelay = 1;
			triggered = new GameObject("Platform").AddComponent<MoveWayPoints>();
			triggered.transform.position = new Vector3(0, 3, 0);
			triggered.waypoints = new[] { new Vector3(4, 3, 0) };
			// Stays put until a Triggered message arrives.
			triggered.triggeredObject = true;
		});
		Engine.Run(0.9f);
		Assert.Equal(Vector3.zero, delayed.transform.position);
		// Out to the waypoint and back: each leg turns within 0.1 of its end.
		Assert.InRange(XRange(delayed.transform, 1.2f).y, 3.9f, 4);
		Assert.InRange(XRange(delayed.transform, 1.1f).x, 0, 0.1f);
		Assert.Equal(new Vector3(0, 3, 0), triggered.transform.position);
		triggered.SendMessage("Triggered");
		Assert.InRange(XRange(triggered.transform, 1.1f).y, 3.9f, 4);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void Cameras() {
		Level(2);
		var cam = Camera.main.transform;
		var player = GameObject.Find("Saboteur").transform;
		Input.SetAxis("Horizontal", 1);
		Engine.Run(1);
		Input.SetAxis("Horizontal", 0);
		// The camera lags behind the player while moving.
		Assert.InRange(cam.position.x, 1, player.position.x + 0.5f);
		Engine.Run(3);
		Assert.Equal(player.position.x, cam.position.x, 1);
		Assert.Equal(player.position.y + 1, cam.position.y, 1);
		// Default zoom is z -15; sniper mode moves it to -25 and rocket mode to -20.
		Assert.Equal(-15, cam.position.z, 1);

		Camera.main.SendMessage("SniperMode", true);
		Engine.Run(3);
		Assert.Equal(-25, cam.position.z, 1);
		Camera.main.SendMessage("RocketMode", true);
		Camera.main.SendMessage("SniperMode", false);
		Engine.Run(3);
		Assert.Equal(-20, cam.position.z, 1);
		Camera.main.SendMessage("RocketMode", false);
		var turret = GameObject.Find("Turret").transform;
		Camera.main.SendMessage("CameraLock", turret);
		Engine.Run(3);
		// CameraLock centres on the turret instead of the player.
		Assert.Equal(turret.position.x, cam.position.x, 1);
		Assert.Equal(turret.position.y, cam.position.y, 1);
		Assert.Equal(-15, cam.position.z, 1);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void SmoothFollowTrailsAndCameraZoomMoves() {
		Transform target = null, cam = null, zoom = null;
		Engine.Build(() => {
			target = new GameObject("Target").transform;
			cam = new GameObject("Follower", typeof(Camera)).transform;
			cam.position = new Vector3(0, 0, -30);
			cam.gameObject.AddComponent<SmoothFollow>().target = target;
			zoom = new GameObject("Zoomer").transform;
			zoom.gameObject.AddComponent<CameraZoom>();
		});
		Engine.Run(4);
		// Settled 5 above and 10 behind the target at the origin, which faces +z.
		Assert.Equal(5, cam.position.y, 1);
		Assert.Equal(-10, cam.position.z, 1);
		Assert.True(Vector3.Angle(cam.forward, target.position - cam.position) < 1);
		target.rotation = Quaternion.Euler(0, 90, 0);
		Engine.Step(1 / 60f);
		// One frame after the target turns, the camera has only started swinging.
		Assert.True(cam.position.z < -9);
		Engine.Run(4);
		// Facing +x, 10 behind puts the camera at x -10, z 0.
		Assert.Equal(-10, cam.position.x, 1);
		Assert.Equal(0, cam.position.z, 1);

		Input.SetAxis("Mouse ScrollWheel", 0.1f);
		Engine.Step(1 / 60f);
		Input.SetAxis("Mouse ScrollWheel", 0);
		// One frame of scroll 0.1 moves it to z 1.
		Assert.Equal(1, zoom.position.z, 3);
		Input.SetAxis("Vertical", -1);
		Engine.Run(0.5f);
		// Vertical -1 for 0.5 s moves it from 1 to -9: 20 units per second.
		Assert.Equal(-9, zoom.position.z, 2);
		Assert.Empty(Engine.Errors);
	}
}
