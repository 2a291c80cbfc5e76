using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Shared ad settings, looked up by the object name "ads_bravanix".
/// </summary>
public class main_ads : MonoBehaviour {
	public bool versionPro;
	
	public string zoneId = string.Empty;
	
	public int rewardQty = 250;

	public int contador_ads;
	/// <summary>
	/// Count of counter steps after an ad before it wraps back to 0 and an ad can show again.
	/// </summary>
	public int num_videos_para_ad = 3;
	
	void Start() 
	{ 
		contador_ads = 0;
	}
}
