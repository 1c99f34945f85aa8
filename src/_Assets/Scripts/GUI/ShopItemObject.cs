/*
 * Holds one shop item's description, prefab name, price, category and purchased and equipped
 * flags, and works out both flags when the item starts. On Start it asks StatManager whether the
 * item is purchased, using DescriptionText as the key. If so, and a CustomizationController
 * exists, it registers the item in the list for its category. It then marks a hat or trail as
 * equipped when the current one's name plus "(Clone)" equals this GameObject's name. Hats and
 * trails deactivate themselves whenever a ShopItemViewer exists, and ShopItemsController activates
 * them again when it shows their category.
 */
using System;
using UnityEngine;

/// <summary>
/// Unity also runs Start in edit mode, so the StatManager lookups in Start happen in the editor as
/// well.
/// </summary>
[ExecuteInEditMode()]
public class ItemObject : MonoBehaviour
{
    /// <summary>
    /// Also the key for StatManager's purchase records: Start checks it with IsItemPurchased, and
    /// ShopItemsController.Yes stores it with SetToPurchased.
    /// </summary>
    [SerializeField]private String m_descriptionText = string.Empty;
    [SerializeField]private String m_gameObjectName = string.Empty;
    [SerializeField]private int m_price;
    /// <summary>
    /// Not serialized: it is rebuilt in Start from StatManager, or set through IsPurchased after a
    /// purchase.
    /// </summary>
    private bool m_purchased;
    private string m_displayPriceArea = string.Empty;
    /// <summary>
    /// Only Start sets this, and only for hats and trails, so hamster skins keep false.
    /// </summary>
    private bool m_equipped;

    /// <summary>
    /// Chooses which CustomizationController list a purchased item joins and which current-item
    /// lookup Start uses to decide Equipped.
    /// </summary>
    public enum ItemType
    {
        Hat,
        Trail,
        HamsterSkin
    }

	public ItemType m_itemType;

    public String DescriptionText
    {
        get { return m_descriptionText; }
        set 
        {
            if (value != m_descriptionText)
            {
                m_descriptionText =  value;
            }
        }
    }

    public String GameObjectName
    {
        get { return m_gameObjectName; }
        set
        {
            if (value != m_gameObjectName)
            {
                m_gameObjectName = value;
            }
        }
    }


    public int ItemPrice
    {
        get { return m_price; }
        set
        {
            if (value != m_price)
            {
                m_price = value;
            }
        }
    }

    public bool IsPurchased
    {
        get { return m_purchased; }
        set
        {
            if (value != m_purchased)
            {
                m_purchased = value;
            }
        }
    }
    public string DisplayPriceArea
    {
        get { return m_displayPriceArea; }
        set
        {
            if (value != m_displayPriceArea)
            {
                m_displayPriceArea = value;
            }
        }
    }

    public bool Equipped
    {
        get { return m_equipped; }
        set
        {
            if (value != m_equipped)
            {
                m_equipped = value;
            }
        }
    }



	private void Start () 
    {
        if (StatManager.GetInstance().IsItemPurchased(DescriptionText) == true )
        {
            m_purchased = true;
            // The purchased flag is set even when no CustomizationController exists; only the
            // registration is skipped.
            if (CustomizationController.GetInstance() != null)
            {
                switch (m_itemType)
                {
                    case ItemType.Hat:
                        CustomizationController.GetInstance().AddPurchasedHat(this);
                    break;
                    
                    case ItemType.Trail:
                        CustomizationController.GetInstance().AddPurchasedTrail(this);
                    break;
                    
                    case ItemType.HamsterSkin:
                        CustomizationController.GetInstance().AddPurchasedHamsterSkin(this);
                    break;
                }
            }
        }

        switch (m_itemType)
        {
            case ItemType.Hat:
                // Instantiated copies get "(Clone)" appended to their name, so a current hat named
                // "X" matches an object named "X(Clone)".
                if (StatManager.GetInstance().GetCurrentHat() + "(Clone)" == this.gameObject.name)
                {
                    m_equipped = true;
                }
            break;
                    
            case ItemType.Trail:
                if (StatManager.GetInstance().GetCurrentTrail() + "(Clone)" == this.gameObject.name)
                {
                    m_equipped = true;
                }
            break;
                    
            // Hamster skins have no equipped check, so their Equipped flag stays false.
            case ItemType.HamsterSkin:
                
            break;
        }
        

        // Hamster skins stay active here; ShopItemsController.ShowHamsterSkins also sets them
        // active when it shows them.
        if (ShopItemViewer.GetInstance() != null && m_itemType != ItemType.HamsterSkin)
        {
            this.gameObject.SetActive( false );
        }
	}
}
