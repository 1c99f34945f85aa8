// J28 shop with real money: ShopViewController, UnibillManager, StorePriceGrabber through the billing stand-in.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests for the real-money shop. Its helpers are internal static because J29, J30, J31 and J33
/// rebuild this same scene and tap its buttons through them.
/// </summary>
public class J28_ShopTests : HostTest
{
	// A GUIView core with its input manager, as every menu scene holds it.
	internal static GUIViewCore Core()
	{
		// The core gets its input manager on the same object, and its private observer camera is
		// set by field name.
		GUIViewCore core = Make<GUIViewCore>("GUIViewCore");
		core.gameObject.AddComponent<GUIViewInputManager>();
		Set(core, "m_observerCamera", Make<Camera>("GUICamera"));
		return core;
	}

	// A controller under the core whose buttons call the methods of its event list.
	internal static T Controller<T>(GUIViewCore core, string name) where T : GUIViewButtonEventList
	{
		// The controller is parented under the core. Its event list component sits on the
		// controller's own object, wired into m_eventList, so button events resolve to methods on
		// that component.
		GUIViewController controller = Make<GUIViewController>(name, core.transform);
		T events = controller.gameObject.AddComponent<T>();
		Set(controller, "m_eventList", events);
		controller.gameObject.AddComponent<AudioClipPlayer>();
		Sound(controller, "Select_Once");
		// Only controllers in core.Controllers can be found when the core switches by name.
		core.Controllers.Add(controller);
		return events;
	}

	// A button on a controller; when pressed (Selected) it calls buttonEvent on the controller's event list.
	internal static GUIViewButton Button(Component controller, string name, string buttonEvent, Vector2 position)
	{
		// Buttons are 100 by 100 points, placed in point space relative to the controller's
		// transform.
		GUIViewButton button = Make<GUIViewButton>(name, controller.transform);
		Set(button, "m_sizeInPoints", new Vector2(100, 100));
		Set(button, "m_localPositionInPoints", position);
		Set(button, "m_stateEvents_Selected", new List<string> { buttonEvent });
		return button;
	}

	internal static void TapOn(GUIView view)
	{
		// The tap lands at the centre of the view's screen rect. For example, a rect at x 200, y
		// 300, width 100, height 100 is tapped at (250, 350).
		Rect r = view.ViewGuiTexture.GetScreenRect();
		Host.Tap(new Vector2(r.x + r.width / 2, r.y + r.height / 2));
		// One frame runs so the tap is handled before the caller asserts on its effects.
		Host.RunFrames(1);
	}

	static T View<T>(Component parent, string name) where T : GUIView
	{
		return Make<T>(name, parent.transform);
	}

	// The shop scene: the shop controller with its buttons, texts and prices, UnibillManager, StorePriceGrabber, StatManager.
	internal static void BuildShop()
	{
		// StatManager, StorePriceGrabber and UnibillManager are made before the core, so they
		// exist when the shop controller starts.
		Make<StatManager>("StatManager");
		Make<StorePriceGrabber>("StorePriceGrabber");
		UnibillManager billing = Make<UnibillManager>("UnibillManager");
		billing.gameObject.AddComponent<AudioClipPlayer>();
		Sound(billing, "PurchaseSound_Once");

		GUIViewCore core = Core();
		ShopViewController shop = Controller<ShopViewController>(core, "ShopController");
		// The shop is the first controller the core activates, so no switch is needed before
		// tapping.
		core.StartController = shop.GetComponent<GUIViewController>();
		shop.m_coinDoublerBtn = Button(shop, "CoinDoubler", "CoinDoubler", new Vector2(-300, 200));
		shop.m_removeAdsBtn = Button(shop, "RemoveAds", "RemoveAds", new Vector2(-150, 200));
		Button(shop, "Coins4000", "CoinPackage4000", new Vector2(0, 200));
		Button(shop, "Restore", "RestorePurchases", new Vector2(150, 200));
		shop.m_backBtn = Button(shop, "Back", "Back", new Vector2(300, 200));
		shop.m_purchasedTextCoins = View<GUIViewText>(shop, "PurchasedCoins");
		shop.m_purchasedTextAds = View<GUIViewText>(shop, "PurchasedAds");
		shop.m_scroller = View<GUIViewScrollView>(shop, "Scroller");
		shop.m_scrollingTargetView = View<GUIView>(shop, "ScrollTarget");
		shop.m_lightCoinText = View<GUIViewText>(shop, "LightCoins");
		shop.m_darkCoinText = View<GUIViewText>(shop, "DarkCoins");
		shop.m_storeAccessText = View<GUIViewTexture>(shop, "StoreAccess");
		shop.m_boughtText = View<GUIViewTexture>(shop, "Bought");
		shop.m_failedText = View<GUIViewTexture>(shop, "Failed");
		shop.m_coinDoublerPrice = View<GUIViewText>(shop, "CoinDoublerPrice");
		shop.m_removeAdsPrice = View<GUIViewText>(shop, "RemoveAdsPrice");
		shop.m_smallCoinsPrice = View<GUIViewText>(shop, "SmallCoinsPrice");
		shop.m_mediumCoinsPrice = View<GUIViewText>(shop, "MediumCoinsPrice");
		shop.m_largeCoinsPrice = View<GUIViewText>(shop, "LargeCoinsPrice");
		// The small pack price is preset so the test can check it is still shown after the shop
		// opens.
		Set(shop.m_smallCoinsPrice, "m_displayText", "$0.99");
	}

