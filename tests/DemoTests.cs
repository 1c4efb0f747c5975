/*
 * Drives demo-scene scripts through a simulated engine: each test builds objects inside
 * Engine.Build, advances time with Engine.Run or Engine.Step, then checks the scene, drawn lines,
 * GUI calls, the log and errors. The constructor clears the static records (messenger listeners,
 * Vector.lines, Gizmos.Drawn) that persist between tests. Turret, Box and MainCamera build the
 * fixtures. TurretWatcher keeps, in order, the messages a target receives, and the turret tests
 * compare that list as a sequence. Most tests end by asserting Engine.Errors is empty, so any
 * error logged during a run fails them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// A scene's listener: what a demo scene puts on objects that hear the turret (UPMessenger callbacks, ShotByTurret).
public class TurretWatcher : MonoBehaviour {
	/// <summary>
	/// Order matters: tests compare the whole list or its last entry, so each callback appends
	/// rather than setting a flag.
	/// </summary>
	public List<string> heard = new List<string>();
	void Seen(TurretAI t) { heard.Add("seen"); }
	void Lost(TurretAI t) { heard.Add("lost"); }
	/// <summary>
	/// Receives the firing turret, so the entry carries its name; the fixture turret is named
	/// Turret, which gives "shot by Turret".
	/// </summary>
	void ShotByTurret(TurretAI t) { heard.Add("shot by " + t.name); }
}

// Turret AI demo, line drawing demos, first-person walker, effects and helpers.
public class DemoTests : World {
	/// <summary>
	/// Runs before each test. The listener table, line list and gizmo record are static, so without
	/// clearing them a listener from an earlier test would still receive messages, and Single()
	/// lookups on lines would meet leftovers.
	/// </summary>
	public DemoTests() {
		UPMessenger.messages.Clear();
		Vector.lines.Clear();
		Gizmos.Drawn.Clear();
	}

	/// <summary>
	/// Casts the non-generic AddComponent result to the requested type, so callers can set a field
	/// on the new component in one expression.
	/// </summary>
	static T Add<T>(GameObject go) where T : Component { return (T)go.AddComponent(typeof(T)); }

	static GameObject MainCamera(Vector3 at) {
		// The MainCamera tag is what Camera.main looks up; tests that turn screen or viewport
		// positions into world positions build one at z -10.
		var go = new GameObject("Main Camera") { tag = "MainCamera" };
		go.transform.position = at;
		Add<Camera>(go);
		return go;
	}

	// A turret with a head (rotatingPart) and a barrel end one unit in front of it.
	static TurretAI Turret(GameObject target, out TurretWatcher watcher) {
		var turret = new GameObject("Turret");
		var head = new GameObject("Head");
		head.transform.parent = turret.transform;
		var barrel = new GameObject("Barrel");
		barrel.transform.parent = head.transform;
		// The barrel is a child of the head, one unit along its local z, so endOfBarrel turns with
		// rotatingPart and shots start in front of the head.
		barrel.transform.localPosition = new Vector3(0, 0, 1);
		var ai = Add<TurretAI>(turret);
		ai.attackThese = new[] { target };
		ai.rotatingPart = head.transform;
		ai.endOfBarrel = barrel.transform;
		// A prefab named Hit, so each spawned effect is found in the scene as Hit(Clone) and can
		// be counted per shot.
		ai.hitEffect = Engine.Prefab(new GameObject("Hit"));
		ai.animationComponent = Add<Animation>(turret);
		// The watcher goes on the target, not the turret: it hears the messenger's events and also
		// the ShotByTurret message the shot delivers to the target.
		watcher = Add<TurretWatcher>(target);
		// Listeners are keyed by message name plus receiving object and method name; the TurretAI
		// test later removes the Seen one to show an undelivered message is only logged.
		UPMessenger.AddListener("TurretSeenPlayer", watcher, "Seen");
		UPMessenger.AddListener("TurretLostTarget", watcher, "Lost");
		return ai;
	}

	static GameObject Box(string name, Vector3 at, Vector3 size) {
		var go = new GameObject(name);
		go.transform.position = at;
		// Size is the full extent, so a size of 2 reaches one unit either side of the centre.
		Add<BoxCollider>(go).size = size;
		return go;
	}

	[Fact]
	public void TurretAI() {
		// Assigned inside the Build lambda so the assertions after it can reach the built objects.
		TurretAI ai = null; TurretWatcher watcher = null; GameObject target = null;
		Engine.Build(() => {
			target = Box("Player", new Vector3(10, 0, 0), new Vector3(2, 2, 2));
			ai = Turret(target, out watcher);
			// A clip of 2 means the second shot empties it, which is when the reload animation is
			// expected.
			ai.clipSize = 2;
		});
		// The target at (10,0,0) is inside engageRange 20, so the first 0.1 s already delivers one
		// Seen and nothing else.
		Engine.Run(0.1f);
		Assert.Equal(new[] { "seen" }, watcher.heard);
		Engine.Run(0.4f);   // turning 90 degrees at 90 per second takes 1 s
		// At 0.5 s half of the 90 degree turn toward +x is done, about 45 degrees from identity;
		// the 40 to 50 window absorbs frame-step rounding.
		Assert.InRange(Quaternion.Angle(ai.rotatingPart.rotation, Quaternion.identity), 40f, 50f);
		Engine.Run(1.2f);   // aligned, thinkDelay 0.5 s, then the first shot
		Assert.InRange(Quaternion.Angle(ai.rotatingPart.rotation, Quaternion.LookRotation(Vector3.right)), 0f, 2f);
		Assert.Contains("shot by Turret", watcher.heard);
		// One shot from a clip of 2 must not start the reload.
		Assert.NotEqual("reload", ai.animationComponent.Playing);
		Engine.Run(1f);     // fireSpeed and thinkDelay later the second shot empties the clip of 2: reload
		Assert.Equal(2, watcher.heard.Count(h => h == "shot by Turret"));
		Assert.Equal("reload", ai.animationComponent.Playing);
		// Two shots with a hit effect set leave two Hit(Clone) objects.
		Assert.Equal(2, Engine.SceneObjects().Count(g => g.name == "Hit(Clone)"));

		target.transform.position = new Vector3(30, 0, 0);   // out of engageRange 20
		Engine.Run(0.2f);
		Assert.Equal("lost", watcher.heard.Last());

		// With Seen removed, TurretSeenPlayer has no listener: the turret still sees the target
		// again, but the messenger logs the missing listener instead of delivering.
		UPMessenger.RemoveListener("TurretSeenPlayer", watcher, "Seen");
		target.transform.position = new Vector3(10, 0, 0);
		Engine.Run(0.2f);
		Assert.Equal("lost", watcher.heard.Last());   // seen again, but no longer delivered
		Assert.Contains("Messenger does not contain any Listeners for this message:TurretSeenPlayer", Engine.Log);
		// A message with no listener is a log entry, not an error.
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AimedTurretPassesADestroyedEntryLocksOnceAndReportsAHitWithoutHitEffect() {
		TurretWatcher watcher = null;
		Engine.Build(() => {
			// The head starts at identity, facing +z, so this target is already in line and no
			// turn is needed.
			var target = Box("Player", new Vector3(0, 0, 10), new Vector3(2, 2, 2));   // straight ahead of the head
			var ai = Turret(target, out watcher);
			var gone = Box("Gone", new Vector3(5, 0, 0), Vector3.one);
			// Destroyed before the first frame, so the turret's list starts with a dead entry it
			// has to step past to reach the target.
			Object.Destroy(gone);
			ai.attackThese = new[] { gone, target };
			// With no hit effect the shot must still report ShotByTurret, and nothing named
			// Hit(Clone) appears.
			ai.hitEffect = null;
			ai.targetLockEffect = Engine.Prefab(new GameObject("Lock"));
		});
		Engine.Run(0.1f);
		// Seen and the shot both arrive in the first 0.1 s because there is nothing to turn.
		Assert.Equal(new[] { "seen", "shot by Turret" }, watcher.heard);
		Assert.Single(Engine.SceneObjects(), g => g.name == "Lock(Clone)");   // already aimed: one lock, no turn
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AngledTurretLobsAProjectileThatReportsItsTurret() {
		TurretAI ai = null; TurretWatcher watcher = null;
		Engine.Build(() => {
			var target = Box("Player", new Vector3(0, 0, 15), new Vector3(2, 2, 2));
			ai = Turret(target, out watcher);
			// Angled mode pitches the head up and fires projectilePrefab; ShotByTurret then comes
			// from the projectile on contact, not at the moment of firing.
			ai.isAngledProjectile = true;
			var shell = new GameObject("Shell");
			// A trigger collider is needed: TurretAIProjectile without a Collider logs an error,
			// as the end of this test checks.
			Add<SphereCollider>(shell).isTrigger = true;
			Add<Rigidbody>(shell);
			ai.projectilePrefab = Engine.Prefab(Add<TurretAIProjectile>(shell));
		});
		Engine.Run(0.8f);   // 15 units at v^2 = 2 g fireRange: 15 degrees up, thinkDelay, fire
		// Euler x of 343 to 347 is 13 to 17 degrees nose up, since a positive x rotation pitches
		// down: 360 - 15 = 345.
		Assert.InRange(ai.rotatingPart.eulerAngles.x, 343f, 347f);   // fires within 2 degrees
		Assert.Single(Engine.SceneObjects(), g => g.name == "Shell(Clone)");
		// The shell is in flight, so the target has not been told yet.
		Assert.DoesNotContain("shot by Turret", watcher.heard);
		Engine.Run(0.8f);   // about 0.9 s of flight
		Assert.Contains("shot by Turret", watcher.heard);
		// The shell removes itself once it has struck.
		Assert.DoesNotContain(Engine.SceneObjects(), g => g.name == "Shell(Clone)");
		Assert.Empty(Engine.Errors);

		// Built after the empty-errors check, so the error it provokes does not fail that
		// assertion.
		var bad = new GameObject("Bad");
		Add<TurretAIProjectile>(bad);
		Assert.Contains("TurretAIProjectile: must have a Collider attached (and set to trigger).", Engine.Errors);
	}

	[Fact]
	public void LineDrawing() {
		DrawGrid grid = null; RotateAroundY spinner = null; GameObject handle = null; DrawCurve curve = null;
		Engine.Build(() => {
			MainCamera(new Vector3(0, 0, -10));
			grid = Add<DrawGrid>(new GameObject("Grid"));
			var ellipses = Add<Ellipse2>(new GameObject("Ellipses"));
			// 4 segments per ellipse and 2 ellipses give one line of 16 points holding 8 segments,
			// each ellipse's last point meeting its first.
			ellipses.segments = 4; ellipses.numberOfEllipses = 2;
			var spheres = Add<MakeSpheres>(new GameObject("Spheres"));
			spheres.spherePrefab = Engine.Prefab(new GameObject("Sphere"));
			// area 2 bounds every coordinate of each placed sphere to between -2 and 2, checked
			// below.
			spheres.numberOfSpheres = 5; spheres.area = 2f;
			spinner = Add<RotateAroundY>(new GameObject("Spinner"));
			var curveGo = new GameObject("Curve");
			curve = Add<DrawCurve>(curveGo);
			// Screen pixels, read as anchor, control, anchor, control, so the curve runs from
			// (100,100) to (500,100).
			curve.curvePoints = new[] { new Vector2(100, 100), new Vector2(100, 300), new Vector2(500, 100), new Vector2(500, 300) };
			handle = new GameObject("Handle1");
			// On an 800x600 screen, 100/800 = 0.125 and 300/600 = 0.5.
			handle.transform.position = new Vector3(0.125f, 0.5f, 0);   // the control point (100, 300) in viewport
			// A 16-pixel inset centred on the handle makes a press at (100,300) land on it.
			Add<GUITexture>(handle).pixelInset = new Rect(-8, -8, 16, 16);
			// objectNumber 1 ties this handle to curvePoints[1].
			Add<CurvePointControl>(handle).objectNumber = 1;
			Add<DrawLinesTouch>(new GameObject("Touch"));
		});
		// One frame so every script has built and drawn its line.
		Engine.Step(1f / 60f);

		VectorLine gridLine = Vector.lines.Single(l => l.name == "Grid");
		// 800/50 + 1 = 17 vertical and 600/50 + 1 = 13 horizontal pairs, 30 pairs of 2 points.
		Assert.Equal(60, gridLine.Length);            // (800/50 + 1 + 600/50 + 1) pairs
		// The lines at x 800 and y 600 fall off the screen, so 2 of the 30 allocated pairs stay
		// undrawn.
		Assert.Equal(16 + 12, gridLine.drawnSegments); // verticals at x 0..750, horizontals at y 0..550
		// Pairs 0 to 15 are the verticals, so point 31 ends the last one at x 750; y 599 is the
		// top pixel row of a 600-high screen.
		Assert.Equal(new Vector2(750, 599), gridLine.drawn2[31]);
		// Mouse y counts up from the bottom while GUI rects count down from the top, hence 600 -
		// 25.
		Input.mousePosition = new Vector3(329, 600 - 25, 0);   // slider at 100
		Input.SetMouseButton(0, true);
		Engine.Step(1f / 60f);
		Input.SetMouseButton(0, false);
		// Release, then one more frame, so the grid is rebuilt at the new spacing.
		Engine.Step(1f / 60f);
		Assert.Equal(100, grid.gridPixels);
		Assert.True(gridLine.destroyed);
		// 800/100 = 8 verticals and 600/100 = 6 horizontals in the new line.
		Assert.Equal(8 + 6, Vector.lines.Single(l => l.name == "Grid").drawnSegments);

		VectorLine ellipseLine = Vector.lines.Single(l => l.name == "Line");
		Assert.Equal(16, ellipseLine.Length);
		Assert.Equal(8, ellipseLine.drawnSegments);
		Assert.True(Vector2.Distance(ellipseLine.drawn2[0], ellipseLine.drawn2[7]) < 0.01f);   // each ellipse closes on itself
		Assert.True(Vector2.Distance(ellipseLine.drawn2[8], ellipseLine.drawn2[15]) < 0.01f);

		var spheres = Engine.SceneObjects().Where(g => g.name == "Sphere(Clone)").ToList();
		Assert.Equal(5, spheres.Count);
		Assert.All(spheres, s => Assert.True(Mathf.Abs(s.transform.position.x) <= 2f && Mathf.Abs(s.transform.position.y) <= 2f && Mathf.Abs(s.transform.position.z) <= 2f));

		// Began at (10,10), then Moved to (40,50): 50 pixels along a 30-40 delta, far enough to
		// add one segment.
		Input.SetTouches(new Touch(0, new Vector2(10, 10), Vector2.zero, TouchPhase.Began));
		Engine.Step(1f / 60f);
		Input.SetTouches(new Touch(0, new Vector2(40, 50), new Vector2(30, 40), TouchPhase.Moved));
		Engine.Step(1f / 60f);
		VectorLine touchLine = Vector.lines.Single(l => l.name == "DrawnLine");
		Assert.Equal(1, touchLine.drawnSegments);
		Assert.Equal(new Vector2(40, 50), touchLine.drawn2[1]);
		// No touches, so later frames do not keep extending the drawn line.
		Input.SetTouches();

		VectorLine curveLine = Vector.lines.Single(l => l.name == "Curve");
		// 51 points are 50 segments of one continuous curve.
		Assert.Equal(51, curveLine.Length);
		Assert.Equal(new Vector2(100, 100), curveLine.drawn2[0]);
		Assert.Equal(new Vector2(500, 100), curveLine.drawn2[50]);
		// Press on the handle's pixel, drag to y 0 with the button still held, then release.
		Input.mousePosition = new Vector3(100, 300, 0);   // press on the handle and drag it down
		Input.SetMouseButton(0, true);
		Engine.Step(1f / 60f);
		Input.mousePosition = new Vector3(100, 0, 0);
		Engine.Step(1f / 60f);
		Input.SetMouseButton(0, false);
		Engine.Step(1f / 60f);
		Assert.Equal(new Vector2(100, 0), curve.curvePoints[1]);
		Assert.Equal(new Vector3(0.125f, 0, 0), handle.transform.position);
		// Index 25 is the curve's middle, at t = 0.5.
		Assert.True(curveLine.drawn2[25].y < 200f);   // the curve's middle followed the control point down
		Assert.Equal(new Vector2(500, 100), curveLine.drawn2[50]);

		float before = spinner.transform.eulerAngles.y;
		Engine.Run(1f);
		// 10 degrees per second over 1 s; the window absorbs frame steps.
		Assert.InRange(spinner.transform.eulerAngles.y - before, 9.5f, 10.5f);   // 10 degrees per second
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TouchLineIgnoresSmallMovesAndStopsWhenFull() {
		Engine.Build(() => Add<DrawLinesTouch>(new GameObject("Touch")).maxPoints = 3);   // made even: 4 points, 2 segments
		Engine.Step(1f / 60f);
		VectorLine line = Vector.lines.Single();
		Assert.Equal(4, line.Length);
		Vector2[] path = { new Vector2(0, 0), new Vector2(3, 4), new Vector2(10, 0), new Vector2(20, 0), new Vector2(30, 0) };
		Input.SetTouches(new Touch(0, path[0], Vector2.zero, TouchPhase.Began));
		Engine.Step(1f / 60f);
		// One frame per touch sample, so each move is seen separately.
		for (int i = 1; i < path.Length; i++) {
			Input.SetTouches(new Touch(0, path[i], Vector2.zero, TouchPhase.Moved));
			Engine.Step(1f / 60f);
		}
		// (3,4) is exactly minPixelMove away: ignored; (10,0) and (20,0) fill the line; (30,0) finds it full.
		Assert.Equal(new[] { new Vector2(0, 0), new Vector2(10, 0), new Vector2(10, 0), new Vector2(20, 0) }, line.drawn2);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void SimpleCurveDrawsOnlyFromFourPoints() {
		Engine.Build(() => {
			// A three-element array is refused with a log message and draws nothing, so only the
			// Four curve's line exists.
			Add<SimpleCurve>(new GameObject("Three")).curvePoints = new Vector2[3];
			Add<SimpleCurve>(new GameObject("Four")).curvePoints = new[] { new Vector2(0, 0), new Vector2(0, 100), new Vector2(100, 0), new Vector2(100, 100) };
		});
		Engine.Step(1f / 60f);
		VectorLine line = Vector.lines.Single();
		// 50 segments: 51 points from t = 0 to 1.
		Assert.Equal(50, line.drawnSegments);
		// Read as anchor, control, anchor, control, the cubic runs (0,0), (0,100), (100,100),
		// (100,0); at t = 0.5 the weights 1/8, 3/8, 3/8, 1/8 give x 37.5 + 12.5 = 50 and y 37.5 +
		// 37.5 = 75.
		Assert.Equal(new Vector2(50, 75), line.drawn2[25]);   // the Bezier's middle
		Assert.Contains("Curve points array must have 4 elements only", Engine.Log);
	}

	[Fact]
	public void FirstPersonWalker() {
		GameObject player = null; Reticle standard = null, tank = null;
		Engine.Build(() => {
			// The ground's top is y 0: centre -0.5, height 1.
			Box("Ground", new Vector3(0, -0.5f, 0), new Vector3(100, 1, 100));
			player = new GameObject("Player");
			// Starts just above the ground so the first frames settle it.
			player.transform.position = new Vector3(0, 1.05f, 0);
			Add<FPSWalker>(player);
			Add<ci>(player);
			standard = Add<Reticle>(player);
			standard.texture = new Texture2D(32, 32) { name = "cross" };
			tank = Add<Reticle>(player);
			tank.reticleName = "Tank";
			tank.texture = new Texture2D(64, 64) { name = "tank" };
		});
		// No CharacterController is added here, so it comes with one of the components added
		// above.
		var cc = player.GetComponent<CharacterController>();
		Engine.Run(0.2f);
		Assert.True(cc.isGrounded);
		Assert.NotNull(GUI.Find("Reticle Type: Default"));
		// A 32x32 reticle centred on 800x600: (800-32)/2 = 384 and (600-32)/2 = 284.
		Assert.Equal(new Rect(384, 284, 32, 32), GUI.Drawn.Single(c => c.Kind == "DrawTexture").Rect);

		Input.SetAxis("Vertical", 1);
		float z = player.transform.position.z;
		Engine.Run(1f);
		Assert.InRange(player.transform.position.z - z, 5.5f, 6.5f);   // speed 6
		Input.SetKey("left shift", true);
		z = player.transform.position.z;
		Engine.Run(1f);
		Assert.InRange(player.transform.position.z - z, 11.5f, 12.5f);   // sprint doubles it
		Input.SetKey("left shift", false);
		Input.SetAxis("Vertical", 0);

		// Jump held for 0.1 s, then released, to check the rise before landing.
		Input.SetButton("Jump", true);
		Engine.Run(0.1f);
		Input.SetButton("Jump", false);
		Assert.True(player.transform.position.y > 1.5f);
		Engine.Run(1.5f);
		Assert.True(cc.isGrounded);

		Input.SetButton("Fire3", true);
		Engine.Run(0.25f);
		// Holding Fire3 halves the controller's height from 2 to 1.
		Assert.Equal(1f, cc.height);
		Input.SetButton("Fire3", false);
		Engine.Run(1f);
		Assert.Equal(2f, cc.height);
		// Standing back up restores height 2 without leaving the player sunk into the floor.
		Assert.True(cc.isGrounded && player.transform.position.y > 0.9f);   // stood up on the floor after ducking

		// The key picks the second reticle, the one named Tank.
		Input.SetKey("2", true);
		Engine.Run(0.1f);
		Input.SetKey("2", false);
		Assert.Equal("Tank", player.GetComponent<ci>().ReticleType);
		Assert.True(tank.visible);
		Assert.False(standard.visible);
		Assert.NotNull(GUI.Find("Reticle Type: Tank"));
		// Text of a DrawTexture record is the texture's name; only one reticle draws at a time.
		Assert.Equal("tank", GUI.Drawn.Single(c => c.Kind == "DrawTexture").Text);
		Input.SetKey("1", true);
		Engine.Run(0.1f);
		Assert.True(standard.visible);
		Assert.False(tank.visible);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void EffectsAndHelpers() {
		GameObject uv = null, scroller = null, wobbler = null, spinner = null, typer = null, text = null, doomed = null, combined = null, part = null, fx = null, guide = null, mover = null;
		Animation anim = null;
		// Kept as locals so the assertions can read what the scripts wrote into them.
		Material sheet = new Material(), tint = new Material();
		Font font = new Font { material = new Material() };
		AudioClip key = new AudioClip("key"), boom = new AudioClip("boom");
		// One triangle, 3 vertices, used for both the combining object and its part.
		Mesh tri = new Mesh { vertices = new[] { Vector3.zero, Vector3.right, Vector3.up }, triangles = new[] { 0, 1, 2 } };
		Engine.Build(() => {
			MainCamera(new Vector3(0, 0, -10));
			uv = new GameObject("UV"); Add<AnimatedUV>(uv).animateMaterial = sheet;
			scroller = new GameObject("Scroller"); Add<MeshRenderer>(scroller).material = new Material(); Add<UVScroller>(scroller);
			wobbler = new GameObject("Wobbler"); Add<MeshRenderer>(wobbler).material = tint; Add<TintWobbler>(wobbler);
			spinner = new GameObject("Spinner"); Add<Rotate>(spinner);
			typer = new GameObject("Typer"); Add<GUIText>(typer).text = "Hi"; Add<AudioSource>(typer); Add<Autotype>(typer).sound = key;
			text = new GameObject("Text"); Add<TextMesh>(text).font = font; Add<FontColour>(text).fontColour = Color.red;
			var cursor = Add<CursorReplace>(new GameObject("Cursor"));
			cursor.newCursor = new Texture2D(32, 32) { name = "cursor" }; cursor.cursorDimensions = new Vector2(32, 32);
			Add<FPSCounter>(new GameObject("FPS"));
			mover = new GameObject("Mover"); Add<Target2Mouse>(mover);
			anim = Add<Animation>(new GameObject("Anim")); Add<PlayAnim>(anim.gameObject);
			doomed = new GameObject("Doomed"); Add<SelfDestruct>(doomed);
			Add<ShowGizmo>(new GameObject("Marker"));
			combined = new GameObject("Combined"); Add<CombineMesh>(combined).GetComponent<MeshFilter>().sharedMesh = tri;
			// The part sits at x 5, so its vertices appear shifted by 5 in the combined mesh.
			part = new GameObject("Part", typeof(MeshFilter)); part.transform.parent = combined.transform; part.transform.position = new Vector3(5, 0, 0);
			part.GetComponent<MeshFilter>().sharedMesh = tri;
			fx = new GameObject("FX"); var play = Add<PlayFXSound>(fx);
			// Every trigger is on: start, trigger entry and hit each play the clip and spawn the
			// flash, giving 3 of each below.
			play.playOnStart = play.playOnTrigger = play.playOnHit = play.playSound = play.playFX = true;
			play.clipToPlay = boom; play.fxToPlay = Engine.Prefab(new GameObject("Flash"));
			// Placed away from the other objects so only the Ball added later enters its trigger.
			fx.transform.position = new Vector3(50, 0, 0);
			Add<SphereCollider>(fx).isTrigger = true;
			// Yaw 90 faces +x; the 30 degree pitch tilts forward down.
			guide = new GameObject("Guide"); guide.transform.position = new Vector3(1, 2, 3); guide.transform.rotation = Quaternion.Euler(30, 90, 0);
			Add<PrefabDropper>(new GameObject("Dropper")).guideTransform = guide.transform;
		});
		Input.mousePosition = new Vector3(400, 300, 0);
		// One 0.35 s step feeds every time-based script the same delta.
		Engine.Step(0.35f);

		Assert.Equal(new Vector2(0.5f, 0f), sheet.GetTextureOffset("_MainTex"));   // frame 3 of a 2x2 sheet at 10 fps
		// A 2x2 sheet shows a quarter of the texture, half in each direction.
		Assert.Equal(new Vector2(0.5f, 0.5f), sheet.GetTextureScale("_MainTex"));
		// A scroll rate of -0.2 per second over 0.35 s.
		Assert.Equal(-0.2f * 0.35f, scroller.GetComponent<MeshRenderer>().material.GetTextureOffset("_MainTex").y, 4);
		// 500 degrees per second × 0.35 s = 175 degrees.
		Assert.Equal(0.35f * 500f, spinner.transform.eulerAngles.z, 1);
		// One letter of "Hi" after 0.35 s.
		Assert.Equal("H", typer.GetComponent<GUIText>().text);
		Assert.Equal(Color.red, font.material.color);
		Assert.False(Screen.showCursor);
		// The 32x32 cursor is centred on the mouse at (400,300): 400 - 16 = 384, 300 - 16 = 284.
		Assert.Equal(new Rect(384, 284, 32, 32), GUI.Drawn.Single(c => c.Text == "cursor").Rect);
		// With the mouse at the screen centre the mover stays at the origin the camera looks at.
		Assert.Equal(Vector3.zero, mover.transform.position);
		Assert.Equal("AimFrontSpecial", anim.Playing);
		// Two triangles of 3 vertices; vertices[4] is the part's (1,0,0) moved by its x 5.
		Assert.Equal(6, combined.GetComponent<MeshFilter>().mesh.vertices.Length);
		Assert.Equal(new Vector3(6, 0, 0), combined.GetComponent<MeshFilter>().mesh.vertices[4]);
		Assert.False(part.active);
		Assert.True(combined.active);
		// Only the start has played so far.
		Assert.Equal(new[] { boom }, fx.GetComponent<AudioSource>().Played);

		Input.mousePosition = new Vector3(600, 450, 0);
		Input.SetKey("return", true);
		Engine.Run(0.3f);
		// Both letters typed, each with one key sound.
		Assert.Equal("Hi", typer.GetComponent<GUIText>().text);
		Assert.Equal(new[] { key, key }, typer.GetComponent<AudioSource>().Played);
		Assert.Equal(0f, mover.transform.position.z, 4);
		Assert.True(mover.transform.position.x > 0 && mover.transform.position.y > 0);
		var item = (PrefabDropperItem)PrefabDropper.prefabDropperItems.Cast<object>().Single();
		Assert.Equal(new Vector3(1, 2, 3), item.position);
		// The dropper flattens the guide's forward: the pitch is dropped and the rest normalised,
		// so a 90 degree yaw gives (1,0,0).
		Assert.Equal(1f, item.heading.x, 4);
		Assert.Equal(0f, item.heading.y);

		var ball = new GameObject("Ball");   // something enters the trigger
		ball.transform.position = new Vector3(50, 0, 0);
		Add<BoxCollider>(ball);
		// Gravity off so the ball stays inside the trigger; a Rigidbody on one side is what makes
		// trigger contacts fire.
		Add<Rigidbody>(ball).useGravity = false;
		Engine.Step(1f / 60f);
		fx.SendMessage("OnHit", new HitInfo(0, new Vector3(0, 1, 0), Vector3.right));   // a bullet's hit
		// Start, trigger entry and hit: three sounds and three flashes.
		Assert.Equal(3, fx.GetComponent<AudioSource>().Played.Count);
		Assert.Equal(3, Engine.SceneObjects().Count(g => g.name == "Flash(Clone)"));
		// Real time passes so FPSCounter, which reads over real time, has an interval to report.
		System.Threading.Thread.Sleep(550);
		Engine.Run(0.8f);
		// 0.35 + 0.3 + 1/60 + 0.8 s is past SelfDestruct's 1 s, and a destroyed object compares
		// false.
		Assert.False(doomed);   // SelfDestruct after 1 s
		Assert.InRange(wobbler.GetComponent<MeshRenderer>().material.GetColor("_TintColor").a, 0.25f, 0.75f);   // was 1
		Assert.True(float.Parse(GUI.Drawn.Single(c => c.Kind == "Label" && c.Rect.x == 760).Text) > 0f);   // FPSCounter's reading, over real time

		((ShowGizmo)Object.FindObjectOfType(typeof(ShowGizmo))).SendMessage("OnDrawGizmos");   // the editor's call
		Assert.Equal("Sphere", Gizmos.Drawn.Single().kind);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void FastHockeyPuckDoesNotPassThroughAThinBoard() {
		GameObject puck = null;
		Engine.Build(() => {
			// The board spans x 10.0 to 10.2.
			Box("SIDEBOARD+X", new Vector3(10.1f, 0, 0), new Vector3(0.2f, 2, 40));
			puck = new GameObject("Puck");
			puck.transform.rotation = Quaternion.Euler(0, 90, 0);   // shot toward +x
			Add<BoxCollider>(puck).size = new Vector3(0.076f, 0.025f, 0.076f);
			Add<Rigidbody>(puck).useGravity = false;
			Add<hockeypuck>(puck).power = 1500f;   // 30 units/s: 0.6 a step, more than the board is thick
		});
		Engine.Run(0.6f);
		Assert.Contains("SIDEBOARD+X", Engine.Log);   // seen ahead within one step's travel
		// The puck's half-width is 0.038, so stopping at the face at x 10 puts its centre just
		// below 10.
		Assert.InRange(puck.transform.position.x, 9.9f, 10f);   // moved onto the face, so the step stops it there
		Assert.Empty(Engine.Errors);
	}
}
