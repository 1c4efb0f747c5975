// The start: does the engine's part for the game's scenes and plays them from typed commands.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program {
	/// <summary>
	/// One simulated frame of 1/60 second; each input command steps at least one such frame so the
	/// game's scripts see the change.
	/// </summary>
	const float Frame = 1f / 60f;

	public static void Main() {
		Scenes.Register();
		Engine.LoadScene(0);
		// A frame is stepped before the first command, so scene 0 has already run once when input
		// arrives.
		Engine.Step(Frame);
		string line;
		// ReadLine returns null at the end of input, so a piped command file ends the loop.
		while ((line = Console.ReadLine()) != null) {
			var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			// Blank lines and lines starting with # are skipped, so a command file can carry its
			// own notes.
			if (words.Length == 0 || words[0].StartsWith("#")) continue;
			// A failing command, such as one with a missing argument or an unparsable number,
			// prints its message after "? " and the loop carries on.
			try { Command(words); }
			catch (Exception e) { Console.WriteLine("? " + e.Message); }
		}
	}

	/// <summary>
	/// Invariant culture, so "0.5" parses the same on any machine locale.
	/// </summary>
	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	static void Command(string[] w) {
		switch (w[0]) {
			// The level number is truncated, so "load 2.7" loads scene 2.
			case "load": Application.LoadLevel((int)Number(w[1])); Engine.Step(Frame); break;
			case "mouse": Input.mousePosition = new Vector3(Number(w[1]), Number(w[2]), 0); Engine.Step(Frame); break;
			case "click":
				// click takes y from the top of the screen: with a height of 600, "click 100 50"
				// puts the mouse at y 550, while mouse takes y as given.
				Input.mousePosition = new Vector3(Number(w[1]), Screen.height - Number(w[2]), 0);
				// The press and the release fall in separate frames, so scripts see the button
				// held for one frame.
				Input.SetMouseButton(0, true); Engine.Step(Frame);
				Input.SetMouseButton(0, false); Engine.Step(Frame);
				break;
			case "down": Press(w[1], true); Engine.Step(Frame); break;
			case "up": Press(w[1], false); Engine.Step(Frame); break;
			case "axis": Input.SetAxis(w[1], Number(w[2])); Engine.Step(Frame); break;
			case "wait": Engine.Run(Number(w[1]), Frame); break;
			case "show": Show(); break;
			default: Console.WriteLine("? commands: load N, mouse X Y, click X Y, down NAME, up NAME, axis NAME VALUE, wait SECONDS, show"); break;
		}
	}

	static void Press(string name, bool down) {
		// "0" and "1" are mouse buttons, a name starting upper-case goes to SetButton and any
		// other to SetKey; Split drops empty entries, so name[0] always exists.
		if (name == "0" || name == "1") Input.SetMouseButton(int.Parse(name), down);
		else if (char.IsUpper(name[0])) Input.SetButton(name, down);
		else Input.SetKey(name, down);
	}

	static void Show() {
		Console.WriteLine("scene " + Application.loadedLevel);
		foreach (var c in GUI.Drawn)
			Console.WriteLine("  " + c.Kind + " \"" + c.Text + "\" at " + c.Rect);
		foreach (var go in Engine.SceneObjects()) {
			var text = go.GetComponent<TextMesh>();
			// The component converts to false when missing, and only non-empty texts print.
			if (text && !string.IsNullOrEmpty(text.text)) Console.WriteLine("  text " + go.name + ": " + text.text);
		}
		// Only root objects tagged Player are listed; health is printed only when the object has a
		// StatusController.
		foreach (var go in GameObject.FindGameObjectsWithTag("Player").Where(g => g.transform.parent == null)) {
			var status = go.GetComponent<StatusController>();
			Console.WriteLine("  player " + go.name + " at " + go.transform.position + (status ? " health " + status.healthPoints : ""));
		}
	}
}
