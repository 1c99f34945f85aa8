/*
 * Shows the player's purchased hats, trails or hamster skins in a scrolling column of five
 * recycled windows, each paired with the camera at the same array index, and equips whichever item
 * is centred. StartWithCustomItems loads a list and places up to five items in a row near x =
 * -2000, spaced to match the cameras. MoveUp and MoveDown then shift the window/camera pairs by
 * one slot through AddToTop and AddToBottom to reach items past the first five. Update watches the
 * scroller's centred window and applies its item through AttachObject, CustomHamsterController and
 * StatManager. Disable restores the snapshot taken in Awake and hides every item.
 */
using UnityEngine;
using System.Collections.Generic;

public class PurchasedItemsViewer : MonoBehaviour
{
	public GameObject m_camerasObject;
	/// <summary>
	/// Needs at least five entries: Awake reads indices 0 to 4, and scrolling rotates them in step
	/// with m_windowArray.
	/// </summary>
	public Camera[] m_cameras;
	/// <summary>
	/// Hamster restored when the skin named "none" is centred.
	/// </summary>
	public GameObject m_originalHamster;
	
	/// <summary>
	/// Starting camera positions and references, taken in Awake and restored by Disable after
	/// scrolling has reordered m_cameras.
	/// </summary>
	private Vector3 m_cam1OriginalPos = Vector3.zero;
	private Vector3 m_cam2OriginalPos = Vector3.zero;
	private Vector3 m_cam3OriginalPos = Vector3.zero;
	private Vector3 m_cam4OriginalPos = Vector3.zero;
	private Vector3 m_cam5OriginalPos = Vector3.zero;
	private Camera m_cam1Original = null;
	private Camera m_cam2Original = null;
	private Camera m_cam3Original = null;
	private Camera m_cam4Original = null;
	private Camera m_cam5Original = null;
	
	/// <summary>
	/// Slot i shows m_currentSpawnedItems[i]; each higher slot sits m_yWindowDiff further along y.
	/// </summary>
	public GUIViewTexture[] m_windowArray;
	
	/// <summary>
	/// Starting window references, so Disable can undo the rotation done by AddToTop and
	/// AddToBottom.
	/// </summary>
	private GUIViewTexture m_originalWindow1 = null;
	private GUIViewTexture m_originalWindow2 = null;
	private GUIViewTexture m_originalWindow3 = null;
	private GUIViewTexture m_originalWindow4 = null;
	private GUIViewTexture m_originalWindow5 = null;
	
	private Vector2 m_window1OriginalPos = Vector2.zero;
	private Vector2 m_window2OriginalPos = Vector2.zero;
	private Vector2 m_window3OriginalPos = Vector2.zero;
	private Vector2 m_window4OriginalPos = Vector2.zero;
	private Vector2 m_window5OriginalPos = Vector2.zero;
	
	public GUIViewScrollView m_scroller = null;
	
	private GUIView m_targetView = null;
	
	/// <summary>
	/// World-space x gap between neighbouring cameras, and so between neighbouring items.
	/// </summary>
	private float m_xCamDiff = 40.0f;
	
	/// <summary>
	/// Point-space y gap between neighbouring windows; the scroll range is this times the item
	/// count minus one.
	/// </summary>
	private float m_yWindowDiff = 300.0f;
	
	private float m_currentRange = 0.0f;
	
	private float m_swipeVelocity = 0.0f;
	
	private float m_maxRange = 0.0f;
	
	/// <summary>
	/// Full list for the current category; m_previewItems is read at the same indices, so both
	/// lists must line up.
	/// </summary>
	private List<ItemObject> m_items = new List<ItemObject>();
	
	private List<GameObject> m_previewItems = new List<GameObject>();
	
	/// <summary>
	/// Item and preview shown in window slots 0 to 4, shifted together with m_windowArray.
	/// </summary>
	private List<ItemObject> m_currentSpawnedItems = new List<ItemObject>();
	
	private List<GameObject> m_currentSpawnedPreviews = new List<GameObject>();
	
	private Vector3 m_nextItemPos = Vector3.zero;
	
	private Vector3 m_nextCamPos = Vector3.zero;
	
	/// <summary>
	/// Per-item world y for hats, filled only when the category is Hats.
	/// </summary>
	private float[] m_yItemOffsets;
	
