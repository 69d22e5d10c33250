/*
 * Offers coins for sharing a screenshot that shows the current score. Check is gated by the
 * tutorial and by a static per-session call count. It returns priority 200 when the score has
 * reached the highscore and 5 minutes have passed since the last offer, or when the score is above
 * half the highscore and 15 minutes have passed. A click takes a screenshot, saves it and opens
 * the share dialog. ShareDialogClosed, subscribed in Start and removed in OnDestroy, pays the
 * reward once on success and re-enables the button on failure.
 */
using UnityEngine;
using System.Collections;
using System;

public class ShareRewardNotification : Notification {
	/// <summary>
	/// Save keys for the last offer time, stored as a DateTime.ToBinary string, and for the number
	/// of completed shares.
	/// </summary>
	private const string SK_SHARE_REWARD_TIME_SHOWN = "timereceivedsharereward0165";
	private const string SK_SHARE_REWARD_COMPLETED_AMOUNT = "sksharecompletedamt105";

	/// <summary>
	/// Minutes since the last offer required when the score is above half the highscore, and the
	/// shorter wait used once it reaches the highscore.
	/// </summary>
	private const double TIME_DELAY = 15.0;
	private const double NEW_HIGHSCORE_TIME_DELAY = 5.0;

	public UnityEngine.UI.Text label;
	public UnityEngine.UI.Button button;
	public GameObject receivedObject;
	public UnityEngine.UI.Text receivedLabel;

	private NotificationAlertAnimation alertAnimation;
	private CanvasGroup canvasGroup;

	private Sound downSound;
	private Sound upSound;

	private AudioClip collectAudioClip;

	/// <summary>
	/// Coins per completed share, clamped to the last entry: 0 gives 100, 4 gives 15, and 5 or more
	/// give 5.
	/// </summary>
	private int[] rewardTable = new int[] { 100, 50, 40, 30, 15, 5 };
	private bool hasReportedShown = false;
	/// <summary>
	/// Failure analytics are sent only on the first cancel; hasSuccessfullyShared makes later
	/// dialog results return early after a payout.
	/// </summary>
	private bool hasCancelledShareDialog = false;
	private bool hasSuccessfullyShared = false;
	private bool isDown;

	/// <summary>
	/// Static, so it counts Check calls across all instances for the whole session.
	/// </summary>
	private static int CHECK_COUNT = 0;

	public override int Check () {
		if (!Globals.IsTutorialCompleted) {
			return 0;
		}

		CHECK_COUNT++;
		// Needs at least 7 calls, or 16 on the first launch: with AppLaunchCount 1, the first 15
		// calls return 0.
		if (CHECK_COUNT < 7 || (Globals.AppLaunchCount < 2 && CHECK_COUNT < 16)) {
			return 0;
		}

		string timeShownString = SaveHandler.ReadString(SK_SHARE_REWARD_TIME_SHOWN, "0");

		long temp = 0;
		if (Int64.TryParse(timeShownString, out temp)) {
			DateTime currentTime = System.DateTime.Now;
			DateTime timeShown = System.DateTime.FromBinary(temp);
			TimeSpan span = currentTime.Subtract(timeShown);

			int launchCount = Globals.AppLaunchCount;
			// Score divided by highscore: 60 of 100 gives 0.6, which is above 0.5, so 15 minutes
			// must have passed; 100 of 100 gives 1 and needs only 5.
			float highscoreStatus = (float)GameHandler.instance.score / GameHandler.instance.highscore;
			if ((highscoreStatus >= 1 && span.TotalMinutes >= NEW_HIGHSCORE_TIME_DELAY)
				|| (highscoreStatus > 0.5f && span.TotalMinutes >= TIME_DELAY)) {
				// The time is stored when the offer is made, not when a share happens, so the wait
				// counts from each offer.
				SaveHandler.WriteString(SK_SHARE_REWARD_TIME_SHOWN, System.DateTime.Now.ToBinary().ToString());

				return 200;
			}
		}

		return 0;
	}

