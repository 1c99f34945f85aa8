/*
 * Runs the shop screen for hats, trails and hamster skins: it loads all three categories through
 * AssetFactory, keeps their ItemObjects in arrays, and hands one category at a time to
 * ShopItemViewer. The call order matters: Awake sizes the arrays, StartLoadingAssets requests one
 * asset group, and the InstantiateItems callback fills the arrays before any Show method can use
 * them. Buying runs in two steps: ShowConfirmation stores the selected item and its GUIItemInfo,
 * then Yes records the purchase, takes the coins and registers the item with
 * CustomizationController. m_alreadyCalled lets a category be shown only once until ProcessToggle
 * turns the view on again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ShopItemsController : GUIViewButtonEventList
{
    /// <summary>
    /// Singleton reference set in Awake and returned by GetInstance; if several instances wake, the
    /// last one set wins.
    /// </summary>
    public static ShopItemsController m_instance = null;
    public GUIViewScrollView m_scroller;
    public GUIView m_targetView;
    public GUIViewController m_shopView;

    /// <summary>
    /// Window textures passed to ShopItemViewer.StartWithItems together with the item array being
    /// shown.
    /// </summary>
    public GUIViewTexture[] m_windows;

    /// <summary>
    /// Parallel to m_hatNames, m_trailNames and m_hamsterSkinNames by index; entries stay null
    /// until InstantiateItems fills them.
    /// </summary>
    private ItemObject[] m_hats;
    private ItemObject[] m_trails;
    private ItemObject[] m_hamsterSkins;

    /// <summary>
    /// Static flag, reset to false in every Awake and set to true only at the end of
    /// InstantiateItems.
    /// </summary>
    public static bool m_didAssetsLoad = false;
    /// <summary>
    /// One-shot guard shared by ShowHats, ShowTrails and ShowHamsterSkins; only ProcessToggle
    /// resets it.
    /// </summary>
    private bool m_alreadyCalled = false;

    public GUIViewText m_lightCoinText;
    public GUIViewText m_darkCoinText;

    public List<string> m_hatNames;
    public List<string> m_trailNames;
    public List<string> m_hamsterSkinNames;

    public GUIView m_confirmationView;
    public GUIView m_notEnoughView;

    public GUIViewButton m_backBtn;

    public GUIViewText m_firstLineText;
    
    AudioClipPlayer m_player;

    private ItemObject m_selectedItem;
    private GUIItemInfo m_currentInfoObject;
    private bool m_alreadyInstantiated = false;

    /// <summary>
    /// Turning on closes both overlays and the main shop view, rearms the Show guard and refreshes
    /// the coin labels; turning off deactivates every loaded item.
    /// </summary>
    protected override void ProcessToggle()
    {
        if (Toggle)
        {
            m_confirmationView.Toggle = false;
            m_notEnoughView.Toggle = false;
            m_shopView.Toggle = false;
            m_shopView.gameObject.SetActive(false);
            m_alreadyCalled = false;
            // Concatenating with string.Empty turns the coin count into text; both coin labels
            // always show the same value.
            string textToUpdate = string.Empty + StatManager.GetInstance().GetCoinCount();
            m_darkCoinText.DisplayText = textToUpdate;
            m_lightCoinText.DisplayText = textToUpdate;
        }
        else
        {
            // The arrays exist from Awake on, but their entries stay null until InstantiateItems
            // runs, so the loops wait for this flag.
            if (m_alreadyInstantiated)
            {
                foreach (ItemObject hat in m_hats)
                {
                    hat.gameObject.SetActive(false);
                }
                foreach (ItemObject trail in m_trails)
                {
                    trail.gameObject.SetActive(false);
                }
                foreach (ItemObject skin in m_hamsterSkins)
                {
                    skin.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// OkNotEnough and Tapjoy have identical bodies: close the not-enough overlay and bring back
    /// the scroller and back button.
    /// </summary>
    public void OkNotEnough(GUIViewButton button)
    {
        m_player.PlaySound("Select_Once");
        m_scroller.gameObject.SetActive(true);
        m_notEnoughView.Toggle = false;
        m_backBtn.Toggle = true;
    }

    /// <summary>
    /// Like Back, but it also closes the not-enough overlay and centers the shop scroller on the
    /// object found by the name "Coins10000".
    /// </summary>
    public void VisitStore(GUIViewButton button)
    {
        m_player.PlaySound("Select_Once");
        m_scroller.gameObject.SetActive(true);
        m_notEnoughView.Toggle = false;
        m_backBtn.Toggle = true;
        m_shopView.gameObject.SetActive(true);
        ShopItemViewer.GetInstance().Disable();
        MonoSingleton<GUIViewCore>.Instance.SwitchController("ShopController");
        ShopViewController.GetInstance().m_scroller.SetCenterView(GameObject.Find("Coins10000").GetComponent<GUIView>(), true);
    }

    public void Tapjoy(GUIViewButton button)
    {
        m_player.PlaySound("Select_Once");
        m_scroller.gameObject.SetActive(true);
        m_notEnoughView.Toggle = false;
        m_backBtn.Toggle = true;
    }

    /// <summary>
    /// Cancels without buying; m_selectedItem keeps the last selection.
    /// </summary>
    public void No(GUIViewButton button)
    {
        m_player.PlaySound("Select_Once");
        m_scroller.gameObject.SetActive(true);
        m_confirmationView.Toggle = false;
        m_backBtn.Toggle = true;
    }

    /// <summary>
    /// Depends on ShowConfirmation having set m_selectedItem and m_currentInfoObject; the coin
    /// check was done there, not here.
    /// </summary>
    public void Yes(GUIViewButton button)
    {
        m_player.PlaySound("BuySound_Once");
        StatManager.GetInstance().SetToPurchased(m_selectedItem.DescriptionText);
        StatManager.GetInstance().DecrementCoins(m_selectedItem.ItemPrice);
        string textToUpdate = string.Empty + StatManager.GetInstance().GetCoinCount();
        m_darkCoinText.DisplayText = textToUpdate;
        m_lightCoinText.DisplayText = textToUpdate;
        // Mirrors the StatManager record so that a later ShowConfirmation on this item sees it as
        // already owned.
        m_selectedItem.IsPurchased = true;
        m_currentInfoObject.SetPurchased();

        switch (m_selectedItem.m_itemType)
        {
            case ItemObject.ItemType.Hat:
                CustomizationController.GetInstance().AddPurchasedHat(m_selectedItem);
            break;

            case ItemObject.ItemType.Trail:
                CustomizationController.GetInstance().AddPurchasedTrail(m_selectedItem);
            break;

            case ItemObject.ItemType.HamsterSkin:
                CustomizationController.GetInstance().AddPurchasedHamsterSkin(m_selectedItem);
            break;
        }

        m_scroller.gameObject.SetActive(true);
        m_confirmationView.Toggle = false;
        m_backBtn.Toggle = true;
    }

    public void ShowConfirmation(GUIViewButton button)
    {
        m_player.PlaySound("Select_Once");
        // The tapped button's parent carries the GUIItemInfo whose current item is being bought.
        m_currentInfoObject = button.transform.parent.GetComponent<GUIItemInfo>();
        m_selectedItem = m_currentInfoObject.GetCurrentItem();


        // Example: price 1000 with 400 coins skips the first branch and opens the not-enough view;
        // a purchased item priced 300 with 1000 coins matches neither branch, so only the sound
        // plays.
        if (m_selectedItem.IsPurchased == false && m_selectedItem.ItemPrice <= StatManager.GetInstance().GetCoinCount())
        {
            // The price shown in the confirmation is the info object's displayed text, not a
            // reformatted ItemPrice.
            string price = button.transform.parent.GetComponent<GUIItemInfo>().m_priceArea.DisplayText;
            m_scroller.gameObject.SetActive(false);
            m_confirmationView.Toggle = true;
            m_backBtn.Toggle = false;
            ShopItemViewer.GetInstance().ShowConfirmation(m_firstLineText, price);
        }
        else if (m_selectedItem.ItemPrice >= StatManager.GetInstance().GetCoinCount())
        {
            m_scroller.gameObject.SetActive(false);
            m_notEnoughView.Toggle = true;
            m_backBtn.Toggle = false;
        }
    }

    public void Back(GUIViewButton button)
    {
        m_player.PlaySound("Select_Once");
        m_shopView.gameObject.SetActive(true);
        ShopItemViewer.GetInstance().Disable();
        MonoSingleton<GUIViewCore>.Instance.SwitchController("ShopController");
    }

    /// <summary>
    /// Forces selection on the GUIViewButton of the object that was hit; that object must have one.
    /// </summary>
    public void GetItemsSelected(GameObject hitGameObject)
    {
        Debug.Log(hitGameObject);
        hitGameObject.GetComponent<GUIViewButton>().ForceSelect = true;
    }

	/// <summary>
	/// The name lists must be filled in the Inspector before Awake, because the arrays get their
	/// sizes here and are never resized.
	/// </summary>
	void Awake () 
    {
        m_didAssetsLoad = false;
        m_instance = this;

        m_hats = new ItemObject[m_hatNames.Count];
        m_trails = new ItemObject[m_trailNames.Count];
        m_hamsterSkins = new ItemObject[m_hamsterSkinNames.Count];
	}

    /// <summary>
    /// One group carries all three categories; each asset uses its name for both name arguments,
    /// and InstantiateItems runs as the completion callback.
    /// </summary>
    public void StartLoadingAssets()
    {
        AssetFactory.AssetsGroupNeeded hatGroupNeeded = new AssetFactory.AssetsGroupNeeded();
        foreach (string name in m_hatNames)
        {
            hatGroupNeeded.AddAssetToList(AssetFactory.RegisteredAssetTypes.Hats, name, name);
        }

        foreach (string name in m_trailNames)
        {
            hatGroupNeeded.AddAssetToList(AssetFactory.RegisteredAssetTypes.Trails, name, name);
        }

        foreach (string name in m_hamsterSkinNames)
        {
            hatGroupNeeded.AddAssetToList(AssetFactory.RegisteredAssetTypes.HamsterSkins, name, name);
        }
        AssetFactory.Instance.LoadAssetGroup(hatGroupNeeded, InstantiateItems, null); 
    }

    // Use this for initialization
    void Start()
    {
        // Every button handler plays a sound through m_player, so an AudioClipPlayer must be on
        // this same GameObject.
        m_player = this.GetComponent<AudioClipPlayer>();
    }

    /// <summary>
    /// The loaded-group argument is unused; each category is instantiated in list order, so array
    /// index x always matches name index x.
    /// </summary>
    private void InstantiateItems(object obj)
    {
        Debug.Log("Hats were loaded");
        for (int x = 0; x < m_hatNames.Count; x++)
        {
            GameObject hat = AssetFactory.Instance.Instantiate(AssetFactory.RegisteredAssetTypes.Hats, m_hatNames[x], m_hatNames[x]);
            m_hats[x] = hat.GetComponent<ItemObject>();
        }
        Debug.Log("Trails were loaded");
        for (int x = 0; x < m_trailNames.Count; x++)
        {
            GameObject trail = AssetFactory.Instance.Instantiate(AssetFactory.RegisteredAssetTypes.Trails, m_trailNames[x], m_trailNames[x]);
            m_trails[x] = trail.GetComponent<ItemObject>();
        }

        Debug.Log("Hamster skins were loaded");
        string levelCode = Application.loadedLevelName;
        // Drops the scene name's last character to get a level code, for example "Level1b" becomes
        // "Level1"; an empty scene name would make Remove throw.
        levelCode = levelCode.Remove(levelCode.Length - 1, 1);

        string shaderNeededName = StatManager.GetInstance().GetCourseHamsterShader(levelCode);

        Shader shaderNeeded = Shader.Find(shaderNeededName);

        for (int x = 0; x < m_hamsterSkinNames.Count; x++)
        {
            GameObject skin = AssetFactory.Instance.Instantiate(AssetFactory.RegisteredAssetTypes.HamsterSkins, m_hamsterSkinNames[x], m_hamsterSkinNames[x]);
            m_hamsterSkins[x] = skin.GetComponent<ItemObject>();

            // Only materials whose name contains "_base" get the course shader. These are
            // sharedMaterials, so the change reaches every renderer that uses those materials.
            SkinnedMeshRenderer[] meshRenderers = skin.GetComponentsInChildren<SkinnedMeshRenderer>();
            for (int y = 0; y < meshRenderers.Length; y++)
            {
                foreach (Material s in meshRenderers[y].sharedMaterials)
                {
                    if (s.name.Contains("_base"))
                    {
                        if (s.shader != shaderNeeded)
                        {
                            s.shader = shaderNeeded;
                        }
                    }
                }
            }
        }

        // Both flags are set only after all three arrays are full, so anything checking them sees
        // complete data.
        m_alreadyInstantiated = true;
        m_didAssetsLoad = true;
    }

	// Update is called once per frame
	void Update () 
    {
	}

    public static ShopItemsController GetInstance()
    {
        return m_instance;
    }

    public void ShowHats()
    {
        // Hats were deactivated by ItemObject.Start, so they are turned back on before
        // ShopItemViewer receives them.
        if (!m_alreadyCalled)
        {
            m_alreadyCalled = true;
            foreach (ItemObject hat in m_hats)
            {
                hat.gameObject.SetActive(true);
            }
            ShopItemViewer.GetInstance().StartWithItems(m_hats, m_windows, m_targetView);
        }
    }

    public void ShowTrails()
    {
        if (!m_alreadyCalled)
        {
            foreach (ItemObject trail in m_trails)
            {
                trail.gameObject.SetActive(true);
            }
        m_alreadyCalled = true;
        ShopItemViewer.GetInstance().StartWithItems(m_trails, m_windows, m_targetView);

        }
    }

    /// <summary>
    /// Each skin's first child must be the hamster model, with a HamsterModelObjects component and
    /// an "idle" clip; its model objects are gathered only once.
    /// </summary>
    public void ShowHamsterSkins()
    {
        if (!m_alreadyCalled)
        {
            foreach (ItemObject skin in m_hamsterSkins)
            {
                GameObject hamsterModel = skin.transform.GetChild(0).gameObject;
                skin.gameObject.SetActive(true);
                skin.gameObject.animation.enabled = true;
                if (!hamsterModel.GetComponent<HamsterModelObjects>().alreadyModeled)
                {
                    hamsterModel.GetComponent<HamsterModelObjects>().GetModelObjects();
                }
                // Starting each idle clip at a random time between 0 and its length keeps the
                // skins from animating in step.
                hamsterModel.animation["idle"].time = UnityEngine.Random.Range(0, hamsterModel.animation["idle"].length);
                hamsterModel.animation.Play("idle");
            }
            m_alreadyCalled = true;
            ShopItemViewer.GetInstance().StartWithItems(m_hamsterSkins, m_windows, m_targetView);
        }
    }

    /// <summary>
    /// These getters return the internal arrays themselves, so callers see the same ItemObjects
    /// this controller holds.
    /// </summary>
    public ItemObject[] GetHats()
    {
        return m_hats;
    }

    public ItemObject[] GetTrails()
    {
        return m_trails;
    }

    public ItemObject[] GetHamsterSkins()
    {
        return m_hamsterSkins;
    }
}
