/*
 * Shows Unity Ads video ads. mostrar_anuncio shows one at once, and ienum_mostrar_anuncio first
 * checks every half second until ads are initialized and ready.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

public class ShowAdOnStart: MonoBehaviour
{
    
    /// <summary>
    /// Waits the same way, but shows nothing when ready.
    /// </summary>
    IEnumerator Start()
    {
        while (!Advertisement.isInitialized || !Advertisement.IsReady())
        {
            yield return new WaitForSeconds(0.5f);
        }
    }


    public void mostrar_anuncio()
    {
        Advertisement.Show();
    }

    IEnumerator ienum_mostrar_anuncio()
    {
        while (!Advertisement.isInitialized || !Advertisement.IsReady())
        {
            yield return new WaitForSeconds(0.5f);
        }
        Advertisement.Show();
    }
}
