// Each job of ../shared/DESIGN.md played as a user plays it: the example program started on typed
// commands, its screens and its log read back; then the rules that the jobs rest on.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class JobTests {
	/// <summary>
	/// Prefs are written in the stub's key=value lines, with levels 1 to 6 unlocked so that every
	/// difficulty button can be tapped.
	/// </summary>
	const string AllUnlocked = "FirstTime=1\nlevel_unlocked_1=1\nlevel_unlocked_2=1\nlevel_unlocked_3=1\nlevel_unlocked_4=1\nlevel_unlocked_5=1\nlevel_unlocked_6=1\n";

	/// <summary>Runs the game on the input lines; screens[0] is the start screen, screens[k] the one after line k.</summary>
	internal static (string[] screens, string output, string log) Play (string input, string prefsFile = null, string seed = null) {
		ProcessStartInfo info = new ProcessStartInfo ("dotnet", Path.Combine (AppContext.BaseDirectory, "Game.dll")) {
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true
		};
		// Each run gets a fresh temporary file unless one is passed, so unlocks carry over only
		// between runs given the same file. GetTempFileName leaves the file empty, which reads as
		// no keys.
		info.Environment["PLAYERPREFS_FILE"] = prefsFile ?? Path.GetTempFileName ();
		if (seed != null)
			info.Environment["RANDOM_SEED"] = seed;
		using Process p = Process.Start (info);
		// Standard error is drained in the background before input is written and output read, so
		// a full error pipe can't stall the game while the test waits on standard output.
		var log = p.StandardError.ReadToEndAsync ();
		p.StandardInput.Write (input);
		// Closing input makes ReadLine return null after the last line, which ends the game's
		// loop.
		p.StandardInput.Close ();
		string output = p.StandardOutput.ReadToEnd ();
		p.WaitForExit ();
		// Headers read '== Scene ==', so splitting on '== ' puts the text before the first header
		// at index 0, which Skip(1) drops, and each screen starts with 'Menu ==' or the like. A
		// line that quits the game prints no screen.
		return (output.Split ("== ").Skip (1).ToArray (), output, log.Result);
	}

	static string Prefs (string content) {
		string file = Path.GetTempFileName ();
		File.WriteAllText (file, content);
		return file;
	}

	/// <summary>What stands on board point n in a screen: ".", "T" or "G".</summary>
	static string At (string screen, int n) {
		// The lookbehind stops n from matching the end of a longer number: for n = 2, '  12G '
		// fails and '   2G ' gives G. No match gives an empty string.
		return Regex.Match (screen, "(?<!\\d)" + n + "([.TG])").Groups[1].Value;
	}

	static int Count (string screen, string piece) {
		return Enumerable.Range (0, 23).Count (n => At (screen, n) == piece);
	}

	[Fact]
	public void TwoPlayersCaptureAndTigerWin () {
		var (s, output, _) = Play ("tap TwoPlayers\nclick 2\nclick 3; click 1\nclick 3\nclick 4; click 2\nclick 8\nclick 2; click 14\n" +
			"click 7\nclick 1; click 13\nclick 15\nclick 14; click 16\ntap PlayAgain\n");
		Assert.Contains ("Goats Placed  1/15", s[2]);
		Assert.Equal ("G", At (s[2], 2));
		Assert.Contains ("Goats Killed  1/5", s[3]);
		Assert.Contains ("Turn Number 2", s[3]);
		Assert.Equal (".", At (s[3], 2));
		Assert.Equal ("T", At (s[3], 1));
		Assert.Contains ("TigerIndicator RGBA(0, 0, 0, 255)", s[3]);
		Assert.Contains ("Sound: Goat", output);
		Assert.Contains ("Goats Killed  5/5", s[11]);
		Assert.Contains ("Winner: Tiger Wins!", s[11]);
		Assert.DoesNotContain ("[Close]", s[11]);
		Assert.Contains ("Goats Killed  0/5", s[12]);
		Assert.DoesNotContain ("Winner", s[12]);
	}

	[Fact]
	public void TwoPlayersTrapAllTigersAndGoatsWin () {
		var (s, _, _) = Play ("tap TwoPlayers\nclick 14\nclick 4; click 5\nclick 12\nclick 3; click 4\nclick 9\nclick 0; click 3\nclick 15\n" +
			"click 5; click 0\nclick 1\nclick 0; click 2\nclick 0\nclick 4; click 5\nclick 4\nclick 5; click 6\nclick 5\nclick 2; click 8\n" +
			"click 18\nclick 8; click 2\nclick 8\n");
		Assert.Contains ("Tigers Trapped  1/3", s[12]);
		Assert.Contains ("Tigers Trapped  0/3", s[13]);
		Assert.Contains ("Tigers Trapped  2/3", s[19]);
		Assert.DoesNotContain ("Winner", s[19]);
		Assert.Contains ("Tigers Trapped  3/3", s[^1]);
		Assert.Contains ("Winner: Goat Wins!", s[^1]);
		Assert.DoesNotContain ("[Close]", s[^1]);
	}

	[Fact]
	public void IllegalMovesAreRefused () {
		// A goat can't go on a tiger; a tiger can't jump an empty point or a tiger, nor go past its neighbours.
		var (s, _, _) = Play ("tap TwoPlayers\nclick 3\nclick 1\nclick 4; click 16\nclick 4; click 2\nclick 4; click 11\nclick 4; click 5\n");
		Assert.Contains ("Goats Placed  0/15", s[2]);
		Assert.Equal ("T", At (s[2], 3));
		Assert.Equal ("G", At (s[3], 1));
		for (int k = 4; k <= 6; k++) {
			Assert.Equal (s[3].Substring (s[3].IndexOf ("Board")), s[k].Substring (s[k].IndexOf ("Board")).Replace ("4T*", "4T "));
			Assert.Contains ("GoatIndicator RGBA(0, 0, 0, 255)", s[k]);
		}
		Assert.Equal (".", At (s[7], 4));
		Assert.Equal ("T", At (s[7], 5));
		Assert.Contains ("TigerIndicator RGBA(0, 0, 0, 255)", s[7]);
	}

	[Theory]
	[InlineData ("GoatEasy")]
	[InlineData ("GoatMedium")]
	[InlineData ("GoatHard")]
	public void TigerAiAnswersEachGoat (string level) {
		// No Points entry jumps over point 1, so a goat there can't be taken and three tigers
		// remain after the AI's reply.
		var (s, _, _) = Play ("tap OnePlayer\ntap PlayGoat\ntap " + level + "\nclick 1\n", Prefs (AllUnlocked));
		Assert.Contains ("TigerIndicator RGBA(0, 0, 0, 255)", s[4]);
		Assert.Equal ("G", At (s[4], 1));
		Assert.Equal (3, Count (s[4], "T"));
		Assert.False (At (s[4], 0) == "T" && At (s[4], 3) == "T" && At (s[4], 4) == "T");
	}

	[Theory]
	[InlineData ("TigerEasy")]
	[InlineData ("TigerMedium")]
	[InlineData ("TigerHard")]
	public void GoatAiAnswersEachTigerMove (string level) {
		var (s, _, _) = Play ("tap OnePlayer\ntap PlayTiger\ntap " + level + "\nclick 0; click 2\nclick 0; click 5\n", Prefs (AllUnlocked));
		Assert.Equal (1, Count (s[3], "G"));
		Assert.Contains ("Goats Placed  1/15", s[3]);
		Assert.Equal (".", At (s[5], 0));
		Assert.Equal (2, Count (s[5], "G"));
		Assert.Contains ("GoatIndicator RGBA(0, 0, 0, 255)", s[5]);
	}

	[Fact]
	public void WinningBelowHardUnlocksTheNextLevelForGood () {
		string prefs = Path.GetTempFileName ();
		var (s, output, _) = Play ("tap OnePlayer\ntap PlayTiger\ntap TigerMedium\ntap PlayGoat\ntap GoatHard\n", prefs);
		Assert.Contains ("[TigerEasy]\n[TigerMedium] locked\n[TigerHard] locked\nLockMedium", s[2]);
		Assert.Contains ("[GoatEasy]\n[GoatMedium] locked\n[GoatHard] locked", s[4]);
		Assert.Contains ("TigerMedium is locked.", output);
		Assert.Contains ("GoatHard is locked.", output);
		Assert.Equal ("Menu ", s[^1].Split ('=')[0]);
		// A game won as tigers against the goat AI on Easy: the goat AI is repeatable with a seed.
		s = Play ("tap OnePlayer\ntap PlayTiger\ntap TigerEasy\nclick 3; click 9\nclick 4; click 10\nclick 9; click 15\nclick 10; click 11\n" +
			"click 15; click 9\nclick 0; click 2\nclick 2; click 0\nclick 9; click 3\nclick 11; click 9\nclick 0; click 10\nclick 9; click 8\n" +
			"click 3; click 0\nclick 10; click 9\nclick 8; click 7\nclick 0; click 2\nclick 9; click 11\nclick 11; click 0\nclick 0; click 4\n" +
			"click 7; click 8\nclick 8; click 10\n", prefs, "3").screens;
		Assert.Contains ("Winner: Tiger Wins!", s[^1]);
		// The same prefs file carries this win's unlock into the next run, where TigerMedium opens
		// and TigerHard stays locked.
		s = Play ("tap OnePlayer\ntap PlayTiger\n", prefs).screens;
		Assert.Contains ("[TigerEasy]\n[TigerMedium]\n[TigerHard] locked\nLockHard", s[2]);
	}

	[Fact]
	public void MenusOpenAndClose () {
		var (s, _, _) = Play ("tap Instructions\ntap CloseInstructions\ntap OnePlayer\ntap PlayTiger\ntap PlayGoat\ntap Back\ntap Credits\ntap CloseCredits\n" +
			"tap TwoPlayers\ntap Instructions\ntap CloseInstructions\n");
		Assert.Contains ("InstructionsText: Three tigers", s[1]);
		Assert.DoesNotContain ("[OnePlayer]", s[1]);
		Assert.Contains ("[OnePlayer]", s[2]);
		Assert.DoesNotContain ("Instructions", s[2].Replace ("[Instructions]", ""));
		Assert.Contains ("[PlayTiger]\n[PlayGoat]\n[Back]\n", s[3]);
		Assert.DoesNotContain ("[OnePlayer]", s[3]);
		Assert.Contains ("[TigerEasy]", s[4]);
		Assert.Contains ("[GoatEasy]", s[5]);
		Assert.DoesNotContain ("[TigerEasy]", s[5]);
		Assert.DoesNotContain ("[PlayTiger]", s[6]);
		Assert.DoesNotContain ("Lock", s[6]);
		Assert.Contains ("CreditsText", s[7]);
		Assert.DoesNotContain ("[OnePlayer]", s[7]);
		Assert.DoesNotContain ("Credits", s[8].Replace ("[Credits]", ""));
		Assert.Contains ("InstructionsText", s[10]);
		Assert.DoesNotContain ("Board", s[10]);
		Assert.DoesNotContain ("GoatsPlaced", s[10]);
		Assert.Contains ("Board", s[11]);
		Assert.DoesNotContain ("InstructionsText", s[11]);
	}

	[Fact]
	public void CreditsLinksOpenTheirUrls () {
		string output = Play ("tap Credits\ntap GPlus\ntap Youtube\n").output;
		Assert.Contains ("Opened URL: https://plus.google.com/u/0/+ExampleComposer", output);
		Assert.Contains ("Opened URL: https://www.youtube.com/channel/EXAMPLE_CHANNEL_ID/featured", output);
	}

	[Fact]
	public void SplashMovesOnAndButtonsLoadScenesByName () {
		var (s, _, _) = Play ("tap TwoPlayers\ntap Close\n");
		Assert.StartsWith ("Menu ==", s[0]);
		Assert.StartsWith ("Game ==", s[1]);
		Assert.StartsWith ("Menu ==", s[2]);
	}

	[Fact]
	public void BackTwiceQuicklyOrQuitButtonQuits () {
		var (s, output, _) = Play ("back\n\nback\nback; back\ntap OnePlayer\n");
		Assert.Equal (4, s.Length);
		Assert.EndsWith ("The game has quit.\n", output);
		output = Play ("tap Quit\ntap OnePlayer\n").output;
		Assert.EndsWith ("The game has quit.\n", output);
		// The line after Quit is never read, so PlayTiger never shows.
		Assert.DoesNotContain ("[PlayTiger]", output);
	}

	[Fact]
	public void SignInAtStartSucceeds () {
		// Empty input runs only the start frames; the sign-in, which the stub answers with true,
		// logs to standard error.
		Assert.Contains ("Login Success : True", Play ("").log);
	}

	[Fact]
	public void MusicPlayerOutlivesSceneLoadsAndLaterCopiesDestroyThemselves () {
		string log = Play ("tap TwoPlayers\ntap Close\n").log;
		// The Menu is built twice, after the Splash and after Close, so two music players wake and
		// one destroys itself.
		Assert.Equal (2, Regex.Matches (log, "Music Player Awake").Count);
		Assert.Single (Regex.Matches (log, "Duplicate music player self destructing"));
	}
}
