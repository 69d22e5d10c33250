/*
 * IsPointerOverGameObject raycasts through the current EventSystem at the mouse position and
 * reports whether anything was hit; SetLayerRecursively assigns a layer to an object and every
 * descendant.
 */
using UnityEngine;
using System.Collections.Generic;
    using UnityEngine.EventSystems;

public class Utils
{
    public static bool IsPointerOverGameObject()
    {
        //Set up the new Pointer Event
        PointerEventData pointer = new PointerEventData(EventSystem.current);
        pointer.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

        List<RaycastResult> raycastResults = new List<RaycastResult>();

        //Raycast using the Graphics Raycaster and mouse click position
        EventSystem.current.RaycastAll(pointer, raycastResults);
        bool res= (raycastResults.Count > 0);
        return res;
    }

	public static void SetLayerRecursively(GameObject obj, int layer) {
		
		// A null object ends the call without error.
		if( obj == null) {
			return;
		}
		obj.layer = layer;

		foreach(Transform child in obj.transform) 
		{
			SetLayerRecursively(child.gameObject, layer);
		}
	}
}
