/*
 * Keeps one music player alive across scene loads, and later copies destroy themselves so the
 * music is not doubled.
 */
using UnityEngine;

public class MusicPlayer : MonoBehaviour {
	static MusicPlayer instance = null;

	void Awake () {
		Debug.Log ("Music Player Awake " + GetInstanceID ());
		if(instance != null){
			Destroy (gameObject);
			print ("Duplicate music player self destructing");
		}else{
			instance = this;
			GameObject.DontDestroyOnLoad (gameObject);
		}
    }

	void Update () {
	
	}
}
