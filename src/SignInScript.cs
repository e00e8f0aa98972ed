/*
 * Signs in to the social platform at start and stores success or failure in
 * BoardManager.isSignedIntoGoogle.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class SignInScript : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		GoogleSignIn ();
	}

	public void GoogleSignIn ()
	{
		
		Social.localUser.Authenticate ((bool success) => {
			if (success) {
				BoardManager.isSignedIntoGoogle = true;
				Debug.Log ("Login Success : " + success);
			} else {
				// A failure clears the flag too.
				BoardManager.isSignedIntoGoogle = false;
			}
		});
	}
}
