/*
 * Shows the player's coin count out of 100 as a notification. Check decides whether it should
 * appear, Start announces it, fades it in and fills the label, and OnDestroy ends its tweens.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class CoinsUntilNextCharacterNotification : Notification
{
	public Text coinsLabel;
	
	List<GoTween> _tweens = new List<GoTween>();
	
	public override int Check ()
	{
		notifySound = false;
		
		// Returns 1 only after the tutorial, below 100 coins and with at least one default-locked
		// actor left; for example, 40 coins gives 1 and 100 gives 0.
		if (Globals.IsTutorialCompleted && GameHandler.instance.coins < 100 && ActorHandler.GetAllDefaultLockedActors().Count > 0) {
			return 1;
		}
		
		return 0;
	}

	void Start ()
	{
		if (NotificationSystem.EventOnNotificationShown != null) {
			NotificationSystem.EventOnNotificationShown.Invoke();
		}
		
		CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
		canvasGroup.alpha = 0;
		
		// Alpha was just set to 0, so this tween fades the group in over 0.3 seconds.
		GoTween t = Go.to(canvasGroup, 0.3f, new GoTweenConfig().floatProp("alpha", 1f));
		_tweens.Add(t);
		
		coinsLabel.text = GameHandler.instance.coins.ToString() + " / 100";
	}
	
	void OnDestroy ()
	{
		foreach (GoTween tween in _tweens) {
			if (tween != null) {
				tween.destroy();
			}
		}
	}
}
