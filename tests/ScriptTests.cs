// The calls that no scene makes for the user: the ad's odds and PlayerPrefsManager's store.
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class ScriptTests {
	/// <summary>
	/// Sends both standard output and standard error into one writer and returns what the action
	/// wrote; the finally block restores the console even when an assertion inside the action
	/// throws.
	/// </summary>
	static string Capture (Action act) {
		TextWriter output = Console.Out, log = Console.Error;
		StringWriter both = new StringWriter ();
		Console.SetOut (both);
		Console.SetError (both);
		try {
			act ();
		} finally {
			Console.SetOut (output);
			Console.SetError (log);
		}
		return both.ToString ();
	}

	[Fact]
	public void AdShowsByPercentageAndItsCallbackLogsTheOutcome () {
		AdManager ads = new GameObject ("AdManager").AddComponent<AdManager> ();
		// At 100 percent, every one of the 50 calls must show the ad and log the reward callback
		// once.
		string always = Capture (() => { for (int i = 0; i < 50; i++) ads.ShowAdByPercentage (100); });
		Assert.Equal (50, Regex.Matches (always, "Ad shown for zone video").Count);
		Assert.Equal (50, Regex.Matches (always, "Ad Finished. Rewarding player...").Count);
		// At 0 percent, none of the 50 calls may show the ad.
		Assert.DoesNotContain ("Ad shown", Capture (() => { for (int i = 0; i < 50; i++) ads.ShowAdByPercentage (0); }));
	}

	[Fact]
	public void PlayerPrefsManagerKeepsVolumeTimesPlayedAndLevels () {
		string file = Path.GetTempFileName ();
		Environment.SetEnvironmentVariable ("PLAYERPREFS_FILE", file);
		string log = Capture (() => {
			PlayerPrefsManager.SetMasterVolume (0.25f);
			// 1.5 is rejected with an out-of-range log, so the volume stays 0.25.
			PlayerPrefsManager.SetMasterVolume (1.5f);
			PlayerPrefsManager.IncrementTimesPlayed ();
			PlayerPrefsManager.IncrementTimesPlayed ();
			PlayerPrefsManager.UnlockLevel (5);
			// Level 7 is expected to be refused as invalid.
			PlayerPrefsManager.UnlockLevel (7);
			// This query runs inside Capture so its invalid-level log is caught.
			Assert.False (PlayerPrefsManager.IsLevelUnlocked (0));
		});
		Assert.Equal (0.25f, PlayerPrefsManager.GetMasterVolume ());
		Assert.Equal (2, PlayerPrefsManager.GetTimesPlayed ());
		Assert.True (PlayerPrefsManager.IsLevelUnlocked (5));
		Assert.False (PlayerPrefsManager.IsLevelUnlocked (6));
		Assert.Contains ("Master Volume out of range", log);
		Assert.Contains ("Trying to unlock invalid level", log);
		Assert.Contains ("Trying to query invalid level", log);
		Assert.Contains ("level_unlocked_5=1", File.ReadAllText (file));
	}
}
