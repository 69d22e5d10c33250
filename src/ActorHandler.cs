/*
 * Keeps a static list of the Actor components found on prefabs in the Actors resource folder,
 * sorted by order, and answers selection and lock queries against it. Initialize fills the list
 * once, and lookups find nothing until it has run. The selected actor's key is persisted through
 * SaveHandler. The key RANDOM marks a special entry that the unlocked and locked filters leave
 * out.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActorHandler
{
	private const string SK_SELECTED_ACTOR = "SK4SLC14TDA4CTR";
	private const string SK_DEFAULT_ACTOR = "CUBESTARTCHARACTER";

	/// <summary>
	/// Holds the components on the loaded prefabs themselves, not scene instances.
	/// </summary>
	public static List<Actor> actors = new List<Actor> ();
	
	private static bool _initialized = false;
	
	public static void Initialize ()
	{
		if (_initialized)
			return;
		
		GameObject[] actorPrefabs = Resources.LoadAll<GameObject> ("Actors/");
		foreach (var actorPrefab in actorPrefabs) {
			var actor = actorPrefab.GetComponent<Actor> ();
			if (actor != null)
				actors.Add (actor);
		}

		// List.Sort is unstable, so actors with equal order values may end up in any relative
		// order.
		actors.Sort (delegate(Actor a1, Actor a2) {
			return a1.order.CompareTo(a2.order);
		});
		
		_initialized = true;
	}

	/// <summary>
	/// Returns the saved actor if it exists, is unlocked and is not RANDOM. For RANDOM it picks a
	/// random unlocked actor on each call without saving it. Otherwise it falls back to the first
	/// unlocked actor and saves that actor's key, or it clears the key and returns null when no
	/// actor is unlocked.
	/// </summary>
	public static Actor GetSelectedActor ()
	{
		string selectedActorKey = SaveHandler.ReadString (SK_SELECTED_ACTOR, string.Empty);

		var actor = GetActorByKey (selectedActorKey);
		if (actor != null && !actor.isLocked && selectedActorKey != "RANDOM")
			return actor;

		var unlockedActors = GetAllUnlockedActors();
		if (selectedActorKey == "RANDOM") {
			return unlockedActors[UnityEngine.Random.Range(0, unlockedActors.Count)];
		} else if (unlockedActors != null && unlockedActors.Count > 0) {
			// The unlocked list is built backwards, so this is the unlocked actor with the highest
			// order. For example, with orders 0, 1 and 2 all unlocked, the list is 2, 1, 0 and
			// order 2 is chosen.
			SaveHandler.WriteString (SK_SELECTED_ACTOR, unlockedActors [0].key);
			return unlockedActors [0];
		} else {
			SaveHandler.WriteString (SK_SELECTED_ACTOR, string.Empty);
			return null;
		}
	}

	/// <summary>
	/// True only when the saved key is RANDOM and an actor with that key is in the list.
	/// </summary>
	public static bool GetIsRandomCharacterSelected ()
	{
		string selectedActorKey = SaveHandler.ReadString (SK_SELECTED_ACTOR, string.Empty);
		var actor = GetActorByKey (selectedActorKey);
		return actor != null && selectedActorKey == "RANDOM";
	}

	public static void SetSelectedActor (Actor actor)
	{
		// Locked or null actors are ignored, so the saved selection only ever points to an actor
		// that was unlocked at the time it was saved.
		if (actor == null || actor.isLocked)
			return;

		SaveHandler.WriteString (SK_SELECTED_ACTOR, actor.key);
	}

	/// <summary>
	/// Scans from the end, so with duplicate keys the entry sorted later wins; returns null when
	/// nothing matches.
	/// </summary>
	public static Actor GetActorByKey (string key)
	{
		for (int i = actors.Count - 1; i >= 0; i--) {
			if (actors [i].key == key)
				return actors [i];
		}
		
		return null;
	}

	/// <summary>
	/// Walks backwards, so the result is in descending order.
	/// </summary>
	public static List<Actor> GetAllUnlockedActors ()
	{
		List<Actor> unlockedActors = new List<Actor> ();
		for (int i = actors.Count - 1; i >= 0; i--) {
			if (!actors [i].isLocked && actors [i].key != "RANDOM")
				unlockedActors.Add (actors [i]);
		}
		return unlockedActors;
	}

	public static List<Actor> GetAllLockedActors ()
	{
		List<Actor> unlockedActors = new List<Actor> ();
		for (int i = actors.Count - 1; i >= 0; i--) {
			if (actors [i].isLocked && actors [i].key != "RANDOM")
				unlockedActors.Add (actors [i]);
		}
		return unlockedActors;
	}

	/// <summary>
	/// Limited to locked actors with the DEFAULT unlock type, so FACEBOOK actors are excluded.
	/// </summary>
	public static List<Actor> GetAllDefaultLockedActors ()
	{
		List<Actor> unlockedActors = new List<Actor> ();
		for (int i = actors.Count - 1; i >= 0; i--) {
			if (actors [i].unlockType == Actor.UnlockType.DEFAULT && actors [i].isLocked  && actors [i].key != "RANDOM")
				unlockedActors.Add (actors [i]);
		}
		return unlockedActors;
	}

	/// <summary>
	/// The lock flag is stored by key, so any instance that carries the actor's key unlocks it.
	/// </summary>
	public static void UnlockActor (Actor actor)
	{
		actor.isLocked = false;
	}
}
