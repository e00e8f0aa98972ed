/*
 * On click, it reports a board point by parsing the number that follows the first nine characters
 * of the object's name.
 */
using UnityEngine;

public class Movement : MonoBehaviour {
	public int[] oneHop;
	public MultiDimensionalInt[] twoHop;
	
	// Use this for initialization
	void Start () {
	}
	void OnMouseDown(){
		BoardManager.SetPressedPosition(int.Parse(this.gameObject.name.Remove(0,9)));
	}
}

[System.Serializable]
public class MultiDimensionalInt{
	public int [] intArray;
}