	private void OnButtonDown (UnityEngine.EventSystems.BaseEventData eventData) {
		isDown = true;
		button.transform.localScale = Vector3.one * 1.05f;
		alertAnimation.bounceEnabled = false;
		downSound.Volume = 0.66f;
		downSound.Play();
	}
	
	private void OnButtonUp (UnityEngine.EventSystems.BaseEventData eventData) {
		isDown = false;
		button.transform.localScale = Vector3.one;
		alertAnimation.bounceEnabled = true;
	}
	
	private void OnButtonLeave (UnityEngine.EventSystems.BaseEventData eventData) {
		button.transform.localScale = Vector3.one;
	}
	
	private void OnButtonEnter (UnityEngine.EventSystems.BaseEventData eventData) {
		if (isDown) {
			button.transform.localScale = Vector3.one * 1.05f;
		}
	}

	private void OnButtonClick () {
		upSound.Volume = 0.66f;
		upSound.Play();

		// Disabling the button blocks repeat shares while the screenshot and dialog are pending;
		// ShareDialogClosed re-enables it on failure.
		button.enabled = false;

		GameHandler.instance.TakeScreenshot( () => {
			StartCoroutine(DelayedShare_Co());
		});
	}

	/// <summary>
	/// Runs after the screenshot callback: waits 0.05 seconds, saves the image to
	/// Globals.ImageSharePath, then waits 0.1 seconds more before opening the dialog.
	/// </summary>
	private IEnumerator DelayedShare_Co () {
		yield return new WaitForSeconds(0.05f);
		Screenshot.SaveScreenshotToFile(Globals.ImageSharePath);

		yield return new WaitForSeconds(0.1f);

		// The %SCORE% and %HASHTAG% placeholders in the localized text are replaced, and a store
		// link is appended to the message.
		string message = Localization.GetString("share-message");
		message = message.Replace("%SCORE%", GameHandler.instance.score.ToString());
		message = message.Replace("%HASHTAG%", "#HitThePillar");

		SimpleSocial.ShowShareDialog(Globals.ImageSharePath, message + " https://play.google.com/store/apps/details?id=com.norritro.hitthepillar");
	}

	void Start () {
		receivedObject.SetActive(false);
		
		canvasGroup = GetComponent<CanvasGroup>();
		alertAnimation = GetComponentInChildren<NotificationAlertAnimation>();
		
		canvasGroup.alpha = 0.0f;
		Go.to(canvasGroup, 0.4f, new GoTweenConfig().floatProp("alpha", 1.0f));
		Go.from(transform, 2.0f, new GoTweenConfig().vector3Prop("localScale", Vector3.one * 0.9f).setEaseType(GoEaseType.ElasticOut));
		
		StartCoroutine(Delayed_Co());
		
		downSound = Sound.Create(Resources.Load<AudioClip>("Sounds/ButtonDown"));
		upSound = Sound.Create(Resources.Load<AudioClip>("Sounds/ButtonUp"));
		collectAudioClip = Resources.Load<AudioClip>("Sounds/CollectAward");
		
		button.onClick.AddListener(OnButtonClick);
		UnityEngine.EventSystems.EventTrigger trigger = button.gameObject.AddComponent<UnityEngine.EventSystems.EventTrigger>();
		
		UnityEngine.EventSystems.EventTrigger.Entry entryDown = new UnityEngine.EventSystems.EventTrigger.Entry();
		entryDown.eventID = UnityEngine.EventSystems.EventTriggerType.PointerDown;
		entryDown.callback.AddListener(OnButtonDown);
		trigger.triggers.Add(entryDown);
		
		UnityEngine.EventSystems.EventTrigger.Entry entryUp = new UnityEngine.EventSystems.EventTrigger.Entry();
		entryUp.eventID = UnityEngine.EventSystems.EventTriggerType.PointerUp;
		entryUp.callback.AddListener(OnButtonUp);
		trigger.triggers.Add(entryUp);
		
		UnityEngine.EventSystems.EventTrigger.Entry entryExit = new UnityEngine.EventSystems.EventTrigger.Entry();
		entryExit.eventID = UnityEngine.EventSystems.EventTriggerType.PointerExit;
		entryExit.callback.AddListener(OnButtonLeave);
		trigger.triggers.Add(entryExit);
		
		UnityEngine.EventSystems.EventTrigger.Entry entryEnter = new UnityEngine.EventSystems.EventTrigger.Entry();
		entryEnter.eventID = UnityEngine.EventSystems.EventTriggerType.PointerEnter;
		entryEnter.callback.AddListener(OnButtonEnter);
		trigger.triggers.Add(entryEnter);

		SimpleSocial.ShareDialogClosed += ShareDialogClosed;
	}

