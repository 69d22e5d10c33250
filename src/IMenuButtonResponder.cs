/*
 * Declares a lock check and a click handler receiving the clicked GameObject.
 */
using UnityEngine;



public interface IMenuButtonResponder
{
	bool isLocked();
	void OnButtonClick(GameObject sender);
	
}
