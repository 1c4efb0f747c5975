/*
 * Plays the game's registered scenes through loads, simulated input and clicks, checking scene
 * changes, TextMesh and GUI output, PlayerPrefs progress and Kongregate submissions. The
 * constructor registers the scenes and clears the static submission list and
 * OfflineLevel.levelScore, which both outlive a test. Load steps one frame after loading so the
 * scene's start code has run before anything is read. EndLevel forces a level to finish with fixed
 * ring points and a 10 s time, so the scores of level types can be compared exactly.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The game's menus and offline level (main menu, level select, HUD and combos, level end, pause), played in the example's scenes.
public class GameTests : World {
	const float Frame = 1f / 60f;

	public GameTests() {
		Scenes.Register();
		Kongregate.submitted.Clear();
		OfflineLevel.levelScore = 0;
	}

	/// <summary>
	/// One frame after loading, so the scene's objects and GUI exist before the test reads them.
	/// </summary>
	static void Load(int n) { Engine.LoadScene(n); Engine.Step(Frame); }
	static string Text(string name) { return GameObject.Find(name).GetComponent<TextMesh>().text; }
	/// <summary>
	/// Texts of the GUI calls of one kind, in call order, so tests can compare whole ordered
	/// arrays.
	/// </summary>
	static string[] Drawn(string kind) { return GUI.Drawn.Where(c => c.Kind == kind).Select(c => c.Text).ToArray(); }
	static OfflineLevel Level() { return GameObject.Find("OfflineLevelControl").GetComponent<OfflineLevel>(); }
	/// <summary>
	/// Down for a frame, then up for a frame, so the pause toggle sees one press.
	/// </summary>
	static void Escape() { Input.SetKey("escape", true); Engine.Step(Frame); Input.SetKey("escape", false); Engine.Step(Frame); }

	[Fact]
	public void MainMenu() {
		// Each pair is a click column at y 200 and the scene it must load, each from a fresh main
		// menu.
		foreach (var (x, scene) in new[] { (100, 16), (240, 8), (360, 24) }) {
			Load(0);
			Click(x, 200);
			Assert.Equal(scene, Application.loadedLevel);
		}
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void LevelSelect() {
		PlayerPrefs.SetInt("SaboteurCurrentLevel", 6);
		PlayerPrefs.SetInt("SaboteurScore1", 120);
		// Only levels 1 and 6 have saved scores; the others show 0.
		PlayerPrefs.SetInt("SaboteurScore6", 70);
		foreach (var (y, scene) in new[] { (65, 1), (215, 4), (365, 7), (415, 0) }) {
			Load(8);
			Assert.Equal(new[] { "120", "0", "0", "0", "0", "70" }, Drawn("Label"));
			Assert.Equal(new[] { "Main Menu", "Start", "Level 1", "Level 2", "Level 3", "Level 4", "Level 5", "Obstacle Course" }, Drawn("Button"));
			// Main Menu sits at x 680, y 415; the level buttons are at x 400.
			Click(y == 415 ? 680 : 400, y);
			Assert.Equal(scene, Application.loadedLevel);
		}
		Load(24);
		// Scene 24 lists only Start and shows no score labels.
		Assert.Equal(new[] { "Main Menu", "Start" }, Drawn("Button"));
		Assert.Empty(Drawn("Label"));
		Click(400, 65);
		Assert.Equal(17, Application.loadedLevel);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void HudAndCombos() {
		Load(1);
		var level = Level();
		GameObject.Find("Saboteur").GetComponent<StatusController>().healthPoints = 40;
		Engine.Run(0.6f);
		Assert.Equal("HP:40", Text("Health"));
		level.ComboAdd();
		// The second combo add comes a frame later, within the window, making a 2x combo.
		Engine.Step(Frame);
		level.ComboAdd();
		Assert.Equal("2x COMBO", Text("Combo"));
		// 5 points doubled by the 2x combo.
		Assert.Equal(10, level.AddScore(5));
		Engine.Run(0.6f);
		// After 0.6 s the combo has lapsed and its text is cleared.
		Assert.Equal("", Text("Combo"));
		Assert.Equal(5, level.AddScore(5));
		// 10 + 5.
		Assert.Equal(15, level.ringScore);
		Assert.Empty(Engine.Errors);
	}

	// Walks scene 2 (Saboteur Level 1) through the start gate and the three rings to the level end.
	[Fact]
	public void LevelEnd() {
		Load(2);
		var level = Level();
		Input.SetAxis("Horizontal", 1);
		Engine.Run(4);
		Assert.Equal(0, level.rings);
		Assert.Equal(5 + 10 + 15, level.ringScore);	// the rings chain a combo: x2, x3
		// Ring points × (30 / levelTime) × 5; a 2 s run gives 30 × 15 × 5 = 2250.
		int score = Mathf.CeilToInt(30 * (30 / level.levelTime) * 5);
		Assert.InRange(level.levelTime, 1.5f, 3);
		// The time text is the factor alone: ceil(30 / 2 × 5) = 75 for a 2 s run.
		Assert.Equal("" + Mathf.CeilToInt(30 / level.levelTime * 5), Text("time"));
		Assert.Equal("30 Ring Bonus", Text("ring"));
		Assert.Equal("" + score, Text("score"));
		Assert.Equal("" + score, Text("hiscore"));
		Assert.Equal(1, PlayerPrefs.GetInt("SaboteurCurrentLevel"));
		Assert.Equal(score, PlayerPrefs.GetInt("SaboteurScore1"));
		Assert.Equal(score, OfflineLevel.levelScore);
		Assert.Equal(new[] { new System.Collections.Generic.KeyValuePair<string, int>("Saboteur Level 1", score) }, Kongregate.submitted);
		// Ending the level stops the player and the turret.
		Assert.False(GameObject.Find("Saboteur").GetComponent<MovementController>().enabled);
		Assert.False(GameObject.Find("Turret").GetComponent<TurretController>().enabled);
		Assert.Equal(new[] { "Replay", "Main Menu", "Next Level" }, Drawn("Button"));
		Click(630, 415);
		Assert.Equal(3, Application.loadedLevel);
		Assert.Empty(Engine.Errors);
	}

	// Ends a level at once with 10 ring points after a 10 s run, against the saved progress and hi score.
	static void EndLevel(int n, int hp) {
		Load(n);
		var level = Level();
		// Scene number picks the player: below 8 Saboteur, below 16 Tracer, otherwise Chaser.
		GameObject.Find(n < 8 ? "Saboteur" : n < 16 ? "Tracer" : "Chaser").GetComponent<StatusController>().healthPoints = hp;
		// The timer is taken to have started 10 s minus one frame ago, so after the next frame it
		// reads exactly 10 s.
		GameObject.Find("Timer").GetComponent<TriggerAction>().startTime = Time.time + Frame - 10;
		level.ringScore = 10;
		level.rings = 0;
		Engine.Run(1.1f);
		Assert.Equal(10f, level.levelTime);
	}

	[Theory]
	[InlineData(10, 50, 75, "50% HP penalty", "Traceur")]
	[InlineData(18, 100, 3150, "21x Time bonus", "Chasseur")]
	public void LevelEndScoresByLevelType(int n, int hp, int score, string ring, string cls) {
		EndLevel(n, hp);
		Assert.Equal(ring, Text("ring"));
		Assert.Equal("" + score, Text("score"));
		Assert.Equal(1, PlayerPrefs.GetInt(cls + "CurrentLevel"));
		Assert.Equal(score, PlayerPrefs.GetInt(cls + "Score1"));
		Assert.Equal(cls + " Level 1", Kongregate.submitted.Single().Key);
		Click(390, 415);
		Assert.Equal(0, Application.loadedLevel);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void LevelEndKeepsHigherProgressAndHiScore() {
		PlayerPrefs.SetInt("SaboteurCurrentLevel", 5);
		PlayerPrefs.SetInt("SaboteurScore2", 9999);
		EndLevel(3, 100);
		Assert.Equal("150", Text("score"));
		Assert.Equal("9999", Text("hiscore"));
		Assert.Equal(5, PlayerPrefs.GetInt("SaboteurCurrentLevel"));
		Assert.Equal(9999, PlayerPrefs.GetInt("SaboteurScore2"));
		// A further Triggered must not score, submit or save a second time.
		Level().SendMessage("Triggered");	// a later trigger does not end the level again
		Engine.Run(1.1f);
		Assert.Equal(150, OfflineLevel.levelScore);
		Assert.Single(Kongregate.submitted);
		// The click at x 180 replays the scene just played.
		Click(180, 415);
		Assert.Equal(3, Application.loadedLevel);
		Assert.Empty(Engine.Errors);
	}

	// Without a timer there is no measured time, so no time bonus.
	[Fact]
	public void LevelEndWithoutTimer() {
		Load(3);
		var level = Level();
		// No timer object: the time text stays "0" and the score has no time factor.
		level.TimerUI = null;
		level.ringScore = 10;
		level.rings = 0;
		Engine.Run(1.1f);
		Assert.Equal("0", Text("time"));
		// 50 here against 150 in the same level with a 10 s timer.
		Assert.Equal("50", Text("score"));
		Assert.Equal(50, PlayerPrefs.GetInt("SaboteurScore2"));
		Assert.Empty(Engine.Errors);
	}

	// A NextLevel action past the saved progress advances it to the level it loads.
	[Fact]
	public void NextLevelAdvancesProgress() {
		// Progress 2, while scene 3 leads to scene 4, which is past it.
		PlayerPrefs.SetInt("SaboteurCurrentLevel", 2);
		Load(3);
		TriggerAction exit = null;
		Engine.Build(() => {
			exit = new GameObject("Exit").AddComponent<TriggerAction>();
			exit.triggeredAction = TriggeredActions.NextLevel;
		});
		exit.SendMessage("Triggered");
		Engine.Step(Frame);
		Assert.Equal(4, Application.loadedLevel);
		// Progress moves up by one, to 3.
		Assert.Equal(3, PlayerPrefs.GetInt("SaboteurCurrentLevel"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void Pause() {
		Load(1);
		var player = GameObject.Find("Saboteur");
		var turret = GameObject.Find("Turret").GetComponent<TurretController>();
		var timer = GameObject.Find("Timer").GetComponent<TriggerAction>();
		// A private field, read by reflection to check the turret's think timer is shifted across
		// the pause.
		var think = typeof(TurretController).GetField("thinkTimeStart", BindingFlags.NonPublic | BindingFlags.Instance);
		Input.SetAxis("Horizontal", 1);
		Engine.Run(0.5f);
		Escape();
		Assert.False(player.GetComponent<MovementController>().enabled);
		Assert.False(turret.enabled);
		Assert.False(timer.enabled);
		Assert.Equal(new[] { "Main Menu", "Resume", "Restart" }, Drawn("Button"));
		// Elapsed times taken at pause, compared after resume: the start times must move forward
		// by the paused span.
		float x = player.transform.position.x, elapsed = Time.time - timer.startTime, thought = Time.time - (float)think.GetValue(turret);
		string shown = Text("Timer");
		Engine.Run(2);
		// Nothing moves or counts while paused.
		Assert.Equal(x, player.transform.position.x);
		Assert.Equal(shown, Text("Timer"));
		Click(400, 369);
		Assert.True(player.GetComponent<MovementController>().enabled && turret.enabled && timer.enabled);
		Assert.Empty(Drawn("Button"));
		Assert.Equal(elapsed, Time.time - timer.startTime, 3);
		Assert.Equal(thought, Time.time - (float)think.GetValue(turret), 3);
		Escape();
		// Pause then resume by key leaves the game running with no buttons.
		Escape();
		Assert.True(timer.enabled);
		Assert.Empty(Drawn("Button"));
		Escape();
		Click(660, 369);
		Assert.Equal(1, Application.loadedLevel);
		// Restart reloads the scene, so a new Saboteur object replaces the old one.
		Assert.NotSame(player, GameObject.Find("Saboteur"));
		Escape();
		Click(140, 369);
		Assert.Equal(0, Application.loadedLevel);
		Assert.Empty(Engine.Errors);
	}
}
