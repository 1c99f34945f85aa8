// J23 tally, score card and end-game view: TallyScreenController, ScoreCardController, EndGameViewController.
using UnityEngine;
using Xunit;

public class J23_TallyTests : GolfHoleTest
{
	/// <summary>
	/// This throws if the text is not a whole number.
	/// </summary>
	static int Shown(GUIViewText text) { return int.Parse(text.DisplayText); }

	// A birdie in 4 s on a hole of par 3 and time par 60 s: the HUD hands over to the tally, which counts par
	// ((3 - 2 + 1) * 47) and time ((60 - 4) * 5) points into the total, keeps it as the hole's new best and pays a coin
	// for each ten points, once: the tap on the Menu button afterwards pays nothing more.
	[Fact]
	public void J23_TallyCountsTotalSavesBestAndPaysCoins()
	{
		// The earlier best of 100 is below the 374 this hole makes, so it must be replaced.
		PlayerPrefs.SetInt("Water3HoleBest", 100);
		PlayerPrefs.SetInt("CoinCount", 10);
		PlayHole("Water3", 3, 2);
		Host.RunSeconds(16f);
		TallyScreenController tally = TallyScreenController.GetInstance();
		Assert.Equal("TallyScreenController", GUIViewCore.Instance.ActiveController.name);
		// (3 - 2 + 1) * 47 = 94 par points.
		Assert.Equal(94, Shown(tally.m_parCountUpText));
		// (60 - 4) * 5 = 280 time points, making a total of 94 + 280 = 374.
		Assert.Equal(280, Shown(tally.m_timeCountUpText));
		Assert.Equal(374, Shown(tally.m_totalText));
		Assert.Equal(374, Shown(tally.m_bestText));
		Assert.Equal(374, PlayerPrefs.GetInt("Water3HoleBest"));
		Assert.True(tally.m_newTexture.Toggle);
		// One coin per ten points: 374 / 10 = 37, and 10 + 37 = 47 banked.
		Assert.Equal(37, Shown(tally.m_coinsText));
		Assert.Equal(47, PlayerPrefs.GetInt("CoinCount"));
		// Replay shows and Next does not, because this is not the last hole of a whole course.
		Assert.True(tally.m_replayBtn.Toggle);
		Assert.False(tally.m_nextButton.Toggle);

		// The tap after counting has finished, and then Menu, must not pay the 37 coins again.
		Host.Tap(new Vector2(500, 300));
		tally.SelectCourse(null);
		Assert.Equal(47, PlayerPrefs.GetInt("CoinCount"));
		Host.RunSeconds(4f);
		Assert.Equal("SelectCourseScreen", Application.loadedLevelName);
		NoScriptErrors();
	}

	// A tap skips the counting: the total only replaces a lower best, and the coin doubler pays twice the coins.
	[Theory]
	[InlineData(100, false)]
	[InlineData(500, true)]
	public void J23_TapSkipsTallyBestOnlyIfBeatenCoinsDoubled(int earlierBest, bool doubler)
	{
		PlayerPrefs.SetInt("Water3HoleBest", earlierBest);
		if (doubler) Buy("coindoubler");
		PlayHole("Water3", 3, 2);
		Host.RunSeconds(8f);
		Host.Tap(new Vector2(500, 300));
		Host.RunSeconds(1f);
		TallyScreenController tally = TallyScreenController.GetInstance();
		Assert.Equal(374, Shown(tally.m_totalText));
		// The best only ever rises: it is the larger of the earlier best and 374.
		Assert.Equal(System.Math.Max(earlierBest, 374), PlayerPrefs.GetInt("Water3HoleBest"));
		Assert.Equal(earlierBest < 374, tally.m_newTexture.Toggle);
		// 37 coins, doubled to 74 with the doubler.
		Assert.Equal(doubler ? 74 : 37, PlayerPrefs.GetInt("CoinCount"));
		Assert.Equal(doubler ? 74 : 37, Shown(tally.m_coinsText));
		NoScriptErrors();
	}

	// The last hole of a whole course: Next opens the score card (added to the hole) with every hole's line and the course
	// total, which beats the course best; Ok and Back go on to the course select.
	[Theory]
	[InlineData("Ok")]
	[InlineData("Back")]
	public void J23_LastHoleOfCourseShowsScoreCardWithCourseTotal(string exit)
	{
		PlayerPrefs.SetString("CurrentCourse", "Water");
		PlayerPrefsX.SetBool("WaterWholeSelected", true);
		// 2000 before the last hole, plus its 374, gives 2374. That beats the course best of 2100,
		// so the best is rewritten.
		PlayerPrefs.SetInt("WaterCourseTotal", 2000);
		PlayerPrefs.SetInt("WaterCourseBest", 2100);
		// Water1's saved par fills the first score-card line. Index 8 is this hole, Water9.
		PlayerPrefs.SetString("Water1Par", "4");
		PlayHole("Water9", 3, 2, gm => Screen<ScoreCardController>("ScoreCard"));
		Host.RunSeconds(16f);
		TallyScreenController.GetInstance().Next(null);
		Host.RunFrames(2);
		Assert.Equal("ScoreCard", GUIViewCore.Instance.ActiveController.name);
		ScoreCardController card = GameObject.Find("ScoreCard").GetComponent<ScoreCardController>();
		Assert.Equal("4", card.m_shotsTexts[0].DisplayText);
		Assert.Equal("2", card.m_shotsTexts[8].DisplayText);
		Assert.Equal("3", card.m_parTexts[8].DisplayText);
		Assert.Equal("374", card.m_pointsTexts[8].DisplayText);
		Assert.Equal("2374", card.m_totalText.DisplayText);
		Assert.Equal("2374", card.m_bestText.DisplayText);
		Assert.Equal(2374, PlayerPrefs.GetInt("WaterCourseBest"));
		// Time stays stopped while the score card is open.
		Assert.Equal(0f, Time.timeScale);

		// Ok and Back are invoked by name, each with a null argument.
		typeof(ScoreCardController).GetMethod(exit).Invoke(card, new object[] { null });
		Host.RunSeconds(4f);
		Assert.Equal("SelectCourseScreen", Application.loadedLevelName);
		NoScriptErrors();
	}

	// Lives run out on the whole course: the game-over view stops the music and plays its sound; Replay starts the
	// course again from hole 1 with its stats cleared.
	[Fact]
	public void J23_GameOverViewReplaysCourseFromHoleOne()
	{
		PlayerPrefs.SetString("CurrentCourse", "Water");
		PlayerPrefsX.SetBool("WaterWholeSelected", true);
		// A stat of another hole, which Replay must clear.
		PlayerPrefs.SetString("Water2Par", "5");
		GameManager gm = LoadHole("Water3", 3, g => g.m_numberOfLives = 1);
		// The music is started so the test can see game over stop it.
		AudioManager.GetInstance().audio.Play();
		// With one life on the whole course, a single failed shot ends the game.
		gm.ShotFailure();
		Host.RunFrames(2);
		Assert.Equal("EndGameViewController", GUIViewCore.Instance.ActiveController.name);
		Assert.True(J09_CourseSelectTests.Played("EndGameViewController", "GameOver_Once"));
		Assert.False(AudioManager.GetInstance().audio.isPlaying);

		GameObject.Find("EndGameViewController").GetComponent<EndGameViewController>().Replay(null);
		Host.RunSeconds(4f);
		Assert.Equal("Water1", Application.loadedLevelName);
		Assert.False(PlayerPrefs.HasKey("Water2Par"));
		NoScriptErrors();
	}
}
