/*
 * Wraps the Unibill billing plugin as a scene singleton. It subscribes handlers to Unibill's
 * ready, purchase and restore events, then starts initialisation on device builds. Each purchase
 * handler turns the item name into a stat, a preference or a coin grant. When a ShopViewController
 * instance exists, the handlers also drive its wait, bought and failed overlays.
 * ShopViewController asks IsUnibillInitialized before each purchase or restore and calls
 * InitializeUnibiller again whenever it gets false.
 */
using UnityEngine;

public class UnibillManager : MonoBehaviour 
{
    //Audio Clip Player reference used to reproduce sounds
    private AudioClipPlayer m_audioPlayer;

    //Bool that tells us if unibill is active or not
    private bool m_isInitialized = false;

    //Singleton
    private static UnibillManager m_instance = null;

    /// <summary>
    /// Only the first instance becomes the singleton; any later instance still runs but Instance
    /// keeps pointing at the first one.
    /// </summary>
    void Awake()
    {
        if(m_instance == null)
        {
            m_instance = this;
        }
    }

    //Accessor
    public static UnibillManager Instance
    {
        get
        {
            return m_instance;
        }
    }

    // Use this for initialization
    void Start () 
    {
        m_audioPlayer = GetComponent<AudioClipPlayer>();

        InitializeUnibiller();
    }

    /*** InitializeUnibiller ***
    * Uses event handlers to run functions once each event is complete. At the end tries to initialize unibill
    */
    public void InitializeUnibiller()
    {
        Debug.Log("Calling Unibiller Initialize function");
        // m_isInitialized only turns true inside OnInitialised, so this guard depends on the
        // biller's ready callback having already arrived.
        if(Application.internetReachability == NetworkReachability.NotReachable || m_isInitialized)
        {
            Debug.Log("Cannot Initialize Unibiller, no internet connection or already initialized");
            return;
        }
        // Handlers are attached before Initialise is called so the ready callback cannot fire
        // unheard; in the editor they are attached but Initialise never runs, so m_isInitialized
        // stays false there.
        Unibiller.onBillerReady += OnInitialised;
        Unibiller.onPurchaseCancelled += this.OnPurchaseCancelled;
        Unibiller.onPurchaseComplete += this.OnPurchaseComplete;
        Unibiller.onPurchaseFailed += this.OnPurchaseFailed;
        Unibiller.onPurchaseRefunded += this.OnPurchaseRefunded;
        Unibiller.onTransactionsRestored += this.OnTransactionRestored;

        //If using Unity Editor, we don't need to initialize unibill
        if (!Application.isEditor)
        {
            Debug.Log("Trying to initialize Unibiller");
            Unibiller.Initialise();
        }
    }

    //Event Handler
    private void OnInitialised(UnibillState result)
    {
        Debug.Log("Recieved Response from Unibill Initializing: " + result);
        // SUCCESS_WITH_ERRORS still counts as ready; any other state leaves the flag false, so
        // ShopViewController shows its failed text and retries initialisation on the next attempt.
        if(result == UnibillState.SUCCESS || result == UnibillState.SUCCESS_WITH_ERRORS)
        {
            Debug.Log("Unibiller initialized successfully");
            m_isInitialized = true;
        }
        else
        {
            Debug.Log("Unibiller doesn't woooooork!");
            m_isInitialized = false;
        }
    }

    //Event Handler
    private void OnPurchaseCancelled(PurchasableItem item)
	{
        Debug.Log("Purchase cancelled for item: " + item.name);
        //If it's a course item
        if(item.name == "Nites Levels")
        {
            // A cancelled course purchase sends the player back to course selection instead of
            // leaving them in the shop.
            MonoSingleton<GUIViewCore>.Instance.SwitchController("SelectCourseController");
        }

        if(ShopViewController.GetInstance() != null)
        {
            ShopViewController.GetInstance().ToggleWaitText(false);
            // TryPurchaseItem and RestorePurchases disable the scroller hit box, so a cancel must
            // turn it back on here.
            ShopViewController.GetInstance().ScrollerInputEnabled(true);
        }
	}

