/*
 * Wraps PlayerPrefs for the volume, the play count and level unlocks. Start seeds the defaults
 * once on the first run, and the static methods read and write the stored keys.
 */
using UnityEngine;

public class PlayerPrefsManager : MonoBehaviour {

	const string MASTER_VOLUME_KEY = "master_volume";
	/// <summary>
	/// The level number is added to the end, so level 5 gives "level_unlocked_5"; a stored value of
	/// 1 means the level is unlocked.
	/// </summary>
	const string LEVEL_KEY = "level_unlocked_";
	const string TIMES_PLAYED = "times_played";

	// Use this for initialization
	void Start () {
		// A missing key reads as 0, so on the first run levels 1 and 4, the first tiger and goat
		// levels, are seeded as unlocked.
		if(PlayerPrefs.GetInt("FirstTime") != 1){
			PlayerPrefs.SetInt (LEVEL_KEY + "1", 1);
			PlayerPrefs.SetInt (LEVEL_KEY + "4", 1);
			PlayerPrefs.SetInt ("FirstTime",1);
			PlayerPrefs.SetInt (TIMES_PLAYED,0);
			Debug.Log ("FirstTime Setup done");
		}else{
			Debug.Log ("Not the First time");
		}
	}

	// Update is called once per frame
	void Update () {
	
	}

	public static void SetMasterVolume(float volume){
		// Values outside 0 to 1 are logged and not stored.
		if(volume >= 0f && volume <= 1f)
		{
			PlayerPrefs.SetFloat (MASTER_VOLUME_KEY, volume);
		}
		else
		{
			Debug.LogError ("Master Volume out of range");
		}
	}

	public static int GetTimesPlayed(){
		return PlayerPrefs.GetInt (TIMES_PLAYED);
	}

	public static void IncrementTimesPlayed(){
		PlayerPrefs.SetInt (TIMES_PLAYED,PlayerPrefs.GetInt (TIMES_PLAYED)+1);
	}


	public static float GetMasterVolume(){
		return PlayerPrefs.GetFloat (MASTER_VOLUME_KEY);
	}
	public static void UnlockLevel(int level){
		if(level <= 6 && level >= 1){
			PlayerPrefs.SetInt (LEVEL_KEY + level.ToString(), 1);
		}
		else
		{
			Debug.LogError ("Trying to unlock invalid level");
		}
	}
	public static bool IsLevelUnlocked(int level){
		// Levels outside 1 to 6 always report locked.
		if(level <= 6 && level >= 1){
			return PlayerPrefs.GetInt (LEVEL_KEY + level.ToString()) == 1;
		}
		else
		{
			Debug.LogError ("Trying to query invalid level");
			return false;
		}
	}
}
