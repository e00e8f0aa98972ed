/*
 * Quits when Escape, the Android back key, is released twice within 0.3 seconds; QuitNow quits at
 * once.
 */
using UnityEngine;

public class QuitGame : MonoBehaviour {
    int exitCount;
    
	// Use this for initialization
	void Start () {
		
	}
    
	// Update is called once per frame
	void Update () {
			if (Input.GetKeyUp (KeyCode.Escape))
        {
            exitCount++;
            // The first press starts the 0.3 second window, and later presses do not extend it.
            if(!IsInvoking("disableDoubleClick"))
                Invoke("disableDoubleClick",0.3f);
            
        }
        if(exitCount==2)
        {
            CancelInvoke("disableDoubleClick");
            Application.Quit(); 
            
        }   
	}
    void disableDoubleClick()
    {
        exitCount = 0;
    }

    public void QuitNow()
    {
    Application.Quit();
    }
}
