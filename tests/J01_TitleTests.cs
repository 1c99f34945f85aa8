// J1 title screen, J2 scene change through the fade and "Loading".
using UnityEngine;
using Xunit;

public class J01_TitleTests : HostTest
{
	/// <summary>
	/// Registers the title as scene index 0 and the loading scene, loads the title and runs 1 s;
	/// each test calls this before acting.
	/// </summary>
	void Start()
	{
		// The scenes as the start (example/) builds them.
		Host.RegisterScene("TitleScreen", 0, Program.BuildTitle);
		Host.RegisterScene("Loading", Program.BuildLoading);
		Host.LoadScene("TitleScreen");
		Host.RunSeconds(1f);
	}

	[Fact]
	public void J1_J2_TapOnTitleFadesThroughLoadingToPlayableTitle()
	{
		Start();
		Host.Tap(new Vector2(512, 384));
		// The tap starts the title's sound at once, before any scene change.
		Assert.True(GameObject.Find("TitleController").GetComponentInChildren<AudioSource>().isPlaying);
		Host.RunSeconds(1f);
		Assert.Equal(new[] { "TitleScreen" }, Host.LoadedScenes);
		Host.RunSeconds(3f);
		// One second after the tap only the title is loaded; by four seconds the fade has passed
		// through "Loading" to "playableTitle".
		Assert.Equal(new[] { "TitleScreen", "Loading", "playableTitle" }, Host.LoadedScenes);
		NoScriptErrors();
	}

	[Fact]
	public void J1_AfterThePlayableTitleTheTitleGoesToCourseSelect()
	{
		// With this flag set, StartGame leads to course select instead.
		PlayerPrefsX.SetBool("PlayableTitleLoaded", true);
		Start();
		GameObject.Find("TitleController").GetComponent<TitleScreen>().StartGame(null);
		Host.RunSeconds(4f);
		Assert.Equal("SelectCourseScreen", Application.loadedLevelName);
	}
}