	/// <summary>
	/// Base of the item row; items sit m_itemOffset in z in front of it or of their camera.
	/// </summary>
	private Vector3 m_spawnPoint = new Vector3(-2000.0f, 0.0f, 0.0f);
	
	private Vector3 m_hamsterSkinOffset = new Vector3(0.25f, -0.50f, 1.5f);
	
	private float m_itemOffset = 0.75f;
	
	/// <summary>
	/// Item indices shown in slots 4 and 0; both move together, so they stay four apart.
	/// </summary>
	private int m_rightMostIndex = 0;
	
	private int m_leftMostIndex = 0;
	
	/// <summary>
	/// Net count of AddToTop calls minus AddToBottom calls since the last start.
	/// </summary>
	private int m_movedUpCount = 0;
	
	/// <summary>
	/// Centred window name from the previous toggled frame; equipping fires only when the name
	/// differs.
	/// </summary>
	private string m_lastWindowName = string.Empty;
	
	private int m_selectedIndex = 0;
	
	private string m_savedSelectedWindowName = "none";
	
	private string m_selectedItemName = "none";
	
	private string m_savedItemName = "none";
	
	private GameObject m_savedHat;
	
	private AudioClipPlayer m_player;
	
	/// <summary>
	/// Blocks MoveUp and MoveDown until StartWithCustomItems finishes, and again after Disable.
	/// </summary>
	private bool m_disabled = true;
	
	/// <summary>
	/// Set by the most recent Awake; GetInstance returns null before any Awake.
	/// </summary>
	private static PurchasedItemsViewer m_instance = null;
	
	/// <summary>
	/// Chooses which StatManager value is read at start and which key Disable saves under.
	/// </summary>
	public enum ItemType
	{
		Hats,
		Trails,
		HamsterSkins
	};
	
	private ItemType m_currentItemType;
	
	// Use this for initialization
	void Awake () {
		// Both arrays are read at indices 0 to 4, so each must hold at least five entries.
		m_instance = this;
		m_window1OriginalPos = m_windowArray[0].LocalPositionInPointSpace;
		m_originalWindow1 = m_windowArray[0];
		
		m_window2OriginalPos = m_windowArray[1].LocalPositionInPointSpace;
		m_originalWindow2 = m_windowArray[1];
		
		m_window3OriginalPos = m_windowArray[2].LocalPositionInPointSpace;
		m_originalWindow3 = m_windowArray[2];
		
		m_window4OriginalPos = m_windowArray[3].LocalPositionInPointSpace;
		m_originalWindow4 = m_windowArray[3];
		
		m_window5OriginalPos = m_windowArray[4].LocalPositionInPointSpace;
		m_originalWindow5 = m_windowArray[4];
		
		m_cam1OriginalPos = m_cameras[0].transform.position;
		m_cam2OriginalPos = m_cameras[1].transform.position;
		m_cam3OriginalPos = m_cameras[2].transform.position;
		m_cam4OriginalPos = m_cameras[3].transform.position;
		m_cam5OriginalPos = m_cameras[4].transform.position;
		
		m_cam1Original = m_cameras[0];
		m_cam2Original = m_cameras[1];
		m_cam3Original = m_cameras[2];
		m_cam4Original = m_cameras[3];
		m_cam5Original = m_cameras[4];
	}
	
	// Use this for initialization
	void Start () {
		
		m_movedUpCount = 0;
		
		m_player = GetComponent<AudioClipPlayer>();
		
		m_disabled = true;
	}
	
