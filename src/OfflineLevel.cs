/*
 * Runs an offline level: it wires the player and camera in Awake, tracks combos and health text,
 * and detects completion. Completion comes from rings reaching zero or from Triggered calls, and
 * it starts the LevelEnd coroutine once, guarded by levelComplete. LevelEnd scores the run, waits
 * a second, freezes the player and camera, and stores progress and high scores in PlayerPrefs. It
 * then fills the game-over panel, disables the stopList objects and submits a statistic. Setting
 * levelEnd makes OnGUI show the Replay, Main Menu and Next Level buttons, with levelNumber used as
 * the scene index.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class OfflineLevel : MonoBehaviour {

	public LevelType levelType;
	public int levelNumber;
	public float avgLevelTime;

	public GameObject offlinePlayer;
	public GameObject TimerUI;
	public GameObject comboUI;
	public GameObject healthUI;
	public GameObject gameover;
	public bool destroyOrbs;
	public bool obstacleCourse;

	public bool race;
	public int orbCount;

	public GUIStyle buttonStyle;
	public int rings;

	private int combo = 1;
	private float comboStart;
	private float comboTime = 0.5f;
	public GameObject[] stopList;
	
	private bool levelEnd = false;
	[System.NonSerialized]
	public float levelTime;
		
	/// <summary>
	/// Static, so it accumulates across every level that finishes during the session.
	/// </summary>
	public static int levelScore;
	public int ringScore;
	private bool levelComplete = false;
	
	private StatusController statusController;
	
	public void Awake() {
		statusController = offlinePlayer.GetComponent<StatusController>();
		statusController.playerClass = offlinePlayer.name;
		statusController.authorized = true;
		statusController.specialMode = false;
		Camera.main.GetComponent<CameraScrolling>().target = offlinePlayer.transform;	
	}
	
	public void Start () {
		comboStart = Time.time;
	}

	public void Update () {
		
		if (comboUI) {
			// A combo lapses 0.5 seconds after the last ComboAdd, even with no new hit.
			if (Time.time - comboStart > comboTime) {
				combo = 1;
				comboUI.GetComponent<TextMesh>().text = "";
			}
		}
		
		if (healthUI) {
			healthUI.GetComponent<TextMesh>().text = "HP:" + offlinePlayer.GetComponent<StatusController>().healthPoints;
		}
		
		// Ring mode ends the level by itself once the ring count reaches zero; orb mode ends only
		// through Triggered.
		if (!destroyOrbs && rings == 0 && !levelComplete) {
			print("levelcomplete");
			StartCoroutine(LevelEnd());
			levelComplete = true;			
		}
	}
	
	public void Triggered () {
		print("triggered");
		if (destroyOrbs) {
			// Each trigger in orb mode counts as one destroyed orb.
			orbCount -= 1;
		}
		
		if (!levelComplete && (!destroyOrbs && rings < 1 || destroyOrbs && orbCount == 0 || obstacleCourse || race)) {
			print("levelend");
			StartCoroutine(LevelEnd()); 
			levelComplete = true;
		}
	}
	
	public IEnumerator LevelEnd () {
		if (TimerUI) {
			TimerUI.GetComponent<TriggerAction>().TriggerStop();
		}
		
		// Without a timer object the elapsed time equals avgLevelTime, so no speed factor applies.
		levelTime = TimerUI ? Time.time - TimerUI.GetComponent<TriggerAction>().startTime : avgLevelTime;	
		levelTime = (float)System.Math.Round(levelTime, 2);
		
		int thisLvlScore;
		float speedBonus = 0f;
		int lastHiScore = 0;
		
		if (race) {
			ringScore += 1000;
		}

		if (levelTime < avgLevelTime) {
			// Beating the average time scales the score by the ratio: ringScore 200, average 30
			// and time 20 give ceil(200 × 1.5 × 5) = 1500.
			thisLvlScore = Mathf.CeilToInt(ringScore * (avgLevelTime / levelTime) * 5);			
		} else {
			thisLvlScore = Mathf.CeilToInt(ringScore * 5);
		}
		
		if (levelType == LevelType.Traceur) {
			float health = offlinePlayer.GetComponent<StatusController>().healthPoints;
			print ("health " + health + " ratio: " + (health/100));
			// Health scales the score as a fraction of 100, so 80 HP turns 1500 into 1200.
			thisLvlScore = (int)(thisLvlScore * (health/100));
		}
		
		if (levelType == LevelType.Chasseur && levelTime < avgLevelTime) {
			// Each second under the average adds one to the multiplier: average 30 and time 20
			// give 11x, so 1500 becomes 16500.
			speedBonus = avgLevelTime - levelTime + 1;
			print ("speed bonus " + speedBonus);
			
			speedBonus = (float)System.Math.Round(speedBonus, 1);
			thisLvlScore = (int)(thisLvlScore * speedBonus);
			print ("speed bonus " + speedBonus +"x");
		}
		
		print ("Level completed in " + levelTime + " with score " + ringScore + " and bonus: " + (avgLevelTime / levelTime) * 5 + " avgleveltime: " + avgLevelTime);
		print("Final score: " + thisLvlScore);
		// The score is settled before this one-second pause; the freeze and the results display
		// follow it.
		yield return new WaitForSeconds (1);
		
		levelEnd = true;
		OfflineLevel.levelScore += thisLvlScore;

		((Behaviour)Camera.main.GetComponent("CameraScrolling")).enabled = false;	
		offlinePlayer.GetComponent<MovementController>().enabled = false;
		offlinePlayer.GetComponent<GunAimController>().enabled = false;
		if (offlinePlayer.GetComponent<WeaponController>().laserRender) {
			offlinePlayer.GetComponent<WeaponController>().laserRender.enabled = false;
		}
		offlinePlayer.GetComponent<WeaponController>().enabled = false;
		offlinePlayer.animation.Stop();
		offlinePlayer.GetComponent<AnimationController>().enabled = false;
		
		if (levelType == LevelType.Saboteur) {
			// Each level type maps levelNumber to a zero-based slot with its own offset: 1 here, 9
			// for Traceur and 17 for Chasseur.
			if (levelNumber > PlayerPrefs.GetInt("SaboteurCurrentLevel")) {			
				PlayerPrefs.SetInt("SaboteurCurrentLevel", levelNumber-1);
			}
			// lastHiScore is read before any write, so the panel below can compare the new score
			// with the previous best.
			lastHiScore = PlayerPrefs.GetInt("SaboteurScore" + (levelNumber - 1));
			if (thisLvlScore > lastHiScore) {
				PlayerPrefs.SetInt("SaboteurScore" + (levelNumber - 1), thisLvlScore);
			}

		}
		if (levelType == LevelType.Traceur) {
			print("setting traceur hiscore");
			// Traceur levelNumber 10 gives 10 - 8 = 2; if that exceeds the stored level, slot 1 is
			// stored and the score key is "TraceurScore1".
			if (levelNumber - 8 > PlayerPrefs.GetInt("TraceurCurrentLevel")) {			
				PlayerPrefs.SetInt("TraceurCurrentLevel", levelNumber-9);
			}
			lastHiScore = PlayerPrefs.GetInt("TraceurScore" + (levelNumber - 9));
			if (thisLvlScore > lastHiScore) {
				PlayerPrefs.SetInt("TraceurScore" + (levelNumber - 9), thisLvlScore);
			}
		}
		if (levelType == LevelType.Chasseur) {
			if (levelNumber - 16 > PlayerPrefs.GetInt("ChasseurCurrentLevel")) {			
				PlayerPrefs.SetInt("ChasseurCurrentLevel", levelNumber-17);
			}
			lastHiScore = PlayerPrefs.GetInt("ChasseurScore" + (levelNumber - 17));
			if (thisLvlScore > lastHiScore) {
				PlayerPrefs.SetInt("ChasseurScore" + (levelNumber - 17), thisLvlScore);
			}
		}
		if (levelType == LevelType.Commando) {
			if (levelNumber > PlayerPrefs.GetInt("CommandoCurrentLevel")) {			
				PlayerPrefs.SetInt("CommandoCurrentLevel", levelNumber-1);
			}
			lastHiScore = PlayerPrefs.GetInt("CommandoScore" + (levelNumber - 1));
			if (thisLvlScore > lastHiScore) {
				PlayerPrefs.SetInt("CommandoScore" + (levelNumber - 1), thisLvlScore);
			}
		}
			
		if (gameover) {
			// Slides the game-over panel to a fixed spot over half a second; its text objects are
			// then found by name.
			iTween.MoveTo(gameover, new Vector3(0, 4, -50), 0.5f);
			
			if (levelTime < avgLevelTime) {
				// Shows only the time multiplier, ceil(avg / time × 5), not the full score.
				GameObject.Find("time").GetComponent<TextMesh>().text = "" + Mathf.CeilToInt(avgLevelTime/levelTime * 5);
			} else {
				GameObject.Find("time").GetComponent<TextMesh>().text = "0";
			}
			
			if (levelType == LevelType.Saboteur) {
				GameObject.Find("ring").GetComponent<TextMesh>().text = ringScore + " Ring Bonus";
			}
			if (levelType == LevelType.Traceur) {
				int currentHealth = offlinePlayer.GetComponent<StatusController>().healthPoints;
				if (currentHealth < 100) {
					GameObject.Find("ring").GetComponent<TextMesh>().text = (100 - currentHealth) + "% HP penalty";
				} else {
					GameObject.Find("ring").GetComponent<TextMesh>().text = "100% HP Bonus";
				}
			}
			if (levelType == LevelType.Chasseur) {
				print("leveltype chasseur");
				if (levelTime < avgLevelTime) {
					GameObject.Find("ring").GetComponent<TextMesh>().text = speedBonus + "x Time bonus";
				} else {
					GameObject.Find("ring").GetComponent<TextMesh>().text = ringScore + "";
				}
			}
			
			GameObject.Find("score").GetComponent<TextMesh>().text = "" + thisLvlScore;
			
			if (thisLvlScore > lastHiScore) {			
				GameObject.Find("hiscore").GetComponent<TextMesh>().text = "" + thisLvlScore;
			} else {
				GameObject.Find("hiscore").GetComponent<TextMesh>().text = "" + lastHiScore;
			}
		}
		
		// Missing entries are skipped; the rest receive a "Disable" message.
		foreach (GameObject stopper in stopList) {
			if (stopper) {
				stopper.SendMessage("Disable");
			}
		}
		
		// Only the listed build indices submit a statistic; other levelNumber values, including
		// every Commando level, submit nothing.
		if (levelNumber == 2) {
			Kongregate.SubmitStatistic("Saboteur Level 1", thisLvlScore);
		}
		if (levelNumber == 3) {
			Kongregate.SubmitStatistic("Saboteur Level 2", thisLvlScore);
		}
		if (levelNumber == 4) {
			Kongregate.SubmitStatistic("Saboteur Level 3", thisLvlScore);
		}
		if (levelNumber == 5) {
			Kongregate.SubmitStatistic("Saboteur Level 4", thisLvlScore);
		}
		if (levelNumber == 6) {
			Kongregate.SubmitStatistic("Saboteur Level 5", thisLvlScore);
		}
		if (levelNumber == 7) {
			Kongregate.SubmitStatistic("Saboteur Obstacle Course", thisLvlScore);
		}
		if (levelNumber == 10) {
			Kongregate.SubmitStatistic("Traceur Level 1", thisLvlScore);
		}
		if (levelNumber == 11) {
			Kongregate.SubmitStatistic("Traceur Level 2", thisLvlScore);
		}
		if (levelNumber == 12) {
			Kongregate.SubmitStatistic("Traceur Level 3", thisLvlScore);
		}
		if (levelNumber == 13) {
			Kongregate.SubmitStatistic("Traceur Level 4", thisLvlScore);
		}
		if (levelNumber == 14) {
			Kongregate.SubmitStatistic("Traceur Level 5", thisLvlScore);
		}
		if (levelNumber == 15) {
			Kongregate.SubmitStatistic("Traceur Obstacle Course", thisLvlScore);
		}
		if (levelNumber == 18) {
			Kongregate.SubmitStatistic("Chasseur Level 1", thisLvlScore);
		}
		if (levelNumber == 19) {
			Kongregate.SubmitStatistic("Chasseur Level 2", thisLvlScore);
		}
		if (levelNumber == 20) {
			Kongregate.SubmitStatistic("Chasseur Level 3", thisLvlScore);
		}
		if (levelNumber == 21) {
			Kongregate.SubmitStatistic("Chasseur Level 4", thisLvlScore);
		}
		if (levelNumber == 22) {
			Kongregate.SubmitStatistic("Chasseur Level 5", thisLvlScore);
		}
		if (levelNumber == 23) {
			Kongregate.SubmitStatistic("Chasseur Obstacle Course", thisLvlScore);
		}
	}

	public void ComboAdd () {
		// A hit within 0.5 s of the last one raises the combo and restarts the window; a slower
		// hit resets the combo to 1 and also restarts the window.
		if (Time.time - comboStart < comboTime) {
			combo += 1;
			comboStart = Time.time;
			if (comboUI) {
				comboUI.GetComponent<TextMesh>().text = combo + "x" + " COMBO";
			}
		} else {
			combo = 1;
			comboStart = Time.time;
			if (comboUI) {
				comboUI.GetComponent<TextMesh>().text = "";
			}
		}
	}
	
	public int AddScore (int score) {
		print("combo: " + combo + " score: " + score);
		int returnScore;
		// Combo 3 with score 10 adds 30 to ringScore and returns 30; combo 1 adds the base score.
		if (combo < 2) {
			ringScore += score;
			returnScore = score;
		} else {
			ringScore += score * combo;
			returnScore = score * combo;
		}
		return returnScore;
	}

	public void OnGUI () {

		if (levelEnd == true) {
			if (GUI.Button (new Rect (100, 400, 160, 30), "Replay", buttonStyle)) {
				// Replay reloads this scene index, and Next Level loads the following one.
				Application.LoadLevel(levelNumber);
			}
			if (GUI.Button (new Rect (310, 400, 160, 30), "Main Menu", buttonStyle)) {
				Application.LoadLevel(0);
			}
			if (GUI.Button (new Rect (550, 400, 160, 30), "Next Level", buttonStyle)) {
				Application.LoadLevel(levelNumber+1);
			}
		}
	}	
	
}
