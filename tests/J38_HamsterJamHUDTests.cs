// J38 Hamster Jam HUD and level select: HUD (hole data, items run out, pause), LevelSelectHUD.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Builds a GUI view core, a GameManager and a wired-up HUD, then drives a course hole through the
/// host's scene loading and clock to check what the HUD shows and where pause and level select
/// lead. Core, Game and Hud are internal static, and the J39 and J40 tests call them as well.
/// StartHole registers the "Water3" scene, whose builder fills m_hud, so m_hud exists only after
/// that scene has loaded and a frame has run. Every test here therefore calls StartHole before it
/// touches m_hud.
/// </summary>
public class J38_HamsterJamHUDTests : HostTest
{
	// A GUIView core starting on the first controller, an "OutroController" that fades out, SceneTransition bringing in
	// introController, the "Loading" scene.
	internal static GUIViewCore Core(string introController, params string[] controllers)
	{
		// Registered first so that a scene change made through SceneTransition has a "Loading"
		// scene to pass through; the level-select test expects it between Water3 and Water5.
		Host.RegisterScene("Loading", () => Make<LoadingLevelCleanUp>("LoadingLevelCleanUp"));
		Make<StatManager>("StatManager");
		GUIViewCore core = Make<GUIViewCore>("GUIViewCore");
		core.gameObject.AddComponent<GUIViewInputManager>();
		Set(core, "m_observerCamera", Make<Camera>("GUICamera"));
		// Controllers are added in the order given and the outro always comes last.
		foreach (string name in controllers) core.Controllers.Add(Make<GUIViewController>(name, core.transform));
		GUIViewController outro = Make<GUIViewController>("OutroController", core.transform);
		FadeOutTransition fade = outro.gameObject.AddComponent<FadeOutTransition>();
		// An empty array leaves the fade with no textures, but it still serves as the outro's
		// intro transition.
		fade.m_fadeTextures = new GUIViewTexture[0];
		Set(outro, "m_introTransitions", new List<GUIViewTransition> { fade });
		core.Controllers.Add(outro);
		// Index 0 is the first name passed in, such as "IntroController" in StartHole; if no names
		// are given, it is the outro itself.
		core.StartController = core.Controllers[0];
		Make<SceneTransition>("SceneTransition").m_introController = introController;
		return core;
	}

	// The hole's GameManager holding the item counts. Its own start (cameras, cannon, pipes) is J12's: here it stays
	// inactive and is only the instance the HUD asks.
	internal static GameManager Game(int parachutes, int jalapenos, int rockets, int glues)
	{
		GameObject go = new GameObject("GameManager");
		// Deactivating the object before AddComponent keeps Unity from running the GameManager's
		// Awake and Start, so only the counts and the static instance take effect.
		go.SetActive(false);
		GameManager gm = go.AddComponent<GameManager>();
		gm.m_numberOfParachutes = parachutes; gm.m_numberOfJalapenos = jalapenos; gm.m_numberOfRockets = rockets; gm.m_numberOfGlues = glues;
		// Writes gm into the private static m_instance, so code asking GameManager for its
		// instance gets this object.
		Set(typeof(GameManager), "m_instance", gm);
		return gm;
	}

	/// <summary>
	/// Each HUD text gets a TextReaction with a dark copy as its child, named name + "Dark"; the
	/// first test checks that the copy shows the same "x2" as the jalapeno text.
	/// </summary>
	static GUIViewText Text(string name, Transform parent)
	{
		GUIViewText text = Make<GUIViewText>(name, parent);
		TextReaction reaction = text.gameObject.AddComponent<TextReaction>();
		reaction.m_HUDText = true;
		reaction.m_darkText = Make<GUIViewText>(name + "Dark", text.transform);
		return text;
	}

	// The "HUD" controller's HUD with its buttons, texts and textures.
	internal static HUD Hud(GUIViewCore core)
	{
		GUIViewController controller = core.Controllers.Find(c => c.name == "HUD");
		Transform t = controller.transform;
		HUD hud = controller.gameObject.AddComponent<HUD>();
		Set(controller, "m_eventList", hud);
		hud.m_parachuteBtn = Make<GUIViewButton>("ParachuteBtn", t); hud.m_parachuteText = Text("ParachuteText", t); hud.m_parachuteTexture = Make<GUIViewTexture>("ParachuteTex", t);
		hud.m_jalBtn = Make<GUIViewButton>("JalBtn", t); hud.m_jalText = Text("JalText", t); hud.m_jalTexture = Make<GUIViewTexture>("JalTex", t);
		hud.m_rocketBtn = Make<GUIViewButton>("RocketBtn", t); hud.m_rocketText = Text("RocketText", t); hud.m_rocketTexture = Make<GUIViewTexture>("RocketTex", t);
		hud.m_glueBtn = Make<GUIViewButton>("GlueBtn", t); hud.m_glueText = Text("GlueText", t); hud.m_glueTexture = Make<GUIViewTexture>("GlueTex", t);
		hud.m_guiCoin = Make<GUIViewTexture>("Coin", t); hud.m_coinsText = Text("Coins", t);
		// The lives texture and text are children of the lives view, so the view's Toggle covers
		// both.
		hud.m_livesView = Make<GUIView>("Lives", t); hud.m_guiLivesTexture = Make<GUIViewTexture>("LivesTex", hud.m_livesView.transform);
		hud.m_livesText = Text("LivesText", hud.m_livesView.transform);
		hud.m_guiFlag = Make<GUIViewTexture>("Flag", t); hud.m_holeText = Text("Hole", t);
		hud.m_pauseBtn = Make<GUIViewButton>("PauseBtn", t);
		hud.m_shotsText = Text("Shots", t); hud.m_scoreText = Text("Score", t); hud.m_parText = Text("Par", t); hud.m_parVal = Text("ParVal", t);
		hud.m_timeText = Text("Time", t); hud.m_distanceText = Text("Distance", t);
		hud.m_leftFlagIndicator = Make<GUIViewTexture>("FlagLeft", t); hud.m_rightFlagIndicator = Make<GUIViewTexture>("FlagRight", t);
		return hud;
	}

