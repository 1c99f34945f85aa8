// J32 stats and achievements: StatManager's coins and course stats, AchievementManager's progress, kept in PlayerPrefs
// across loads.
using UnityEngine;
using Xunit;

public class J32_StatsTests : GolfHoleTest
{
	// Quitting a hole through the pause menu saves the coins picked up and the coin achievements' progress (the coins
	// picked up).
	[Fact]
	public void J32_LeavingAHoleSavesCoinsAndAchievementProgress()
	{
		PlayerPrefs.SetInt("CoinCount", 100);
		GameManager gm = LoadHole("Water3", 3);
		// Three coins picked up on the hole: 100 + 3 = 103 once saved.
		for (int i = 0; i < 3; i++) gm.IncrementCoinCount();
		HUD.GetInstance().ShowScoreCard(null);
		Host.RunFrames(1);
		GameObject.Find("PauseScreen").GetComponent<PauseMenuController>().SelectCourseScreen(null);
		Host.RunSeconds(4f);
		Assert.Equal("SelectCourseScreen", Application.loadedLevelName);
		Assert.Equal(103, PlayerPrefs.GetInt("CoinCount"));
		Assert.Equal(3f, PlayerPrefs.GetFloat("AchievementCoinCountLow"));
		Assert.Equal(3f, PlayerPrefs.GetFloat("AchievementCoinCountHigh"));
		NoScriptErrors();
	}

	// The whole Water course ends on hole 9, where the tally's tap checks every hole's strokes against its own par: all at
	// par gains the par award, all one under the birdie award too, one hole over par none of the three. A tally counted to
	// its end without a tap checks them too.
	[Theory]
	[InlineData(3, 3, true, false, true)]
	[InlineData(2, 2, true, true, true)]
	[InlineData(3, 6, false, false, true)]
	[InlineData(3, 3, true, false, false)]
	public void J32_LastHoleTallyAwardsCourseAchievementsAgainstEachHolesPar(int earlierStrokes, int lastStrokes, bool par, bool birdie, bool tap)
	{
		PlayerPrefs.SetString("CurrentCourse", "Water");
		PlayerPrefsX.SetBool("WaterWholeSelected", true);
		// Each earlier hole's stored value is its stroke count, checked against that hole's par of
		// 3. So 3 earns par, 2 earns birdie, and a last hole of 6 earns neither.
		for (int hole = 1; hole <= 8; hole++) PlayerPrefs.SetString("Water" + hole + "Par", "" + earlierStrokes);
		PlayHole("Water9", 3, lastStrokes);
		Host.RunSeconds(8f);
		if (tap) Host.Tap(new Vector2(500, 300));
		// Without a tap, the tally needs 16 s to count to its end on its own.
		Host.RunSeconds(tap ? 1f : 16f);
		Assert.Equal(9f, PlayerPrefs.GetFloat("AchievementCompleteWater"));
		Assert.Equal(9f, PlayerPrefs.GetFloat("AchievementCompleteWaterNoDeath"));
		Assert.Equal(par ? 9f : 0f, PlayerPrefs.GetFloat("AchievementCompleteWaterPar"));
		Assert.Equal(birdie ? 9f : 0f, PlayerPrefs.GetFloat("AchievementCompleteWaterBirdie"));
		Assert.Equal(0f, PlayerPrefs.GetFloat("AchievementCompleteWaterEagle"));
		NoScriptErrors();
	}
}