	// Update is called once per frame
	void Update () {
		if(m_scroller.Toggle)
		{
			// The name is recorded every toggled frame at the bottom, so equipping happens only on
			// the frame the centred window changes.
			if(m_scroller.ClosetChildViewToCenter.name != m_lastWindowName)
			{
			if(m_scroller.ClosetChildViewToCenter.GetComponent<GUIItemInfo>().GetCurrentPreviewItem() != null)
			{
				m_player.PlaySound("Equip_Once");
				
				// Switches on the centred item's own type, not on m_currentItemType.
				switch(m_scroller.ClosetChildViewToCenter.GetComponent<GUIItemInfo>().GetCurrentItem().m_itemType)
				{
				case ItemObject.ItemType.Hat:
					
					// The previous hat is detached before the centred preview is attached.
					AttachObject.GetInstance().DetachHat();
					
					AttachObject.GetInstance().AttachHat(
						m_scroller.ClosetChildViewToCenter.GetComponent<GUIItemInfo>().GetCurrentPreviewItem());

					m_selectedItemName = m_scroller.ClosetChildViewToCenter.GetComponent<GUIItemInfo>().GetCurrentItem().GameObjectName;
					
					// set current hat
					StatManager.GetInstance().SetCurrentHat(m_selectedItemName);
					
					break;
				case ItemObject.ItemType.Trail:
					AttachObject.GetInstance().DetachTrail();
					
					AttachObject.GetInstance().
						AttachTrail(m_scroller.ClosetChildViewToCenter.GetComponent<GUIItemInfo>().GetCurrentPreviewItem());
					
					m_selectedItemName = m_scroller.ClosetChildViewToCenter.GetComponent<GUIItemInfo>().GetCurrentItem().GameObjectName;
					
					// set current trail
					StatManager.GetInstance().SetCurrentTrail(m_selectedItemName);

					break;
				case ItemObject.ItemType.HamsterSkin:
			
					// The hat is saved because the skin swap below detaches it; it is put back
					// afterwards.
					m_savedHat = AttachObject.GetInstance().GetCurrentHat();
				
					m_selectedItemName = m_scroller.ClosetChildViewToCenter.GetComponent<GUIItemInfo>().GetCurrentItem().GameObjectName;
					
					AttachObject.GetInstance().DetachTrail();
					AttachObject.GetInstance().DetachHat();
	
					// The name "none" means the default skin: the original hamster is set back
					// only if another one is active, and either way the shown name becomes
					// Chester.
					if(m_selectedItemName == "none" && CustomHamsterController.GetInstance().GetCustomHamster() != m_originalHamster)
					{
						CustomHamsterController.GetInstance().SetCustomHamster(m_originalHamster);	
						ChangeCustomHamster(m_originalHamster);
						CustomizationController.GetInstance().hamsterNameText.DisplayText = "Chester";
					}
					else if(m_selectedItemName == "none")
					{
						CustomizationController.GetInstance().hamsterNameText.DisplayText = "Chester";	
					}
					else
					{	
						// A real skin makes the preview object itself the custom hamster and shows
						// the item's description as its name.
						GameObject currentHamster = m_scroller.ClosetChildViewToCenter.GetComponent<GUIItemInfo>().GetCurrentPreviewItem();
						
						ChangeCustomHamster(currentHamster);
						CustomizationController.GetInstance().hamsterNameText.DisplayText = string.Empty + 
							m_scroller.ClosetChildViewToCenter.GetComponent<GUIItemInfo>().GetCurrentItem().DescriptionText;
					}
					
					// Reattached after ChangeCustomHamster, so it lands on the new hamster's
					// attach points when those were set.
					if(m_savedHat != null)
					{
						AttachObject.GetInstance().AttachHat(m_savedHat);	
					}
					
					// set current hamster skin
					StatManager.GetInstance().SetCurrentHamsterSkin(m_selectedItemName);
					
					break;
				}
				
			}
			}
			
			m_lastWindowName = m_scroller.ClosetChildViewToCenter.name;
		}
	}
	
	public void ChangeCustomHamster(GameObject newHamster)
	{
		// Registers the new hamster, centres it on its parent and, when it carries
		// HamsterModelObjects, points AttachObject at its hat and trail attach points.
		CustomHamsterController.GetInstance().SetCustomHamster(newHamster);
		
		newHamster.transform.localPosition = Vector3.zero;
		if(newHamster.GetComponent<HamsterModelObjects>() != null)
		{
			newHamster.GetComponent<HamsterModelObjects>().GetModelObjects();
			
			AttachObject.GetInstance().
			SetAttachPoints(newHamster.GetComponent<HamsterModelObjects>().hatAttachPoint.transform, newHamster.GetComponent<HamsterModelObjects>().trailAttachPoint.transform);	
		}
	}
	
	public void MoveUp()
	{
		if(m_targetView != null && !m_disabled)
		{
			// Advances only while an item lies past slot 4; with 7 items, rightmost index 4 allows
			// two moves, ending at 6.
			if(m_rightMostIndex < m_items.Count - 1)
			{
				AddToTop();
			}
		}
	}
	