    //Event Handler
	private void OnPurchaseComplete(PurchasableItem item)
	{
        Debug.Log("Purchase Complete for item: " + item.name);

		// Cases match Unibill item names, not the product ids ShopViewController passes to
		// initiatePurchase; a name with no case only runs the shared tail below.
		switch(item.name)
		{
			case "Coin Doubler":
			{
                StatManager.GetInstance().SetToPurchased("CoinDoubler");
                if (ShopViewController.GetInstance() != null)
                {
                    ShopViewController.GetInstance().DisableCoinDoublerBtn();
                }
				break;
			}
			case "Gore Mode":
			{
				PlayerPrefsX.SetBool("GorePurchased", true);
				PlayerPrefsX.SetBool("ViolenceEnabled", true);
				break;
			}
			case "Hamster Golf Remove Ads":
			{				
                if (ShopViewController.GetInstance() != null)
                {
                    ShopViewController.GetInstance().DisableRemoveAdsBtn();
                }
                StatManager.GetInstance().SetToPurchased("RemoveAds");
                if(AdMobManager.Instance != null)
                {
                    AdMobManager.Instance.RemoveAllAds();
                }

				break;
			}
			case "Large Coin Pack":
			{
				// Coin grants are 20000, 10000 and 4000 for the large, medium and small packs.
				StatManager.GetInstance().AddCoins(20000);
                if (ShopViewController.GetInstance() != null)
                {
                    ShopViewController.GetInstance().UpdateCoinText();
                }
				break;
			}
			case "Medium Coin Pack":
			{
				StatManager.GetInstance().AddCoins(10000);
                if (ShopViewController.GetInstance() != null)
                {
                    ShopViewController.GetInstance().UpdateCoinText();
                }
				break;
			}
			case "Small Coin Pack":
			{
				StatManager.GetInstance().AddCoins(4000);
                if (ShopViewController.GetInstance() != null)
                {
                    ShopViewController.GetInstance().UpdateCoinText();
                }
				break;
			}
            case "Nites Levels":
            {
                StatManager.GetInstance().SetToPurchased("WaterNightsLevels");
                //Need to rebuild course list after purchasing nites levels so we can play it
                if (ShopViewController.GetInstance() != null)
                {
                    // The switch to course selection only happens while a shop controller instance
                    // exists.
                    MonoSingleton<GUIViewCore>.Instance.SwitchController("SelectCourseController");
                }
                break;
            }
		}
        // Shared tail for every completed item: prices are refreshed, and the bought overlay's
        // TimedToggleOff brings back the scroller and back button after 1.5 seconds.
        if(ShopViewController.GetInstance() != null)
        {
            ShopViewController.GetInstance().GetProductPrices();
            ShopViewController.GetInstance().ToggleWaitText(false);
            ShopViewController.GetInstance().ToggleBoughtText(true);
        }

        // m_audioPlayer is only assigned in Start.
        m_audioPlayer.PlaySound("PurchaseSound_Once");
	}

    //Event Handler
    private void OnPurchaseFailed(PurchasableItem item)
	{
        Debug.Log("Purchase Failed for item: " + item.name);
        switch (item.name)
        {
            //If it's a course item
            case "Nites Levels":
                {
                    // A failed course purchase returns to course selection, as a cancel does.
                    MonoSingleton<GUIViewCore>.Instance.SwitchController("SelectCourseController");
                    break;
                }
        }

        if(ShopViewController.GetInstance() != null)
        {
            ShopViewController.GetInstance().ToggleWaitText(false);
            // The failed overlay's timed toggle-off is what re-enables the scroller after a
            // failure.
            ShopViewController.GetInstance().ToggleFailedText(true);
        }
	}

    //Event Handler
    private void OnPurchaseRefunded(PurchasableItem item)
	{
        // Refunds are only logged; no stat or preference is reverted.
        Debug.Log("Purchase refunded for item: " + item.name);
	}

    //Event Handler
    private void OnTransactionRestored(bool success)
    {
        Debug.Log("Transaction restored: " + success);
        if(ShopViewController.GetInstance() != null)
        {
            // The bought overlay is shown whatever the success value is.
            ShopViewController.GetInstance().ToggleWaitText(false);
            ShopViewController.GetInstance().ToggleBoughtText(true);
        }
    }

    /*** IsUnibillInitialized ***
    * Returns a boolean of whether or not unibill has finished initializing
    */
    public bool IsUnibillInitialized()
    {
        // Stays false in the editor because Initialise is never called there.
        return m_isInitialized;
    }
}
