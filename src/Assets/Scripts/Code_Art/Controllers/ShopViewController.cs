using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShopViewController : GUIViewButtonEventList
{
    //Reference to play the purhcase sound
    private AudioClipPlayer m_player;
    private GUIViewScrollView m_scrollingItemGUI;

    private bool m_isEditor;
    //param m_selectCourse--Reference to the select course GUIView
	//param m_inCourseSelect--Bool check to see if player has room for shop
	//param m_coinDoublerBtn--Reference to the coin doubler button
	//param m_removeAdsBtn--Reference to the remove ads button
    //param m_backBtn--Reference to the back button, played by default
    //param m_purchasedTextCoins--Is player has coin doubler, this will show
    //param m_purchasedTextAds--Is player has remove ads, this will show
    //param m_scroller--Reference to the scroller of the page
    //param m_scrollingTargetView--Reference to the scroller hit box
    //param m_courseScroller--Reference to the course scroller
    //param m_lightCoinText, m_darkCoinText--Reference to the coin text
    //param m_storeAccessText,m_boughtText,m_failedText--Reference to store access text, bought text, failed text views
    //param m_~Price--Reference to the dynamic prices of each item
	public  bool m_inCourseSelect;

	public GUIViewController m_selectCourse;	
	public GUIViewButton m_coinDoublerBtn;
	public GUIViewButton m_removeAdsBtn;
    public GUIViewButton m_backBtn;

    public GUIViewText m_purchasedTextCoins;
    public GUIViewText m_purchasedTextAds;

    public GUIViewScrollView m_scroller;
    public GUIView m_scrollingTargetView;

    public GUIViewScrollView m_courseScroller;

    public GUIViewText m_lightCoinText;
    public GUIViewText m_darkCoinText;

    public GUIViewTexture m_storeAccessText;
    public GUIViewTexture m_boughtText;
    public GUIViewTexture m_failedText;
   
    public GUIViewText m_coinDoublerPrice;
    public GUIViewText m_removeAdsPrice;
    public GUIViewText m_smallCoinsPrice;
    public GUIViewText m_mediumCoinsPrice;
    public GUIViewText m_largeCoinsPrice;
    public GUIViewText m_removeAdsTitle;
    public GUIViewText m_coinDoublerTitle;

    //Singleton Instance
    private static ShopViewController m_instance = null;

    protected override void ProcessToggle()
    {
        if(Toggle)
        {
            Debug.Log ("Toggle on for Shop");
            m_purchasedTextAds.Toggle = m_purchasedTextCoins.Toggle = false;
            m_storeAccessText.Toggle = m_failedText.Toggle = m_boughtText.Toggle = false;
            m_scroller.LayerAboveParent = 30f;
            m_lightCoinText.DisplayText = m_darkCoinText.DisplayText = System.String.Empty + StatManager.GetInstance().GetCoinCount();
                
            CheckForPurchasedItems();
            Debug.Log ("Checking Purchased Items");
        }
	    else
	    {
            m_scroller.LayerAboveParent = 20f;	
        }
    }
        
    void Awake()
    {
        m_instance = this;
        m_purchasedTextAds.Toggle = m_purchasedTextCoins.Toggle = false;

        if(Application.isEditor)
        {
            m_isEditor = true;
        }
    }

    /*** CheckForPurchasedItems ***
    * Checks for items that player has purchased previously, updates GUIViews accordingly
    */
    public void CheckForPurchasedItems()
    {
        if(StatManager.GetInstance().IsItemPurchased("CoinDoubler"))
        {
            m_coinDoublerBtn.CurrentState = GUIViewButton.ButtonState.Disabled;
            m_coinDoublerBtn.InputEnabled = false;
            m_purchasedTextCoins.Toggle = true;           
        }

        if(StatManager.GetInstance().IsItemPurchased("RemoveAds"))
        {
            m_removeAdsBtn.CurrentState = GUIViewButton.ButtonState.Disabled;
            m_removeAdsBtn.InputEnabled = false;
            m_purchasedTextAds.Toggle = true;
            Debug.Log("Admobremove ads");
            if(AdMobManager.Instance != null)
            {
                AdMobManager.Instance.RemoveAllAds();
            }
        }
        Debug.Log ("Done Checking Purchased Items");      
    }    

    public void GetItemsSelected(GameObject hitGameObject)
    {
        Debug.Log(hitGameObject);
        if (hitGameObject.transform.parent.transform.parent.name == "ScrollingShop" && hitGameObject.GetComponent<GUIViewButton>().CurrentState != GUIViewButton.ButtonState.Disabled)
        {
            hitGameObject.GetComponent<GUIViewButton>().ForceSelect = true;
        }
    }

    /*** Back ***    
    * Switches the GUIView back to the Select Course GUIView, also plays the select sound
    */
    public void Back(GUIViewButton button)
    {
        m_player.PlaySound("Select_Once");
        m_selectCourse.Toggle = true;
        MonoSingleton<GUIViewCore>.Instance.SwitchController("SelectCourseController");
    }

    /*** SwitchToHats ***
    *Switches to the items controller and shows the hats
    */    
    public void SwitchToHats(GUIViewButton button)
    {
        m_player.PlaySound("Select_Once");
        StartCoroutine(WaitForSwitchHats());
    }

    IEnumerator WaitForSwitchHats()
    {
        yield return new WaitForSeconds(.12f);
        MonoSingleton<GUIViewCore>.Instance.SwitchController("ItemsController");
        ShopItemsController.GetInstance().ShowHats();
    }

    /*** SwitchToTrails ***  
    * Switches to the items controller and shows the trails
    */
    public void SwitchToTrails(GUIViewButton button)
    {
        m_player.PlaySound("Select_Once");
        StartCoroutine(WaitForSwitchTrails());
    }

    IEnumerator WaitForSwitchTrails()
    {
        yield return new WaitForSeconds(.12f);
        MonoSingleton<GUIViewCore>.Instance.SwitchController("ItemsController");
        ShopItemsController.GetInstance().ShowTrails();
    }

    /*** SwitchToHamsterSkins ***    
    * Switches to the items controller and shows the hamster skins
    */
    public void SwitchToHamsterSkins(GUIViewButton button)
    {
        m_player.PlaySound("Select_Once");
        StartCoroutine(WaitForSwitchToHamsterSkins());
    }

    IEnumerator WaitForSwitchToHamsterSkins()
    {
        yield return new WaitForSeconds(.12f);
        MonoSingleton<GUIViewCore>.Instance.SwitchController("ItemsController");
        ShopItemsController.GetInstance().ShowHamsterSkins();
    }

    /*** CoinPackage ***
    * Button events that call the TryPurchaseItem function with the proper string parameter
    */
    public void CoinPackage4000(GUIViewButton button)
    {
        TryPurchaseItem("com.braveria.boomboomhamstergolf.smallcoinpack", button);
    }

    public void CoinPackage10000(GUIViewButton button)
    {
        TryPurchaseItem("com.braveria.boomboomhamstergolf.mediumcoinpack", button);
    }

    public void CoinPackage20000(GUIViewButton button)
    {
        TryPurchaseItem("com.braveria.boomboomhamstergolf.largecoinpack", button);
        if (Application.isEditor)
        {
            StartCoroutine(WaitForButtonEnable(button, true));
            StatManager.GetInstance().AddCoins(20000);
            ShopViewController.GetInstance().UpdateCoinText();
        }
    }

    public void CoinDoubler(GUIViewButton button)
    {
        TryPurchaseItem("com.braveria.boomboomhamstergolf.coindoubler", button);
    }

    public void RemoveAds(GUIViewButton button)
    {
        TryPurchaseItem("com.braveria.boomboomhamstergolf.removeads", button);
    }

    /*** TryPurchaseItem ***
    * Calls unibill to try and purchase the item with the string parameter itemPackageName. Updates all the GUI text depending
    * on whether this function succeeds
    * If there is no internet connection cancels the operation and toggles a failed text
    * There is also an editor check
    */
    public void TryPurchaseItem(string itemPackageName, GUIViewButton button)
    {
        bool isInitialized = UnibillManager.Instance.IsUnibillInitialized();

        if(!isInitialized)
        {
            UnibillManager.Instance.InitializeUnibiller();
        }
        m_player.PlaySound("Select_Once");
        ScrollerInputEnabled(false);
        if (button.CurrentState != GUIViewButton.ButtonState.Disabled &&
			IsConnectedToInternet() && !m_isEditor && isInitialized)
        {
            m_backBtn.Toggle = false;
            m_storeAccessText.Toggle = true;
			Unibiller.initiatePurchase(itemPackageName);
            StartCoroutine(WaitForButtonEnable(button, true));	
        }
        else if(!IsConnectedToInternet() || m_isEditor || !isInitialized)
        {
            ToggleFailedText(true);
        }
    }

    public void RestorePurchases(GUIViewButton button)
    {
        bool isInitialized = UnibillManager.Instance.IsUnibillInitialized();

        if(!isInitialized)
        {
            UnibillManager.Instance.InitializeUnibiller();
        }
        m_player.PlaySound("Select_Once");
        ScrollerInputEnabled(false);
        if (isInitialized && IsConnectedToInternet() && !m_isEditor)
        {
            Unibiller.restoreTransactions();
            m_storeAccessText.Toggle = true;
            m_backBtn.Toggle = false;
            //Unibiller.GetPurchaseCount returns the amount of purchases on iTunes of an item based on the item number passed in, 
            //if it's greater than zero then the player has bought it
            if (Unibiller.GetPurchaseCount("com.braveria.boomboomhamstergolf.removeads") > 0)
            {
                m_removeAdsBtn.CurrentState = GUIViewButton.ButtonState.Disabled;
                StatManager.GetInstance().SetToPurchased("RemoveAds");
                m_purchasedTextAds.Toggle = true;

                if(AdMobManager.Instance != null)
                {
                    AdMobManager.Instance.RemoveAllAds();
                }
            }

            if (Unibiller.GetPurchaseCount("com.braveria.boomboomhamstergolf.coindoubler") > 0)
            {
                m_coinDoublerBtn.CurrentState = GUIViewButton.ButtonState.Disabled;
                StatManager.GetInstance().SetToPurchased("CoinDoubler");
                m_purchasedTextCoins.Toggle = true;
            }

            if (Unibiller.GetPurchaseCount("com.braveria.boomboomhamstergolf.goremode") > 0)
            {
			    PlayerPrefsX.SetBool("GorePurchased", true);
				PlayerPrefsX.SetBool("ViolenceEnabled", true);
            }
        }
        else
        {
            ToggleFailedText(true);
        }
    }

    void Start()
    {
		m_player = GetComponent<AudioClipPlayer>();
		//If the scroller in not null
		if(ScrollingItemGUI != null)
		{
			//Add an event for when an item is selected
			ScrollingItemGUI.OnHitEvent += new GUIViewTextureManipulator.OnHitDelegate(GetItemsSelected); 	
		}

        if(IsConnectedToInternet())
        {
            GetProductPrices();
        }
    }

    public void GetProductPrices()
    {
        if(IsConnectedToInternet() && StorePriceGrabber.Instance != null)
        {
            string price = StorePriceGrabber.Instance.GetProductPrice("com.braveria.boomboomhamstergolf.coindoubler");
            if(!string.IsNullOrEmpty(price))
            {
                m_coinDoublerPrice.DisplayText = StorePriceGrabber.Instance.GetProductPrice("com.braveria.boomboomhamstergolf.coindoubler");
                m_removeAdsPrice.DisplayText = StorePriceGrabber.Instance.GetProductPrice("com.braveria.boomboomhamstergolf.removeads");
                m_smallCoinsPrice.DisplayText = StorePriceGrabber.Instance.GetProductPrice("com.braveria.boomboomhamstergolf.smallcoinpack");
                m_mediumCoinsPrice.DisplayText = StorePriceGrabber.Instance.GetProductPrice("com.braveria.boomboomhamstergolf.mediumcoinpack");
                m_largeCoinsPrice.DisplayText = StorePriceGrabber.Instance.GetProductPrice("com.braveria.boomboomhamstergolf.largecoinpack");
            }
        }
    }

    void Update()
    {
    }

    //Accessors
    public GUIViewScrollView ScrollingItemGUI
	{
		get
		{
			if(m_scrollingItemGUI == null)
			{
                GameObject scrollingGameObj = GameObject.Find("ScrollingShop");
                if (scrollingGameObj != null)
                {
                    m_scrollingItemGUI = scrollingGameObj.GetComponent<GUIViewScrollView>();
                }
			}	
			return m_scrollingItemGUI;
		}
    }

    public IEnumerator WaitForButtonEnable(GUIViewButton button, bool val)
    {
        yield return new WaitForSeconds(.12f);
        if(val)
        {
            button.CurrentState = GUIViewButton.ButtonState.Enabled;
        }
        else
        {
            button.CurrentState = GUIViewButton.ButtonState.Disabled;
        }
    }

    /*** GetInstance ***
    * Returns the singleton of the Shop GUIView
    */
    public static ShopViewController GetInstance()
    {
        return m_instance;
    }

    /*** UpdateCoinText ***
    * Updates the coin text of both the light and dark coin texts
    */
    public void UpdateCoinText()
    {
        m_lightCoinText.DisplayText = m_darkCoinText.DisplayText = System.String.Empty + StatManager.GetInstance().GetCoinCount();
    }

    /*** ToggleWaitText ***
    * Toggles the proper text, either the waiting for the server text or back to normal
    */
    public void ToggleWaitText(bool val)
    {
        m_storeAccessText.Toggle = val;
        m_backBtn.Toggle = !val;
    }

    /*** ToggleBoughtText ***
    *Toggles the bought text ontop of the shop when a purchase was made
    */
    public void ToggleBoughtText(bool val)
    {
        m_backBtn.Toggle = !val;
        m_boughtText.Toggle = val;
        if(val)
        {
            StartCoroutine(TimedToggleOff(m_boughtText));
        }
    }

    /*** ToggleFailedText ***
    *Toggles the failed text ontop of the shop when a purchase was failed
    */
    public void ToggleFailedText(bool val)
    {
        m_backBtn.Toggle = !val;
        m_failedText.Toggle = val;
        if(val)
        {
            StartCoroutine(TimedToggleOff(m_failedText));
        }
    }
      
    /*** TimedToggleOff ***
    * Wait 1.5 seconds after the text is toggled on, toggle it off
    */
    IEnumerator TimedToggleOff(GUIViewTexture texture)
    {
        yield return new WaitForSeconds(1.5f);
        ScrollerInputEnabled(true);
        texture.Toggle = false;
        m_backBtn.Toggle = true;
    }

    /*** DisableRemoveAdsBtn ***
    * Disables the remove ads button and toggles the bought text for remove ads
    */
    public void DisableRemoveAdsBtn()
    {
        m_removeAdsBtn.CurrentState = GUIViewButton.ButtonState.Disabled;
        m_purchasedTextAds.Toggle = true;
    }

    /*** DisableCoinDoublerBtn ***
    * Disables the coin doubler button and toggles the bought text for coin doubler
    */
    public void DisableCoinDoublerBtn()
    {
        m_coinDoublerBtn.CurrentState = GUIViewButton.ButtonState.Disabled;
        m_purchasedTextCoins.Toggle = true;
    }

    /*** ScrollerInputEnabled ***
    * Disables input on a boolean basis
    */
    public void ScrollerInputEnabled(bool val)
    {
        m_scrollingTargetView.gameObject.SetActive(val);
    }

    /*** IsConnectedToInternet ***
    * Returns true or false depending on whether the device is connected to the internet
    */
    bool IsConnectedToInternet()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return false;
        }
        return true;
    }

    void OnApplicationFocus(bool val)
    {
        //Only succeeds if the player is connected to internet and the instance isn't null
        if(val && IsConnectedToInternet() && UnibillManager.Instance != null && !UnibillManager.Instance.IsUnibillInitialized())
        {
            UnibillManager.Instance.InitializeUnibiller();
        }
    }
}