	internal static ShopViewController OpenShop(bool online)
	{
		// CoinCount is stored before the scene is built, so StatManager starts from 150 coins.
		PlayerPrefs.SetInt("CoinCount", 150);
		// When online is false, reachability is not changed. J28_OfflinePurchaseFailsAtOnce
		// expects billing to stay uninitialized in that case.
		if (online) Host.SetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
		Host.Build(BuildShop);
		// Two frames run before the singleton is read, letting the built components start.
		Host.RunFrames(2);
		return ShopViewController.GetInstance();
	}

	internal static void TapOn(string view)
	{
		TapOn(GameObject.Find(view).GetComponent<GUIView>());
	}

	ShopViewController m_shop;

	[Fact]
	public void J28_CoinPackPurchaseEndsUnpaidWithNoCoins()
	{
		m_shop = OpenShop(true);
		Assert.True(UnibillManager.Instance.IsUnibillInitialized());
		Assert.Equal("150", m_shop.m_lightCoinText.DisplayText);
		Assert.Equal("$0.99", m_shop.m_smallCoinsPrice.DisplayText);
		// The 4000 button's event is CoinPackage4000, and the log shows it as the Small Coin Pack.
		TapOn("Coins4000");
		Assert.True(m_shop.m_failedText.Toggle);
		Assert.False(m_shop.m_boughtText.Toggle);
		// A failed purchase leaves the 150 starting coins unchanged.
		Assert.Equal(150, StatManager.GetInstance().GetCoinCount());
		Assert.Contains("Purchase Failed for item: Small Coin Pack", Host.Logs);
		// After two seconds the failed text is hidden again and the back button is back on.
		Host.RunSeconds(2f);
		Assert.False(m_shop.m_failedText.Toggle);
		Assert.True(m_shop.m_backBtn.Toggle);
		NoScriptErrors();
	}

	// Only the store's own completion grants a pack: the coins, the coin text, the bought text and the purchase sound.
	[Fact]
	public void J28_OnlyACompletedPurchaseGrantsThePack()
	{
		m_shop = OpenShop(true);
		// Completing the medium pack adds 10000 coins: 150 + 10000 = 10150, shown in the dark coin
		// text.
		Unibiller.TestCompletePurchase("com.braveria.boomboomhamstergolf.mediumcoinpack");
		Assert.Equal(10150, StatManager.GetInstance().GetCoinCount());
		Assert.Equal("10150", m_shop.m_darkCoinText.DisplayText);
		Assert.True(m_shop.m_boughtText.Toggle);
		Assert.True(UnibillManager.Instance.GetComponentInChildren<AudioSource>().isPlaying);
		Unibiller.TestCompletePurchase("com.braveria.boomboomhamstergolf.coindoubler");
		Assert.True(StatManager.GetInstance().IsItemPurchased("CoinDoubler"));
		// Once the coin doubler is bought, its button is disabled so it cannot be bought twice.
		Assert.Equal(GUIViewButton.ButtonState.Disabled, m_shop.m_coinDoublerBtn.CurrentState);
		NoScriptErrors();
	}

	// Offline the billing never starts: a purchase shows the failed text at once and never reaches the store.
	[Fact]
	public void J28_OfflinePurchaseFailsAtOnce()
	{
		m_shop = OpenShop(false);
		Assert.False(UnibillManager.Instance.IsUnibillInitialized());
		TapOn("Coins4000");
		Assert.True(m_shop.m_failedText.Toggle);
		// The store access text stays off, because the purchase never reached the store.
		Assert.False(m_shop.m_storeAccessText.Toggle);
		Assert.DoesNotContain(Host.Logs, l => l.StartsWith("Purchase Failed"));
		NoScriptErrors();
	}
}
