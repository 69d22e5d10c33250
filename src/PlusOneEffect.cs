/*
 * Floating marker that mirrors itself on x, faces the main camera every frame, and rises by (1, 5,
 * 0) relative to its local position over one second before destroying itself.
 */
using UnityEngine;

public class PlusOneEffect : MonoBehaviour
{
	private Camera mainCamera;

	private void Update ()
	{
		transform.LookAt (mainCamera.transform, Vector3.up);
	}

	private void Start ()
	{
		mainCamera = Camera.main;
		
		Vector3 scale = transform.localScale;
		scale.x *= -1;
		transform.localScale = scale;
		
		Go.to (transform, 1.0f, new GoTweenConfig ()
			.vector3Prop ("localPosition", new Vector3 (1, 5, 0), true)
			.onComplete (t => {
				Destroy (gameObject);
			}));
	}

	private void OnDestroy ()
	{
		// Stops the rise tween when the object is destroyed early.
		Go.killAllTweensWithTarget (transform);
	}
}
