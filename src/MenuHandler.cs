/*
 * Runs the menu screens: it routes menu button clicks by GameObject name, fades the UI
 * CanvasGroups and flashes the screen. MenuButton reads isLocked to ignore input. Every fade goes
 * through FadeCanvasGroup, which keeps at most one tween per group in _fadeTweens and shows or
 * hides the group's GameObject around the fade. Awake publishes the static instance, and the
 * subscription to AdsHelper.AdsDisabled made there is removed in OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GameAnalyticsSDK;

public class MenuHandler : MonoBehaviour, IMenuButtonResponder
{
	/// <summary>
	/// Set in Awake, so it points to the most recently awakened handler.
	/// </summary>
	public static MenuHandler instance;
	
	public Text scoreLabel;
	public Text bestScoreLabel;
	public Text coinsLabel;
	public CanvasGroup backgroundFadeCanvasGroup;
	public CanvasGroup screenFlashCanvasGroup;
	public CanvasGroup gameTitleCanvasGroup;
	public CanvasGroup scoreLabelCanvasGroup;
	public CanvasGroup coinsLabelCanvasGroup;
	public CanvasGroup bestScoreLabelCanvasGroup;
	public CanvasGroup tapToPlayCanvasGroup;
	public CanvasGroup tapToRestartCanvasGroup;
	public CanvasGroup mainMenuButtonsCanvasGroup;
	public CanvasGroup gameOverButtonsCanvasGroup;
	public CanvasGroup tutorialButtonCanvasGroup;
	public CanvasGroup restorePurchasesButtonCanvasGroup;
	
	public Image muteButtonImage;
	public Sprite muteSprite;
	public Sprite unmuteSprite;
	
	public GameObject removeAdsButton;
	
	
	bool _isLocked;
	
	/// <summary>
	/// Running fade tween per group; an entry is removed when its tween completes or is replaced.
	/// </summary>
	Dictionary<CanvasGroup, GoTween> _fadeTweens = new Dictionary<CanvasGroup, GoTween>();


	public bool isLocked ()
	{
		return _isLocked;
	}
	
	public void setLocked (bool locked)
	{
		_isLocked = locked;
	}
	
	/// <summary>
	/// Groups digits in threes from the right with spaces, for example 1234567 becomes "1 234 567".
	/// </summary>
	public static string IntToStringWithThousandSeparator (int number)
	{
		string numberString = number.ToString();
		
		string result = string.Empty;
		
		int characterCounter = numberString.Length - 1;
		int separatorCounter = 0;
		
		while (characterCounter >= 0) {
			// Walks from the last digit to the first and puts a space after every third digit
			// counted from the right, but never after the last one.
			result = numberString[characterCounter] + (separatorCounter != 0 && separatorCounter % 3 == 0 ? " " : string.Empty) + result;
			characterCounter--;
			separatorCounter++;
		}
		
		return result;
	}
	
	/// <summary>
	/// Dispatch depends on the sender's GameObject name, so renaming a button in the scene stops
	/// its action.
	/// </summary>
	public void OnButtonClick (GameObject sender) {
		if (sender.name == "Actors") {
			SceneManager.LoadScene("ActorSelectScene");
		}
		else if (sender.name == "Leaderboard") {
			SimpleSocial.ShowLeaderboardUI("YOUR_LEADERBOARD_ID");
		}
		else if (sender.name == "Facebook") {
			GameAnalytics.NewDesignEvent("Facebook Button Click", 1f);
			SimpleSocial.OpenFacebookPage("YOUR_FACEBOOK_PAGE_ID", "YOUR_FACEBOOK_PAGE_ID");
		}
		else if (sender.name == "Rate") {
			Application.OpenURL("https://play.google.com/store/apps/details?id=com.norritro.hitthepillar");
		}
		else if (sender.name == "Mute") {
			// The assignment flips the flag, and the if tests the new value; muted shows
			// unmuteSprite and silences the AudioListener.
			if (Globals.IsAudioMuted = !Globals.IsAudioMuted) {
				muteButtonImage.sprite = unmuteSprite;
				AudioListener.volume = 0f;
			}
			else {
				muteButtonImage.sprite = muteSprite;
				AudioListener.volume = 1f;
			}
		}
		else if (sender.name == "Share") {
			// The share dialog opens only after the screenshot callback has run.
			GameHandler.instance.TakeScreenshot(() => {
				StartCoroutine(DelayedShare_Co());
				
			});
		}
		else if (sender.name == "RemoveAds") {
			IAPHandler.PurchaseRemoveAds();
		}
		else if (sender.name == "RestorePurchasesButton") {
			IAPHandler.RestorePurchases();
		}
		else if (sender.name == "TutorialButton") {
			GameHandler.shouldRunTutorial = true;
			
			SceneManager.LoadScene("GameScene");
		}
	}
	
	IEnumerator DelayedShare_Co ()
	{
		// The short waits let a frame pass before the file is written and before the dialog reads
		// it.
		yield return new WaitForSeconds(0.05f);
		
		Screenshot.SaveScreenshotToFile(Globals.ImageSharePath);
		
		yield return new WaitForSeconds(0.1f);

		string message = Localization.GetString("share-message");		
		// Fills the localized template's placeholders with the current score and the hashtag.
		message = message.Replace("%SCORE%", GameHandler.instance.score.ToString());
		message = message.Replace("%HASHTAG%", "#HitThePillar");
		SimpleSocial.ShowShareDialog(Globals.ImageSharePath, message + " https://play.google.com/store/apps/details?id=com.norritro.hitthepillar");
	}

	public void FlashScreen (Color32 color, float startAlpha, float duration)
	{
		Color c = (Color)color;
		// The color's own alpha is ignored; the flash opacity comes only from the canvas group,
		// which starts at startAlpha and fades to 0 and is then hidden.
		c.a = 1f;
		
		screenFlashCanvasGroup.gameObject.GetComponent<Image>().color = c;
		
		screenFlashCanvasGroup.alpha = startAlpha;
		
		FadeCanvasGroup(screenFlashCanvasGroup, 0f, duration);
	}
	
	public void FadeBackground (float alpha, float duratioh)
	{
		FadeCanvasGroup(backgroundFadeCanvasGroup, alpha, duratioh);
	}
	
	public void FadeGameTitle (float alpha, float duration)
	{
		FadeCanvasGroup(gameTitleCanvasGroup, alpha, duration);
	}
	
	public void FadeScoreLabel (float alpha, float duration)
	{
		FadeCanvasGroup(scoreLabelCanvasGroup, alpha, duration);
	}

	public void FadeCoinsLabel (float alpha, float duration)
	{
		FadeCanvasGroup(coinsLabelCanvasGroup, alpha, duration);
	}
	
	public void FadeBestScoreLabel (float alpha, float duration)
	{
		FadeCanvasGroup(bestScoreLabelCanvasGroup, alpha, duration);
	}
	
	public void FadeTapToPlayLabel (float alpha, float duration)
	{
		FadeCanvasGroup(tapToPlayCanvasGroup, alpha, duration);
	}
	
	public void FadeTapToRestartLabel (float alpha, float duration)
	{
		FadeCanvasGroup(tapToRestartCanvasGroup, alpha, duration);
	}
	
	/// <summary>
	/// The tutorial button sits in its own group but always fades with the main menu buttons.
	/// </summary>
	public void FadeMainMenuButtons (float alpha, float duration)
	{
		FadeCanvasGroup(tutorialButtonCanvasGroup, alpha, duration);
		FadeCanvasGroup(mainMenuButtonsCanvasGroup, alpha, duration);
	}
	
	public void FadeGameOverButtons (float alpha, float duration)
	{
		FadeCanvasGroup(restorePurchasesButtonCanvasGroup, alpha, duration);
		FadeCanvasGroup(gameOverButtonsCanvasGroup, alpha, duration);
	}
	
	/// <summary>
	/// Cancels any running fade on the group first, so two tweens never drive the same alpha. With
	/// a positive duration it tweens to the clamped alpha; otherwise it sets the alpha at once. In
	/// both cases a target of 0 or less deactivates the GameObject, after the tween or right away.
	/// </summary>
	public void FadeCanvasGroup (CanvasGroup canvasGroup, float toAlpha, float duration)
	{
		if (_fadeTweens.ContainsKey(canvasGroup)) {
			if (_fadeTweens[canvasGroup] != null) {
				_fadeTweens[canvasGroup].destroy();
			}
			_fadeTweens.Remove(canvasGroup);
		}
		
		// Activated before fading, so a fade-in from a hidden group is visible.
		canvasGroup.gameObject.SetActive(true);
		
		if (duration > 0) {
			GoTween tween = Go.to(canvasGroup, duration, 
				new GoTweenConfig().
				floatProp("alpha", Mathf.Clamp01(toAlpha)).
				onComplete(t => {
				if (toAlpha <= 0) {
					canvasGroup.gameObject.SetActive(false);
				}
				_fadeTweens.Remove(canvasGroup);
			}));
			
			_fadeTweens.Add(canvasGroup, tween);
		}
		else {
			if (toAlpha <= 0) {
				canvasGroup.gameObject.SetActive(false);
			}
			canvasGroup.alpha = toAlpha;
		}
	}
	
	void Awake ()
	{
		instance = this;
		
		if (Globals.IsAudioMuted) {
			muteButtonImage.sprite = unmuteSprite;
		}
		else {
			muteButtonImage.sprite = muteSprite;
		}
		
		if (!AdsHelper.IsAdsEnabled) {
			Destroy(removeAdsButton);
		}
		
		// The event is reached through the type rather than an instance, so it is unsubscribed in
		// OnDestroy to stop it calling a destroyed handler.
		AdsHelper.AdsDisabled += new System.Action(AdsRemoved);
	}
	
	void AdsRemoved ()
	{
		if (removeAdsButton != null) {
			Destroy(removeAdsButton);
		}
	}
	
	void OnDestroy ()
	{
		foreach (CanvasGroup canvasGroup in _fadeTweens.Keys) {
			if (_fadeTweens[canvasGroup] != null) {
				_fadeTweens[canvasGroup].destroy();
			}
		}
		
		// A new delegate on the same method removes the earlier one, since delegate removal
		// compares the target and the method.
		AdsHelper.AdsDisabled -= new System.Action(AdsRemoved);
	}
}
