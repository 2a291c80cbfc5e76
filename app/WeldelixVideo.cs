/*
 * Downloads one video from urlPath into the app's persistent data folder and then plays it full
 * screen from there. videoState drives videoPressed. At 0 it goes through mostrar_anuncio, which
 * either shows an ad whose callback starts the download or starts it directly. f_descargar sets 1
 * and runs DownloadFile, which sets 2 on success or 0 on failure. Start sets 2 at once when the
 * file already exists, and presses while at 1 do nothing.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System.ComponentModel;
using UnityEngine.Advertisements;

public class WeldelixVideo : MonoBehaviour {
	private main_ads script_ads;

	public string urlPath;
	public string fileName;

	public GameObject cortina;
	public GameObject descargar;
	public GameObject cargando;

	private int videoState;//0:Inicio 1:Cargando 2:Izan
	// Use this for initialization
	void Start () {
		script_ads = GameObject.Find("ads_bravanix").GetComponent<main_ads> ();

		if (File.Exists(Application.persistentDataPath +"/"+fileName))
		{
			videoState = 2;
			cortina.SetActive(false);
		}
		else
		{
			videoState = 0;
		}
	}

	public void mostrar_anuncio()
	{
		if (script_ads.versionPro) {
			f_descargar ();
		} else {
			// The counter lives in main_ads and main_cronometro shares it. With num_videos_para_ad
			// at 3: a call at 0 shows an ad and steps to 1, calls at 1 and 2 step up and download,
			// and a call at 3 resets to 0 and downloads.
			if (script_ads.contador_ads == 0) {
				if (Advertisement.IsReady ()) {
					var options = new ShowOptions { resultCallback = HandleShowResult };
					Advertisement.Show ("video", options);

					script_ads.contador_ads++;
				}
			} else if (script_ads.contador_ads == script_ads.num_videos_para_ad) {
				script_ads.contador_ads = 0;
				f_descargar ();
			} else {
				script_ads.contador_ads++;
				f_descargar ();
			}
		}
	}

	private void HandleShowResult(ShowResult result)
	{
		switch (result)
		{
		case ShowResult.Finished:
			Debug.Log("Video completed. User rewarded " + script_ads.rewardQty + " credits.");
			break;
		case ShowResult.Skipped:
			Debug.LogWarning("Video was skipped.");
			// A skip resets the count, so the next call shows an ad again; every result still goes
			// on to download.
			script_ads.contador_ads = 0;
			break;
		case ShowResult.Failed:
			Debug.LogError("Video failed to show.");
			break;
		}

		f_descargar ();
	}

	public void f_descargar()
	{
		videoState = 1;

		descargar.SetActive (false);
		cargando.SetActive (true);
		StartCoroutine(DownloadFile());
	}

	public void videoPressed()
	{
		if (videoState == 0)
		{
			mostrar_anuncio();
		}
		else if (videoState == 2)
		{
			Handheld.PlayFullScreenMovie (Application.persistentDataPath + "/" + fileName, Color.black, FullScreenMovieControlMode.Full);
		}
	}

	IEnumerator DownloadFile()
	{
		WWW www = new WWW(urlPath);
		Debug.Log (urlPath);

		yield return www;

		if(string.IsNullOrEmpty(www.error))
		{
			string fullPath = Application.persistentDataPath + "/" + fileName;
			File.WriteAllBytes (fullPath, www.bytes);
			Debug.Log (fullPath);

			videoState = 2;

			cortina.SetActive(false);
		}
		else
		{
			videoState = 0;

			descargar.SetActive (true);
			cargando.SetActive (false);
		}
	}

	private void DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
	{
		if (e.Error == null) {
			videoState = 2;
		}
		else
		{
			videoState = 0;
		}
	}
}
