/*
 * Switches between the menu, instructions, one-player, credits and end-game canvases by toggling
 * their active states. The difficulty menus check PlayerPrefsManager unlocks, levels 1 to 3 for
 * tiger and 4 to 6 for goat, and show a lock overlay for the locked ones.
 */
using UnityEngine.UI;
using UnityEngine;

public class PopupManager : MonoBehaviour
{
	public GameObject popupCanvas,mainCanvas,onePCanvas,EndGameCanvas,Board,background;
	public GameObject TigerDifficultyCanvas, GoatDifficultyCanvas,CreditsCanvas;
	/// <summary>
	/// Indexed by difficulty, with three entries each.
	/// </summary>
	public GameObject[] TigerButtons,GoatButtons;
	public GameObject LockCanvas;
	/// <summary>
	/// Entry i-1 covers difficulty button i, and the first button has no lock entry.
	/// </summary>
	public GameObject [] LockButtons;
	// Use this for initialization
	void Start ()
	{
		popupCanvas.SetActive (false);
	}

	// Update is called once per frame
	void Update ()
	{
	}


	public void openInstructions ()
	{
 
		popupCanvas.SetActive (true);
		mainCanvas.SetActive (false);
		// Board and background are optional and skipped when unassigned, so this also works in
		// scenes without them.
		if (Board)
			Board.SetActive (false);
		if (background)
			background.SetActive (true);
		EndGameCanvas.SetActive (false);
	}

	public void closeInstructions ()
	{
		popupCanvas.SetActive (false);
		mainCanvas.SetActive (true);
		if (Board)
			Board.SetActive (true);
		if (background)
			background.SetActive (false);
		Debug.Log ("Intructions Closed");
	}

	public void open1PCanvas ()
	{
		onePCanvas.SetActive (true);
		mainCanvas.SetActive (false);
		TigerDifficultyCanvas.SetActive(false);
		GoatDifficultyCanvas.SetActive(false);
	}

	public void close1PCanvas ()
	{
		onePCanvas.SetActive (false);
		mainCanvas.SetActive (true);
		if(LockCanvas)
		LockCanvas.SetActive(false);
	}

	public void enableEndGame ()
	{
		EndGameCanvas.SetActive (true);
	}

	public void disableEndGame ()
	{
		EndGameCanvas.SetActive (false);
	}
	public void enableTigerDifficultyCanvas(){
		// The loop index i from 0 to 2 maps to levels 1 to 3; for example, i=1 checks level 2 and
		// hides LockButtons[0] when that level is unlocked.
		for(int i =0 ; i<3 ; i++){
	  if(PlayerPrefsManager.IsLevelUnlocked(i+1)){
			TigerButtons[i].SetActive(true);
			if(i>0)
			LockButtons[i-1].SetActive(false);
	    }else{
			LockCanvas.SetActive(true);
			LockButtons[i-1].SetActive(true);
		   // Locked buttons are made non-interactable, not deactivated.
		   TigerButtons[i].GetComponent<Button>().interactable = false; 
		}
		}
		// Only one difficulty canvas is shown at a time.
		TigerDifficultyCanvas.SetActive(true);
		GoatDifficultyCanvas.SetActive(false);
	}
	public void enableGoatDifficultyCanvas(){
		for(int i =0 ; i<3 ; i++){
			// Same as the tiger loop, offset to levels 4 to 6.
			if(PlayerPrefsManager.IsLevelUnlocked(i+4)){
				GoatButtons[i].SetActive(true);
				if(i>0)
			LockButtons[i-1].SetActive(false);
			}else{
				LockCanvas.SetActive(true);
				LockButtons[i-1].SetActive(true);
				GoatButtons[i].GetComponent<Button>().interactable = false; 
			}

		}
		GoatDifficultyCanvas.SetActive(true);
		TigerDifficultyCanvas.SetActive(false);
	}
	public void openCredits(){
		CreditsCanvas.SetActive(true);
		mainCanvas.SetActive (false);
	}
	public void closeCredits(){
		CreditsCanvas.SetActive(false);
		mainCanvas.SetActive(true);
	}
}