	public void MoveDown()
	{
		if(m_targetView != null && !m_disabled)
		{
			// Steps back only when the target view's y is at or below zero and some item lies
			// before slot 0.
			if(m_targetView.LocalPositionInPointSpace.y <= 0.0f &&
				m_leftMostIndex > 0)
			{
				AddToBottom();
			}
		}
	}
	
	public void StartWithCustomItems(List<ItemObject> items, List<GameObject> previewItems, 
		GUIView targetView, ItemType type)
	{
		targetView.LocalPositionInPointSpace = Vector2.zero;
		
		m_currentItemType = type;
		
		switch(m_currentItemType)
		{
		case ItemType.Hats:
			m_savedItemName = StatManager.GetInstance().GetCurrentHat();
			break;
		case ItemType.Trails:
			m_savedItemName = StatManager.GetInstance().GetCurrentTrail();
			break;
		case ItemType.HamsterSkins:
			m_savedItemName = StatManager.GetInstance().GetCurrentHamsterSkin();
			break;
		}
		
		m_selectedIndex = 0;
		
		// No break, so with repeated names the last match wins; without a match the index stays 0.
		for(int i = 0; i < items.Count; i++)
		{
			if(items[i].GameObjectName == m_savedItemName)
			{
				m_selectedIndex = i;
			}
		}
		
		if(items.Count < 5)
		{
			// Simplifies to items.Count, so 3 items hide windows 3 and 4.
			int firstDisabled = 5 - (4 - (items.Count - 1));
			
			for(int i = firstDisabled; i < 5; i++)
			{
				m_windowArray[i].gameObject.SetActive(false);
			}
		}
		
		m_movedUpCount = 0;
		
		// Starts at 4 even with fewer items; every AddToTop path then needs more than five items,
		// so it cannot run.
		m_rightMostIndex = 4;
		
		m_leftMostIndex = 0;
		
		// The scroll bound spans every item: 8 items give -(300 × 7) = -2100.
		m_maxRange = -(m_yWindowDiff * (items.Count - 1));
		
		m_scroller.RangeY.range.x = m_maxRange;
		
		m_targetView = targetView;
		
		m_items = items;
		
		m_previewItems = previewItems;
		
		m_yItemOffsets = new float[m_items.Count];
		
		// populate item offsets
		if(m_currentItemType == ItemType.Hats)
		{
			for(int i = 0; i < m_items.Count; i++)
			{
				float yOffset = 0.0f;
				
				// Half the first child's mesh height is dropped below the row, minus 0.025: bounds
				// from -0.1 to 0.3 give 0 - 0.2 - 0.025 = -0.225. Items without children keep
				// -0.025.
				if(m_items[i].transform.GetChildCount() != 0 && m_items[i].m_itemType == ItemObject.ItemType.Hat)
				{
					Transform hat = m_items[i].transform.GetChild(0);
				
					float maxBounds = hat.GetComponent<MeshFilter>().mesh.bounds.max.y;
					float minBounds = hat.GetComponent<MeshFilter>().mesh.bounds.min.y;
					
					yOffset = (maxBounds - minBounds) / 2.0f;
				}

				m_yItemOffsets[i] = m_spawnPoint.y - yOffset - 0.025f;
			}
		}
		
		// SpawnInitialItems reads m_items[0], so items must not be empty.
		SpawnInitialItems();
		
		m_disabled = false;
	}
	
