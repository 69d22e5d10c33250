/*
 * Draws attention to a notification by pulsing the colour of every child Image and Text between
 * white and yellow every 0.375 seconds. While bouncing is enabled it also tweens bounceObject's
 * scale between 1.02 and 0.98 in step with the colours. The cycle is a coroutine that restarts
 * itself, and the bounceEnabled setter and OnDestroy kill the scale tweens it started.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class NotificationAlertAnimation : MonoBehaviour
{
	public GameObject bounceObject;
	
	/// <summary>
	/// Filled once in Start, so children added later are not recolored.
	/// </summary>
	List<Image> images = new List<Image>();
	List<Text> labels = new List<Text>();

	bool _bounceEnabled = true;
	/// <summary>
	/// Turning bouncing off kills the scale tween at once; turning it back on takes effect at the
	/// next half cycle. Setting the same value does nothing.
	/// </summary>
	public bool bounceEnabled {
		get {
			return _bounceEnabled;
		}
		set {
			if (_bounceEnabled != value) {
				_bounceEnabled = value;
				if (!_bounceEnabled && bounceObject != null) {
					Go.killAllTweensWithTarget(bounceObject.transform);
				}
			}
		}
	}
	
	public void SetColor (Color32 color)
	{
		for (int i = images.Count - 1; i >= 0; i--) {
			images[i].color = color;
		}
		
		for (int i = labels.Count - 1; i >= 0; i--) {
			labels[i].color = color;
		}
	}

	/// <summary>
	/// One full cycle takes 0.75 seconds: white while growing to 1.02, then yellow while shrinking
	/// to 0.98. The colour keeps pulsing even when bouncing is off.
	/// </summary>
	IEnumerator Attention_Co ()
	{
		SetColor(new Color32(255, 255, 255, 255));

		if (bounceObject != null && _bounceEnabled) {
			// Ends the previous half's scale tween so the two never fight over localScale.
			Go.killAllTweensWithTarget(bounceObject.transform);
			Go.to(bounceObject.transform, 0.75f * 0.5f, new GoTweenConfig().
			      vector3Prop("localScale", Vector3.one * 1.02f).
			      setEaseType(GoEaseType.SineInOut)
			      );	
		}
		yield return new WaitForSeconds(0.75f * 0.5f);
		
		SetColor(new Color32(255, 255, 0, 255));

		if (bounceObject != null && _bounceEnabled) {
			Go.killAllTweensWithTarget(bounceObject.transform);
			Go.to(bounceObject.transform, 0.75f * 0.5f, new GoTweenConfig().
			      vector3Prop("localScale", Vector3.one * 0.98f).
			      setEaseType(GoEaseType.SineInOut)
			      );	
		}
		yield return new WaitForSeconds(0.75f * 0.5f);
		
		// Chains a new coroutine for the next cycle; Unity stops it when this component is
		// destroyed.
		StartCoroutine(Attention_Co());
	}
	
	void Start ()
	{
		images.AddRange(GetComponentsInChildren<Image>());
		labels.AddRange(GetComponentsInChildren<Text>());

		StartCoroutine(Attention_Co());
	}
	
	void OnDestroy ()
	{
		// The scale tweens target bounceObject's transform, not this component, so they must be
		// killed here explicitly.
		if (bounceObject != null) {
			Go.killAllTweensWithTarget(bounceObject.transform);
		}
	}
}
