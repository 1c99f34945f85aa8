// J11 options: OptionsViewController — mirror HUD, gore, SFX and music volume through AudioManager into PlayerPrefs.
using UnityEngine;
using Xunit;

/// <summary>
/// Builds a minimal options screen in a registered scene. It checks that the options controller
/// picks up the stored music volume on load, and that the flip and gore toggles write their
/// PlayerPrefs flags and status texts. It checks that dragging either slider stores and applies its
/// volume, and that Back returns to the course select.
/// </summary>
public class J11_OptionsTests : HostTest
{
	/// <summary>
	/// Creates a named 400 by 40 point slider under parent, offset vertically by y; the two sliders
	/// sit at 100 and -100, so each drag lands on its own bar.
	/// </summary>
	static GUIViewSliderBar Slider(string name, Transform parent, float y)
	{
		GUIViewSliderBar slider = Make<GUIViewSliderBar>(name, parent);
		slider.SizeInPointSpace = new Vector2(400, 40);
		slider.LocalPositionInPointSpace = new Vector2(0, y);
		return slider;
	}

	/// <summary>
	/// Scene builder run when Host.LoadScene loads SelectCourseScreen. It sets up the menu core
	/// with the options screen as controller, an AudioManager, the widgets the controller's fields
	/// expect, and a plain course-select controller for Back to go to.
	/// </summary>
	static void BuildOptions()
	{
		GUIViewCore core = J09_CourseSelectTests.Menu("OptionsController");
		// The AudioSource added here is the one read back as AudioManager.GetInstance().audio in
		// the volume asserts.
		Make<AudioManager>("AudioManager").gameObject.AddComponent<AudioSource>();
		OptionsViewController options = J09_CourseSelectTests.MenuScreen<OptionsViewController>(core, "OptionsController", "Select_Once");
		options.m_sfxSlider = Slider("SFXSlider", options.transform, 100);
		options.m_musicSlider = Slider("MusicSlider", options.transform, -100);
		options.m_flipStatus = Make<GUIViewText>("FlipStatus", options.transform);
		options.m_goreStatus = Make<GUIViewText>("GoreStatus", options.transform);
		options.m_goreView = Make<GUIView>("GoreView", options.transform);
		J09_CourseSelectTests.Plain(core, "SelectCourseController");
	}

	// Drags the mouse across the slider's bar from its middle to a quarter of its width from the left.
	static void Drag(GUIViewSliderBar slider)
	{
		Rect bar = slider.Bar.ViewGuiTexture.GetScreenRect();
		Vector3 from = new Vector3(bar.x + bar.width / 2, bar.y + bar.height / 2, 0);
		Vector3 to = new Vector3(bar.x + bar.width / 4, from.y, 0);
		// Press at the middle, move with the button held, then release; each mouse state runs two
		// frames before the next.
		Host.SetMouse(from, true);
		Host.RunFrames(2);
		Host.SetMouse(to, true);
		Host.RunFrames(2);
		Host.SetMouse(to, false);
		Host.RunFrames(2);
	}

	[Fact]
	public void J11_OptionsSetMirrorGoreAndVolumes()
	{
		// Music volume is preset to 0.5 so the first asserts show it was applied on load, and the
		// later NotEqual shows the drag changed it.
		PlayerPrefs.SetFloat("MusicVolume", 0.5f);
		Host.RegisterScene("SelectCourseScreen", BuildOptions);
		Host.LoadScene("SelectCourseScreen");
		Host.RunSeconds(0.5f);
		OptionsViewController options = OptionsViewController.GetInstance();
		Assert.Equal(0.5f, AudioManager.GetInstance().audio.volume);
		Assert.Equal(0.5f, options.m_musicSlider.ValueFractional, 2);
		Assert.Equal("Off", options.m_flipStatus.DisplayText);
		Assert.Equal("Off", options.m_goreStatus.DisplayText);
		Assert.False(options.m_goreView.Toggle);

		options.ToggleFlip(null);
		options.ToggleGore(null);
		Assert.False(PlayerPrefsX.GetBool("MirrorHorizontal", true));
		Assert.Equal("On", options.m_flipStatus.DisplayText);
		Assert.True(PlayerPrefsX.GetBool("ViolenceEnabled"));
		Assert.Equal("On", options.m_goreStatus.DisplayText);

		Drag(options.m_sfxSlider);
		float sfx = options.m_sfxSlider.ValueFractional;
		// The drag ends a quarter of the bar's width from the left, so the value should land well
		// inside the bar; the range allows for the thumb's own width.
		Assert.InRange(sfx, 0.1f, 0.9f);
		Assert.Equal(sfx, PlayerPrefs.GetFloat("SFXVolume"));
		Assert.True(J09_CourseSelectTests.Played("OptionsController", "Select_Once"));
		// The stored SFX volume is also applied to the Select_Once sound source.
		Assert.Equal(sfx, GameObject.Find("Select_Once").GetComponent<AudioSource>().volume);
		Drag(options.m_musicSlider);
		Assert.Equal(options.m_musicSlider.ValueFractional, PlayerPrefs.GetFloat("MusicVolume"));
		Assert.Equal(options.m_musicSlider.ValueFractional, AudioManager.GetInstance().audio.volume);
		Assert.NotEqual(0.5f, AudioManager.GetInstance().audio.volume);

		options.Back(null);
		Host.RunFrames(2);
		Assert.Equal("SelectCourseController", GUIViewCore.Instance.ActiveController.name);
		NoScriptErrors();
	}
}
