/*
 * Draws an immediate-mode button in the top-left corner that shows a Unity ad when clicked.
 */
using UnityEngine.Advertisements;
using UnityEngine;
using UnityEngine.UI;

public class UnityAdsButton: MonoBehaviour
{

    void OnGUI()
    {
        var buttonRect = new Rect(10, 10, 150, 50);
        // The label only reflects readiness; clicking calls Show in either state.
        string buttonText = Advertisement.IsReady() ? "Show Ad" : "Waiting...";
        if (GUI.Button(buttonRect, buttonText))
        {
            Advertisement.Show();
        }
    }
}
