/*
 * Opens a given URL through Unity's Application.OpenURL, for calls from UI events.
 */
using UnityEngine;


public class AbrirURL : MonoBehaviour
{

    public void OpenURL(string url)
    {

        Application.OpenURL(url);

    }

}
