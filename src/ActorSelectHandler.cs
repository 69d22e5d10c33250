/*
 * Builds the character select screen. Awake initializes ActorHandler so that its list is filled
 * before Start reads it. Start adds one scroller item per actor: a copy of the prefab for each
 * unlocked actor and a placeholder for each locked one. It then preselects the current choice. The
 * scroller's item-changed event sets the name label and shows either the select, locked or
 * Facebook button. Clicking the buttons saves the choice and loads the game scene, or it opens a
 * Facebook page and then unlocks the actor and reloads this scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class ActorSelectHandler : MonoBehaviour, IMenuButtonResponder
{
	public CanvasGroup screenFlashCanvasGroup;
	public GameObject lockedCharacterPrefab;
	public GameObject lockedFacebookCharacterPrefab;
	public HorizontalItemScroller scroller;
	public GameObject selectButton;
	public GameObject lockedButton;
	public GameObject facebookButton;
	public Text nameLabel;
	public Text actorAmountLabel;

	/// <summary>
	/// Scroller items in ActorHandler order; locked entries are placeholder instances that carry a
	/// copied key, name and unlock type.
	/// </summary>
	private List<Actor> actors = new List<Actor> ();

	private Sound scrollSound;
	private AudioClip unlockAudioClip;

	/// <summary>
	/// Stays false until the first item change, so the initial preselect plays no scroll sound.
	/// </summary>
	private bool firstCharacterSelectFinished;

	public bool isLocked ()
	{
		return false;
	}

	/// <summary>
	/// Dispatches by the clicked object's name. Select loads the game scene even when the
	/// highlighted actor is locked, because SetSelectedActor ignores locked actors and leaves the
	/// previous choice saved.
	/// </summary>
	public void OnButtonClick (GameObject sender)
	{
		if (sender.name == "SelectButton") {
			Actor selectedActor = scroller.selectedItem != null ? scroller.selectedItem.GetComponent<Actor> () : null;
			if (selectedActor != null) {
				ActorHandler.SetSelectedActor (selectedActor);
			}
			SceneManager.LoadScene ("GameScene");
		} else if (sender.name == "FacebookButton") {
			Actor selectedActor = scroller.selectedItem != null ? scroller.selectedItem.GetComponent<Actor> () : null;
			if (selectedActor != null) {
				SimpleSocial.OpenFacebookPage ("YOUR_FACEBOOK_PAGE_ID", "YOUR_FACEBOOK_PAGE_ID");
				StartCoroutine (DelayedFacebookPageOpened (selectedActor));
			}
		} else if (sender.name == "CloseButton") {
			SceneManager.LoadScene ("GameScene");
		}
	}

	/// <summary>
	/// The actor may be a placeholder, which works because unlocking is done by key. Reloading the
	/// scene rebuilds the scroller with the real prefab in place of the placeholder.
	/// </summary>
	private IEnumerator DelayedFacebookPageOpened (Actor actor)
	{
		yield return new WaitForSeconds (0.1f);
		ActorHandler.UnlockActor (actor);
		ActorHandler.SetSelectedActor (actor);
		Sound.CreateAndPlayOneShot (unlockAudioClip);
		SceneManager.LoadScene ("ActorSelectScene");
	}

	public void FlashScreen (Color32 color, float startAlpha, float duration)
	{
		// The image colour is forced to full opacity so that only the group's alpha controls
		// fading from startAlpha to 0.
		Color col = color;
		col.a = 1;
		screenFlashCanvasGroup.gameObject.GetComponent<Image> ().color = col;
		screenFlashCanvasGroup.alpha = startAlpha;
		screenFlashCanvasGroup.gameObject.SetActive (true);

		Go.to (screenFlashCanvasGroup, duration, new GoTweenConfig ()
		       .floatProp ("alpha", 0)
		       .onComplete (t => {
					screenFlashCanvasGroup.gameObject.SetActive (false);
				}));
	}

	private void OnScrollerItemChanged (GameObject previous, GameObject current)
	{
		Actor actor = current.GetComponent<Actor> ();
		// Items without an Actor component change neither the labels nor the buttons.
		if (actor == null) return;

		if (firstCharacterSelectFinished) {
			scrollSound.Volume = 0.16f;
			scrollSound.Play ();
		}
		firstCharacterSelectFinished = true;

		// Locked actors hide their name and show the button that matches their unlock type.
		if (actor.isLocked) {
			nameLabel.text = "...";
			selectButton.SetActive (false);

			if (actor.unlockType == Actor.UnlockType.FACEBOOK) {
				facebookButton.SetActive (true);
				lockedButton.SetActive (false);
			} else {
				facebookButton.SetActive (false);
				lockedButton.SetActive (true);
			}
		} else {
			nameLabel.text = actor.displayName;
			selectButton.SetActive (true);
			lockedButton.SetActive (false);
			facebookButton.SetActive (false);
		}
	}

	private void Awake ()
	{
		ActorHandler.Initialize ();
		selectButton.SetActive (true);
		lockedButton.SetActive (false);
		facebookButton.SetActive (false);

		scroller.EventItemChanged += OnScrollerItemChanged;
	}

	private void Start ()
	{
		scrollSound = Sound.Create (Resources.Load<AudioClip> ("Sounds/ButtonDown"));
		unlockAudioClip = Resources.Load<AudioClip> ("Sounds/CollectAward");

		// Add actor items to scroller.
		GameObject activeCharacterGameObject = null;
		// When RANDOM is saved, this key belongs to a randomly picked actor, so the RANDOM item is
		// matched through isRandomCharacterSelected instead.
		string selectedActorKey = ActorHandler.GetSelectedActor ().key;
		bool isRandomCharacterSelected = ActorHandler.GetIsRandomCharacterSelected ();
		int unlockedActors = 0;
		for (int i = 0; i < ActorHandler.actors.Count; i++) {
			Actor actor = ActorHandler.actors [i];

			if (!actor.isLocked) {
				
				GameObject go = Instantiate (ActorHandler.actors[i].gameObject);
				Actor unlockedActor = go.GetComponent<Actor> ();
				actors.Add (unlockedActor);

				if (isRandomCharacterSelected && unlockedActor.key == "RANDOM") {
					activeCharacterGameObject = go;
				} else if (!isRandomCharacterSelected && unlockedActor.key == selectedActorKey) {
					activeCharacterGameObject = go;
				}

				scroller.AddItem (unlockedActor.gameObject);

				unlockedActors++;
			} else {
				GameObject go = Instantiate (actor.unlockType == Actor.UnlockType.FACEBOOK ? lockedFacebookCharacterPrefab : lockedCharacterPrefab);
				Actor lockedActor = go.GetComponent<Actor> ();

				// Copying the key lets the placeholder report the real actor's lock state through
				// Actor.isLocked.
				lockedActor.key = actor.key;
				lockedActor.displayName = actor.displayName;
				lockedActor.unlockType = actor.unlockType;

				actors.Add (lockedActor);

				scroller.AddItem (lockedActor.gameObject);
			}
		}

		scroller.CalculateItemScrollPosition ();

		if (activeCharacterGameObject != null) {
			// Done after CalculateItemScrollPosition so that the selection uses the computed item
			// positions.
			scroller.SetSelectedItemInstant(activeCharacterGameObject);
		}
		
		// Both counts leave out one entry; for example, 4 unlocked out of 10 actors shows "3 / 9".
		actorAmountLabel.text = (unlockedActors - 1).ToString () + " / " + (ActorHandler.actors.Count - 1).ToString ();

		FlashScreen (new Color32 (100, 100, 100, 255), 0.66f, 0.25f);
	}

	/// <summary>
	/// Unsubscribes and stops the flash tween so that neither reaches this destroyed component.
	/// </summary>
	private void OnDestroy ()
	{
		scroller.EventItemChanged -= OnScrollerItemChanged;
		Go.killAllTweensWithTarget (screenFlashCanvasGroup);
	}
}
