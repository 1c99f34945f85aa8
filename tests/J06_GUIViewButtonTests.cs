// J6 GUIView input and buttons: the input manager's cursor picks the button under the mouse; a press and release on it
// calls the method named in its Selected events on its controller's GUIViewButtonEventList. GUIViewRadioButton keeps
// one button selected; ButtonDisabler turns off a button moved away from its place.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class J06_GUIViewButtonTests : GuiViewTest
{
	// A screen's event list as the game's controllers write them: one method per button event.
	public class MenuEvents : GUIViewButtonEventList
	{
		public readonly List<string> m_pressed = new List<string>();
		protected override void ProcessToggle() { }
		/// <summary>
		/// The button's Selected event "Play" names this method, which receives the pressed button.
		/// </summary>
		public void Play(GUIViewButton button) { m_pressed.Add(button.name); }
	}

	MenuEvents m_events;
	GUIViewController m_menu;

	void BuildMenu(System.Action more)
	{
		Host.Build(() =>
		{
			Core();
			m_menu = Controller("MenuController", start: true);
			m_events = m_menu.gameObject.AddComponent<MenuEvents>();
			Set(m_menu, "m_eventList", m_events);
			more();
		});
		Host.RunFrames(2);
	}

	GUIViewButton Button(string name, Component parent, float x, float y, GUIViewAnchorX ax, GUIViewAnchorY ay, string selectedEvent)
	{
		GUIViewButton button = View<GUIViewButton>(name, parent, 200, 80, x, y, ax, ay, 1);
		if (selectedEvent != null) Set(button, "m_stateEvents_Selected", new List<string> { selectedEvent });
		return button;
	}

	[Fact]
	public void J6_PressAndReleaseOnTheLaidOutButtonCallsItsControllerEvent()
	{
		Host.SetScreen(2048, 1536, 264f);
		GUIViewButton play = null;
		// 200x80 points doubled are 400x160 pixels; anchored bottom-right and 40 points in: x =
		// 2048 - 80 - 400 = 1568, y = 80. Its centre is 1768, 160.
		BuildMenu(() => play = Button("PlayButton", m_menu, -40, 40, GUIViewAnchorX.Right, GUIViewAnchorY.Bottom, "Play"));
		AssertRect(1568, 80, 400, 160, Px(play));

		Host.Tap(new Vector2(900, 80)); // where the button's points would be, unscaled: nothing there
		Assert.Empty(m_events.m_pressed);

		Host.SetMouse(new Vector2(1768, 160), true);
		Host.RunFrames(1);
		Assert.Equal(GUIViewButton.ButtonState.OnDown, play.CurrentState);
		Assert.Empty(m_events.m_pressed); // an event list method runs on release, not on press
		Host.SetMouse(new Vector2(1768, 160), false);
		Host.RunFrames(1);
		Assert.Equal(new[] { "PlayButton" }, m_events.m_pressed);
		// After the release the button returns to Enabled, not Selected.
		Assert.Equal(GUIViewButton.ButtonState.Enabled, play.CurrentState);
		NoScriptErrors();
	}

	[Fact]
	public void J6_FingerTapOnTheButtonCallsItsEventOnAPhone()
	{
		Host.SetPlatform(RuntimePlatform.IPhonePlayer);
		BuildMenu(() => Button("PlayButton", m_menu, 0, 0, GUIViewAnchorX.Center, GUIViewAnchorY.Middle, "Play"));
		Host.Tap(new Vector2(512, 384)); // the mouse is not read on a phone
		Assert.Empty(m_events.m_pressed);
		Host.TouchTap(new Vector2(512, 384));
		Assert.Equal(new[] { "PlayButton" }, m_events.m_pressed);
	}

	// A press counts only when it starts and ends on the button: dragging off it, or onto it, calls nothing.
	[Theory]
	[InlineData(512, 384, 900, 384)]
	[InlineData(900, 384, 512, 384)]
	public void J6_PressStartedOrEndedOffTheButtonDoesNothing(float fromX, float fromY, float toX, float toY)
	{
		BuildMenu(() => Button("PlayButton", m_menu, 0, 0, GUIViewAnchorX.Center, GUIViewAnchorY.Middle, "Play"));
		Drag(new Vector2(fromX, fromY), new Vector2(toX, toY), 3);
		Assert.Empty(m_events.m_pressed);
		// A later plain tap still calls once, so the failed drag left nothing pressed.
		Host.Tap(new Vector2(512, 384));
		Assert.Single(m_events.m_pressed);
	}

	[Fact]
	public void J6_RadioButtonKeepsOnlyTheLastPressedSelected()
	{
		GUIViewButton easy = null, hard = null;
		GUIView easyCheck = null, hardCheck = null;
		BuildMenu(() =>
		{
			GUIView group = View<GUIView>("Difficulty", m_menu, 600, 100);
			easy = Button("Easy", group, -150, 0, GUIViewAnchorX.Center, GUIViewAnchorY.Middle, null);
			hard = Button("Hard", group, 150, 0, GUIViewAnchorX.Center, GUIViewAnchorY.Middle, null);
			easyCheck = View<GUIViewTexture>("EasyCheck", easy, 40, 40);
			hardCheck = View<GUIViewTexture>("HardCheck", hard, 40, 40);
			Set(easy, "m_stateGuiObjects_Selected", new List<GUIView> { easyCheck });
			Set(hard, "m_stateGuiObjects_Selected", new List<GUIView> { hardCheck });
			GUIViewRadioButton radio = group.gameObject.AddComponent<GUIViewRadioButton>();
			// Both buttons belong to one group: selecting one sets the other back to Enabled and
			// hides its check.
			radio.ButtonList.AddRange(new[] { easy, hard });
		});
		Assert.False(easyCheck.Toggle);

		Host.Tap(Centre(easy));
		Assert.Equal(GUIViewButton.ButtonState.Selected, easy.CurrentState);
		Assert.True(easyCheck.Toggle);

		Host.Tap(Centre(hard));
		Assert.Equal(GUIViewButton.ButtonState.Selected, hard.CurrentState);
		Assert.True(hardCheck.Toggle);
		Assert.Equal(GUIViewButton.ButtonState.Enabled, easy.CurrentState);
		Assert.False(easyCheck.Toggle);
		NoScriptErrors();
	}

	[Fact]
	public void J6_ButtonMovedOffItsPlaceIgnoresPressesUntilBack()
	{
		GUIViewButton play = null;
		BuildMenu(() =>
		{
			play = Button("PlayButton", m_menu, 0, 0, GUIViewAnchorX.Center, GUIViewAnchorY.Middle, "Play");
			// 344 is the button's pixel y at its home place: 384 - 80 / 2. Moved 120 points up,
			// its y no longer matches and it stops taking input.
			play.gameObject.AddComponent<ButtonDisabler>().m_centeredY = 344;
		});
		play.LocalPositionInPointSpace = new Vector2(0, 120);
		play.ReCalculate();
		Host.RunFrames(2);
		Assert.False(play.InputEnabled);
		Host.Tap(Centre(play));
		Assert.Empty(m_events.m_pressed);

		// Back at its place, it takes presses again.
		play.LocalPositionInPointSpace = Vector2.zero;
		play.ReCalculate();
		Host.RunFrames(2);
		Host.Tap(Centre(play));
		Assert.Equal(new[] { "PlayButton" }, m_events.m_pressed);
	}
}
