// J3 level arrival: SceneTransition.Start shows a loading tip, then switches to the level's intro controller (the shop
// on course select when asked for), fades in (TMFadeIn) and shows the hole's name and par (LevelIntroText).
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class J03_LevelArrivalTests : GuiViewTest
{
	GUIViewText m_loadText;
	GUIViewTexture m_blackout;

	// A level as its scene holds it: a "LoadingController" showing the tip, the intro controllers, SceneTransition with
	// its LoadingTips, and the "LevelIntroObject".
	void BuildLevel(string intro, bool displayTip)
	{
		Make<StatManager>("StatManager");
		Core();
		m_loadText = View<GUIViewText>("LoadText", Controller("LoadingController", start: true), 600, 100);
		GUIViewController hud = Controller(intro);
		Controller("ShopController");
		m_blackout = View<GUIViewTexture>("Blackout", hud, 1024, 768);
		TMFadeIn fade = hud.gameObject.AddComponent<TMFadeIn>();
		fade.m_fadeTextures = new[] { m_blackout };
		Set(hud, "m_introTransitions", new List<GUIViewTransition> { fade });

		SceneTransition transition = Make<SceneTransition>("SceneTransition");
		transition.m_loadText = m_loadText;
		transition.m_introController = intro;
		LoadingTips tips = transition.gameObject.AddComponent<LoadingTips>();
		// The tip holds a literal backslash-n, which the load text shows as a real line break.
		tips.m_tips = new[] { "Tap and drag\\nto aim the cannon" };
		tips.m_displayTip = displayTip;

		LevelIntroText levelIntro = Make<LevelIntroText>("LevelIntroObject");
		levelIntro.m_holeNameText = Make<TextMesh>("HoleName", levelIntro.transform);
		levelIntro.m_parText = Make<TextMesh>("Par", levelIntro.transform);
	}

	[Fact]
	public void J3_TipThenTapFadesInTheHoleAndItsIntroText()
	{
		// The "|" in the saved name becomes a line break in the hole name text, and the par "4" is
		// shown as "Par 4".
		PlayerPrefs.SetString("Water3Name", "Shark|Bay");
		PlayerPrefs.SetString("Water3ParExpected", "4");
		Host.RegisterScene("Water3", () => BuildLevel("HUD", true));
		Host.LoadScene("Water3");
		Host.RunFrames(1);
		GameObject levelIntro = GameObject.Find("LevelIntroObject");
		// GameObject.Find skips inactive objects, so this only shows the intro text object is not
		// active while the tip is up.
		Assert.Null(levelIntro);
		Assert.Equal("Tap and drag\nto aim the cannon", m_loadText.DisplayText);
		Assert.Equal("LoadingController", m_core.ActiveController.name);

		Host.RunSeconds(1f);
		Host.Tap(new Vector2(512, 384));
		Host.RunSeconds(1.5f);
		Assert.Equal("LoadingController", m_core.ActiveController.name); // the tip stays its 3 s at least

		// 3.5 s in, the tip is gone and the blackout is on; 4.7 s in, the HUD is active and fully
		// faded in.
		Host.RunSeconds(1f);
		Assert.False(m_loadText.Toggle);
		Assert.True(m_blackout.Toggle);
		Host.RunSeconds(1.2f);
		Assert.Equal("HUD", m_core.ActiveController.name);
		Assert.Equal(0f, m_blackout.TextureColor.a, 2);
		levelIntro = GameObject.Find("LevelIntroObject");
		Assert.Equal("Shark\nBay", levelIntro.GetComponent<LevelIntroText>().m_holeNameText.text);
		Assert.Equal("Par 4", levelIntro.GetComponent<LevelIntroText>().m_parText.text);
		Host.RunSeconds(4f);
		// Unity's overloaded == is needed here: a destroyed object compares equal to null while
		// the C# reference is still set.
		Assert.True(levelIntro == null);
		NoScriptErrors();
	}

	// Without a tip the intro starts at once; the shop opens instead only on course select when asked for.
	[Theory]
	[InlineData("SelectCourseScreen", true, "ShopController")]
	[InlineData("SelectCourseScreen", false, "SelectCourseController")]
	[InlineData("Water1", true, "SelectCourseController")]
	public void J3_IntroControllerIsTheShopOnlyOnCourseSelectWhenAsked(string level, bool shouldLoadShop, string expected)
	{
		PlayerPrefsX.SetBool("ShouldLoadShop", shouldLoadShop);
		Host.RegisterScene(level, () => BuildLevel("SelectCourseController", false));
		Host.LoadScene(level);
		// With no tip, 1.2 s is enough for the intro controller to be active.
		Host.RunSeconds(1.2f);
		Assert.Equal(expected, m_core.ActiveController.name);
		// Without a tip the load text holds a single space.
		Assert.Equal(" ", m_loadText.DisplayText);
	}
}
