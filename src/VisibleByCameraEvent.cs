using UnityEngine;


/// <summary>
/// Visible by camera event.
/// NOTE: requires at least a renderer
/// </summary>
public class VisibleByCameraEvent : MonoBehaviour {
	public System.Action EventOnEnterCamera;
	public System.Action EventOnExitCamera;



	public Camera mainCamera;
	public float allowedDelay;
	float _timer;
	Renderer[] renderers;
	
	/// <summary>
	/// Each event fires once per change of state, not every frame.
	/// </summary>
	int _reported = 0; // 0 nothing reported -1 enter 1 exit

	/// <summary>
	/// Determines whether this instance is in camera frustrum.
	/// returns true if _any_ of our renderers are the camera viewing frustrum
	/// </summary>
	/// <returns><c>true</c> if this instance is in camera frustrum; otherwise, <c>false</c>.</returns>
	public bool IsInCameraFrustrum()
	{

		// Before Start, or with no camera assigned, the object counts as visible.
		if( renderers==null || mainCamera == null )
			return true;	//not ready so assume we are yet
		var planes = GeometryUtility.CalculateFrustumPlanes(mainCamera);
		for (int i = renderers.Length-1 ; i>=0; i--) {
			if(GeometryUtility.TestPlanesAABB(planes,renderers[i].bounds))
				return true;	//at least one part is in camera frustrum
		}
		return false;
		
	}

	
	// Update is called once per frame
	void Update () {
	
		if( ! IsInCameraFrustrum())
		{
			_timer += Time.deltaTime;
			// Exit fires only after allowedDelay seconds fully out of view; 0 fires on the first
			// frame out.
			if( _timer >= allowedDelay && _reported != 1)
			{
				if(EventOnExitCamera!=null)
					EventOnExitCamera();
				_reported = 1;
			}
		}
		else
		{
			// Any frame in view restarts the delay.
			_timer = 0;	//reset (optional delay then begins upon leave camera)
			if( _reported != -1)
			{
				if(EventOnEnterCamera!=null)
					EventOnEnterCamera();
				_reported = -1;
			}
				
		}
	
	}

	void Start()
	{
		// Collected once; renderers added later are not tested.
		renderers = GetComponentsInChildren<Renderer>();
	}
}
