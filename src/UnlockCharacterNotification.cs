/*
 * Offers to spend 100 coins to unlock a random locked character. Check returns priority 3 when at
 * least one default-locked actor exists and the player has 100 or more coins. A click deducts the
 * coins, unlocks and selects a random actor, and shows a copy of it with its name on a swaying
 * container in front of the main camera. Start fades the panel in, wires the press feedback and
 * reports the panel as shown after 0.75 seconds, unless a click already did.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UnlockCharacterNotification : Notification {
	private const string ANALYTICS_UNLOCK_CHARACTER_KEY = "Character Unlock";

	public UnityEngine.UI.Text nameLabel;
	public UnityEngine.UI.Button button;
	/// <summary>
	/// Hidden on click; a null array skips the loop.
	/// </summary>
	public GameObject[] objectsToHideAfterReceived;

	private NotificationAlertAnimation alertAnimation;
	private CanvasGroup canvasGroup;

	private bool hasReportedShown = false;
	
	private Sound downSound;
	private AudioClip collectAudioClip;

	private bool isDown;

	public override int Check () {
		// Uses the same 100-coin cost that OnButtonClick deducts.
		if (ActorHandler.GetAllDefaultLockedActors().Count < 1 || GameHandler.instance.coins < 100) {
			return 0;
		}

		return 3;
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

		button.gameObject.SetActive(false);

		if (objectsToHideAfterReceived != null) {
			for (int i=objectsToHideAfterReceived.Length-1; i>=0; i--) {
				objectsToHideAfterReceived[i].SetActive(false);
			}
		}

		List<Actor> lockedActors = ActorHandler.GetAllDefaultLockedActors();
		// If no locked actor remains, the click still hides the button and the listed objects but
		// takes no coins.
		if (lockedActors.Count < 1) {
			return;
		}

		GameHandler.instance.coins -= 100;

		// Random.Range with ints excludes the upper bound, so any index from 0 to Count-1 can be
		// picked.
		Actor actor = lockedActors[UnityEngine.Random.Range(0, lockedActors.Count)];
		actor.isLocked = false;
		ActorHandler.SetSelectedActor(actor);

		// The container is a child of the main camera, 5 units ahead, so the preview moves with
		// the view.
		GameObject container = new GameObject("ActorContainer");
		container.transform.parent = Camera.main.transform;
		container.transform.localPosition = new Vector3(0, 0, 5);
		container.transform.localRotation = Quaternion.identity;
		container.transform.localScale = Vector3.one;

		GameObject actorInstance = (GameObject)Instantiate(actor.gameObject);
		actorInstance.transform.parent = container.transform;
		actorInstance.transform.localPosition = new Vector3(0, 0, 0);
		actorInstance.transform.localScale = Vector3.one * 0.2f;
		// Faces the actor toward a point 0.66 below the camera, then turns it 270 degrees about
		// the up axis.
		actorInstance.transform.LookAt(container.transform.parent.position + new Vector3(0, -0.66f, 0));
		actorInstance.transform.rotation *= Quaternion.AngleAxis(270, Vector3.up);

		// Kept in tweensToDestroy because OnDestroy kills tweens by target only for this panel and
		// its canvas group, not for the actor copy.
		tweensToDestroy.Add(Go.to(actorInstance.transform, 2, new GoTweenConfig().vector3Prop("localScale", Vector3.one * 0.5f).setEaseType(GoEaseType.ElasticOut)));
		
		// The sway runs on the container, 45 degrees about Y, at twice the component's default
		// duration.
		SwayAnimation swayAnimation = container.AddComponent<SwayAnimation>();
		swayAnimation.degrees = 45;
		swayAnimation.duration *= 2;
		swayAnimation.axis = SwayAnimation.RotationAxis.Y;

		nameLabel.text = actor.displayName;
		nameLabel.gameObject.SetActive(true);

		// One display name gets its label moved to a local y of 420.
		if (actor.displayName == "Tophat") {
			Vector3 pos = nameLabel.GetComponent<RectTransform>().localPosition;
			pos.y = 420;
			nameLabel.GetComponent<RectTransform>().localPosition = pos;
		}

		alertAnimation.SetColor(Color.white);
		Destroy(alertAnimation);

		MenuHandler.instance.FlashScreen(Color.white, 0.5f, 0.5f);
		
		if (!hasReportedShown && NotificationSystem.EventOnNotificationShown != null) {
			hasReportedShown = true;
			NotificationSystem.EventOnNotificationShown();
		}

		GameAnalyticsSDK.GameAnalytics.NewDesignEvent(ANALYTICS_UNLOCK_CHARACTER_KEY, 1);
	}

	void Start () {
		canvasGroup = GetComponent<CanvasGroup>();
		alertAnimation = GetComponentInChildren<NotificationAlertAnimation>();

		nameLabel.gameObject.SetActive(false);

		canvasGroup.alpha = 0.0f;
		Go.to(canvasGroup, 0.4f, new GoTweenConfig().floatProp("alpha", 1.0f));
		Go.from(transform, 2.0f, new GoTweenConfig().vector3Prop("localScale", Vector3.one * 0.9f).setEaseType(GoEaseType.ElasticOut));

		StartCoroutine(Delayed_Co());

		downSound = Sound.Create(Resources.Load<AudioClip>("Sounds/ButtonDown"));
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
	}

	private IEnumerator Delayed_Co () {
		yield return new WaitForSeconds(0.75f);
		if (!hasReportedShown && NotificationSystem.EventOnNotificationShown != null) {
			hasReportedShown = true;
			NotificationSystem.EventOnNotificationShown();
		}
	}

	/// <summary>
	/// Tweens on objects outside this panel, destroyed one by one in OnDestroy.
	/// </summary>
	private List<GoTween> tweensToDestroy = new List<GoTween>();

	void OnDestroy () {
		Go.killAllTweensWithTarget(canvasGroup);
		Go.killAllTweensWithTarget(transform);
		for (int i=0; i<tweensToDestroy.Count; i++) {
			tweensToDestroy[i].destroy();
		}
		if (downSound != null) {
			Destroy(downSound.gameObject);
		}
	}
}
