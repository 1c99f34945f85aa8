// J4 GUI controllers: GUIViewCore.SwitchController runs the active controller's exit transitions, then the next one's
// intro transitions in their order (GUIViewTransition_FadeInOrOut, FadeInTransition), and activates it.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class J04_GUIControllerTests : GuiViewTest
{
	GUIViewController m_menu, m_options;
	GUIViewTexture m_dimmer, m_blackout;

	/// <summary>
	/// The menu is the start controller and the options the other. The dimmer hangs under the core,
	/// so both controllers' transitions drive the same texture: the menu's exit dims it in over 0.5
	/// s, and the options' intro fades the blackout and then undims it.
	/// </summary>
	void BuildMenus(bool withTransitions)
	{
		Host.Build(() =>
		{
			Make<StatManager>("StatManager");
			Core();
			m_menu = Controller("MenuController", start: true);
			m_options = Controller("OptionsController");
			View<GUIViewTexture>("PlayButton", m_menu, 200, 80);
			m_blackout = View<GUIViewTexture>("Blackout", m_options, 1024, 768);
			m_dimmer = View<GUIViewTexture>("Dimmer", m_core, 1024, 768);
			// Without transitions the controllers keep empty lists, so a switch takes effect in
			// the same call, as the second test expects.
			if (!withTransitions) return;
			GUIViewTransition_FadeInOrOut dim = m_menu.gameObject.AddComponent<GUIViewTransition_FadeInOrOut>();
			Set(dim, "m_fullScreenDimmedBG", m_dimmer);
			Set(dim, "m_duration", 0.5f);
			FadeInTransition fadeIn = m_options.gameObject.AddComponent<FadeInTransition>();
			fadeIn.m_fadeTextures = new[] { m_blackout };
			GUIViewTransition_FadeInOrOut undim = m_options.gameObject.AddComponent<GUIViewTransition_FadeInOrOut>();
			Set(undim, "m_fullScreenDimmedBG", m_dimmer);
			Set(undim, "m_fadeIn", false);
			Set(undim, "m_duration", 0.5f);
			Set(m_menu, "m_exitTransitions", new List<GUIViewTransition> { dim });
			// The list order is the run order: the blackout fade-in before the undim.
			Set(m_options, "m_introTransitions", new List<GUIViewTransition> { fadeIn, undim });
		});
		// One frame lets the core activate its start controller before the tests read
		// ActiveController.
		Host.RunFrames(1);
	}

	[Fact]
	public void J4_SwitchRunsExitThenIntroTransitionsAndActivatesTheNextController()
	{
		BuildMenus(true);
		GUIViewInputManager input = MonoSingleton<GUIViewInputManager>.Instance;
		Assert.Same(m_menu, m_core.ActiveController);
		Assert.False(m_options.Toggle);

		m_core.SwitchController("OptionsController");
		// At 0.3 s the 0.5 s dim is still running: the menu stays active, input is off and the
		// dimmer is partly opaque.
		Host.RunSeconds(0.3f);
		Assert.Same(m_menu, m_core.ActiveController); // dimming out of the menu, input off
		Assert.False(input.enabled);
		Assert.InRange(m_dimmer.TextureColor.a, 0.1f, 0.9f);

		// By 1 s the options are active under a full dimmer, the blackout is mid-fade and input is
		// still refused.
		Host.RunSeconds(0.7f);
		Assert.Same(m_options, m_core.ActiveController); // the options fade in under the full dimmer
		Assert.False(m_menu.Toggle);
		Assert.True(m_blackout.Toggle);
		Assert.Equal(1f, m_dimmer.TextureColor.a);
		Assert.InRange(m_blackout.TextureColor.a, 0.2f, 0.9f);
		Assert.False(input.InputIsEnabled);

		// By 2.5 s every transition is done: both textures are clear, the dimmer is hidden and
		// input is back.
		Host.RunSeconds(1.5f);
		Assert.Equal(0f, m_blackout.TextureColor.a, 2);
		Assert.Equal(0f, m_dimmer.TextureColor.a);
		Assert.False(m_dimmer.Toggle);
		Assert.True(input.enabled);
		Assert.True(input.InputIsEnabled);
		Assert.True(m_options.Toggle);
		NoScriptErrors();
	}

	// Without transitions the switch is immediate; an unknown name is reported and changes nothing.
	[Fact]
	public void J4_SwitchWithoutTransitionsIsImmediateAndAnUnknownNameIsRefused()
	{
		BuildMenus(false);
		// An unknown name logs an error and leaves the menu active.
		m_core.SwitchController("Shop");
		Assert.Contains("Error: Could not find the controller passed in.", Host.Logs);
		Assert.Same(m_menu, m_core.ActiveController);

		m_core.SwitchController("OptionsController");
		Assert.Same(m_options, m_core.ActiveController);
		Assert.True(m_options.Toggle);
		Assert.False(m_menu.Toggle);
		// The menu's PlayButton view is hidden along with its controller.
		Assert.False(GameObject.Find("PlayButton").GetComponent<GUIView>().Toggle);
	}
}
