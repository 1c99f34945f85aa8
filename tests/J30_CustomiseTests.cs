// J30 customise and wear items: CustomizationController, PurchasedItemsViewer, AttachObject, HamsterModelObjects,
// CustomHamsterController.
using UnityEngine;
using Xunit;

public class J30_CustomiseTests : GolfHoleTest
{
	static ItemObject NoItem(string name, ItemObject.ItemType type)
	{
		ItemObject item = Make<ItemObject>(name);
		Set(item, "m_descriptionText", "None");
		// "none" is the name stored as the current hat until one is chosen.
		Set(item, "m_gameObjectName", "none");
		item.m_itemType = type;
		return item;
	}

	// The course select scene's customise screen, beside the shop: the customisation controller with its notices and
	// tab buttons, the purchased items viewer with its vertical scroller over five item windows, the custom hamster (its
	// model with the hat attach point) turning on its stand.
	static void BuildCustomise()
	{
		J29_ShopItemsTests.BuildShop();
		CustomizationController custom = GameObject.Find("CustomizeController").GetComponent<CustomizationController>();
		custom.m_hatsBtn = J28_ShopTests.Button(custom, "HatsTab", "ShowHats", new Vector2(-400, 300));
		custom.m_trailsBtn = J28_ShopTests.Button(custom, "TrailsTab", "ShowTrails", new Vector2(-400, 150));
		custom.m_hamsterSkinsBtn = J28_ShopTests.Button(custom, "SkinsTab", "ShowPurchasedHamsterSkins", new Vector2(-400, 0));
		custom.m_notifyText1 = J09_CourseSelectTests.Text("Notify1", custom.transform);
		custom.m_notifyText2 = J09_CourseSelectTests.Text("Notify2", custom.transform);
		custom.m_hamsterName = Make<GUIViewText>("HamsterName", custom.transform);
		custom.m_emptyHat = NoItem("NoHat", ItemObject.ItemType.Hat);
		custom.m_emptyTrail = NoItem("NoTrail", ItemObject.ItemType.Trail);
		custom.m_emptyHamsterSkin = NoItem("NoSkin", ItemObject.ItemType.HamsterSkin);
		custom.m_emptyPreviewHat = new GameObject("NoHatPreview");
		custom.m_regularHamster = new GameObject("RegularHamster");

		GUIViewScrollView scroller = custom.m_scroller = Make<GUIViewScrollView>("CustomScroller", custom.transform);
		Set(scroller, "m_sizeInPoints", new Vector2(400, 600));
		// Only the Y axis scrolls, matching the vertical swipe the test makes.
		Set(scroller, "m_allowAxisX", false);
		Set(scroller, "m_allowAxisY", true);
		custom.m_scrollView = Make<GUIView>("CustomTarget", custom.transform);
		Set(scroller, "m_target", custom.m_scrollView.transform);

		PurchasedItemsViewer viewer = Make<PurchasedItemsViewer>("PurchasedItemsViewer");
		viewer.gameObject.AddComponent<AudioClipPlayer>();
		Sound(viewer, "Equip_Once");
		viewer.m_scroller = scroller;
		viewer.m_windowArray = new GUIViewTexture[5];
		viewer.m_cameras = new Camera[5];
		viewer.m_camerasObject = new GameObject("CustomCameras");
		for (int i = 0; i < 5; i++)
		{
			viewer.m_windowArray[i] = Make<GUIViewTexture>("CustomWindow" + i, custom.m_scrollView.transform);
			// The windows are 300 points apart going up, so a swipe of one window's height moves
			// to the next.
			viewer.m_windowArray[i].LocalPositionInPointSpace = new Vector2(0, 300 * i);
			viewer.m_windowArray[i].gameObject.AddComponent<GUIItemInfo>();
			viewer.m_cameras[i] = Make<Camera>("CustomCamera" + i, viewer.m_camerasObject.transform);
		}

		CustomHamsterController stand = Make<CustomHamsterController>("CustomHamster");
		stand.gameObject.AddComponent<Animation>();
		stand.gameObject.AddComponent<AudioClipPlayer>();
		Sound(stand, "Air_Loop");
		// One object serves both as the stand's hamster and as the viewer's original, so the
		// chosen hat shows on it.
		stand.m_hamster = viewer.m_originalHamster = Make<Animation>("Hamster", stand.transform).gameObject;
		stand.m_hamster.AddComponent<HamsterModelObjects>();
		// The worn hat is parented to this point, and the test checks it by this name.
		Transform hatPoint = new GameObject("Hamster:hat_attach").transform;
		hatPoint.parent = stand.m_hamster.transform;
		stand.m_hamster.AddComponent<AttachObject>().m_hatAttachPoint = hatPoint;
	}

	// A bought hat, chosen on the customise screen with a swipe to its window, is worn by the hamster and saved as current.
	[Fact]
	public void J30_ChosenHatIsAttachedToTheHamster()
	{
		J29_ShopItemsTests.OpenShop(500, BuildCustomise);
		J28_ShopTests.TapOn("Hats");
		Host.RunSeconds(0.5f);
		J28_ShopTests.TapOn(ShopItemsController.GetInstance().m_windows[0].GetComponent<GUIItemInfo>().m_buyBtn);
		J28_ShopTests.TapOn("Yes");
		MonoSingleton<GUIViewCore>.Instance.SwitchController("CustomizeController");
		Host.RunSeconds(0.5f);
		// Right after buying, nothing is worn yet; the hat is only chosen by the swipe below.
		Assert.Equal("none", StatManager.GetInstance().GetCurrentHat());
		Host.SetMouse(new Vector2(512, 300), true);
		// The swipe drags from y 300 down to 50 in ten 25-point steps, one frame each, then
		// releases at 50.
		for (int i = 1; i <= 10; i++) { Host.SetMouse(new Vector2(512, 300 - 25 * i), true); Host.RunFrames(1); }
		Host.SetMouse(new Vector2(512, 50), false);
		Host.RunSeconds(1f);
		GameObject hat = AttachObject.GetInstance().GetCurrentHat();
		Assert.Equal("TopHatModel(Clone)", hat.name);
		Assert.Equal("Hamster:hat_attach", hat.transform.parent.name);
		Assert.Equal("TopHat", StatManager.GetInstance().GetCurrentHat());
		NoScriptErrors();
	}

	// On a hole, GameManager loads the worn hat's bundle (CheckShouldLoadAssets) and the cannon puts it on the fired hamster.
	[Fact]
	public void J30_WornHatGoesOnTheFiredHamster()
	{
		J29_ShopItemsTests.FreshAssets();
		J29_ShopItemsTests.HatBundle("TopHat", "Top Hat", 500);
		PlayerPrefs.SetString("CurrentHat", "TopHat");
		// The hole needs an AssetFactory so GameManager can load the worn hat's bundle.
		StartHole(gm => Make<AssetFactory>("AssetFactory"));
		GameObject hamster = Fire(0.5f);
		// On a hole the hat is the clone of the bundle's root ("TopHat"). On the customise screen
		// it is the clone of the model child.
		Assert.Equal("TopHat(Clone)", Manager.GetHat().name);
		Assert.Same(Manager.GetHat(), hamster.GetComponent<AttachObject>().GetCurrentHat());
		Assert.Same(hamster.transform, Manager.GetHat().transform.parent);
		NoScriptErrors();
	}
}
