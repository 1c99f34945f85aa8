/*
 * Runs a five-slot carousel that shows shop items, each seen by its own camera in a world area far
 * from the scene and drawn into its own GUI window. StartWithItems stores the item list, places up
 * to five items beside the cameras and fills each window's item info. MoveRight and MoveLeft then
 * recycle one window and one camera from one end to the other and bring the next or previous item
 * into the freed slot. Disable puts cameras and windows back in their cached positions and drops
 * the item list, and the code expects it to run before StartWithItems is called again.
 */
using UnityEngine;

public class ShopItemViewer : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so if several viewers exist, the one whose Awake ran last is the one
    /// GetInstance returns.
    /// </summary>
    private static ShopItemViewer m_instance = null;
    public GameObject m_camerasObject;
    public Camera[] m_cameras;
    /// <summary>
    /// World positions used when placing the first five items; index matches the slot in
    /// m_currentSpawnedItems.
    /// </summary>
    private Vector3[] m_itemSpawnPoints = new Vector3[5];
    /// <summary>
    /// Camera world positions captured in Start after the camera parent has been moved to
    /// m_spawnPoint; Disable restores them by slot.
    /// </summary>
    private Vector3 m_cam1OriginalPos = Vector3.zero;
    private Vector3 m_cam2OriginalPos = Vector3.zero;
    private Vector3 m_cam3OriginalPos = Vector3.zero;
    private Vector3 m_cam4OriginalPos = Vector3.zero;
    private Vector3 m_cam5OriginalPos = Vector3.zero;

    public ItemObject[] m_items;

    /// <summary>
    /// Items shown by slots 0 to 4, kept in the same slot order as m_windowArray and m_cameras so
    /// that all three rotate together.
    /// </summary>
    private ItemObject[] m_currentSpawnedItems = new ItemObject[5];

    private GUIViewTexture[] m_windowArray;

    /// <summary>
    /// Window positions captured in StartWithItems, before any rotation, so Disable can lay the
    /// slots out again.
    /// </summary>
    private Vector2 m_window1OriginalPos = Vector2.zero;
    private Vector2 m_window2OriginalPos = Vector2.zero;
    private Vector2 m_window3OriginalPos = Vector2.zero;
    private Vector2 m_window4OriginalPos = Vector2.zero;
    private Vector2 m_window5OriginalPos = Vector2.zero;

    public GUIViewScrollView m_scroller;

    private GUIView m_targetView;

    private float m_swipeVelocity;

    /// <summary>
    /// World x spacing between neighbouring cameras and their items.
    /// </summary>
    private float m_xCamDiff = 40;

    /// <summary>
    /// Point-space x spacing between neighbouring windows.
    /// </summary>
    private float m_xWindowDiff = 600;

    private Vector3 m_nextItemPos = Vector3.zero;
    private Vector3 m_nextCamPos = Vector3.zero;

    private Vector3 m_spawnPoint = new Vector3(2000, 0, 0);
    private float m_itemOffset = 1.0f;

    /// <summary>
    /// Scroll limit; it is negative because windows further right are reached by moving the view
    /// left.
    /// </summary>
    private float m_maxRange =0;
    /// <summary>
    /// Per-item y for hats, filled only when the first item is a hat; otherwise every entry stays
    /// 0.
    /// </summary>
    private float[] m_yItemOffsets;

    /// <summary>
    /// Item indices shown in slot 4 and slot 0; the two always differ by 4 while items are loaded.
    /// </summary>
    private int m_rightMostIndex = 0;
    private int m_leftMostIndex = 0;
    private Vector3 m_hamsterSkinOffset = new Vector3(0, -0.5f, 1.5f);

    /// <summary>
    /// Starts true so MoveLeft and MoveRight do nothing until StartWithItems has run.
    /// </summary>
    private bool m_disabled = true;

	void Awake () 
    {
        m_instance = this;
	}

    void Start()
    {
        m_disabled = true;
        // Moves the camera parent to the spawn area first, so the cached camera positions below
        // are the ones Disable needs to restore.
        m_camerasObject.transform.position = m_spawnPoint;
        m_cam1OriginalPos = m_cameras[0].transform.position;
        m_cam2OriginalPos = m_cameras[1].transform.position;
        m_cam3OriginalPos = m_cameras[2].transform.position;
        m_cam4OriginalPos = m_cameras[3].transform.position;
        m_cam5OriginalPos = m_cameras[4].transform.position;
    }

    /// <summary>
    /// Expects at least one item and five windows, because items[0] and windows[0..4] are read
    /// without checks.
    /// </summary>
    public void StartWithItems(ItemObject[]items, GUIViewTexture[] windows, GUIView targetView)
    {
        targetView.LocalPositionInPointSpace = Vector3.zero;
        m_currentSpawnedItems = new ItemObject[5];
        m_rightMostIndex = 4;
        m_leftMostIndex = 0;
        // With 6 items this is -(600 * 5) = -3000, so the scroller can travel five window widths.
        m_maxRange = -(m_xWindowDiff * (items.Length - 1 ));
        m_scroller.RangeX.range.x =m_maxRange;
        m_targetView = targetView;
        m_items = items;
        m_windowArray = windows;
        m_yItemOffsets = new float[m_items.Length];

        m_window1OriginalPos = windows[0].LocalPositionInPointSpace; 
        m_window2OriginalPos = windows[1].LocalPositionInPointSpace; 
        m_window3OriginalPos = windows[2].LocalPositionInPointSpace; 
        m_window4OriginalPos = windows[3].LocalPositionInPointSpace; 
        m_window5OriginalPos = windows[4].LocalPositionInPointSpace; 

        // Only the first item's type decides whether hat offsets are computed for the whole list.
        if (items[0].m_itemType == ItemObject.ItemType.Hat)
        {
            for (int x = 0; x < m_items.Length; x++)
            {
                Transform item = m_items[x].transform.GetChild(0);
                float top = item.GetComponent<MeshFilter>().mesh.bounds.max.y;
                float bottom = item.GetComponent<MeshFilter>().mesh.bounds.min.y;
                float halfHeight = 0;
                if (m_items[x].transform.GetChild(0) != null)
                {
                    halfHeight = (top - bottom) / 2;
                }
                
                // Sinks the hat by half its mesh height plus 0.1; for bounds from -0.2 to 0.6, the
                // half height is 0.4 and y = 0 - 0.4 - 0.1 = -0.5.
                m_yItemOffsets[x] = m_spawnPoint.y - halfHeight - 0.1f;
            }
        }

        // Runs before m_disabled is cleared, so no move can happen while the slots are still being
        // filled.
        SpawnInitialItems();
        m_disabled = false;
    }

    public void SpawnInitialItems()
    {

        // Item x positions start one spacing left of the spawn point: 1960, 2000, 2040, 2080, 2120
        // for five items.
        float initialCamPos = m_spawnPoint.x - m_xCamDiff;

        //If there's a lot of items, spawn the first five, else spawn as many as you can
        if (m_items.Length < 5)
        {
            for (int x = 0; x < m_items.Length; x++)
            {
                float y = m_items[x].m_itemType == ItemObject.ItemType.Hat
                    ? y = m_yItemOffsets[x]
                    : y = m_spawnPoint.y;

                m_itemSpawnPoints[x] = new Vector3(initialCamPos, y, m_spawnPoint.z + m_itemOffset);
                // The hamster skin offset also depends only on the first item's type, and it
                // shifts every item in the list.
                if (m_items[0].m_itemType == ItemObject.ItemType.HamsterSkin)
                {
                    m_itemSpawnPoints[x] += m_hamsterSkinOffset;
                }

                initialCamPos += m_xCamDiff;

                //Spawn item
                m_currentSpawnedItems[x] = m_items[x];
                m_currentSpawnedItems[x].transform.position = m_itemSpawnPoints[x];

                //Set item info in texture info object to current item
                m_windowArray[x].GetComponent<GUIItemInfo>().SetItemInfo(m_currentSpawnedItems[x].DescriptionText, 
                                                                       m_currentSpawnedItems[x].ItemPrice, 
                                                                       m_currentSpawnedItems[x]);
            }
            // Starts at m_items.Length; with 3 items, windows 3 and 4 are hidden, and Disable
            // turns them back on.
            for (int x = 5 - (5 - m_items.Length); x < 5; x++)
            {
                m_windowArray[x].gameObject.SetActive(false);
            }
        }
        else
        {
            for (int x = 0; x < 5; x++)
            {
                float y = m_items[x].m_itemType == ItemObject.ItemType.Hat
                    ? y = m_yItemOffsets[x]
                    : y = m_spawnPoint.y;

                m_itemSpawnPoints[x] = new Vector3(initialCamPos, y, m_spawnPoint.z + m_itemOffset);
                if (m_items[0].m_itemType == ItemObject.ItemType.HamsterSkin)
                {
                    m_itemSpawnPoints[x] += m_hamsterSkinOffset;
                }
                initialCamPos += m_xCamDiff;

                //Spawn item
                m_currentSpawnedItems[x] = m_items[x];
                m_currentSpawnedItems[x].transform.position = m_itemSpawnPoints[x];

                //Set item info in texture info object to current item
                m_windowArray[x].GetComponent<GUIItemInfo>().SetItemInfo(m_currentSpawnedItems[x].DescriptionText,
                                                                       m_currentSpawnedItems[x].ItemPrice,
                                                                       m_currentSpawnedItems[x]);

            }
        }
    }

    /// <summary>
    /// Only acts when at least one item lies past slot 4; with fewer than five items,
    /// m_rightMostIndex is 4 and nothing moves.
    /// </summary>
    public void MoveRight()
    {
        if (m_targetView != null && !m_disabled)
        {
            if (m_rightMostIndex < m_items.Length-1 )
            {
                AddToRight();
            }
        }
    }

    /// <summary>
    /// Also requires the target view to be at x 0 or to its left, so the first window stays pinned
    /// when the view sits right of its start.
    /// </summary>
    public void MoveLeft()
    {
        if (m_targetView != null && !m_disabled)
        {
            if (m_targetView.LocalPositionInPointSpace.x <= 0)
            {
                if (m_leftMostIndex > 0)
                {
                    AddToLeft();
                }
            }
        }
    }

    /// <summary>
    /// The next window and camera positions are read from slot 4 before the rotation, because slot
    /// 4 holds something else afterwards.
    /// </summary>
    private void AddToRight()
    {
        //Calculate position reccomendations
        Vector2 nextWindowPos = new Vector2(m_windowArray[4].LocalPositionInPointSpace.x + m_xWindowDiff, m_windowArray[4].LocalPositionInPointSpace.y);
        m_nextCamPos = new Vector3(m_cameras[4].transform.position.x + m_xCamDiff, m_cameras[4].transform.position.y, m_cameras[4].transform.position.z);

        //Shift windows and cameras
        GUIViewTexture windowTemp = m_windowArray[0];
        Camera camTemp = m_cameras[0];
 

        // Rotates the arrays left by one, and the old slot 0 window and camera become slot 4. With
        // items 0 to 4 shown, this ends with items 1 to 5 and item 5 placed 40 units right of the
        // old last camera.
        for (int x = 0; x < 4; x++)
        {
            m_windowArray[x] = m_windowArray[x + 1];
            m_cameras[x] = m_cameras[x + 1];
            m_currentSpawnedItems[x] = m_currentSpawnedItems[x + 1];
        }
        m_windowArray[4] = windowTemp;
        m_windowArray[4].LocalPositionInPointSpace = nextWindowPos;

        m_cameras[4] = camTemp;

        //Set camera's position
        m_cameras[4].transform.position = m_nextCamPos;

        //Increment indexer pointers
        m_rightMostIndex++;
        m_leftMostIndex++;

        //Calculate position recomendation for spawning next item
        float y;
        // Non-hat items take the camera's y, whereas SpawnInitialItems uses m_spawnPoint.y.
        y = m_items[m_rightMostIndex].m_itemType == ItemObject.ItemType.Hat
        ? y = m_yItemOffsets[m_rightMostIndex]
        : y = m_nextCamPos.y;
        m_nextItemPos = new Vector3(m_nextCamPos.x, y, m_nextCamPos.z + m_itemOffset);
        if (m_items[0].m_itemType == ItemObject.ItemType.HamsterSkin)
        {
            m_nextItemPos += m_hamsterSkinOffset;
        }

        //Spawn next item and assign to last cam
        m_currentSpawnedItems[4] = m_items[m_rightMostIndex];
        m_currentSpawnedItems[4].transform.position = m_nextItemPos;

        //Set window item info to next item's info
        m_windowArray[4].GetComponent<GUIItemInfo>().SetItemInfo(m_currentSpawnedItems[4].DescriptionText,
                                                                        m_currentSpawnedItems[4].ItemPrice,
                                                                        m_currentSpawnedItems[4]);
    }

    /// <summary>
    /// Mirror of AddToRight: it reads the slot 0 positions, rotates right so that the old slot 4
    /// window and camera become slot 0, and places item m_leftMostIndex one spacing to the left.
    /// </summary>
    private void AddToLeft()
    {
                //Calculate position reccomendations
        Vector2 nextWindowPos = new Vector2(m_windowArray[0].LocalPositionInPointSpace.x - m_xWindowDiff, m_windowArray[0].LocalPositionInPointSpace.y);
        m_nextCamPos = new Vector3(m_cameras[0].transform.position.x - m_xCamDiff, m_cameras[0].transform.position.y, m_cameras[0].transform.position.z);

        //Shift windows and cameras
        GUIViewTexture windowTemp = m_windowArray[4];
        Camera camTemp = m_cameras[4];


        for (int x = 4; x > 0; x--)
        {
            m_windowArray[x] = m_windowArray[x - 1];
            m_cameras[x] = m_cameras[x - 1];
            m_currentSpawnedItems[x] = m_currentSpawnedItems[x - 1];
        }
        m_windowArray[0] = windowTemp;
        m_windowArray[0].LocalPositionInPointSpace = nextWindowPos;

        m_cameras[0] = camTemp;

        
        m_cameras[0].transform.position = m_nextCamPos;

        //Decrement indexer pointers
        m_rightMostIndex--;
        m_leftMostIndex--;

        //Calculate position recomendation for spawning next item
        float y;

        y = m_items[m_leftMostIndex].m_itemType == ItemObject.ItemType.Hat
        ? y = m_yItemOffsets[m_leftMostIndex] 
        : y = m_nextCamPos.y;

        m_nextItemPos = new Vector3(m_nextCamPos.x, y, m_nextCamPos.z + m_itemOffset);
        if (m_items[0].m_itemType == ItemObject.ItemType.HamsterSkin)
        {
            m_nextItemPos += m_hamsterSkinOffset;
        }

        //Spawn next item and assign to first cam

        m_currentSpawnedItems[0] = m_items[m_leftMostIndex];
        m_currentSpawnedItems[0].transform.position = m_nextItemPos;

        //Set window item info to next item's info
        m_windowArray[0].GetComponent<GUIItemInfo>().SetItemInfo(m_currentSpawnedItems[0].DescriptionText,
                                                                        m_currentSpawnedItems[0].ItemPrice,
                                                                        m_currentSpawnedItems[0]);
    }

    /// <summary>
    /// Expects StartWithItems to have run, since m_targetView and m_windowArray are dereferenced
    /// directly.
    /// </summary>
    public void Disable()
    {
        m_disabled = true;
        m_targetView.LocalPositionInPointSpace = Vector2.zero;
        m_camerasObject.transform.position = m_spawnPoint;
        // Restores positions by slot rather than by object, so after rotations each camera takes
        // the original position of its current slot.
        m_cameras[0].transform.position = m_cam1OriginalPos;
        m_cameras[1].transform.position = m_cam2OriginalPos;
        m_cameras[2].transform.position = m_cam3OriginalPos;
        m_cameras[3].transform.position = m_cam4OriginalPos;
        m_cameras[4].transform.position = m_cam5OriginalPos;


        // Windows are likewise restored by slot, and each one is reactivated because
        // SpawnInitialItems may have hidden it.
        m_windowArray[0].LocalPositionInPointSpace = m_window1OriginalPos;
        m_windowArray[0].gameObject.SetActive(true);

        m_windowArray[1].LocalPositionInPointSpace = m_window2OriginalPos;
        m_windowArray[1].gameObject.SetActive(true);

        m_windowArray[2].LocalPositionInPointSpace = m_window3OriginalPos;
        m_windowArray[2].gameObject.SetActive(true);

        m_windowArray[3].LocalPositionInPointSpace = m_window4OriginalPos;
        m_windowArray[3].gameObject.SetActive(true);

        m_windowArray[4].LocalPositionInPointSpace = m_window5OriginalPos;
        m_windowArray[4].gameObject.SetActive(true);


        // Items keep their world positions; only this viewer's references to them are dropped.
        ClearItemReferences();
    }

    /// <summary>
    /// Replaces both arrays with empty ones, so any item index read before StartWithItems runs
    /// again would be out of range.
    /// </summary>
    public void ClearItemReferences()
    {
        m_currentSpawnedItems = new ItemObject[0];
        m_items = new ItemObject[0];
    }

    /// <summary>
    /// Writes the price into the given text element as a sentence.
    /// </summary>
    public void ShowConfirmation(GUIViewText firstLineText, string price)
    {
        firstLineText.DisplayText = "This costs " + price + " coins";
    }

    /// <summary>
    /// Returns whichever instance last ran Awake, or null before any Awake has run.
    /// </summary>
    public static ShopItemViewer GetInstance()
    {
        return m_instance;
    }

    /// <summary>
    /// Clears the shop-load setting on StatManager when the application quits.
    /// </summary>
    void OnApplicationQuit()
    {
        StatManager.GetInstance().SetShouldLoadShop(false);
    }
}
