/*
 * Gives a UI Button press feedback and sends its clicks to the nearest IMenuButtonResponder on
 * this object or above it. Start wires the Button click and four EventTrigger pointer events. The
 * isDown and hasZoomScale flags keep the scale change paired, so the button grows once on press
 * and shrinks back once, even when the pointer leaves and re-enters while held.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MenuButton : MonoBehaviour
{
	public AudioClip downAudioClip;
	public AudioClip upAudioClip;
	Sound downSound;
	Sound upSound;
	
	IMenuButtonResponder menuHandler;
	Button button;

	/// <summary>
	/// Set between pointer down and pointer up, including while the pointer is outside the button.
	/// </summary>
	bool isDown;
	/// <summary>
	/// True while the zoom offset is added to localScale, so it is never added or removed twice.
	/// </summary>
	bool hasZoomScale;
	public float zoomScale = 0.1f;
	
	int GetPointerID (BaseEventData eventData)
	{
		if (eventData is PointerEventData) {
			return (eventData as PointerEventData).pointerId;
		} else {
			return -1;
		}
	}
	
	void OnButtonDown (BaseEventData eventData)
	{
		// A second pointer going down while the button is held, or any press while the responder
		// is locked, is ignored.
		if (isDown || (menuHandler != null && menuHandler.isLocked())) return;
		
		isDown = true;
		
		// Additive, so a scale of 1 becomes 1.1 with the default zoomScale of 0.1.
		transform.localScale += Vector3.one * zoomScale;
		hasZoomScale = true;
		
		if (downSound != null) {
			downSound.Volume = 0.66f;
			downSound.Play();
		}
	}

	void OnButtonUp (BaseEventData eventData)
	{
		if (!isDown) return;
		isDown = false;
		
		if (hasZoomScale) {
			transform.localScale -= Vector3.one * zoomScale;
			hasZoomScale = false;
		}
	}
	
	void OnButtonLeave (BaseEventData eventData)
	{
		// Shrinks back but keeps isDown, so re-entering while still held grows the button again.
		if (!isDown) return;
		
		if (hasZoomScale) {
			transform.localScale -= Vector3.one * zoomScale;
			hasZoomScale = false;
		}
	}
	
	void OnButtonEnter (BaseEventData eventData)
	{
		if (!isDown) return;
		if (menuHandler != null && menuHandler.isLocked()) return;
		
		if (!hasZoomScale) {
			transform.localScale += Vector3.one * zoomScale;
			hasZoomScale = true;
		}
	}
	
	/// <summary>
	/// Fires through Button.onClick; the click sound plays even when no responder was found, but
	/// not while one is locked.
	/// </summary>
	void OnButtonClick () {	
		if (menuHandler != null && menuHandler.isLocked()) return;
		
		if (menuHandler != null) {
			menuHandler.OnButtonClick(gameObject);
		}
		
		if (upSound != null) {
			upSound.Volume = 0.66f;
			upSound.Play();
		}
	}
	
	void Start ()
	{
		if (downAudioClip != null) downSound = Sound.Create(downAudioClip);
		if (upAudioClip != null) upSound = Sound.Create(upAudioClip);
		
		menuHandler = GetComponentInParent<IMenuButtonResponder>();
		
		button = GetComponent<Button>();
		button.onClick.AddListener(OnButtonClick);
		
		// The EventTrigger is added at runtime, so it needs no setup in the scene.
		EventTrigger trigger = gameObject.AddComponent<EventTrigger>();
		
		EventTrigger.Entry entry1 = new EventTrigger.Entry();
		entry1.eventID = EventTriggerType.PointerDown;
		entry1.callback.AddListener(OnButtonDown);
		trigger.triggers.Add(entry1);

		EventTrigger.Entry entry2 = new EventTrigger.Entry();
		entry2.eventID = EventTriggerType.PointerUp;
		entry2.callback.AddListener(OnButtonUp);
		trigger.triggers.Add(entry2);
		
		EventTrigger.Entry entry3 = new EventTrigger.Entry();
		entry3.eventID = EventTriggerType.PointerExit;
		entry3.callback.AddListener(OnButtonLeave);
		trigger.triggers.Add(entry3);

		EventTrigger.Entry entry4 = new EventTrigger.Entry();
		entry4.eventID = EventTriggerType.PointerEnter;
		entry4.callback.AddListener(OnButtonEnter);
		trigger.triggers.Add(entry4);
	}
}
