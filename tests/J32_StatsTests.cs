// J32 stats and achievements: StatManager's coins and AchievementManager's progress, kept in PlayerPrefs across loads.
using UnityEngine;
using Xunit;

public class J32_StatsTests : GolfHoleTest
{
	// Quitting a hole through the pause menu saves the coins picked up (doubled with CoinDoubler) and the coin
	// achievements' progress (the coins picked up), which the next scene's AchievementManager reads back.
	[Theory]
	[InlineData(false, 3)]
	[InlineData(true, 6)]
	public void J32_LeavingAHoleSavesCoinsAndAchievementProgress(bool doubler, int saved)
	{
		PlayerPrefsX.SetBool("PurchasedCoinDoubler", doubler);
		PlayerPrefs.SetInt("CoinCount", 100);
		GameManager gm = LoadHole("Water3", 3);
		for (int i = 0; i < 3; i++) gm.IncrementCoinCount();
		HUD.GetInstance().ShowScoreCard(null);
		Host.RunFrames(1);
		GameObject.Find("PauseScreen").GetComponent<PauseMenuController>().SelectCourseScreen(null);
		Host.RunSeconds(4f);
		Assert.Equal("SelectCourseScreen", Application.loadedLevelName);
		Assert.Equal(100 + saved, PlayerPrefs.GetInt("CoinCount"));
		Assert.Equal(3f, AchievementManager.GetInstance().m_achievementDictionary["CoinCountLow"]);
		Assert.Equal(3f, AchievementManager.GetInstance().m_achievementDictionary["CoinCountHigh"]);
		NoScriptErrors();
	}
}