	public void SpawnInitialItems()
	{
		// The row starts at (-2000, 0, 0.75); a skin list adds m_hamsterSkinOffset, giving
		// (-1999.75, -0.5, 2.25), and x steps from there.
		Vector3 nextPos = new Vector3(m_spawnPoint.x, m_spawnPoint.y, m_spawnPoint.z + m_itemOffset);
		
		float xBegin = m_spawnPoint.x;
		
		// Only the first item's type decides the skin offset here.
		if(m_items[0].m_itemType == ItemObject.ItemType.HamsterSkin)
		{
			nextPos += m_hamsterSkinOffset;
			xBegin = nextPos.x;
		}
		
		int max = Mathf.Min(m_items.Count, 5);
		
		for(int i = 0; i < max; i++)
		{
			m_items[i].gameObject.SetActive(true);
			
			// Inserted at index i, so the lists are built in slot order 0 to 4.
			m_currentSpawnedItems.Insert(i, m_items[i]);
			m_currentSpawnedPreviews.Insert(i, m_previewItems[i]);
			
			// Each slot is m_xCamDiff further along x, the same spacing AddToTop and AddToBottom
			// keep for cameras.
			nextPos.x = xBegin + (i * m_xCamDiff);
			
			Vector3 nextSpawnPos = (m_items[i].m_itemType == ItemObject.ItemType.Hat) ?
				new Vector3(nextPos.x, m_yItemOffsets[i], nextPos.z) : nextPos;
			
			m_currentSpawnedItems[i].transform.position = nextSpawnPos;
			
			m_windowArray[i].GetComponent<GUIItemInfo>().SetCustomItemInfo(m_currentSpawnedItems[i], m_currentSpawnedPreviews[i]);
		}
		
		// Advances selectedIndex - 2 times so the saved item lands in middle slot 2: index 6 of 10
		// items moves the rightmost index from 4 to 8. Near the end the guard stops early, so item
		// 9 of 10 ends in slot 4.
		if(m_selectedIndex > 2 && m_items.Count > 5)
		{
			for(int i = 3; i <= m_selectedIndex; i++)
			{
				if(m_rightMostIndex < m_items.Count - 1)
				{
					AddToTop();
				}
			}
		}
		
		string selectedWindowName = "none";
		string itemName = string.Empty; 
		
		if(m_items.Count > 0)
		{
		for(int j = 0; j < m_windowArray.Length; j++)
		{
			// If several windows match the saved name, the last one wins.
			if(m_windowArray[j].GetComponent<GUIItemInfo>().GetCurrentItem() != null)
			{
				itemName = m_windowArray[j].GetComponent<GUIItemInfo>().GetCurrentItem().GameObjectName;
							if(itemName == m_savedItemName)
							{
								selectedWindowName = m_windowArray[j].name;
							}
						}
					}
		}
			
		if(selectedWindowName != "none")
		{	
			// GameObject.Find searches active objects by name, so window names must be unique
			// among them.
			m_scroller.SetCenterView(GameObject.Find(selectedWindowName).GetComponent<GUIView>(), true);
		}
		else
		{
			// The fallback centres whichever window is now in slot 0.
			m_scroller.SetCenterView(m_windowArray[0].GetComponent<GUIView>(), true);
		}
		
		GUIItemInfo itemInfo = m_scroller.ClosetChildViewToCenter.GetComponent<GUIItemInfo>();
		
		// Only trails are attached here; the centred window must hold an item.
		if(itemInfo.GetCurrentItem().m_itemType == ItemObject.ItemType.Trail)
		{
			AttachObject.GetInstance().AttachTrail(itemInfo.GetCurrentPreviewItem());
		}
	}
	
