/*
 * Shows a free coin gift that the player collects by tapping a button. Check returns priority 2
 * once more than four games have been played and no gift has been collected yet. After that, it
 * returns 2 once 120 minutes have passed since the last collection. Start fades the panel in,
 * wires the press feedback and reports the panel as shown after 0.75 seconds. OnButtonClick pays
 * coins from a shrinking table, saves the time and the count, and plays the reward effects.
 */
using UnityEngine;
using System.Collections;
using System;


public class FreeGiftNotification : Notification {
	/// <summary>
	/// Save keys for the last collection time, stored as a DateTime.ToBinary string, and for the
	/// number of gifts collected so far.
	/// </summary>
	private const string SK_FREE_GIFT_TIME_RECEIVED = "skfr892gt5rcvd1";
	private const string SK_FREE_GIFTS_RECEIVED_AMOUNT = "skfrgamtrcvd505";
	private const string ANALYTICS_FREE_GIFT_OPEN_AMOUNT_KEY = "Free Gift Open";

	/// <summary>
	/// Minutes that must pass since the last collection before Check offers the gift again.
	/// </summary>
	private const double TIME_DELAY = 120.0;

	public UnityEngine.UI.Button button;
	public GameObject receivedObject;
	public UnityEngine.UI.Text receivedLabel;

	private Sound downSound;
	private AudioClip collectAudioClip;

	private NotificationAlertAnimation alertAnimation;
	private CanvasGroup canvasGroup;

	/// <summary>
	/// Coins per collection, indexed by the number already collected and clamped to the last entry:
	/// 0 gives 100, 1 gives 50, 2 gives 40, and 3 or more give 30.
	/// </summary>
	private int[] rewardTable = new int[] { 100, 50, 40, 30 };
	/// <summary>
	/// Set by whichever comes first, the delayed coroutine or a click, so EventOnNotificationShown
	/// fires once for this instance.
	/// </summary>
	private bool hasReportedShown = false;

	/// <summary>
	/// True between pointer down and pointer up, so re-entering the button while it is held
	/// restores the pressed scale.
	/// </summary>
	private bool isDown;

	public override int Check () {
		int timesReceived = SaveHandler.ReadInt(SK_FREE_GIFTS_RECEIVED_AMOUNT, 0);
		// Before the first collection the time check is skipped, and the gift waits only on the
		// games-played count.
		if (timesReceived < 1) {
			if (GameHandler.instance.totalGamesPlayed > 4) {
				return 2;
			} else {
				return 0;
			}
		}
		
		string timeShownString = SaveHandler.ReadString(SK_FREE_GIFT_TIME_RECEIVED, "0");
		
		long temp = 0;
		// A saved value that fails to parse falls through to the final return of 0, so the gift is
		// not offered.
		if (Int64.TryParse(timeShownString, out temp)) {
			DateTime currentTime = System.DateTime.Now;
			DateTime timeShown = System.DateTime.FromBinary(temp);
			// Local clock difference: collected at 10:00 and checked at 12:01 gives 121 minutes,
			// which passes the 120-minute gate.
			double minutes = currentTime.Subtract(timeShown).TotalMinutes;
			if (minutes >= TIME_DELAY) {
				return 2;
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
		Sound.CreateAndPlayOneShot(collectAudioClip);

		// Hiding the button prevents a second collection from this panel.
		button.gameObject.SetActive(false);

		Debug.Log("Give free gift.");
		receivedObject.SetActive(true);

		alertAnimation.SetColor(Color.white);
		Destroy(alertAnimation);

		SaveHandler.WriteString(SK_FREE_GIFT_TIME_RECEIVED, System.DateTime.Now.ToBinary().ToString());

		int timesReceived = SaveHandler.ReadInt(SK_FREE_GIFTS_RECEIVED_AMOUNT, 0);
		// Read before the count is incremented below, so the first collection reads 0 and pays
		// 100.
		int reward = rewardTable[Mathf.Clamp(timesReceived, 0, rewardTable.Length-1)];
		GameHandler.instance.coins += reward;
		receivedLabel.text = "+" + reward;

		SaveHandler.WriteInt(SK_FREE_GIFTS_RECEIVED_AMOUNT, SaveHandler.ReadInt(SK_FREE_GIFTS_RECEIVED_AMOUNT, 0) + 1);

		Go.killAllTweensWithTarget(receivedObject.transform);
		receivedObject.transform.localScale = Vector3.one * 1.2f;
		Go.to(receivedObject.transform, 1.5f, new GoTweenConfig().vector3Prop("localScale", Vector3.one).setEaseType(GoEaseType.ElasticOut));

		MenuHandler.instance.FlashScreen(Color.white, 0.5f, 0.5f);

		// A click made before the 0.75-second delay reports the notification as shown here
		// instead.
		if (!hasReportedShown && NotificationSystem.EventOnNotificationShown != null) {
			hasReportedShown = true;
			NotificationSystem.EventOnNotificationShown();
		}

		GameAnalyticsSDK.GameAnalytics.NewDesignEvent(ANALYTICS_FREE_GIFT_OPEN_AMOUNT_KEY, 1);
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
		collectAudioClip = Resources.Load<AudioClip>("Sounds/CollectAward");

		button.onClick.AddListener(OnButtonClick);
		// The EventTrigger is added at runtime so that pointer down, up, exit and enter drive the
		// pressed scale and sound, alongside onClick.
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
	}

	private IEnumerator Delayed_Co () {
		yield return new WaitForSeconds(0.75f);
		if (!hasReportedShown && NotificationSystem.EventOnNotificationShown != null) {
			hasReportedShown = true;
			NotificationSystem.EventOnNotificationShown();
		}
	}

	/// <summary>
	/// Kills the tweens started on this panel and destroys the downSound object created in Start.
	/// </summary>
	void OnDestroy () {
		Go.killAllTweensWithTarget(canvasGroup);
		Go.killAllTweensWithTarget(transform);
		Go.killAllTweensWithTarget(receivedObject.transform);
		if (downSound != null) {
			Destroy(downSound.gameObject);
		}
	}
}
