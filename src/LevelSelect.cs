/*
 * Level menu for one character class. Start reads that class's saved progress from PlayerPrefs.
 * OnGUI draws Main Menu and Start buttons, plus one button for each unlocked level with its saved
 * score beside it. Each class owns a block of scene build indices, starting at 1 for Saboteur, 9
 * for Traceur and 17 for Chasseur, with the same offsets inside each block. For example, a
 * progress of 3 shows Levels 1 to 3.
 */
using System;
using UnityEngine;

[Serializable]
public class LevelSelect : MonoBehaviour
{
	public GUIStyle buttonStyle;

	public CharacterClass chartype;

	/// <summary>
	/// Read once in Start. A class with no saved key reads 0, which shows only the Main Menu and
	/// Start buttons.
	/// </summary>
	private int currLevel;

	public LevelSelect()
	{
	}

	public virtual void Start()
	{
		// These are separate ifs on one enum value, so at most one matches. If none matches,
		// currLevel stays 0.
		if (chartype == CharacterClass.Saboteur)
		{
			currLevel = PlayerPrefs.GetInt("SaboteurCurrentLevel");
		}
		if (chartype == CharacterClass.Traceur)
		{
			currLevel = PlayerPrefs.GetInt("TraceurCurrentLevel");
		}
		if (chartype == CharacterClass.Chasseur)
		{
			currLevel = PlayerPrefs.GetInt("ChasseurCurrentLevel");
		}
		if (chartype == CharacterClass.Commando)
		{
			currLevel = PlayerPrefs.GetInt("CommandoCurrentLevel");
		}
	}

	public virtual void Update()
	{
	}

