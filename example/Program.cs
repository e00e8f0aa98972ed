/*
 * example/: plays the engine's part for the scripts in src/. It loads the Splash scene, reads the
 * user's commands from standard input (click N, tap NAME, back; several on a line with ';', one
 * frame each), runs about three seconds of game time after each line and prints the screen as text.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program {
	/// <summary>
	/// At Engine.Step of 0.05 seconds a frame and Time.timeScale 1, 60 frames come to 60 × 0.05 = 3
	/// seconds of game time.
	/// </summary>
	const int FramesAfterLine = 60;
	/// <summary>
	/// These are the point numbers of each printed board row, 0 to 22. Each cell is six characters
	/// wide, and Indents pushes the single top point and the four-point bottom row to the right.
	/// </summary>
	static readonly int[][] Rows = { new[] { 0 }, new[] { 1, 2, 3, 4, 5, 6 }, new[] { 7, 8, 9, 10, 11, 12 }, new[] { 13, 14, 15, 16, 17, 18 }, new[] { 19, 20, 21, 22 } };
	static readonly string[] Indents = { "                 ", "", "", "", "     " };

	static void Main () {
		// Registration must come first, as LoadScene(0) only records the index. Splash, entry 0,
		// is built at the end of the first frame that Run plays.
		Scenes.Register ();
		SceneManager.LoadScene (0);
		Run (FramesAfterLine);
		for (string line; !Engine.quit && (line = Console.ReadLine ()) != null;) {
			// Each command gets its own frame, so a scene load or key press that one command
			// starts is handled before the next command runs.
			foreach (string command in line.Split (';'))
				if (!Engine.quit) {
					Deliver (command.Trim ());
					Engine.Frame ();
				}
			Run (FramesAfterLine);
		}
		if (Engine.quit)
			Console.WriteLine ("The game has quit.");
	}

	static void Run (int frames) {
		for (int i = 0; i < frames && !Engine.quit; i++)
			Engine.Frame ();
		if (!Engine.quit)
			Print ();
	}

	static GameObject Find (string name) {
		return Engine.objects.FirstOrDefault (o => o.name == name);
	}

	static void Deliver (string command) {
		// The split gives at most two parts, so the NAME after tap keeps its inner spaces; a blank
		// command gives no words and is dropped.
		string[] words = command.Split (' ', 2, StringSplitOptions.RemoveEmptyEntries);
		string arg = words.Length > 1 ? words[1].Trim () : "";
		if (words.Length == 0)
			return;
		if (words[0] == "back") {
			// Engine.Frame clears keyUp when it ends, so only the frame run right after this
			// command sees the key.
			Engine.keyUp = KeyCode.Escape;
		} else if (words[0] == "click") {
			GameObject point = Find ("Position " + arg);
			if (point && point.activeInHierarchy)
				Engine.Click (point);
			else
				Console.WriteLine ("Point " + arg + " isn't shown.");
		} else if (words[0] == "tap") {
			Button button = Find (arg)?.GetComponent<Button> ();
			if (button == null || !button.gameObject.activeInHierarchy)
				Console.WriteLine (arg + " isn't shown.");
			else if (!button.interactable)
				Console.WriteLine (arg + " is locked.");
			else
				button.onClick ();
		} else {
			Console.WriteLine ("Unknown command '" + command + "': use click N, tap NAME or back.");
		}
	}

	static void Print () {
		Console.WriteLine ("== " + SceneManager.GetActiveScene ().name + " ==");
		foreach (GameObject o in Engine.objects.Where (o => o.transform.parent == null).ToList ())
			Print (o);
		GameObject board = Find ("Board");
		if (!board || !board.activeInHierarchy)
			return;
		Console.WriteLine ("Board (T tiger, G goat, . empty, * selected):");
		for (int r = 0; r < Rows.Length; r++)
			Console.WriteLine (Indents[r] + string.Concat (Rows[r].Select (Point)));
	}

	static void Print (GameObject o) {
		// An inactive object hides its whole subtree, whatever its children's own flags.
		if (!o.activeSelf)
			return;
		Text text = o.GetComponent<Text> ();
		Image image = o.GetComponent<Image> ();
		Button button = o.GetComponent<Button> ();
		if (text != null)
			Console.WriteLine (o.name + ": " + text.text);
		if (image != null)
			Console.WriteLine (o.name + " " + image.color);
		if (button != null)
			Console.WriteLine ("[" + o.name + "]" + (button.interactable ? "" : " locked"));
		for (int i = 0; i < o.transform.childCount; i++)
			Print (o.transform.GetChild (i).gameObject);
	}

	static string Point (int i) {
		Transform point = Find ("Position " + i).transform;
		// A point with no child prints '.', a first child tagged Predator prints 'T' and any other
		// child 'G'; a blue channel above 0 adds '*'. Point 7 holding a goat, with blue 0, prints
		// '   7G '.
		string piece = point.childCount == 0 ? "." : point.GetChild (0).CompareTag ("Predator") ? "T" : "G";
		return string.Format ("{0,4}{1}{2}", i, piece, point.GetComponent<SpriteRenderer> ().color.b > 0 ? "*" : " ");
	}
}
