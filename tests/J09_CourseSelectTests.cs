// J9 course select: SelectCourseController's buttons, ContinueController, CourseHandler, GetHoleInfo, HoleInfo.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Builds the course select scene from code, loads it, then calls controller methods directly, some
/// by reflection, and checks texts, sounds, saved prefs and the scenes loaded.
/// </summary>
public class J09_CourseSelectTests : HostTest
{
	// A menu scene's frame: StatManager, GUIViewCore with its camera, the "OutroController" fade that SceneTransition
	// switches to, SceneTransition bringing in the start screen, and the "Loading" scene the fade goes through.
	internal static GUIViewCore Menu(string start)
	{
		Make<StatManager>("StatManager");
		GUIViewCore core = Make<GUIViewCore>("GUIViewCore");
		core.gameObject.AddComponent<GUIViewInputManager>();
		Set(core, "m_observerCamera", Make<Camera>("GUICamera"));
		GUIViewController outro = Make<GUIViewController>("OutroController", core.transform);
		FadeOutTransition fade = outro.gameObject.AddComponent<FadeOutTransition>();
		// An empty texture array gives the fade nothing to draw while it still serves as the intro
		// transition of "OutroController".
		fade.m_fadeTextures = new GUIViewTexture[0];
		Set(outro, "m_introTransitions", new List<GUIViewTransition> { fade });
		core.Controllers.Add(outro);
		SceneTransition transition = Make<SceneTransition>("SceneTransition");
		// The name passed in becomes the controller SceneTransition brings in, with a display time
		// of at most 0.1 s.
		transition.m_introController = start;
		transition.m_maxDisplayTime = 0.1f;
		// Loading the "Loading" scene builds only a LoadingLevelCleanUp object.
		Host.RegisterScene("Loading", () => Make<LoadingLevelCleanUp>("LoadingLevelCleanUp"));
		return core;
	}

	// A screen: a controller under the core whose buttons call T's methods, with the sounds it plays.
	internal static T MenuScreen<T>(GUIViewCore core, string name, params string[] sounds) where T : GUIViewButtonEventList
	{
		GUIViewController controller = Make<GUIViewController>(name, core.transform);
		T list = controller.gameObject.AddComponent<T>();
		list.enabled = false;
		Set(controller, "m_eventList", list);
		controller.gameObject.AddComponent<AudioClipPlayer>();
		foreach (string sound in sounds) Sound(controller, sound);
		core.Controllers.Add(controller);
		// The first screen added becomes the start controller; later ones do not replace it.
		if (core.StartController == null) core.StartController = controller;
		return list;
	}

	internal static GUIViewController Plain(GUIViewCore core, string name)
	{
		GUIViewController controller = Make<GUIViewController>(name, core.transform);
		core.Controllers.Add(controller);
		return controller;
	}

	// A text with its dark shadow text, as the game's GUI texts are.
	internal static GUIViewText Text(string name, Transform parent)
	{
		GUIViewText text = Make<GUIViewText>(name, parent);
		text.gameObject.AddComponent<TextReaction>().m_darkText = Make<GUIViewText>(name + "Dark", text.transform);
		return text;
	}

	internal static bool Played(string owner, string sound)
	{
		// Inactive children are searched too; the result is isPlaying of the first source whose
		// clip has that name, or false when none matches.
		foreach (AudioSource source in GameObject.Find(owner).GetComponentsInChildren<AudioSource>(true))
			if (source.clip.name == sound) return source.isPlaying;
		return false;
	}

	/// <summary>
	/// Each course button's CourseHandler names its build course and the name later saved as
	/// CurrentCourseName, as the first test shows with LostIslands.
	/// </summary>
	static GUIViewButton Course(GUIView levels, string name, string course, string gameCenterName, float y)
	{
		GUIViewButton button = Make<GUIViewButton>(name, levels.transform);
		button.LocalPositionInPointSpace = new Vector2(0, y);
		CourseHandler handler = button.gameObject.AddComponent<CourseHandler>();
		handler.m_buildCourseName = course;
		handler.m_gameCenterCourseName = gameCenterName;
		handler.m_courseBestTexture = Make<GUIViewTexture>("Best", button.transform);
		handler.m_courseBestNum = Make<GUIViewText>("BestNum", button.transform);
		return button;
	}

