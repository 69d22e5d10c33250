/*
 * Lays out GameObjects in a horizontal row under a container it creates, scrolls that row with
 * single-finger touch drags, momentum and springy bounds, and selects whichever item sits closest
 * to the scroller's origin. AddItem and RemoveItem only mark the layout dirty; Update recomputes
 * slots, handles touches, moves the container, re-picks the selection and eases every item toward
 * its slot or toward selectedItemOffset. The selected item is reparented to the scroller itself,
 * so it stays put while the container slides. Awake creates the container, so items can only be
 * added after it runs.
 */
using UnityEngine;
using System.Collections.Generic;




public class HorizontalItemScroller : MonoBehaviour
{
	/// <summary>
	/// Pairs an item with its slot position along the container's x axis.
	/// </summary>
	private class Item
	{
		public GameObject item;
		public Vector3 position;
		
		public Item(GameObject i, Vector3 p) {
			item = i;
			position = p;
		}
	}
	
	/// <summary>
	/// Raised with the previous and current item; previous is null on the first selection.
	/// </summary>
	public System.Action<GameObject, GameObject> EventItemChanged;
	
	[Header("Item positions")]
	public Vector3 selectedItemOffset = new Vector3(0.0f, 1.5f, -5.0f);
	public Vector3 unselectedItemOffset = new Vector3(0.0f, 0.0f, 0.0f);
	
	public float itemSpacing = 0.6f;
	
	
	public GameObject selectedItem
	{
		get { return (_selectedItem != null) ? _selectedItem.item : null; }
	}
	
	
	[Header("Item rotation")]
	public Vector3 selectedItemRotation = Vector3.zero;
	public Vector3 unselectedItemRotation = Vector3.zero;
	public bool alwaysRotateSelectedItem;
	public bool alwaysRotateUnselectedItem;
	
	/// <summary>
	/// Scroll bounds for the container: its x may range from -max to min;
	/// CalculateItemScrollPosition sets max to the last slot's x, and min stays 0 unless assigned
	/// from outside.
	/// </summary>
	[System.NonSerialized]
	public float min, max;
	
	private bool _itemSpacingDirty;
	private bool _previousRespectItemBounds;
	
	/// <summary>
	/// Starting at 2 while itemSpacing defaults to 0.6 makes the first Update mark spacing dirty.
	/// </summary>
	private float _previousItemSpacing = 2.0f;
	
	private List<Item> _items = new List<Item>();
	private Item _selectedItem;
	private GameObject _itemsContainer;
	
	// input
	private int _fingerId = -1;
	/// <summary>
	/// Drag anchors holding the container position and the world-space finger position at the last
	/// touch event.
	/// </summary>
	private Vector3 _startScrollItemsContainerPosition = Vector3.zero;
	private Vector3 _startScrollInputPosition = Vector3.zero;
	
	private Camera _mainCamera;
	
	
	
