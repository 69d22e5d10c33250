/*
 * Spins the object by rotationSpeed degrees per second, scaled by frame time.
 */
using UnityEngine;

public class ConstantRotate : MonoBehaviour
{
	public Vector3 rotationSpeed = Vector3.zero;
	
	private void Update()
	{
		transform.Rotate( rotationSpeed * Time.deltaTime );
	}
}