	/// <summary>
	/// Handles each dialog close until one succeeds; after that it returns at once, so the reward
	/// is paid at most once per panel.
	/// </summary>
	private void ShareDialogClosed (bool succeeded) {
		if (hasSuccessfullyShared) {
			return;
		}

		if (!succeeded) {
			button.enabled = true;

			if (!hasCancelledShareDialog) {
				GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Share Reward Failed", 1);
			}
			hasCancelledShareDialog = true;
			return;
		}

		hasSuccessfullyShared = true;
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Share Reward Succeeded", 1);

		button.gameObject.SetActive(false);
		
		Debug.Log("Give reward.");
		receivedObject.SetActive(true);
		
		alertAnimation.SetColor(Color.white);
		Destroy(alertAnimation);

		Sound.CreateAndPlayOneShot(collectAudioClip);

		// Read before the increment below, so the first successful share pays 100.
		int timesCompleted = SaveHandler.ReadInt(SK_SHARE_REWARD_COMPLETED_AMOUNT, 0);
		int reward = rewardTable[Mathf.Clamp(timesCompleted, 0, rewardTable.Length-1)];
		GameHandler.instance.coins += reward;
		receivedLabel.text = "+" + reward;
		
		SaveHandler.WriteInt(SK_SHARE_REWARD_COMPLETED_AMOUNT, SaveHandler.ReadInt(SK_SHARE_REWARD_COMPLETED_AMOUNT, 0) + 1);
		
		Go.killAllTweensWithTarget(receivedObject.transform);
		receivedObject.transform.localScale = Vector3.one * 1.2f;
		Go.to(receivedObject.transform, 1.5f, new GoTweenConfig().vector3Prop("localScale", Vector3.one).setEaseType(GoEaseType.ElasticOut));
		
		MenuHandler.instance.FlashScreen(Color.white, 0.5f, 0.5f);
		
		if (!hasReportedShown && NotificationSystem.EventOnNotificationShown != null) {
			hasReportedShown = true;
			NotificationSystem.EventOnNotificationShown();
		}
	}

	private IEnumerator Delayed_Co () {
		yield return new WaitForSeconds(0.75f);
		if (!hasReportedShown && NotificationSystem.EventOnNotificationShown != null) {
			hasReportedShown = true;
			NotificationSystem.EventOnNotificationShown();
		}
	}

	void OnDestroy () {
		Go.killAllTweensWithTarget(canvasGroup);
		Go.killAllTweensWithTarget(transform);
		Go.killAllTweensWithTarget(receivedObject.transform);
		SimpleSocial.ShareDialogClosed -= ShareDialogClosed;
		if (downSound != null) {
			Destroy(downSound.gameObject);
		}
		if (upSound != null) {
			Destroy(upSound.gameObject);
		}

		// A panel destroyed without a successful share is counted as ignored.
		if (!hasSuccessfullyShared) {
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Share Reward Ignored", 1);
		}
	}
}
