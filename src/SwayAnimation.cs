/*
 * Rocks the object back and forth about one axis. After the first frame ends it tilts back by half
 * the range, then tweens relative rotations of the full range in alternating directions, with no
 * end. DestroyAnimation and OnDestroy stop the loop by killing the transform's tweens.
 */
using UnityEngine;
using System.Collections;

public class SwayAnimation : MonoBehaviour
{
	public float degrees = 10;
	public float duration = 0.5f;
	public RotationAxis axis = RotationAxis.Z;
	
	public void StartAnimation() {
		Vector3 euler = transform.eulerAngles;
		// With degrees set to 10, the object starts at -5 and swings between -5 and +5 around its
		// original angle.
		switch (axis) {
			case RotationAxis.X:
				euler.x -= degrees * 0.5f;
				break;
			case RotationAxis.Y:
				euler.y -= degrees * 0.5f;
				break;
			case RotationAxis.Z:
				euler.z -= degrees * 0.5f;
				break;
		}
		transform.eulerAngles = euler;
		Animate(1);
	}

	public void DestroyAnimation() {
		StopAllCoroutines ();
		Go.killAllTweensWithTarget (transform);
	}

	public enum RotationAxis {
		X = 0,
		Y = 1,
		Z = 2
	}

	/// <summary>
	/// Only the chosen axis gets a non-zero offset. Each completed tween starts the next with the
	/// sign flipped, so the loop runs until the transform's tweens are killed.
	/// </summary>
	private void Animate (int direction)
	{
		Go.to (transform, duration, new GoTweenConfig ()
			.vector3Prop ("eulerAngles", new Vector3 (degrees * direction * (axis == RotationAxis.X ? 1 : 0), degrees * direction * (axis == RotationAxis.Y ? 1 : 0), degrees * direction * (axis == RotationAxis.Z ? 1 : 0)), true)
			.setEaseType (GoEaseType.SineInOut)
			.onComplete (t => {
				Animate (direction * -1);
			}));
	}

	private void Start ()
	{
		StartCoroutine (DelayedStart ());
	}

	private IEnumerator DelayedStart ()
	{
		yield return new WaitForEndOfFrame ();
		StartAnimation ();
	}

	private void OnDestroy ()
	{
		Go.killAllTweensWithTarget (transform);
	}
}
