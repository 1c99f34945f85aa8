// J31 asset bundles: AssetFactory.LoadAssetGroup / ClearResources, AssetElement over the bundles the host registered.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class J31_AssetBundleTests : HostTest
{
	// The shop scene with the outro fade a scene change goes through.
	static void BuildShopWithOutro()
	{
		J29_ShopItemsTests.BuildShop();
		GUIViewCore core = GameObject.Find("GUIViewCore").GetComponent<GUIViewCore>();
		GUIViewController outro = Make<GUIViewController>("OutroController", core.transform);
		FadeOutTransition fade = outro.gameObject.AddComponent<FadeOutTransition>();
		fade.m_fadeTextures = new GUIViewTexture[0];
		Set(outro, "m_introTransitions", new List<GUIViewTransition> { fade });
		core.Controllers.Add(outro);
	}

	// Leaving a scene clears what its bundles loaded (the items made from them, the factory); coming back loads them anew.
	[Fact]
	public void J31_SceneChangeClearsLoadedAssetsAndTheNextLoadStartsAfresh()
	{
		// The Loading scene holds LoadingLevelCleanUp, which clears what the bundles loaded.
		Host.RegisterScene("Loading", () => Make<LoadingLevelCleanUp>("LoadingLevelCleanUp"));
		J29_ShopItemsTests.OpenShop(0, BuildShopWithOutro);
		ItemObject hat = ShopItemsController.GetInstance().GetHats()[0];
		Assert.Equal("TopHat(Clone)", hat.name);
		SceneTransition.GetInstance().FadeToLoad("SelectCourseScreen");
		Host.RunFrames(2);
		// Unity's == treats a destroyed object as null, which is how the cleared hat is detected.
		Assert.True(hat == null);
		Assert.True(AssetFactory.Instance == null);
		// 3 s covers the Loading scene and the return to SelectCourseScreen.
		Host.RunSeconds(3f);
		Assert.Equal(new[] { "SelectCourseScreen", "Loading", "SelectCourseScreen" }, Host.LoadedScenes);
		ItemObject reloaded = ShopItemsController.GetInstance().GetHats()[0];
		// The hat after reloading is a new object, not the one that was destroyed.
		Assert.True(reloaded != null && reloaded != hat);
		Assert.True(ShopItemsController.m_didAssetsLoad);
		NoScriptErrors();
	}
}
