// J1 title screen, J2 scene change through the fade and "Loading".
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class J01_TitleTests : HostTest
{
	// The title scene as the start builds it: TitleScreen under GUIViewCore, its AudioClipPlayer, SceneTransition with
	// its "OutroController", StatManager.
	internal static void BuildTitle()
	{
		Make<StatManager>("StatManager");
		Camera guiCamera = Make<Camera>("GUICamera");
		GUIViewCore core = Make<GUIViewCore>("GUIViewCore");
		core.gameObject.AddComponent<GUIViewInputManager>();
		Set(core, "m_observerCamera", guiCamera);

		GUIViewController title = Make<GUIViewController>("TitleController", core.transform);
		TitleScreen titleScreen = title.gameObject.AddComponent<TitleScreen>();
		Set(title, "m_eventList", titleScreen);
		titleScreen.m_betaText = Make<GUIViewText>("BetaText", title.transform);
		title.gameObject.AddComponent<AudioClipPlayer>();
		Sound(title, "Start_Once");

		GUIViewController outro = Make<GUIViewController>("OutroController", core.transform);
		FadeOutTransition fade = outro.gameObject.AddComponent<FadeOutTransition>();
		fade.m_fadeTextures = new GUIViewTexture[0];
		Set(outro, "m_introTransitions", new List<GUIViewTransition> { fade });
		core.Controllers.Add(title);
		core.Controllers.Add(outro);
		core.StartController = title;

		Make<SceneTransition>("SceneTransition").m_introController = "TitleController";
	}

	void Start()
	{
		Host.RegisterScene("TitleScreen", 0, BuildTitle);
		Host.RegisterScene("Loading", () => Make<LoadingLevelCleanUp>("LoadingLevelCleanUp"));
		Host.LoadScene("TitleScreen");
		Host.RunSeconds(1f);
	}

	[Fact]
	public void J1_J2_TapOnTitleFadesThroughLoadingToPlayableTitle()
	{
		Start();
		Host.Tap(new Vector2(512, 384));
		Assert.True(GameObject.Find("TitleController").GetComponentInChildren<AudioSource>().isPlaying);
		Host.RunSeconds(1f);
		Assert.Equal(new[] { "TitleScreen" }, Host.LoadedScenes);
		Host.RunSeconds(3f);
		Assert.Equal(new[] { "TitleScreen", "Loading", "playableTitle" }, Host.LoadedScenes);
		NoScriptErrors();
	}

	[Fact]
	public void J1_AfterThePlayableTitleTheTitleGoesToCourseSelect()
	{
		PlayerPrefsX.SetBool("PlayableTitleLoaded", true);
		Start();
		GameObject.Find("TitleController").GetComponent<TitleScreen>().StartGame(null);
		Host.RunSeconds(4f);
		Assert.Equal("SelectCourseScreen", Application.loadedLevelName);
	}
}
