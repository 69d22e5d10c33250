/*
 * Blinks the attached CanvasRenderer by switching its alpha between 1 and 0 while the component is
 * enabled, and leaves it fully opaque when disabled. Awake caches the renderer before OnEnable
 * first uses it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BlinkCanvasRenderer : MonoBehaviour
{
	CanvasRenderer canvasRenderer;

	public bool startActive = true;
	public float activeTime = 0.75f;
	public float inActiveTime = 0.75f;
	
	public void StartBlink ()
	{
		StopAllCoroutines();
		StartCoroutine(BlinkCo());
	}
	
	public void StopBlink ()
	{
		StopAllCoroutines();
		canvasRenderer.SetAlpha(1f);
	}

	IEnumerator BlinkCo ()
	{
		canvasRenderer.SetAlpha(startActive ? 1 : 0);
		yield return new WaitForSeconds(startActive ? activeTime : inActiveTime);
		canvasRenderer.SetAlpha(startActive ? 0 : 1);
		yield return new WaitForSeconds(startActive ? inActiveTime : activeTime);
		
		// Each cycle starts a fresh coroutine and then ends, so the StopAllCoroutines call in
		// StartBlink or StopBlink halts the whole chain.
		StartCoroutine(BlinkCo());
	}
	
	void Awake () {
		canvasRenderer = GetComponent<CanvasRenderer>();
	}
	
	void OnEnable ()
	{
		StartBlink();
	}

	void OnDisable ()
	{
		StopBlink();
	}
}
