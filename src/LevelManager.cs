/*
 * Loads scenes by name or by the next build index, quits the app, and can advance to the next
 * scene after a delay set in the inspector.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelManager : MonoBehaviour {

	/// <summary>
	/// Seconds before Start moves on to the next scene; zero turns this off.
	/// </summary>
	public float autoLoadNextLevel;

	// Use this for initialization
	void Start () {
		if(autoLoadNextLevel == 0){
			Debug.Log ("Auto load level disabled");
		}else{
			Invoke ("LoadNextLevel",autoLoadNextLevel);
		}
	}
	
	public void LoadLevel(string name){
		Debug.Log ("Level load requested");
		SceneManager.LoadScene (name);
	}
	
	public void QuitLevel(){
		Debug.Log ("Quit requested");
		Application.Quit ();
	}
	public void LoadNextLevel(){
		Debug.Log ("Next level loaded");
		SceneManager.LoadScene (SceneManager.GetActiveScene().buildIndex + 1);
	}
}
