// J24 pause menu: PauseMenuController — the HUD's pause button stops the game; resume, restart, quit, go to the shop.
using UnityEngine;
using Xunit;

public class J24_PauseMenuTests : GolfHoleTest
{
	/// <summary>
	/// Opens the pause menu through the HUD's ShowScoreCard call, waits one frame for the view to
	/// switch, and returns the PauseScreen's controller; both tests call it right after LoadHole.
	/// </summary>
	static PauseMenuController Pause()
	{
		HUD.GetInstance().ShowScoreCard(null);
		Host.RunFrames(1);
		Assert.Equal("PauseScreen", GUIViewCore.Instance.ActiveController.name);
		return GameObject.Find("PauseScreen").GetComponent<PauseMenuController>();
	}

	[Fact]
	public void J24_PauseStopsTheGameAndResumeGoesBackToIt()
	{
		GameManager gm = LoadHole("Water3", 3);
		Assert.True(gm.GetCannon().IsIdle());
		PauseMenuController pause = Pause();
		Assert.Equal(0f, Time.timeScale);
		Assert.True(AudioListener.pause);
		Assert.False(gm.GetCannon().IsIdle());
		// The clock string taken here must be unchanged after two seconds of running, since time
		// is frozen while paused.
		string time = gm.GetCurrentTime();
		Host.RunSeconds(2f);
		Assert.Equal(time, gm.GetCurrentTime());

		pause.BackToGame(null);
		Host.RunSeconds(2f);
		Assert.Equal("HUD", GUIViewCore.Instance.ActiveController.name);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(AudioListener.pause);
		Assert.True(gm.GetCannon().IsIdle());
		// After resuming, the same two seconds must move the clock on.
		Assert.NotEqual(time, gm.GetCurrentTime());
		NoScriptErrors();
	}

	// Restart reloads the hole; quitting goes to the course select, which opens on the shop after the confirmation.
	[Theory]
	[InlineData("Replay", "Water3", "IntroController")]
	[InlineData("SelectCourseScreen", "SelectCourseScreen", "SelectCourseController")]
	[InlineData("Yes", "SelectCourseScreen", "ShopController")]
	public void J24_PauseExitsRestartOrQuit(string button, string scene, string screen)
	{
		// Only the "Yes" row goes through the confirmation view first, and only it expects
		// ShouldLoadShop to be set.
		bool shop = screen == "ShopController";
		// The course select scene is built by J09's builder so that the quit rows have a scene to
		// load.
		Host.RegisterScene("SelectCourseScreen", J09_CourseSelectTests.BuildSelectCourse);
		LoadHole("Water3", 3);
		PauseMenuController pause = Pause();
		if (shop)
		{
			pause.ShowConfirmation(null);
			Assert.True(pause.m_confirmationView.Toggle);
			Assert.False(pause.m_pauseView.Toggle);
		}
		// The button string is the name of the PauseMenuController method called here by
		// reflection with a null argument; for example, "Yes" calls Yes(null).
		typeof(PauseMenuController).GetMethod(button).Invoke(pause, new object[] { null });
		Host.RunSeconds(4f);
		// Every exit passes through the Loading scene between Water3 and its target.
		Assert.Equal(new[] { "Water3", "Loading", scene }, Host.LoadedScenes);
		Assert.Equal(screen, GUIViewCore.Instance.ActiveController.name);
		Assert.Equal(shop, PlayerPrefsX.GetBool("ShouldLoadShop"));
		// Whatever the exit, the pause must be undone: the time scale is back at 1 and audio is no
		// longer paused.
		Assert.Equal(1f, Time.timeScale);
		Assert.False(AudioListener.pause);
		NoScriptErrors();
	}
}
