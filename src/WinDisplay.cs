/*
 * Shows the static winnerText, set elsewhere, in the assigned Text every frame, so changes appear
 * without a direct reference.
 */
using UnityEngine;
using UnityEngine.UI;

public class WinDisplay : MonoBehaviour {

	public static string winnerText; 
	public Text winner; //Sets the Text element for it to be displayed 

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		setText (winnerText); //Sets the Wintext to be displayed
	}

	public void setText(string s)
	{
		winner.text = s;
	}
}
