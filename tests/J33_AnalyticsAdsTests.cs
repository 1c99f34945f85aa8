// J33 analytics, ads: FlurryManager (events written to the log), AdMobManager (banner through the Android bridge).
using UnityEngine;
using Xunit;

public class J33_AnalyticsAdsTests : HostTest
{
	// A shop button pressed is an analytics event; the app's pause and return end and start the analytics session.
	[Fact]
	public void J33_ButtonPressAndSessionArePrintedAsAnalyticsEvents()
	{
		Host.Build(() => Make<FlurryManager>("FlurryManager"));
		// The shop is offline here, so only the analytics side is exercised.
		J28_ShopTests.OpenShop(false);
		J28_ShopTests.TapOn("CoinDoubler");
		Assert.Contains("Flurry event: Button Pressed | Button Event Name: CoinDoubler", Host.Logs);
		Host.Pause(true);
		// Pausing writes this line as the last log entry, with nothing logged after it.
		Assert.Equal("Flurry session ended", Host.Logs[Host.Logs.Count - 1]);
		Host.Pause(false);
		Assert.Equal("Flurry session started", Host.Logs[Host.Logs.Count - 1]);
		NoScriptErrors();
	}

	// On an online Android device the banner shows until the "remove ads" purchase completes; then the ads are gone.
	[Fact]
	public void J33_CompletedRemoveAdsPurchaseRemovesTheAds()
	{
		Host.SetPlatform(RuntimePlatform.Android);
		Host.Build(() =>
		{
			AdMobManager ads = Make<AdMobManager>("AdMobManager");
			// The banner IDs and test devices are private fields, set here by reflection.
			Set(ads, "androidBannerAdMobID", "phone-banner");
			Set(ads, "androidBannerTabletAdMobID", "tablet-banner");
			Set(ads, "androidTestDeviceIDs", new string[0]);
		});
		ShopViewController shop = J28_ShopTests.OpenShop(true);
		Assert.NotNull(AdMobManager.Instance);
		Assert.True((bool)Get(AdMobManager.Instance, "m_isInitialized"));
		Unibiller.TestCompletePurchase("com.braveria.boomboomhamstergolf.removeads");
		Assert.True(StatManager.GetInstance().IsItemPurchased("RemoveAds"));
		// Once ads are removed, AdMobManager no longer has an instance.
		Assert.Null(AdMobManager.Instance);
		Assert.Contains("Removing ads not yet supported", Host.Logs);
		Assert.True(shop.m_purchasedTextAds.Toggle);
		Assert.Equal(GUIViewButton.ButtonState.Disabled, shop.m_removeAdsBtn.CurrentState);
		NoScriptErrors();
	}
}