	public void AddItem(GameObject item)
	{
		item.transform.parent = _itemsContainer.transform;
		
		Item i = new Item(item, Vector3.zero);
		
		// When unselected items spin continuously, their current rotation is kept rather than
		// reset.
		if( ! alwaysRotateUnselectedItem )
		{
			i.item.transform.localRotation = Quaternion.Euler( unselectedItemRotation );
		}
		
		_items.Add( i );
		_itemSpacingDirty = true;
	}
	
	
	public void RemoveItem(GameObject item)
	{
		item.transform.parent = null;
		
		// Walking backwards keeps RemoveAt from skipping entries, so every entry of the object is
		// removed.
		for (int ii = _items.Count - 1; ii >= 0; ii--) {
			if (_items[ii].item == item) {
				_items.RemoveAt(ii);
			}
		}
		// Clearing the selection lets the next Update pick the nearest remaining item.
		if (_selectedItem != null && _selectedItem.item == item) {
			_selectedItem = null;
		}
		_itemSpacingDirty = true;
	}
	
	
	/// <summary>
	/// Selects the item at once without easing: the previous item returns to its slot, the new one
	/// goes to selectedItemOffset, and the container shifts so the item's slot sits at x 0, e.g. a
	/// slot at 1.2 puts the container at -1.2. Does nothing for an object that was never added.
	/// </summary>
	public void SetSelectedItemInstant(GameObject item)
	{
		for (int ii = _items.Count - 1; ii >= 0; ii--)
		{
			if (_items[ii].item == item)
			{
				Item previous = _selectedItem;
				_selectedItem = _items[ii];

				// Reparenting happens here first, so the positions set below are local to the new
				// parents.
				OnSelectedItemChanged(previous, _selectedItem);
				
				if (previous != null) {
					previous.item.transform.localPosition = previous.position;
					
					if( ! alwaysRotateUnselectedItem )
					{
						previous.item.transform.localRotation = Quaternion.Euler( unselectedItemRotation );
					}
				}
				
				if (_selectedItem != null) {
					_selectedItem.item.transform.localPosition = selectedItemOffset;
					
					if( ! alwaysRotateSelectedItem )
					{
						_selectedItem.item.transform.localRotation = Quaternion.Euler( selectedItemRotation );
					}
				}
				
				if (_selectedItem != null) {
					_itemsContainer.transform.localPosition = new Vector3(-_selectedItem.position.x, 0f, 0f);
				}
				
				break;
			}
		}
	}
	
	
	private void Update()
	{
		// Spacing edits made while running are caught by comparing with last frame's value.
		if (_previousItemSpacing != itemSpacing) {
			_itemSpacingDirty = true;
		}
		_previousItemSpacing = itemSpacing;
		
		
		if (_itemSpacingDirty)
		{
			_itemSpacingDirty = false;
			
			CalculateItemScrollPosition();
		}
		
		
		#region INPUT

		foreach (Touch touch in Input.touches)
		{
			if (touch.phase == TouchPhase.Began)
			{
				OnFingerDown(touch.fingerId, touch.position);
			}
			else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			{
				OnFingerUp(touch.fingerId, touch.position);
			}
			else if (touch.phase == TouchPhase.Moved)
			{
				OnFingerMove(touch.fingerId, touch.position);
			}
		}
		
		// Velocity under 0.2 is zeroed; otherwise it decays exponentially at rate 5 per second
		// while coasting and 40 while a finger is down, e.g. at dt 0.02 coasting keeps exp(-0.1),
		// about 0.905, per frame.
		if (Mathf.Abs(velocity) < 0.2f)
		{
			velocity = 0.0f;
		}
		else
		{
			velocity *= Mathf.Exp((_fingerId < 0 ? -5 : -40) * Time.deltaTime);
		}
		// Momentum moves the container only while no finger is down; positive velocity moves it
		// toward negative x.
		if (_fingerId<0)
			_itemsContainer.transform.localPosition += new Vector3(-velocity * Time.deltaTime, 0.0f, 0.0f);

		// Past either bound the container is pulled back by 10 × dt of its overshoot each frame
		// while velocity is damped further.
		if (_fingerId < 0)
		{
			// check item bounds
			
			if (_itemsContainer.transform.localPosition.x < -max)
			{
				velocity *= Mathf.Exp(-10.0f * Time.deltaTime);
				Vector3 pos = _itemsContainer.transform.localPosition;
				pos.x += (-max - pos.x) * 10.0f * Time.deltaTime;
				_itemsContainer.transform.localPosition = pos;
			}
			else if (_itemsContainer.transform.localPosition.x > min)
			{
				velocity *= Mathf.Exp(-10.0f * Time.deltaTime);
				Vector3 pos = _itemsContainer.transform.localPosition;
				pos.x += (min - pos.x) * 10.0f * Time.deltaTime;
				_itemsContainer.transform.localPosition = pos;
			}
		}
		#endregion
		
		
		Item newSelectedItem = _selectedItem;
		Item shortestSelectedItem = null;
		float shortestSelectedDistance = float.PositiveInfinity;

		for (int ii = _items.Count - 1; ii >= 0; ii--)
		{
			Item i = _items[ii];
			
			// An item's distance is its slot's x relative to the scroller origin, e.g. container
			// at -1.2 and slot 1.2 give 0.
			float distance = Mathf.Abs(_itemsContainer.transform.localPosition.x + i.position.x);
			
			if (distance < shortestSelectedDistance || shortestSelectedItem == null)
			{
				shortestSelectedItem = i;
				shortestSelectedDistance = distance;
			}
		}
		
		if (shortestSelectedItem != newSelectedItem) {
			_selectedItem = shortestSelectedItem;
			OnSelectedItemChanged(newSelectedItem, shortestSelectedItem);
		}
		
		
		for (int ii = _items.Count - 1; ii >= 0; ii--)
		{
			Item i = _items[ii];
			
			Vector3 localPosition = i.item.transform.localPosition;
			Vector3 targetPosition = i.position;
			
			Quaternion localRotation = i.item.transform.localRotation;
			Vector3 targetRotation = unselectedItemRotation;

			if (i == _selectedItem)
			{
				targetPosition = selectedItemOffset;
				targetRotation = selectedItemRotation;
			}
			else
			{
				// Unselected items are pushed by unselectedItemOffset scaled by their distance
				// from the origin, so the default zero offset leaves them in their slots.
				float absMovement = Mathf.Abs(_itemsContainer.transform.localPosition.x + i.position.x);
				targetPosition += unselectedItemOffset * absMovement;
			}
			
			// Within 0.01 the item snaps to its target; otherwise it closes 16 × dt of the
			// remaining gap, an exponential ease.
			if ((targetPosition - localPosition).magnitude < 0.01f)
			{
				localPosition = targetPosition;
			}
			else
			{
				localPosition += (targetPosition - localPosition) * 16.0f * Time.deltaTime;
			}
			
			i.item.transform.localPosition = localPosition;
			
			// Continuously rotating items spin by targetRotation degrees per second; the others
			// ease toward that rotation.
			if( ( i == _selectedItem && alwaysRotateSelectedItem ) || ( i != _selectedItem && alwaysRotateUnselectedItem ) )
			{
				i.item.transform.Rotate( targetRotation * Time.deltaTime );
			}
			else
			{
				i.item.transform.localRotation = Quaternion.Lerp( localRotation, Quaternion.Euler( targetRotation ), 10.0f * Time.deltaTime);
			}
			
		}
	}
	
	
	/// <summary>
	/// Moves the previous item back under the container and the new one under the scroller so it
	/// holds still while the row scrolls, then raises EventItemChanged; current must be non-null.
	/// </summary>
	private void OnSelectedItemChanged(Item previous, Item current)
	{
		if (previous != null) {
			previous.item.transform.parent = _itemsContainer.transform;
		}
		
		current.item.transform.parent = transform;
		
		if (EventItemChanged != null) {
			EventItemChanged((previous != null) ? previous.item : null, current.item);
		}
	}
	
	
	/// <summary>
	/// Assigns slots at 0, spacing, 2 × spacing and so on in list order and sets max to the last
	/// slot, e.g. three items at spacing 0.6 give slots 0, 0.6, 1.2 and max 1.2. The selected item
	/// keeps its offset position; with no items max is left as it was.
	/// </summary>
	public void CalculateItemScrollPosition()
	{
		float position = 0.0f;
		float max = 0.0f;
		
		for (int ii = 0; ii < _items.Count; ii++)
		{
			_items[ii].position = new Vector3(position, 0f, 0f);
			if (_items[ii] != _selectedItem) {
				_items[ii].item.transform.localPosition = _items[ii].position;
			}
			
			max = 0.0f;
			if (ii == _items.Count - 1 ) {
				this.max = position;
			}

			position += itemSpacing;
		}
	}
	
    
	float velocity = 0;
	void OnFingerDown(int id, Vector3 screenPosition)
	{
		if (Utils.IsPointerOverGameObject()) {
			return;
		}
			
		// Only one finger drives scrolling; other touches are ignored until it lifts.
		if (_fingerId >= 0) {
			return;
		}
		velocity = 0.0f;
		Vector3 worldPosition = screenPosition;
		// Depth is the z gap between container and camera, so the screen point maps onto the
		// container's plane.
		worldPosition.z = _itemsContainer.transform.position.z - _mainCamera.transform.position.z;
		worldPosition = _mainCamera.ScreenToWorldPoint(worldPosition);
		
		_fingerId = id;
		_startScrollItemsContainerPosition = _itemsContainer.transform.localPosition;
		_startScrollInputPosition = worldPosition;
	}
	
