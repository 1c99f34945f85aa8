/*
 * Backs an item detail panel: it shows an item's description and price, greys out the buy button
 * for purchased items, and remembers the selected item and its preview object. The most recent
 * instance to run Awake is the one GetInstance returns, so calls made before any Awake get null.
 */
using UnityEngine;

public class GUIItemInfo : MonoBehaviour
{
	private static GUIItemInfo m_instance = null;

	public GUIViewText m_descriptionArea;

	public GUIViewText m_priceArea;

	public GUIViewRenderTexture m_renderTexture;

	public GUIViewButton m_buyBtn;

	public GUIViewText m_noneText;

	public bool m_isCustomItem;

	private ItemObject m_currentItem;

	private GameObject m_currentPreviewItem;

	private void Awake()
	{
		GUIItemInfo.m_instance = this;
	}

	public void SetItemInfo(string description, int price, ItemObject item)
	{
		this.m_currentItem = item;
		// The button is re-enabled first so that a panel left disabled by an earlier purchased
		// item is usable again; it is disabled below only for purchased items.
		this.m_buyBtn.CurrentState = GUIViewButton.ButtonState.Enabled;
		this.m_buyBtn.enabled = true;
		this.m_descriptionArea.DisplayText = description;
		// Concatenation turns the price into its decimal text, so 250 shows as "250".
		this.m_priceArea.DisplayText = string.Empty + price;
		if (item.IsPurchased)
		{
			this.m_buyBtn.CurrentState = GUIViewButton.ButtonState.Disabled;
			this.m_buyBtn.enabled = false;
		}
	}

	public void SetCustomItemInfo(ItemObject item, GameObject previewItem)
	{
		this.m_currentItem = item;
		this.m_currentPreviewItem = previewItem;
		// The none text shows only for an exact "None" description on a non-HamsterSkin item, and
		// is hidden otherwise; both branches are skipped when m_noneText is unassigned.
		if (this.m_currentItem.DescriptionText == "None" && this.m_noneText != null && item.m_itemType != ItemObject.ItemType.HamsterSkin)
		{
			this.m_noneText.Toggle = true;
		}
		else if (this.m_noneText != null)
		{
			this.m_noneText.Toggle = false;
		}
	}

	public void SetPurchased()
	{
		this.m_buyBtn.CurrentState = GUIViewButton.ButtonState.Disabled;
		this.m_buyBtn.enabled = false;
	}

	public GUIViewRenderTexture GetRenderTexture()
	{
		return this.m_renderTexture;
	}

	public void SetRenderTexture(GUIViewRenderTexture texture)
	{
		this.m_renderTexture = texture;
	}

	public void SetCurrentItem(ItemObject item)
	{
		this.m_currentItem = item;
	}

	public ItemObject GetCurrentItem()
	{
		return this.m_currentItem;
	}

	public GameObject GetCurrentPreviewItem()
	{
		return this.m_currentPreviewItem;
	}

	public static GUIItemInfo GetInstance()
	{
		return GUIItemInfo.m_instance;
	}
}
