/*
 * Notification that offers a rewarded video ad. Check returns 100 only when a rewarded ad is
 * available and the interstitial step count is on the last step of its cycle; otherwise it returns
 * 0. Start fades and scales the notification in, wires pointer events for a press effect, and
 * subscribes to the ad completed and ad failed events. Completing an ad pays coins from a table
 * that shrinks with each reward already given. NotificationSystem's shown event fires at most
 * once, either after a delay or from an ad result.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;

public class VideoRewardNotification : Notification
{
	/// <summary>
	/// Saved count of rewards already given; it indexes rewardTable.
	/// </summary>
	private const string SK_SHARE_REWARD_COMPLETED_AMOUNT = "skvdeorwardgift102";

	public Text label;
	public Button button;
	public GameObject receivedObject;
	public Text receivedLabel;

	private NotificationAlertAnimation alertAnimation;
	private CanvasGroup canvasGroup;
	private Sound downSound;
	private Sound upSound;
	/// <summary>
	/// Coins paid by the number of earlier rewards; from the fifth reward on, every reward pays 20.
	/// </summary>
	private int[] rewardTable = new int[] { 100, 50, 40, 30, 20 };
	private bool hasReportedShown;
	private AudioClip collectAudioClip;
	private bool isDown;

	public override int Check ()
	{
		// For example, with ShowInterstitialAdOnStepCount set to 5, step counts 4, 9 and 14 give
		// currentStep 4 and qualify.
		int currentStep = Globals.InterstitialAdStepCount % Globals.ShowInterstitialAdOnStepCount;
		if (AdsHelper.IsIncentivizedAdAvailable && currentStep == Globals.ShowInterstitialAdOnStepCount - 1)
			return 100;

		return 0;
	}

	private void OnButtonDown (BaseEventData eventData)
	{
		// The press is remembered so that re-entering the button while it is still held restores
		// the pressed scale.
		isDown = true;
		button.transform.localScale = Vector3.one * 1.05f;
		alertAnimation.bounceEnabled = false;

		downSound.Volume = 0.66f;
		downSound.Play ();
	}

	private void OnButtonUp (BaseEventData eventData)
	{
		isDown = false;
		button.transform.localScale = Vector3.one;
		alertAnimation.bounceEnabled = true;
	}

	/// <summary>
	/// Only the scale is reset; isDown stays set so that OnButtonEnter can restore the pressed
	/// look.
	/// </summary>
	private void OnButtonLeave (BaseEventData eventData)
	{
		button.transform.localScale = Vector3.one;
	}
	
	private void OnButtonEnter (BaseEventData eventData)
	{
		if (isDown) {
			button.transform.localScale = Vector3.one * 1.05f;
		}
	}

	private void OnButtonClick ()
	{
		upSound.Volume = 0.66f;
		upSound.Play ();
		
		// Hiding the button stops a second ad request while the first one runs.
		button.gameObject.SetActive (false);
		AdsHelper.ShowIncentivizedAdIfAvailable ();
	}

	private void Start ()
	{
		receivedObject.SetActive (false);
		canvasGroup = GetComponent<CanvasGroup> ();
		alertAnimation = GetComponentInChildren<NotificationAlertAnimation> ();

		canvasGroup.alpha = 0;
		Go.to (canvasGroup, 0.40f, new GoTweenConfig ().floatProp ("alpha", 1));
		// Go.from animates from 0.9 scale up to the current scale with an elastic overshoot.
		Go.from (transform, 2.0f, new GoTweenConfig ()
		         .vector3Prop ("localScale", Vector3.one * 0.9f)
		         .setEaseType (GoEaseType.ElasticOut));

		StartCoroutine (Delayed_Co ());

		downSound = Sound.Create (Resources.Load<AudioClip> ("Sounds/ButtonDown"));
		upSound = Sound.Create (Resources.Load<AudioClip> ("Sounds/ButtonUp"));
		collectAudioClip = Resources.Load<AudioClip> ("Sounds/CollectAward");


		// The click performs the action; the EventTrigger entries only drive the press scale, the
		// sound and the bounce.
		button.onClick.AddListener (OnButtonClick);
		EventTrigger trigger = button.gameObject.AddComponent<EventTrigger> ();
		EventTrigger.Entry entry1 = new EventTrigger.Entry ();
		entry1.eventID = EventTriggerType.PointerDown;
		entry1.callback.AddListener (OnButtonDown);
		trigger.triggers.Add (entry1);
		EventTrigger.Entry entry2 = new EventTrigger.Entry ();
		entry2.eventID = EventTriggerType.PointerUp;
		entry2.callback.AddListener (OnButtonUp);
		trigger.triggers.Add (entry2);
		EventTrigger.Entry entry3 = new EventTrigger.Entry ();
		entry3.eventID = EventTriggerType.PointerExit;
		entry3.callback.AddListener (OnButtonLeave);
		trigger.triggers.Add (entry3);
		EventTrigger.Entry entry4 = new EventTrigger.Entry ();
		entry4.eventID = EventTriggerType.PointerEnter;
		entry4.callback.AddListener (OnButtonEnter);
		trigger.triggers.Add (entry4);

		// These AdsHelper events are static, so OnDestroy removes both handlers to keep them from
		// reaching a destroyed object.
		AdsHelper.IncentivizedAdCompleted += IncentivizedVideoAdCompleted;
		AdsHelper.IncentivizedAdFailed += IncentivizedVideoAdFailed;
	}

	/// <summary>
	/// Reports the notification as shown after 0.75 seconds unless an ad result has already
	/// reported it.
	/// </summary>
	private IEnumerator Delayed_Co ()
	{
		yield return new WaitForSeconds (0.75f);

		if (!hasReportedShown && NotificationSystem.EventOnNotificationShown != null) {
			hasReportedShown = true;
			NotificationSystem.EventOnNotificationShown ();
		}
	}

	private void IncentivizedVideoAdCompleted ()
	{
		Debug.Log ("Give reward.");
		receivedObject.SetActive (true);
		alertAnimation.SetColor (Color.white);
		// The alert is set to white and then its animation component is removed, so it stops
		// animating.
		Destroy (alertAnimation);
		
		Sound.CreateAndPlayOneShot (collectAudioClip);
		// Resets the step count that Check tests.
		Globals.InterstitialAdStepCount = 0;

		int completedAmount = SaveHandler.ReadInt (SK_SHARE_REWARD_COMPLETED_AMOUNT, 0);
		// For example, the third reward has completedAmount 2 and pays 40; the sixth has 5, which
		// clamps to 4 and pays 20.
		int rewardAmount = rewardTable [Mathf.Clamp (completedAmount, 0, rewardTable.Length - 1)];
		GameHandler.instance.coins = GameHandler.instance.coins + rewardAmount;

		receivedLabel.text = ("+" + rewardAmount.ToString ());
		// The counter is read again and increased by one, so the next reward uses the next table
		// entry.
		SaveHandler.WriteInt (SK_SHARE_REWARD_COMPLETED_AMOUNT, SaveHandler.ReadInt (SK_SHARE_REWARD_COMPLETED_AMOUNT, 0) + 1);

		Go.killAllTweensWithTarget (receivedObject.transform);
		// Starts at 1.2 scale and settles elastically to 1, giving a pop effect.
		receivedObject.transform.localScale = Vector3.one * 1.2f;
		Go.to (receivedObject.transform, 1.5f, new GoTweenConfig ().vector3Prop ("localScale", Vector3.one).setEaseType (GoEaseType.ElasticOut));

		MenuHandler.instance.FlashScreen (Color.white, 0.5f, 0.5f);

		// Uses the same guard as Delayed_Co, so only the first of the delay or an ad result
		// reports the notification.
		if (!hasReportedShown && NotificationSystem.EventOnNotificationShown != null) {
			hasReportedShown = true;
			NotificationSystem.EventOnNotificationShown ();
		}
	}

	private void IncentivizedVideoAdFailed ()
	{
		label.gameObject.SetActive (false);
		if (!hasReportedShown && NotificationSystem.EventOnNotificationShown != null) {
			hasReportedShown = true;
			NotificationSystem.EventOnNotificationShown ();
		}
	}

	private void OnDestroy ()
	{
		// Stops tweens on all three targets so that none of them touch destroyed objects.
		Go.killAllTweensWithTarget (canvasGroup);
		Go.killAllTweensWithTarget (transform);
		Go.killAllTweensWithTarget (receivedObject.transform);

		AdsHelper.IncentivizedAdCompleted -= IncentivizedVideoAdCompleted;
		AdsHelper.IncentivizedAdFailed -= IncentivizedVideoAdFailed;
		if (downSound != null) {
			Destroy (downSound.gameObject);
		}
	}
}
