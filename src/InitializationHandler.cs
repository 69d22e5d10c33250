using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class InitializationHandler : MonoBehaviour
{
	void Awake()
	{
        Application.targetFrameRate = 60;

        Globals.AppLaunchCount++;

		if (Globals.IsAudioMuted == true)
			AudioListener.volume = 0f;
		else
			AudioListener.volume = 1f;

        // Skips the launch interstitial on the very first launch.
        if (AdsHelper.IsAdsEnabled && Globals.AppLaunchCount > 1)
        {
            NorritroInterstitialAd.LoadAndShow ("com.norritro.hitthepillar");
        }

        AdsHelper.InitializeWithManualFetching (Globals.HEYZAP_PUBLISHER_ID);

        SimpleSocial.SignIn ();

		//Using this method to make the device warm up at this step
		//before the app launches to load assets in realtime
		Sound sound;

		// Plays each clip silently once at startup so it is loaded before gameplay needs it.
		sound = Sound.Create(Resources.Load<AudioClip>("Sounds/GameStart"));
		sound.Volume = 0f;
		sound.Play();

		sound = Sound.Create(Resources.Load<AudioClip>("Sounds/GameOver"));
		sound.Volume = 0f;
		sound.Play();
	}

	void Start()
	{
		StartCoroutine(DelayedStart());
	}

	IEnumerator DelayedStart()
	{
		// Holds the init scene for 3 seconds before loading the game.
		yield return new WaitForSeconds(3f);

		SceneManager.LoadScene("GameScene");
	}
}
