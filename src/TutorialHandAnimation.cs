/*
 * Animates a tutorial hand by alternating between two states: moved up by MoveDistance with the
 * tap circle shown, and moved back down with it hidden. It switches every half second using
 * Time.realtimeSinceStartup, so the timing ignores Time.timeScale.
 */
using UnityEngine;
using System.Collections;

public class TutorialHandAnimation : MonoBehaviour
{
	public GameObject TapCircle;
	public float MoveDistance = 10f;

	private Vector3 startPosition;
	private bool hasBeenEnabledOnce;

	private IEnumerator DelayedAnimationAction_Co (float delay)
	{
		float start = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup < start + delay) yield return null;

		if (TapCircle.activeSelf) {
			transform.localPosition += new Vector3 (0, -MoveDistance);
			TapCircle.SetActive (false);
		} else {
			transform.localPosition += new Vector3 (0, MoveDistance);
			TapCircle.SetActive (true);
		}
	
		// Each step starts a new coroutine, so the loop keeps running until the object is
		// disabled.
		StartCoroutine (DelayedAnimationAction_Co (delay));
	}

	private void Start ()
	{
		startPosition = (transform as RectTransform).anchoredPosition;
	}

	private void OnEnable ()
	{
		// Skipped on the first enable, which runs before Start records startPosition. Later
		// enables reset the position because disabling stops the coroutine, which may leave the
		// hand offset.
		if (hasBeenEnabledOnce) {
			(transform as RectTransform).anchoredPosition = startPosition;
		}
		TapCircle.SetActive (false);
		StartCoroutine (DelayedAnimationAction_Co (0.5f));

		hasBeenEnabledOnce = true;
	}
}