	public virtual void OnGUI()
	{
		if (GUI.Button(new Rect(600f, 400f, 160f, 30f), "Main Menu", buttonStyle))
		{
			// Scene 0, whatever the class.
			Application.LoadLevel(0);
		}
		// Start loads the first scene of the class's block: 1, 9 or 17. A click for any other
		// class loads nothing.
		if (GUI.Button(new Rect(320f, 50f, 160f, 30f), "Start", buttonStyle))
		{
			if (chartype == CharacterClass.Saboteur)
			{
				Application.LoadLevel(1);
			}
			if (chartype == CharacterClass.Traceur)
			{
				Application.LoadLevel(9);
			}
			if (chartype == CharacterClass.Chasseur)
			{
				Application.LoadLevel(17);
			}
		}
		// Level n appears once currLevel exceeds n minus 1. Each row sits 50 pixels below the one
		// before, starting at y 100.
		if (currLevel > 0)
		{
			if (chartype == CharacterClass.Saboteur)
			{
				// The score key is the class name plus Score plus the level number. An unsaved
				// score shows 0.
				GUI.Label(new Rect(610f, 100f, 200f, 30f), string.Empty + PlayerPrefs.GetInt("SaboteurScore1"));
			}
			if (chartype == CharacterClass.Traceur)
			{
				GUI.Label(new Rect(610f, 100f, 200f, 30f), string.Empty + PlayerPrefs.GetInt("TraceurScore1"));
			}
			if (chartype == CharacterClass.Chasseur)
			{
				GUI.Label(new Rect(610f, 100f, 200f, 30f), string.Empty + PlayerPrefs.GetInt("ChasseurScore1"));
			}
			// Level 1 is offset 1 in each block: scenes 2, 10 or 18.
			if (GUI.Button(new Rect(320f, 100f, 160f, 30f), "Level 1", buttonStyle))
			{
				if (chartype == CharacterClass.Saboteur)
				{
					Application.LoadLevel(2);
				}
				if (chartype == CharacterClass.Traceur)
				{
					Application.LoadLevel(10);
				}
				if (chartype == CharacterClass.Chasseur)
				{
					Application.LoadLevel(18);
				}
			}
		}
		// Level 2 needs a currLevel of at least 2 and loads scene 3, 11 or 19.
		if (currLevel > 1)
		{
			if (chartype == CharacterClass.Saboteur)
			{
				GUI.Label(new Rect(610f, 150f, 200f, 30f), string.Empty + PlayerPrefs.GetInt("SaboteurScore2"));
			}
			if (chartype == CharacterClass.Traceur)
			{
				GUI.Label(new Rect(610f, 150f, 200f, 30f), string.Empty + PlayerPrefs.GetInt("TraceurScore2"));
			}
			if (chartype == CharacterClass.Chasseur)
			{
				GUI.Label(new Rect(610f, 150f, 200f, 30f), string.Empty + PlayerPrefs.GetInt("ChasseurScore2"));
			}
			if (GUI.Button(new Rect(320f, 150f, 160f, 30f), "Level 2", buttonStyle))
			{
				if (chartype == CharacterClass.Saboteur)
				{
					Application.LoadLevel(3);
				}
				if (chartype == CharacterClass.Traceur)
				{
					Application.LoadLevel(11);
				}
				if (chartype == CharacterClass.Chasseur)
				{
					Application.LoadLevel(19);
				}
			}
		}
		// Level 3 needs a currLevel of at least 3 and loads scene 4, 12 or 20.
		if (currLevel > 2)
		{
			if (chartype == CharacterClass.Saboteur)
			{
				GUI.Label(new Rect(610f, 200f, 200f, 30f), string.Empty + PlayerPrefs.GetInt("SaboteurScore3"));
			}
			if (chartype == CharacterClass.Traceur)
			{
				GUI.Label(new Rect(610f, 200f, 200f, 30f), string.Empty + PlayerPrefs.GetInt("TraceurScore3"));
			}
			if (chartype == CharacterClass.Chasseur)
			{
				GUI.Label(new Rect(610f, 200f, 200f, 30f), string.Empty + PlayerPrefs.GetInt("ChasseurScore3"));
			}
			if (GUI.Button(new Rect(320f, 200f, 160f, 30f), "Level 3", buttonStyle))
			{
				if (chartype == CharacterClass.Saboteur)
				{
					Application.LoadLevel(4);
				}
				if (chartype == CharacterClass.Traceur)
				{
					Application.LoadLevel(12);
				}
				if (chartype == CharacterClass.Chasseur)
				{
					Application.LoadLevel(20);
				}
			}
		}
		// Level 4 needs a currLevel of at least 4 and loads scene 5, 13 or 21.
		if (currLevel > 3)
		{
			if (chartype == CharacterClass.Saboteur)
			{
				GUI.Label(new Rect(610f, 250f, 200f, 30f), string.Empty + PlayerPrefs.GetInt("SaboteurScore4"));
			}
			if (chartype == CharacterClass.Traceur)
			{
				GUI.Label(new Rect(610f, 250f, 200f, 30f), string.Empty + PlayerPrefs.GetInt("TraceurScore4"));
			}
			if (chartype == CharacterClass.Chasseur)
			{
				GUI.Label(new Rect(610f, 250f, 200f, 30f), string.Empty + PlayerPrefs.GetInt("ChasseurScore4"));
			}
			if (GUI.Button(new Rect(320f, 250f, 160f, 30f), "Level 4", buttonStyle))
			{
				if (chartype == CharacterClass.Saboteur)
				{
					Application.LoadLevel(5);
				}
				if (chartype == CharacterClass.Traceur)
				{
					Application.LoadLevel(13);
				}
				if (chartype == CharacterClass.Chasseur)
				{
					Application.LoadLevel(21);
				}
			}
		}
		// Level 5 needs a currLevel of at least 5 and loads scene 6, 14 or 22, with its Score5
		// label at y 300.
		if (currLevel > 4)
		{
			if (chartype == CharacterClass.Saboteur)
			{
				GUI.Label(new Rect(610f, 300f, 200f, 30f), string.Empty + PlayerPrefs.GetInt("SaboteurScore5"));
			}
			if (chartype == CharacterClass.Traceur)
			{
				GUI.Label(new Rect(610f, 300f, 200f, 30f), string.Empty + PlayerPrefs.GetInt("TraceurScore5"));
			}
			if (chartype == CharacterClass.Chasseur)
			{
				GUI.Label(new Rect(610f, 300f, 200f, 30f), string.Empty + PlayerPrefs.GetInt("ChasseurScore5"));
			}
			if (GUI.Button(new Rect(320f, 300f, 160f, 30f), "Level 5", buttonStyle))
			{
				if (chartype == CharacterClass.Saboteur)
				{
					Application.LoadLevel(6);
				}
				if (chartype == CharacterClass.Traceur)
				{
					Application.LoadLevel(14);
				}
				if (chartype == CharacterClass.Chasseur)
				{
					Application.LoadLevel(22);
				}
			}
		}
		// This early return skips only the last row, which needs a currLevel above 5.
		if (currLevel <= 5)
		{
			return;
		}
		if (chartype == CharacterClass.Saboteur)
		{
			GUI.Label(new Rect(610f, 350f, 200f, 30f), string.Empty + PlayerPrefs.GetInt("SaboteurScore6"));
		}
		if (chartype == CharacterClass.Traceur)
		{
			GUI.Label(new Rect(610f, 350f, 200f, 30f), string.Empty + PlayerPrefs.GetInt("TraceurScore6"));
		}
		if (chartype == CharacterClass.Chasseur)
		{
			GUI.Label(new Rect(610f, 350f, 200f, 30f), string.Empty + PlayerPrefs.GetInt("ChasseurScore6"));
		}
		// The Obstacle Course is offset 6 in each block (scenes 7, 15 or 23) and shows Score6. Its
		// button is 40 pixels wider and 20 further left.
		if (GUI.Button(new Rect(300f, 350f, 200f, 30f), "Obstacle Course", buttonStyle))
		{
			if (chartype == CharacterClass.Saboteur)
			{
				Application.LoadLevel(7);
			}
			if (chartype == CharacterClass.Traceur)
			{
				Application.LoadLevel(15);
			}
			if (chartype == CharacterClass.Chasseur)
			{
				Application.LoadLevel(23);
			}
		}
	}

	public virtual void Main()
	{
	}
}