	void OnFingerUp(int id, Vector3 screenPosition)
	{
		if (_fingerId != id) {
			return;
		}
		
		_fingerId = -1;
	}
	
	void OnFingerMove(int id, Vector3 screenPosition)
	{
		if (_fingerId != id) {
			return;
		}
		
		Vector3 worldPosition = screenPosition;
		worldPosition.z = _itemsContainer.transform.position.z - _mainCamera.transform.position.z;
		worldPosition = _mainCamera.ScreenToWorldPoint(worldPosition);
		
		// The delta covers only the last move, and each world unit moved adds 40 to velocity.
		Vector3 delta = _startScrollInputPosition - worldPosition;
		velocity +=delta.x * 40.0f;
		float x = _startScrollItemsContainerPosition.x - delta.x;
		
		// Dragging beyond a bound moves the row only a third as far.
		if (x < -max || x > min) {
			delta.x *= 0.33f;
		}
		
		Vector3 position = _startScrollItemsContainerPosition + new Vector3(-delta.x, 0.0f, 0.0f);
		_itemsContainer.transform.localPosition = position;
		// Resetting both anchors makes the next move's delta incremental.
		_startScrollItemsContainerPosition = _itemsContainer.transform.localPosition;
		_startScrollInputPosition = worldPosition;
	}
	
	
	
	private void Awake()
	{
		// Creating the container here is why AddItem cannot run before this Awake.
		_itemsContainer = new GameObject("ItemsContainer");
		_itemsContainer.transform.parent = this.transform;
		_itemsContainer.transform.localPosition = Vector3.zero;
	}
	
	
	private void Start()
	{
		_mainCamera = Camera.main;
	}
}
