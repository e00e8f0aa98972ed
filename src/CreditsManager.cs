/*
 * Public methods open two fixed external web pages through Application.OpenURL.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreditsManager : MonoBehaviour
{
    public void openGPlus()
    {
        Application.OpenURL("https://plus.google.com/u/0/+ExampleComposer");
    }

    public void openYoutube()
    {
        Application.OpenURL("https://www.youtube.com/channel/EXAMPLE_CHANNEL_ID/featured");
    }
}