	// The course select scene: the level scroll view holding the two courses' buttons, the night course lock, the hole
	// info card of Water1 (filled from the HoleInfo tables), and the screens the buttons open.
	internal static void BuildSelectCourse()
	{
		GUIViewCore core = Menu("SelectCourseController");
		SelectCourseController select = MenuScreen<SelectCourseController>(core, "SelectCourseController", "Select_Once", "Start_Once");
		Transform t = select.transform;
		select.m_currentCamera = core.ObserverCamera;
		select.m_scrollView = Make<GUIView>("LevelSelect", t);
		select.m_up = Make<GUIViewTexture>("Up", t);
		select.m_down = Make<GUIViewTexture>("Down", t);
		select.m_scroller = Make<GUIViewScrollView>("ScrollView LevelSelect", select.m_scrollView.transform);
		GUIView levels = Make<GUIView>("Levels", select.m_scroller.transform);
		Set(select.m_scroller, "m_target", levels.transform);
		Course(levels, "WaterCourseTitleBtn", "Water", "LostIslands", 0);
		// The night course sits 500 points below the day course; its button and lock view are
		// handed to the controller.
		select.m_waterNight = Course(levels, "WaterNightCourseTitleBtn", "WaterNight", "LostIslandsNight", -500);
		select.m_waterNightLock = Make<GUIView>("WaterNightLock", t);
		select.m_waterNightViews = select.m_shiftDesert = new GUIView[0];

		HoleInfo info = Make<HoleInfo>("HoleInfo");
		// Rows are tab-separated by hole name; the test reads "Shark|Bay" back as "Shark\nBay" and
		// 4 as "Par 4", so the second column is the name with | as a line break and the third the
		// par.
		info.m_courseInfo = new TextAsset("Water1\tCustom/Toon\n");
		info.m_holeInfo = new TextAsset("Water1\tShark|Bay\t4\t45\nWater2\tReef\t3\t30\n");
		GetHoleInfo card = Make<GetHoleInfo>("Water1Card", levels.transform);
		card.m_sceneName = "Water1";
		card.m_bestObject = Make<GUIViewTexture>("Best", card.transform);
		card.m_bestText = Make<GUIViewText>("BestText", card.transform);
		card.m_nameText = Make<GUIViewText>("Name", card.transform);
		card.m_parText = Make<GUIViewText>("Par", card.transform);

		// The shop, options and customize screens only need to exist as controllers for the
		// buttons to switch to.
		foreach (string name in new[] { "ShopController", "OptionsController", "CustomizeController" }) Plain(core, name);
		MenuScreen<ContinueController>(core, "ContinueController");
		PurchaseCourseController purchase = MenuScreen<PurchaseCourseController>(core, "PurchaseCourseController", "BuySound_Once", "Select_Once");
		purchase.m_costText = Make<GUIViewText>("Cost", purchase.transform);
		purchase.m_notEnoughView = Make<GUIView>("NotEnough", purchase.transform);
		purchase.m_confirmView = Make<GUIView>("Confirm", purchase.transform);
	}

	internal static SelectCourseController StartSelectCourse()
	{
		// The builder is registered before loading so Host builds the scene on load; half a second
		// then passes before the controller singleton is read.
		Host.RegisterScene("SelectCourseScreen", BuildSelectCourse);
		Host.LoadScene("SelectCourseScreen");
		Host.RunSeconds(0.5f);
		return SelectCourseController.GetInstance();
	}

	internal static GUIViewButton Button(string name)
	{
		// Lookup is by object name, so each button name here appears once in the scene.
		return GameObject.Find(name).GetComponent<GUIViewButton>();
	}

