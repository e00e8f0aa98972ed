/*
 * Writes the chosen AI side and difficulty into BoardManager's static fields.
 */
using UnityEngine;

public class SetGameMode : MonoBehaviour {
	public void SetAIMode(string i)
	{

		// Other strings leave both flags unchanged.
		if(i.Equals("Goat")){
			BoardManager.AIGoat = true;
			BoardManager.AITiger = false;
		}
		if(i.Equals("Tiger")){
			BoardManager.AITiger = true;
			BoardManager.AIGoat = false;
		}
	}
	public void DisableAI()
	{
		BoardManager.AIGoat = false;
		BoardManager.AITiger = false;
	}
	public void SetDifficulty(int i)
	{
		BoardManager.difficulty = i;
	}
}
