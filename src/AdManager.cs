/*
 * Initializes Unity Ads when the component wakes, then shows an ad on request. The ad can show
 * every time or by a percentage chance. A result callback logs whether the viewer finished,
 * skipped or failed.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdManager : MonoBehaviour {
    [SerializeField] private string gameID = "YOUR_GAME_ID";

    void Awake () {
        // The second argument turns on test mode, so the ads served are test ads.
        Advertisement.Initialize (gameID, true);
    }

    public void ShowAd (string zone = "") {
        // An empty zone becomes null so the default placement is used.
        if (string.Equals (zone, string.Empty)) {
            zone = null;
        }
        ShowOptions options = new ShowOptions ();
        options.resultCallback = AdCallbackhandler;

        // If no ad is ready the request is dropped and the callback never runs.
        if (Advertisement.IsReady (zone)) {
            Advertisement.Show (zone, options);
            Debug.Log ("Ad Shown");
        }
    }

    void AdCallbackhandler (ShowResult result) {
        switch (result) {
            case ShowResult.Finished:
                Debug.Log ("Ad Finished. Rewarding player...");
                break;
            case ShowResult.Skipped:
                Debug.Log ("Ad skipped. Son, I am dissapointed in you");
                break;
            case ShowResult.Failed:
                Debug.Log ("I swear this has never happened to me before");
                break;
        }
    }

    System.Collections.IEnumerator WaitForAd () {
        float currentTimeScale = Time.timeScale;
        Time.timeScale = 0f;

        yield return null;

        while (Advertisement.isShowing)
            yield return null;

        Time.timeScale = currentTimeScale;
    }

    public void ShowAdByPercentage (float percentage) {
        float randomNumber = Random.Range (0f, 1f);
        // With percentage 30 the roll must be below 0.3, so the ad shows about 30% of the time.
        if (randomNumber < percentage / 100) {
            ShowAd ("video");
        }
        Debug.Log (randomNumber);
    }
}