	/// <summary>
	/// Set by the Water3 scene builder in StartHole, and null until that scene has loaded.
	/// </summary>
	HUD m_hud;

	// A hole of the course ("Water3"): the HUD comes in after the loading wait.
	void StartHole(bool wholeCourse)
	{
		// The HUD reads these values back: par "4" and 25 coins show up as "4" and "25"; the
		// whole-course flag decides whether lives show and where pause leads.
		PlayerPrefs.SetString("Water3ParExpected", "4");
		PlayerPrefs.SetInt("CoinCount", 25);
		PlayerPrefsX.SetBool("WaterWholeSelected", wholeCourse);
		Host.RegisterScene("Water3", () =>
		{
			// IntroController is the start controller at index 0, while "HUD" is the one
			// SceneTransition brings in.
			m_hud = Hud(Core("HUD", "IntroController", "HUD", "PauseScreen", "ScoreCard", "LevelSelect"));
			// Zero parachutes, two jalapenos, one rocket and one glue, so the first test expects
			// the parachute button off, "x2" for jalapenos and "x1" for glue.
			Game(0, 2, 1, 1);
		});
		Host.LoadScene("Water3");
		// One frame lets the scene builder run, so m_hud exists before SetHoleData is called on
		// it.
		Host.RunFrames(1);
		m_hud.SetHoleData(); // GameManager.Start's call
		// Waits a little over five seconds, so the HUD is the active controller before any assert.
		Host.RunSeconds(5.1f);
	}

	static string Active() { return GUIViewCore.Instance.ActiveController.name; }

	[Fact]
	public void J38_HUDShowsTheHoleHidesItemsRunOutAndPauses()
	{
		StartHole(false);
		Assert.Equal("HUD", Active());
		Assert.Equal("3", m_hud.m_holeText.DisplayText);
		Assert.Equal("4", m_hud.m_parVal.DisplayText);
		Assert.Equal("x2", m_hud.m_jalText.DisplayText);
		Assert.Equal("x2", m_hud.m_jalText.GetComponent<TextReaction>().GetDarkText().DisplayText);
		Assert.Equal("x1", m_hud.m_glueText.DisplayText);
		Assert.Equal("25", m_hud.m_coinsText.DisplayText);
		// The item with a zero count has its button toggled off, while items with stock stay on.
		Assert.False(m_hud.m_parachuteBtn.Toggle);
		Assert.True(m_hud.m_jalBtn.Toggle);
		Assert.True(m_hud.m_glueBtn.Toggle);
		Assert.False(m_hud.m_livesView.Toggle);

		// When the whole course is not selected, pause opens the pause screen; the next test shows
		// that the whole course opens the score card instead.
		m_hud.ShowScoreCard(m_hud.m_pauseBtn);
		Assert.Equal("PauseScreen", Active());
		NoScriptErrors();
	}

	[Fact]
	public void J38_WholeCourseShowsLivesAndPauseOpensTheScoreCard()
	{
		StartHole(true);
		Assert.True(m_hud.m_livesView.Toggle);
		m_hud.ShowScoreCard(m_hud.m_pauseBtn);
		Assert.Equal("ScoreCard", Active());
	}

	[Fact]
	public void J38_LevelSelectLoadsTheChosenHoleAndReturnsToTheGame()
	{
		StartHole(false);
		GUIViewController select = GUIViewCore.Instance.Controllers.Find(c => c.name == "LevelSelect");
		LevelSelectHUD levels = select.gameObject.AddComponent<LevelSelectHUD>();
		GUIViewCore.Instance.SwitchController("LevelSelect");
		levels.ReturnToGame(null);
		Assert.Equal("HUD", Active());
		levels.ChangeLevelWater5(null);
		// Four seconds let the level change pass through "Loading" before Water5 is loaded.
		Host.RunSeconds(4f);
		Assert.Equal(new[] { "Water3", "Loading", "Water5" }, Host.LoadedScenes);
		NoScriptErrors();
	}
}