	[Fact]
	public void J9_CourseCardsShowHoleInfoAndPlayWholeCourseLoadsHoleOne()
	{
		// Day hole and course bests are set; the night course has none, and its best texture is
		// expected hidden.
		PlayerPrefs.SetInt("Water1HoleBest", 240);
		PlayerPrefs.SetInt("WaterCourseBest", 1800);
		SelectCourseController select = StartSelectCourse();
		Assert.Equal("Shark\nBay", GameObject.Find("Name").GetComponent<GUIViewText>().DisplayText);
		Assert.Equal("Par 4", GameObject.Find("Par").GetComponent<GUIViewText>().DisplayText);
		Assert.Equal("240", GameObject.Find("BestText").GetComponent<GUIViewText>().DisplayText);
		Assert.Equal("1800", Button("WaterCourseTitleBtn").GetComponent<CourseHandler>().m_courseBestNum.DisplayText);
		Assert.False(Button("WaterNightCourseTitleBtn").GetComponent<CourseHandler>().m_courseBestTexture.gameObject.activeSelf);

		// The Start_Once sound should be playing at once, and after 4 s the scene list shows the
		// pass through "Loading" to hole one.
		select.PlayWholeCourse(Button("WaterCourseTitleBtn"));
		Assert.True(Played("SelectCourseController", "Start_Once"));
		Host.RunSeconds(4f);
		Assert.Equal(new[] { "SelectCourseScreen", "Loading", "Water1" }, Host.LoadedScenes);
		Assert.Equal("LostIslands", PlayerPrefs.GetString("CurrentCourseName"));
		NoScriptErrors();
	}

	// A course left halfway asks first: Continue loads the saved hole, New Game clears the course and starts at hole 1.
	[Theory]
	[InlineData("ContinueCourse", "Water5")]
	[InlineData("StartCourseNew", "Water1")]
	public void J9_SavedCourseAsksToContinueOrStartNew(string choice, string hole)
	{
		// A save under the Game Center name: saved scene Water5, a running total for Water3, and
		// the flag that the save should load.
		PlayerPrefs.SetString("SavedSceneLostIslands", "Water5");
		PlayerPrefs.SetInt("Water3CurrentHoleTotal", 300);
		PlayerPrefsX.SetBool("ShouldLoadSavedLevelLostIslands", true);
		SelectCourseController select = StartSelectCourse();
		select.PlayWholeCourse(Button("WaterCourseTitleBtn"));
		Host.RunSeconds(0.5f);
		// Instead of loading, the select screen switches to ContinueController and hides the
		// scroll view.
		Assert.Equal("ContinueController", GUIViewCore.Instance.ActiveController.name);
		Assert.False(select.m_scrollView.gameObject.activeSelf);

		// The chosen method is invoked by name with a null button argument.
		typeof(ContinueController).GetMethod(choice).Invoke(GameObject.Find("ContinueController").GetComponent<ContinueController>(), new object[] { null });
		Host.RunSeconds(4f);
		Assert.Equal(hole, Application.loadedLevelName);
		// Continue keeps the saved total of 300; New Game clears it to 0.
		Assert.Equal(choice == "ContinueCourse" ? 300 : 0, PlayerPrefs.GetInt("Water3CurrentHoleTotal"));
		NoScriptErrors();
	}

	// Each hole button loads its own scene; the menu buttons open their screens.
	[Theory]
	[InlineData("ChangeLevelWater9", "Water9")]
	[InlineData("ChangeLevelMinigame1", "VelcroMinigame")]
	[InlineData("ChangeToPlayableTitle", "playableTitle")]
	[InlineData("ShowCredits", "CreditScreen")]
	[InlineData("ChangeLevelWaterNight6", "WaterNight6")]
	[InlineData("ShowShop", "ShopController")]
	[InlineData("ShowOptions", "OptionsController")]
	[InlineData("ShowCustomization", "CustomizeController")]
	public void J9_ButtonsLoadTheirHoleOrOpenTheirScreen(string method, string target)
	{
		SelectCourseController select = StartSelectCourse();
		// Night holes need the course bought first, done through the purchase tests' helper.
		if (target.StartsWith("WaterNight")) J10_PurchaseCourseTests.BuyNightCourse(select);
		// Each method is invoked with the day course button as its argument.
		typeof(SelectCourseController).GetMethod(method).Invoke(select, new object[] { Button("WaterCourseTitleBtn") });
		Host.RunSeconds(4f);
		// Targets ending in "Controller" are screens checked as the active controller; the rest
		// are scene names checked as the loaded level.
		if (target.EndsWith("Controller")) Assert.Equal(target, GUIViewCore.Instance.ActiveController.name);
		else Assert.Equal(target, Application.loadedLevelName);
		NoScriptErrors();
	}
}
