/*
 * Plays this object's AudioSource from anywhere through a static method, once Start has stored the
 * source.
 */
using UnityEngine;

public class PlayGoatSound : MonoBehaviour {
    static AudioSource audioSource;
	// Use this for initialization
	void Start () {
	     audioSource = GetComponent<AudioSource>();
	}
	public static void playSound(){
		audioSource.Play();
	}
}