	/// <summary>
	/// Recycles the window and camera at slot 0 into slot 4, placing the window m_yWindowDiff
	/// beyond the old slot 4 and the camera m_xCamDiff past it. The next item is then placed in
	/// front of that camera. Callers run this only with more than five items, so the spawned lists
	/// hold five entries and m_rightMostIndex + 1 is a valid index.
	/// </summary>
	private void AddToTop()
	{
		int rightMostWindowIndex = 4;
		
		Camera rightMostCamera = m_cameras[rightMostWindowIndex];
		
		// Read before the shift below moves slot 4 into slot 3.
		Vector2 nextWindowPos = new Vector2(m_windowArray[rightMostWindowIndex].LocalPositionInPointSpace.x,
		                                  m_windowArray[rightMostWindowIndex].LocalPositionInPointSpace.y + m_yWindowDiff);
		
		m_nextCamPos = new Vector3(rightMostCamera.transform.position.x + m_xCamDiff,
		                     rightMostCamera.transform.position.y, rightMostCamera.transform.position.z);
		
		GUIViewTexture currentWindow = m_windowArray[0];
		
		Camera currentCamera = m_cameras[0];
		
		for(int i = 0; i < 4; i++)
		{
			m_windowArray[i] = m_windowArray[i + 1];
			
			m_cameras[i] = m_cameras[i + 1];
			
			m_currentSpawnedItems[i] = m_currentSpawnedItems[i + 1];
			
			m_currentSpawnedPreviews[i] = m_currentSpawnedPreviews[i + 1];
		}
		
		m_windowArray[rightMostWindowIndex] = currentWindow;
		
		m_windowArray[rightMostWindowIndex].LocalPositionInPointSpace = nextWindowPos;
		
		currentCamera.transform.position = m_nextCamPos;
		
		m_cameras[rightMostWindowIndex] = currentCamera;
		
		m_rightMostIndex++;
		m_leftMostIndex++;
		
		m_movedUpCount++;
		
		// Hats take their precomputed y; other items use the camera height, plus the skin offset
		// for hamster skins. z starts at the camera's z plus m_itemOffset.
		if(m_items[m_rightMostIndex].m_itemType == ItemObject.ItemType.Hat)
		{
			m_nextItemPos = new Vector3(m_nextCamPos.x, m_yItemOffsets[m_rightMostIndex], m_nextCamPos.z + m_itemOffset);	
		}
		else
		{
			m_nextItemPos =	new Vector3(m_nextCamPos.x, m_nextCamPos.y, m_nextCamPos.z + m_itemOffset);
			
			if(m_currentItemType == ItemType.HamsterSkins)
			{
				m_nextItemPos += m_hamsterSkinOffset;
			}
		}
		
		m_currentSpawnedItems[rightMostWindowIndex] = m_items[m_rightMostIndex];
		
		m_currentSpawnedItems[rightMostWindowIndex].transform.position = m_nextItemPos;
		
		m_currentSpawnedPreviews[rightMostWindowIndex] = m_previewItems[m_rightMostIndex];
		
		m_currentSpawnedItems[rightMostWindowIndex].gameObject.SetActive(true);
		
		m_windowArray[rightMostWindowIndex].GetComponent<GUIItemInfo>().
			SetCustomItemInfo(m_currentSpawnedItems[rightMostWindowIndex], m_currentSpawnedPreviews[rightMostWindowIndex]);
	}
	
	/// <summary>
	/// Mirror of AddToTop: the slot 4 window and camera become slot 0, m_yWindowDiff below and
	/// m_xCamDiff left of the old slot 0, filled with item m_leftMostIndex - 1. It has no guard of
	/// its own; MoveDown checks that the index is above 0.
	/// </summary>
	public void AddToBottom()
	{
		int rightMostWindowIndex = 4;
			
		// Read before the shift overwrites slot 0.
		Vector2 nextWindowPos = new Vector2(m_windowArray[0].LocalPositionInPointSpace.x,
		                                  m_windowArray[0].LocalPositionInPointSpace.y - m_yWindowDiff);
		
		m_nextCamPos = new Vector3(m_cameras[0].transform.position.x - m_xCamDiff,
		                     m_cameras[0].transform.position.y, m_cameras[0].transform.position.z);
		
		GUIViewTexture currentWindow = m_windowArray[rightMostWindowIndex];
		
		Camera currentCamera = m_cameras[rightMostWindowIndex];
		
		// Runs from the top down so each entry is copied before it is overwritten.
		for(int i = 4; i > 0; i--)
		{
			m_windowArray[i] = m_windowArray[i - 1];
			
			m_cameras[i] = m_cameras[i - 1];
			
			m_currentSpawnedItems[i] = m_currentSpawnedItems[i - 1];
			
			m_currentSpawnedPreviews[i] = m_currentSpawnedPreviews[i - 1];
		}
		
		m_windowArray[0] = currentWindow;
		
		m_windowArray[0].LocalPositionInPointSpace = nextWindowPos;
		
		m_cameras[0] = currentCamera;
		
		m_cameras[0].transform.position = m_nextCamPos;
		
		m_rightMostIndex--;
		m_leftMostIndex--;
		
		m_movedUpCount--;
		
		if(m_items[m_leftMostIndex].m_itemType == ItemObject.ItemType.Hat)
		{
			m_nextItemPos = new Vector3(m_nextCamPos.x, m_yItemOffsets[m_leftMostIndex], m_nextCamPos.z + m_itemOffset);	
		}
		else
		{
			m_nextItemPos = new Vector3(m_nextCamPos.x, m_nextCamPos.y, m_nextCamPos.z + m_itemOffset);
			
			if(m_currentItemType == ItemType.HamsterSkins)
			{
				m_nextItemPos += m_hamsterSkinOffset;
			}
		}
		
		m_currentSpawnedItems[0] = m_items[m_leftMostIndex];
		
		m_currentSpawnedItems[0].transform.position = m_nextItemPos;
		
		m_currentSpawnedPreviews[0] = m_previewItems[m_leftMostIndex];
		
		m_currentSpawnedItems[0].gameObject.SetActive(true);
		
		m_windowArray[0].GetComponent<GUIItemInfo>().
			SetCustomItemInfo(m_currentSpawnedItems[0], m_currentSpawnedPreviews[0]);
	}
	
