/*
 * Base for notification panels: Check returns a priority, and 0 means nothing to show.
 */
using UnityEngine;
using UnityEngine.UI;

public class Notification : MonoBehaviour {
	public bool notifySound = true;

	public virtual int Check () {
		return 0;
	}
}
