/*
 * A trail-only shop controller: turning it on hides the main shop view and passes the trail array
 * assigned in the Inspector to ShopItemViewer, and Back restores the shop and switches to
 * "ShopController".
 */
using UnityEngine;

public class ShopTrailsController : GUIViewButtonEventList
{
    /// <summary>
    /// Filled in the Inspector rather than loaded through AssetFactory the way ShopItemsController
    /// loads its items.
    /// </summary>
    public ItemObject[] m_trails;

    public static ShopTrailsController m_instance = null;
    public GUIViewScrollView m_scroller;
    public GUIView m_targetView;
    public GUIViewController m_shopView;

    public GUIViewTexture[] m_windows;
    protected override void ProcessToggle()
    {
        if (Toggle)
        {
            m_shopView.gameObject.SetActive(false);
            ShopItemViewer.GetInstance().StartWithItems(m_trails, m_windows, m_targetView);
        }
    }

    public void Back(GUIViewButton button)
    {
        m_shopView.gameObject.SetActive(true);
        ShopItemViewer.GetInstance().Disable();
        MonoSingleton<GUIViewCore>.Instance.SwitchController("ShopController");
    }

    public void GetItemsSelected(GameObject hitGameObject)
    {
        Debug.Log(hitGameObject);
        hitGameObject.GetComponent<GUIViewButton>().ForceSelect = true;
    }

	// Use this for initialization
	void Start () 
    {
	}
	
	// Update is called once per frame
	void Update () 
    {
	}
}
