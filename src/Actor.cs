/*
 * Character data component whose unlocked state is stored as a saved integer under its key;
 * forceUnlocked overrides the stored value.
 */
using UnityEngine;

public class Actor : MonoBehaviour
{
	public UnlockType unlockType = UnlockType.DEFAULT;
	public bool forceUnlocked = false;
	public int order = 0;
	public string displayName = "Unnamed";
	public string key = "unknown";

	public bool isLocked {
		get {
			return !forceUnlocked && SaveHandler.ReadInt (key, 0) < 1;
		}
		// Writing false stores 1, which unlocks the actor, and writing true stores 0.
		set {
			SaveHandler.WriteInt (key, value ? 0 : 1);
		}
	}

	public enum UnlockType {
		DEFAULT = 0,
		FACEBOOK = 1
	}
}
