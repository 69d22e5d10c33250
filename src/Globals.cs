/*
 * Shared static settings: three values kept in PlayerPrefs as ints, fixed identifiers for sharing,
 * ads, social and the store, and an in-memory interstitial counter that GameHandler advances and
 * resets.
 */
using UnityEngine;

public class Globals
{
    public static bool IsAudioMuted
	{
		// Any stored value above zero reads as true; the setter writes only 1 or 0.
		get { return PlayerPrefs.GetInt("IS_MUTED", 0) > 0; }
		set { PlayerPrefs.SetInt("IS_MUTED", (value == true) ? 1 : 0); }
	}

    public static bool IsTutorialCompleted
	{
		get { return PlayerPrefs.GetInt("TUTORIAL_COMPLETED", 0) > 0; }
		set { PlayerPrefs.SetInt("TUTORIAL_COMPLETED", (value == true) ? 1 : 0); }
	}

    public static int AppLaunchCount
    {
        get { return PlayerPrefs.GetInt("APP_LAUNCH_COUNT", 0); }
        set { PlayerPrefs.SetInt("APP_LAUNCH_COUNT", value); }
    }

    public static string ImageSharePath = Application.persistentDataPath + "/screenshot.png";

    public const string APP_HASHTAG = "#HitThePillar";

    public const string HEYZAP_PUBLISHER_ID = "YOUR_HEYZAP_PUBLISHER_ID";
    public const string FACEBOOK_PAGE_ID = "YOUR_FACEBOOK_PAGE_ID";

    public const string APP_URL = "https://play.google.com/store/apps/details?id=com.norritro.hitthepillar";

    public const string LEADERBOARD_ID = "YOUR_LEADERBOARD_ID";
    // Dynamic variables - not stored in PlayerPrefs
    public static int InterstitialAdStepCount       = 0;

    /// <summary>
    /// GameHandler tries an interstitial once InterstitialAdStepCount reaches this value; only a
    /// closed ad resets the count.
    /// </summary>
    public static int ShowInterstitialAdOnStepCount = 5;
}
