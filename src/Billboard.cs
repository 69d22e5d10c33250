/*
 * Turns the object to face the main camera every late frame; Awake mirrors its x scale once.
 */
using UnityEngine;

public class Billboard : MonoBehaviour
{
    private Camera mainCamera;
	
	private void LateUpdate()
	{
        transform.LookAt(mainCamera.transform, Vector3.up);
	}

    private void Awake()
    {
        mainCamera = Camera.main;

        Vector3 s = transform.localScale;
        s.x *= -1;
        transform.localScale = s;
    }
}
