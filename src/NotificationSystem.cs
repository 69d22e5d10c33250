/*
 * Keeps a static list of notification prefabs. Process asks each prefab for a priority and spawns
 * the highest one under notificationCanvas. Only one spawned notification is allowed at a time,
 * tracked in currentNotification. The two static events let other code react to a spawn and to a
 * notification being shown.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NotificationSystem {
	public static Action EventOnNotificationInstantiate;
	public static Action EventOnNotificationShown;

	public static CanvasGroup notificationCanvas;

	public static Notification currentNotification = null;

	private static List<Notification> notifications = new List<Notification>();

	public static void AddNotification (string notificationResourcesPath) {
		GameObject resource = Resources.Load<GameObject>(notificationResourcesPath);
		if (resource == null) {
			Debug.LogWarning("Could not find notification: " + notificationResourcesPath);
			return;
		}
		
		// The list holds the prefab's component, not an instance; Process instantiates a copy.
		Notification notification = resource.GetComponent<Notification>();
		if (notification != null) {
			AddNotification(notification);
		} else {
			Debug.LogWarning("Could not find notification: " + notificationResourcesPath);
		}
	}
	
	public static void AddNotification (Notification notification) {
		// Duplicates are rejected, so adding the same prefab twice leaves one entry.
		if (notifications.Contains(notification)) {
			Debug.LogWarning("The notification system already has the given notification.");
			return;
		}
		
		notifications.Add(notification);
	}

	public static void RemoveAllNotifications () {
		notifications.Clear();
	}

	public static void Process () {
		Notification notification = null;
		int maxPriority = 0;

		int count = notifications.Count;
		// Every Check runs even when a notification is already spawned, so any side effects in
		// Check happen on each call. Only a strictly higher priority wins, so a tie keeps the
		// earlier-added entry: priorities 2, 3, 3 pick the second.
		for (int i=0; i<count; i++) {
			Notification notif = notifications[i];
			int priority = notif.Check();
			if (priority > maxPriority) {
				notification = notif;
				maxPriority = priority;
			}
		}

		if (currentNotification != null) {
			Debug.LogWarning("Can't spawn notification because there is already one spawned.");
			return;
		}

		// notificationCanvas must be set before this point.
		if (notification != null) {
			GameObject instance = GameObject.Instantiate(notification.gameObject);
			instance.transform.SetParent(notificationCanvas.transform, false);
			currentNotification = instance.GetComponent<Notification>();

			if (currentNotification != null && EventOnNotificationInstantiate != null) {
				EventOnNotificationInstantiate();
			}
		}
	}
}
