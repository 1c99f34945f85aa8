// J22 end of hole vs par: the hamster drops into the hole (HoleController) → GameManager.EndGame → score sound and
// texture, the tally's texts, PlayerPrefs, Flurry "Hole Completed".
using UnityEngine;
using Xunit;

public class J22_EndOfHoleTests : GolfHoleTest
{
	/// <summary>
	/// The eight score sounds on the GameManager; each theory row expects exactly its own sound to
	/// have played and every other one silent, so a row that plays two sounds fails.
	/// </summary>
	static readonly string[] ScoreSounds = { "Par_Once", "Eagle_Once", "Birdie_Once", "Albatross_Once", "Bogey_Once", "DBogey_Once", "TBogey_Once", "Condor_Once" };

	/// <summary>
	/// True only when some cloned end-par texture both holds the named texture and is toggled on; a
	/// texture that is assigned but hidden does not count.
	/// </summary>
	static bool EndTextureShown(string name)
	{
		foreach (GUIViewTexture t in Object.FindObjectsOfType(typeof(GUIViewTexture)))
			if (t.name == "m_endParTexture(Clone)" && t.ViewTexture != null && t.ViewTexture.name == name && t.Toggle) return true;
		return false;
	}

	[Fact]
	public void J22_BirdieOnTheWholeCourseScoresAndSaves()
	{
		PlayerPrefs.SetString("CurrentCourse", "Water");
		PlayerPrefsX.SetBool("WaterWholeSelected", true);
		// Par 3 in 2 strokes is one under par, which is the "Par Difference: 1" in the Flurry log
		// line checked below.
		GameManager gm = PlayHole("Water3", 3, 2);
		Assert.True(gm.GameEnded());
		Assert.True(GameObject.Find("HamsterBall").rigidbody.isKinematic);
		// This second lets the score sound and the end texture come up before they are checked.
		Host.RunSeconds(1f);
		Assert.True(J09_CourseSelectTests.Played("GameManager", "Birdie_Once"));
		Assert.True(EndTextureShown("m_BirdieTexture"));
		TallyScreenController tally = TallyScreenController.GetInstance();
		Assert.Equal("2", tally.m_parText.DisplayText);
		Assert.Equal("3", tally.m_parExpectedText.DisplayText);
		Assert.Equal("1:00", tally.m_timeExpectedText.DisplayText);
		Assert.Equal("2", PlayerPrefs.GetString("Water3Par"));
		Assert.Equal("0", PlayerPrefs.GetString("Water3Deaths"));
		Assert.Equal(1f, PlayerPrefs.GetFloat("AchievementBirdies"));
		Assert.True(PlayerPrefs.HasKey("Water3TimeVal"));
		Assert.Contains(Host.Logs, l => l.Contains("Flurry event: Hole Completed | Level Name: Water3 | Par Difference: 1"));
		NoScriptErrors();
	}

	// The score against par picks the sound and texture; a hole in one shows its own texture over the sound's.
	[Theory]
	[InlineData(3, 3, "Par_Once", "m_parTexture")]
	[InlineData(3, 4, "Bogey_Once", "m_bogeyTexture")]
	[InlineData(3, 6, "TBogey_Once", "m_tripleBogey")]
	[InlineData(4, 2, "Eagle_Once", "m_EagleTexture")]
	[InlineData(3, 1, "Eagle_Once", "m_holeInOneTexture")]
	[InlineData(5, 1, "Condor_Once", "m_holeInOneTexture")]
	public void J22_ScoreAgainstParPicksSoundAndTexture(int par, int strokes, string sound, string texture)
	{
		// Every row plays Water5 and changes only par and strokes; for example, par 3 in 6 strokes
		// is three over and expects TBogey_Once with m_tripleBogey.
		PlayHole("Water5", par, strokes);
		Host.RunSeconds(2.5f);
		foreach (string s in ScoreSounds) Assert.Equal(s == sound, J09_CourseSelectTests.Played("GameManager", s));
		Assert.True(EndTextureShown(texture));
		// Only the hole-in-one rows expect AchievementHoleInOnes at 1, including par 5 in 1
		// stroke, which plays Condor_Once but still shows the hole-in-one texture.
		Assert.Equal(texture == "m_holeInOneTexture" ? 1f : 0f, PlayerPrefs.GetFloat("AchievementHoleInOnes"));
		// No row is exactly one under par, so the birdie counter stays at 0 in every case.
		Assert.Equal(0f, PlayerPrefs.GetFloat("AchievementBirdies"));
		NoScriptErrors();
	}
}