	/// <summary>
	/// Saves the centred window's name under the category key, then returns cameras and windows to
	/// their Awake layout so the next StartWithCustomItems starts from it.
	/// </summary>
	public void Disable()
	{
		switch(m_currentItemType)
		{
		case ItemType.Hats:
			StatManager.GetInstance().SetSavedItemSelected("Hats", m_scroller.ClosetChildViewToCenter.name);
			break;
		case ItemType.Trails:
			StatManager.GetInstance().SetSavedItemSelected("Trails", m_scroller.ClosetChildViewToCenter.name);
			break;
		case ItemType.HamsterSkins:
			StatManager.GetInstance().SetSavedItemSelected("HamsterSkins", m_scroller.ClosetChildViewToCenter.name);
			break;
		}
		
		m_disabled = true;
		
		m_targetView.LocalPositionInPointSpace = Vector2.zero;
		
		// Range for five windows: -(300 × 4) = -1200.
		m_scroller.RangeY.range.x = -(m_yWindowDiff * 4);
		
		m_cameras[0] = m_cam1Original;
		m_cameras[1] = m_cam2Original;
		m_cameras[2] = m_cam3Original;
		m_cameras[3] = m_cam4Original;
		m_cameras[4] = m_cam5Original;
		
		m_cameras[0].transform.position = m_cam1OriginalPos;
		m_cameras[1].transform.position = m_cam2OriginalPos;
		m_cameras[2].transform.position = m_cam3OriginalPos;
		m_cameras[3].transform.position = m_cam4OriginalPos;
		m_cameras[4].transform.position = m_cam5OriginalPos;
		
		m_windowArray[0] = m_originalWindow1;
		
		m_windowArray[0].LocalPositionInPointSpace = m_window1OriginalPos;
		
		// Also reactivates windows that a short list hid.
		m_windowArray[0].gameObject.SetActive(true);
		
		m_windowArray[1] = m_originalWindow2;
		
		m_windowArray[1].LocalPositionInPointSpace = m_window2OriginalPos;
		
		m_windowArray[1].gameObject.SetActive(true);
		
		m_windowArray[1].RunRecalculate();
		
		m_windowArray[2] = m_originalWindow3;
		
		m_windowArray[2].LocalPositionInPointSpace = m_window3OriginalPos;
		
		m_windowArray[2].gameObject.SetActive(true);
		
		m_windowArray[2].RunRecalculate();	
		
		m_windowArray[3] = m_originalWindow4;
		
		m_windowArray[3].LocalPositionInPointSpace = m_window4OriginalPos;
		
		m_windowArray[3].gameObject.SetActive(true);
		
		m_windowArray[3].RunRecalculate();	
		
		m_windowArray[4] = m_originalWindow5;
		
		m_windowArray[4].LocalPositionInPointSpace = m_window5OriginalPos;
		
		m_windowArray[4].gameObject.SetActive(true);
		
		m_windowArray[4].RunRecalculate();	
		
		// Once all five are back in place, each window's Toggle is cycled off and on and it is
		// recalculated.
		for(int i = 0; i < 5; i++)
		{
			m_windowArray[i].Toggle = false;	
			
			m_windowArray[i].Toggle = true;
			
			m_windowArray[i].RunRecalculate();
		}
		
		for(int i = 0; i < m_items.Count; i++)
		{
			m_items[i].gameObject.SetActive(false);	
		}
		
		ClearItemReferences();
	}
	
	public void ClearItemReferences()
	{
		// After this, m_items.Count is 0 until the next StartWithCustomItems, and inserting at
		// indices 0 to 4 starts from an empty list.
		m_currentSpawnedItems = new List<ItemObject>();
		m_items = new List<ItemObject>();
	}
	
	public static PurchasedItemsViewer GetInstance()
	{
		return m_instance;
	}
}
