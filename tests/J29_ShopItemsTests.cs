// J29 buy hats, trails and skins with coins: ShopItemsController, ItemObject, ShopItemViewer, GUIItemInfo.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class J29_ShopItemsTests : HostTest
{
	// A hat as its asset bundle holds it: the ItemObject with its model (a mesh and an animation) as first child.
	internal static void HatBundle(string name, string description, int price)
	{
		// The bundle is registered under the same name the shop lists in m_hatNames, so the load
		// finds it.
		GameObject hat = Host.Prefab(name);
		ItemObject item = hat.AddComponent<ItemObject>();
		Set(item, "m_descriptionText", description);
		Set(item, "m_gameObjectName", name);
		Set(item, "m_price", price);
		GameObject model = new GameObject(name + "Model");
		model.transform.parent = hat.transform;
		model.AddComponent<MeshFilter>().mesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.up } };
		model.AddComponent<Animation>();
		Host.RegisterAssetBundle(name, hat);
	}

	// The asset database outlives scenes (statics of AssetFactory and AssetElement): a fresh player starts without it.
	internal static void FreshAssets()
	{
		// Both statics live beyond a scene, so a hat loaded by an earlier test would otherwise
		// still be there.
		AssetElement.ClearResources(true);
		Set(typeof(AssetFactory), "m_assetDataBase", null);
	}

	// The course select scene's shop part: the shop, whose intro fade loads the items, the items controller with its five
	// item windows, confirmation and not-enough views, the item viewer, the customisation controller.
	internal static void BuildShop()
	{
		J28_ShopTests.BuildShop();
		Make<AssetFactory>("AssetFactory");
		SceneTransition transition = Make<SceneTransition>("SceneTransition");
		transition.m_introController = "ShopController";
		// The intro is held for only 0.1 s, so the shop comes in quickly within the 1.5 s OpenShop
		// waits.
		transition.m_maxDisplayTime = 0.1f;
		ShopViewController shop = GameObject.Find("ShopController").GetComponent<ShopViewController>();
		GUIViewCore core = GameObject.Find("GUIViewCore").GetComponent<GUIViewCore>();
		// No start controller: the shop comes in through SceneTransition's intro, and that intro's
		// fade is what loads the assets.
		core.StartController = null;
		J28_ShopTests.Button(shop, "Hats", "SwitchToHats", new Vector2(-300, -300));
		FadeInTransition fade = shop.gameObject.AddComponent<FadeInTransition>();
		fade.m_fadeTextures = new GUIViewTexture[0];
		// This fade is what loads the item bundles. Without it the hat windows would stay empty.
		fade.m_shouldLoadAssets = true;
		Set(shop.GetComponent<GUIViewController>(), "m_introTransitions", new List<GUIViewTransition> { fade });

		ShopItemsController items = J28_ShopTests.Controller<ShopItemsController>(core, "ItemsController");
		Sound(items, "BuySound_Once");
		items.m_hatNames = new List<string> { "TopHat" };
		items.m_trailNames = new List<string>();
		items.m_hamsterSkinNames = new List<string>();
		items.m_shopView = shop.GetComponent<GUIViewController>();
		items.m_scroller = Make<GUIViewScrollView>("ItemScroller", items.transform);
		items.m_targetView = Make<GUIView>("ItemTarget", items.transform);
		items.m_lightCoinText = Make<GUIViewText>("LightCoins", items.transform);
		items.m_darkCoinText = Make<GUIViewText>("DarkCoins", items.transform);
		items.m_firstLineText = Make<GUIViewText>("FirstLine", items.transform);
		items.m_backBtn = Make<GUIViewButton>("Back", items.transform);
		items.m_confirmationView = Make<GUIView>("Confirmation", items.transform);
		J28_ShopTests.Button(items.m_confirmationView, "Yes", "Yes", new Vector2(-200, -200));
		items.m_notEnoughView = Make<GUIView>("NotEnough", items.transform);
		// There are five windows, but only the first one is filled, because only one hat is
		// listed.
		items.m_windows = new GUIViewTexture[5];
		for (int i = 0; i < 5; i++)
		{
			GUIViewTexture window = items.m_windows[i] = Make<GUIViewTexture>("Window" + i, items.m_targetView.transform);
			GUIItemInfo info = window.gameObject.AddComponent<GUIItemInfo>();
			info.m_descriptionArea = Make<GUIViewText>("Description", window.transform);
			info.m_priceArea = Make<GUIViewText>("Price", window.transform);
			info.m_buyBtn = J28_ShopTests.Button(window, "Buy", "ShowConfirmation", new Vector2(200 + 50 * i, -200));
		}

		ShopItemViewer viewer = Make<ShopItemViewer>("ShopItemViewer");
		viewer.m_camerasObject = new GameObject("ItemCameras");
		viewer.m_cameras = new Camera[5];
		for (int i = 0; i < 5; i++) viewer.m_cameras[i] = Make<Camera>("ItemCamera" + i, viewer.m_camerasObject.transform);
		viewer.m_scroller = items.m_scroller;

		J28_ShopTests.Controller<CustomizationController>(core, "CustomizeController");
	}

	// The course select scene with a hat on sale: the hat bundle loads while the shop fades in.
	internal static void OpenShop(int coins, System.Action build)
	{
		FreshAssets();
		HatBundle("TopHat", "Top Hat", 500);
		PlayerPrefs.SetInt("CoinCount", coins);
		Host.RegisterScene("SelectCourseScreen", build);
		Host.LoadScene("SelectCourseScreen");
		// 1.5 s covers loading the scene, the intro and the bundle load.
		Host.RunSeconds(1.5f);
	}

	ShopItemsController m_items;
	GUIItemInfo Window0 { get { return m_items.m_windows[0].GetComponent<GUIItemInfo>(); } }

	// From the shop to the hats: the hat shown in the first window.
	void OpenHats(int coins)
	{
		OpenShop(coins, BuildShop);
		J28_ShopTests.TapOn("Hats");
		Host.RunSeconds(0.5f);
		m_items = ShopItemsController.GetInstance();
		Assert.Equal("Top Hat", Window0.m_descriptionArea.DisplayText);
		Assert.Equal("500", Window0.m_priceArea.DisplayText);
	}

	[Fact]
	public void J29_BuyingAHatWithCoinsSetsItPurchased()
	{
		OpenHats(800);
		J28_ShopTests.TapOn(Window0.m_buyBtn);
		Assert.True(m_items.m_confirmationView.Toggle);
		// The confirmation line holds the price of the hat being bought.
		Assert.Equal("This costs 500 coins", m_items.m_firstLineText.DisplayText);
		J28_ShopTests.TapOn("Yes");
		// The key is "Purchased" followed by the item's description, space included.
		Assert.True(PlayerPrefsX.GetBool("PurchasedTop Hat"));
		// 800 − 500 = 300 coins left.
		Assert.Equal(300, StatManager.GetInstance().GetCoinCount());
		Assert.Equal("300", m_items.m_lightCoinText.DisplayText);
		Assert.True(Window0.GetCurrentItem().IsPurchased);
		Assert.Equal(GUIViewButton.ButtonState.Disabled, Window0.m_buyBtn.CurrentState);
		Assert.NotNull(GameObject.Find("TopHatModel(Clone)"));
		NoScriptErrors();
	}

	// The price must not exceed the coins: exactly enough buys, one coin short shows the not-enough view.
	[Theory]
	[InlineData(500, true)]
	[InlineData(499, false)]
	public void J29_AHatCostingMoreThanTheCoinsIsRefused(int coins, bool canBuy)
	{
		OpenHats(coins);
		J28_ShopTests.TapOn(Window0.m_buyBtn);
		Assert.Equal(canBuy, m_items.m_confirmationView.Toggle);
		Assert.Equal(!canBuy, m_items.m_notEnoughView.Toggle);
		// Here the confirmation is only shown and never accepted, so neither case buys the hat or
		// spends coins.
		Assert.False(PlayerPrefsX.GetBool("PurchasedTop Hat"));
		Assert.Equal(coins, StatManager.GetInstance().GetCoinCount());
		NoScriptErrors();
	}
}
