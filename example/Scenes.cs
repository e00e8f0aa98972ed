/*
 * example/: builds the Splash, Menu and Game scenes as the Unity editor holds them: the objects,
 * their components, the inspector values and the listeners of each button.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each builder only creates objects and sets fields. Engine.Load raises Engine.building around the
/// call, so AddComponent runs no Awake here, and every new behaviour wakes only after the whole
/// scene exists, with the fields set below already in place.
/// </summary>
static class Scenes {
	/// <summary>
	/// The board's points in order: the neighbours, then the jumps as over>landing.
	/// </summary>
	static readonly string[] Points = {
		"2 3 4 5|2>8 3>9 4>10 5>11", "2 7|2>3 7>13", "0 1 3 8|3>4 8>14", "0 2 4 9|2>1 4>5 9>15",
		"0 3 5 10|3>2 5>6 10>16", "0 4 6 11|4>3 11>17", "5 12|5>4 12>18", "1 8 13|8>9",
		"2 7 9 14|2>0 9>10 14>19", "3 8 10 15|3>0 8>7 10>11 15>20", "4 9 11 16|4>0 9>8 11>12 16>21",
		"5 10 12 17|5>0 10>9 17>22", "6 11 18|11>10", "7 14|7>1 14>15", "8 13 15 19|8>2 15>16",
		"9 14 16 20|9>3 14>13 16>17", "10 15 17 21|10>4 15>14 17>18", "11 16 18 22|11>5 16>15",
		"12 17|12>6 17>16", "14 20|14>8 20>21", "15 19 21|15>9 21>22", "16 20 22|16>10 20>19", "17 21|17>11 21>20"
	};

	const string Rules = "Three tigers start on the board. Goats are placed one a turn; after fifteen they move one step. " +
		"A tiger steps to a free neighbour or jumps a goat into a free point to capture it. " +
		"Tigers win with five goats captured, goats when all three tigers are trapped.";

	internal static void Register () {
		// The order fixes the build indices that LoadScene(int) takes: Splash 0, Menu 1, Game 2.
		// LoadScene(string) finds the same entries by name.
		Engine.scenes.Add (("Splash", Splash));
		Engine.scenes.Add (("Menu", Menu));
		Engine.scenes.Add (("Game", Game));
	}

	static GameObject Obj (string name, GameObject parent = null, bool active = true) {
		GameObject o = new GameObject (name);
		// A null parent leaves a root object, which Program.Print starts from and the next scene
		// load destroys unless DontDestroyOnLoad kept it.
		o.transform.SetParent (parent?.transform);
		// An inactive object gets no Start or Update from Engine.Frame and isn't printed until it
		// is activated.
		o.SetActive (active);
		return o;
	}

	static T Add<T> (string name, GameObject parent = null) where T : Component, new () {
		return Obj (name, parent).AddComponent<T> ();
	}

	static Text Label (string name, GameObject parent, string text = "") {
		Text t = Add<Text> (name, parent);
		t.text = text;
		return t;
	}

	static GameObject Button (string name, GameObject parent, params Action[] listeners) {
		Button b = Add<Button> (name, parent);
		// Listeners run in the order given, so TwoPlayers turns the AI off before it loads Game.
		foreach (Action a in listeners)
			b.onClick += a;
		return b.gameObject;
	}

	static GameObject Instructions (PopupManager popup) {
		GameObject canvas = Obj ("InstructionsCanvas");
		Label ("InstructionsText", canvas, Rules);
		Button ("CloseInstructions", canvas, popup.closeInstructions);
		return canvas;
	}

	static void Splash () {
		Add<LevelManager> ("LevelManager").autoLoadNextLevel = 2;
		Add<PlayerPrefsManager> ("PlayerPrefsManager");
		Add<SignInScript> ("SignInScript");
	}

	static void Menu () {
		GameObject music = Obj ("MusicPlayer");
		music.AddComponent<AudioSource> ();
		music.AddComponent<MusicPlayer> ();
		SetGameMode mode = Add<SetGameMode> ("SetGameMode");
		LevelManager level = Add<LevelManager> ("LevelManager");
		CreditsManager credits = Add<CreditsManager> ("CreditsManager");
		QuitGame quit = Add<QuitGame> ("QuitGame");
		PopupManager popup = Add<PopupManager> ("PopupManager");

		// One object serves both as the parent of the main buttons and as PopupManager.mainCanvas.
		GameObject main = popup.mainCanvas = Obj ("MainCanvas");
		Button ("OnePlayer", main, popup.open1PCanvas);
		Button ("TwoPlayers", main, mode.DisableAI, () => level.LoadLevel ("Game"));
		Button ("Instructions", main, popup.openInstructions);
		Button ("Credits", main, popup.openCredits);
		Button ("Quit", main, quit.QuitNow);
		popup.popupCanvas = Instructions (popup);

		// The canvas starts inactive, and the difficulty and lock canvases are its children, so
		// they stay hidden while it is, whatever their own flags.
		GameObject onePlayer = popup.onePCanvas = Obj ("OnePlayerCanvas", null, false);
		Button ("PlayTiger", onePlayer, popup.enableTigerDifficultyCanvas);
		Button ("PlayGoat", onePlayer, popup.enableGoatDifficultyCanvas);
		Button ("Back", onePlayer, popup.close1PCanvas);
		// Playing tigers sets the goat AI, levels 1-3; playing goats sets the tiger AI, levels 4-6.
		popup.TigerDifficultyCanvas = Obj ("TigerDifficultyCanvas", onePlayer, false);
		popup.TigerButtons = Difficulties (popup.TigerDifficultyCanvas, "Tiger", "Goat", mode, level);
		popup.GoatDifficultyCanvas = Obj ("GoatDifficultyCanvas", onePlayer, false);
		popup.GoatButtons = Difficulties (popup.GoatDifficultyCanvas, "Goat", "Tiger", mode, level);
		popup.LockCanvas = Obj ("LockCanvas", onePlayer, false);
		// The locks are Images, not Buttons: Print shows them with their colour, and tapping one
		// reports that it isn't shown.
		popup.LockButtons = new[] { Add<Image> ("LockMedium", popup.LockCanvas).gameObject, Add<Image> ("LockHard", popup.LockCanvas).gameObject };

		GameObject creditsCanvas = popup.CreditsCanvas = Obj ("CreditsCanvas", null, false);
		Label ("CreditsText", creditsCanvas, "Credits");
		Button ("GPlus", creditsCanvas, credits.openGPlus);
		Button ("Youtube", creditsCanvas, credits.openYoutube);
		Button ("CloseCredits", creditsCanvas, popup.closeCredits);
		// This is left empty here; only the Game scene gives its EndGameCanvas a Winner label and
		// buttons.
		popup.EndGameCanvas = Obj ("EndGameCanvas");
	}

	static GameObject[] Difficulties (GameObject canvas, string side, string ai, SetGameMode mode, LevelManager level) {
		string[] names = { "Easy", "Medium", "Hard" };
		// Buttons are named side plus level, such as GoatHard. Each lambda captures its own i, so
		// GoatHard calls SetAIMode(ai), SetDifficulty(3) and LoadLevel("Game") in turn. ToArray
		// builds the buttons now, since Select alone is lazy.
		return Enumerable.Range (0, 3).Select (i => Button (side + names[i], canvas,
			() => mode.SetAIMode (ai), () => mode.SetDifficulty (i + 1), () => level.LoadLevel ("Game"))).ToArray ();
	}

	static void Game () {
		GameObject board = Obj ("Board");
		GameObject[] points = new GameObject[Points.Length];
		// One point is made per Points entry, so the 23 entries give the points 0 to 22 that
		// Program's Rows prints.
		for (int i = 0; i < points.Length; i++) {
			points[i] = Obj ("Position " + i, board);
			points[i].transform.position = new Vector3 (i, 0f, 0f);
			// Every channel starts at 0, so no point prints '*' until its colour changes.
			points[i].AddComponent<SpriteRenderer> ().color = new Color (0f, 0f, 0f, 0f);
			Movement m = points[i].AddComponent<Movement> ();
			// An entry reads 'neighbours|over>landing ...'. Point 3's '0 2 4 9|2>1 4>5 9>15' gives
			// oneHop {0, 2, 4, 9} and twoHop pairs such as {2, 1}: over point 2, landing on 1.
			// Both parts must be present, as hops[1] is read.
			string[] hops = Points[i].Split ('|');
			m.oneHop = hops[0].Split (' ').Select (int.Parse).ToArray ();
			m.twoHop = hops[1].Split (' ').Select (j => new MultiDimensionalInt { intArray = j.Split ('>').Select (int.Parse).ToArray () }).ToArray ();
		}
		GameObject tiger = Obj ("Tiger");
		// Program prints a point's child as T only with this tag, and GameObject.Copy keeps the
		// tag on the copies that Instantiate makes.
		tiger.tag = "Predator";
		GameObject goat = Obj ("Goat");
		goat.tag = "Prey";

		LevelManager level = Add<LevelManager> ("LevelManager");
		AdManager ads = Add<AdManager> ("AdManager");
		GameObject sound = Obj ("PlayGoatSound");
		// The stub AudioSource.Play prints this clip name, as 'Sound: Goat'.
		sound.AddComponent<AudioSource> ().clip = new AudioClip { name = "Goat" };
		sound.AddComponent<PlayGoatSound> ();
		PopupManager popup = Add<PopupManager> ("PopupManager");
		BoardManager manager = Add<BoardManager> ("BoardManager");

		GameObject hud = popup.mainCanvas = Obj ("HUD");
		popup.Board = board;
		popup.background = Obj ("Background", null, false);
		manager.killedPreyScore = Label ("GoatsKilled", hud);
		manager.trappedPredatorScore = Label ("TigersTrapped", hud);
		manager.placedPreyScore = Label ("GoatsPlaced", hud);
		manager.turnText = Label ("TurnNumber", hud);
		manager.TigerIndicator = Add<Image> ("TigerIndicator", hud).gameObject;
		manager.GoatIndicator = Add<Image> ("GoatIndicator", hud).gameObject;
		manager.closeButton = Button ("Close", hud, () => level.LoadLevel ("Menu"));
		Button ("Instructions", hud, popup.openInstructions);
		popup.popupCanvas = Instructions (popup);

		GameObject end = popup.EndGameCanvas = Obj ("EndGameCanvas");
		Text winner = Label ("Winner", end);
		winner.gameObject.AddComponent<WinDisplay> ().winner = winner;
		// A replay first hands 50 to the ad manager, then reloads Game.
		Button ("PlayAgain", end, () => ads.ShowAdByPercentage (50), () => level.LoadLevel ("Game"));
		Button ("ToMenu", end, () => level.LoadLevel ("Menu"));

		manager.Predator = new[] { tiger };
		manager.Prey = new[] { goat };
		manager.Position = points;
		manager.PredatorString = new[] { "Tiger" };
		manager.PreyString = new[] { "Goat" };
		manager.popupManager = popup.gameObject;
	}
}
