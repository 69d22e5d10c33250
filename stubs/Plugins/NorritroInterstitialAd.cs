// Stand-in of the NorritroInterstitialAd cross-promotion interstitial plug-in: logs the request.
using UnityEngine;

public static class NorritroInterstitialAd
{
	public static void LoadAndShow(string appId)
	{
		Debug.Log("NorritroInterstitialAd: load and show for " + appId);
	}
}
