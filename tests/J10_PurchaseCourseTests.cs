// J10 unlock the night course with coins: PurchaseCourseController from the course select's locked night holes.
using UnityEngine;
using Xunit;

public class J10_PurchaseCourseTests : HostTest
{
	/// <summary>
	/// Looked up fresh on every call rather than cached, so each assert reads whichever controller
	/// is in the scene at that moment.
	/// </summary>
	static PurchaseCourseController Purchase()
	{
		return GameObject.Find("PurchaseCourseController").GetComponent<PurchaseCourseController>();
	}

	// The night course bought with coins from its locked hole on the course select.
	internal static void BuyNightCourse(SelectCourseController select)
	{
		// AddCoins adds the 3000 to whatever balance the caller already has, so the confirm view
		// comes up rather than the "not enough" one.
		StatManager.GetInstance().AddCoins(3000);
		select.ChangeLevelWaterNight1(J09_CourseSelectTests.Button("WaterNightCourseTitleBtn"));
		Host.RunSeconds(0.5f);
		Purchase().Yes(null);
		Host.RunSeconds(0.5f);
	}

	[Fact]
	public void J10_CoinsUnlockTheNightCourse()
	{
		// 3500 is the 3000 price plus 500, so 500 must be left after buying.
		PlayerPrefs.SetInt("CoinCount", 3500);
		SelectCourseController select = J09_CourseSelectTests.StartSelectCourse();
		select.ChangeLevelWaterNight1(J09_CourseSelectTests.Button("WaterNightCourseTitleBtn"));
		Host.RunSeconds(0.5f);
		Assert.Equal("PurchaseCourseController", GUIViewCore.Instance.ActiveController.name);
		Assert.Equal("Purchase the\nLost Islands Night Course\nfor 3000 coins?", Purchase().m_costText.DisplayText);
		Assert.True(Purchase().m_confirmView.Toggle);
		Assert.False(Purchase().m_notEnoughView.Toggle);

		Purchase().Yes(null);
		Host.RunSeconds(0.5f);
		Assert.Equal(500, PlayerPrefs.GetInt("CoinCount"));
		Assert.True(StatManager.GetInstance().IsItemPurchased("WaterNightsLevels"));
		Assert.True(J09_CourseSelectTests.Played("PurchaseCourseController", "BuySound_Once"));
		Assert.Equal("SelectCourseController", GUIViewCore.Instance.ActiveController.name);
		Assert.False(select.m_waterNightLock.Toggle);

		// Once the course is bought, the same button loads the night hole instead of opening the
		// purchase screen; 4 seconds covers the load.
		select.ChangeLevelWaterNight1(J09_CourseSelectTests.Button("WaterNightCourseTitleBtn"));
		Host.RunSeconds(4f);
		Assert.Equal("WaterNight1", Application.loadedLevelName);
		NoScriptErrors();
	}

	// Short of the price only the "not enough coins" view shows: Ok goes back, nothing is taken or unlocked, and the
	// night holes stay shut.
	[Fact]
	public void J10_NotEnoughCoinsIsRefused()
	{
		// One coin short of the 3000 price.
		PlayerPrefs.SetInt("CoinCount", 2999);
		SelectCourseController select = J09_CourseSelectTests.StartSelectCourse();
		// Playing the whole locked night course goes through the same purchase screen.
		select.PlayWholeCourse(J09_CourseSelectTests.Button("WaterNightCourseTitleBtn"));
		Host.RunSeconds(0.5f);
		Assert.True(Purchase().m_notEnoughView.Toggle);
		Assert.False(Purchase().m_confirmView.Toggle);

		Purchase().Ok(null);
		Host.RunSeconds(0.5f);
		Assert.Equal("SelectCourseController", GUIViewCore.Instance.ActiveController.name);
		Assert.Equal(2999, PlayerPrefs.GetInt("CoinCount"));
		Assert.False(StatManager.GetInstance().IsItemPurchased("WaterNightsLevels"));
		// Another night hole still opens the purchase screen, and no scene loads beyond the course
		// select.
		select.ChangeLevelWaterNight3(J09_CourseSelectTests.Button("WaterNightCourseTitleBtn"));
		Host.RunSeconds(4f);
		Assert.Equal("PurchaseCourseController", GUIViewCore.Instance.ActiveController.name);
		Assert.Equal(new[] { "SelectCourseScreen" }, Host.LoadedScenes);
		NoScriptErrors();
	}
}
