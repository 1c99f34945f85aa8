// J25 tutorials: GameManager shows the hole's tutorial controllers once the cannon is ready (or, for the Hurtle, when a shot
// stops in its trigger); each holds the cannon until its OK, then goes to the HUD and saves its Shown* pref so that it is
// shown once. The playable title teaches aiming and firing (InitialTutorial, AimingTutorial).
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class J25_TutorialsTests : GolfHoleTest
{
	// A tap on the tutorial's OK button once it shows (after 2 s): the button calls its controller's AdvanceButton.
	static void PressOK(GUIViewButtonEventList tutorial)
	{
		// The OK button only shows after 2 s.
		Host.RunSeconds(2.1f);
		// Read by reflection because each tutorial class declares its own m_okBtn.
		GUIViewButton ok = (GUIViewButton)tutorial.GetType().GetField("m_okBtn").GetValue(tutorial);
		Assert.True(ok.Toggle);
		List<string> events = (List<string>)Get(ok, "m_stateEvents_Selected");
		// Guarded, so repeated presses of the same button don't add the event twice.
		if (!events.Contains("AdvanceButton")) events.Add("AdvanceButton");
		// Entering the Selected state runs its events, which now include AdvanceButton.
		ok.CurrentState = GUIViewButton.ButtonState.Selected;
	}

	[Fact]
	public void J25_KrabTutorialHoldsTheCannonUntilOKThenIsShownOnce()
	{
		KrabKillTutorial krab = null;
		SeaHole(gm => gm.m_displayKrabKillTutorial = true, () => krab = Screen<KrabKillTutorial>("KrabKillTutorialController"));
		Assert.Equal("KrabKillTutorialController", ActiveController);
		Assert.True(Manager.IsInTutorial());
		Assert.False(krab.m_okBtn.Toggle);
		// Fire returns null while the tutorial holds the cannon.
		Assert.Null(Fire());
		PressOK(krab);
		Host.RunFrames(1);
		Assert.Equal("HUD", ActiveController);
		Assert.False(Manager.IsInTutorial());
		Assert.True(PlayerPrefsX.GetBool("ShownKrabKillTutorial"));
		// After OK the cannon fires.
		Assert.NotNull(Fire());

		// The next hole with the pref saved: the Krab tutorial must not come up again.
		Host.LoadScene("Water1");
		Host.RunFrames(2);
		Manager.DropzoneToCannon();
		Host.RunSeconds(3.5f);
		Assert.Equal("HUD", ActiveController);
		NoScriptErrors();
	}

	// With several tutorials on a hole, the first one not yet shown comes up; each one's OK saves its own pref.
	[Theory]
	[InlineData("", "AvoidObstaclesTutorialController", "ShownAvoidObstaclesTutorial")]
	[InlineData("ShownAvoidObstaclesTutorial", "CannonHintTutorialController", "ShownAimHintTutorial")]
	[InlineData("ShownAvoidObstaclesTutorial ShownAimHintTutorial", "KatKillTutorialController", "ShownKatKillTutorial")]
	[InlineData("ShownAvoidObstaclesTutorial ShownAimHintTutorial ShownKatKillTutorial", "ShortcutTutorialController", "ShownShortcutTutorial")]
	[InlineData("ShownAvoidObstaclesTutorial ShownAimHintTutorial ShownKatKillTutorial ShownShortcutTutorial", "HUD", null)]
	public void J25_FirstTutorialNotYetShownComesUp(string shown, string controller, string pref)
	{
		// The empty case splits to a single empty name, which is skipped.
		foreach (string p in shown.Split(' ')) if (p != "") PlayerPrefsX.SetBool(p, true);
		GUIViewButtonEventList[] tutorials = null;
		// All four tutorials are on. They come up in the order of this array, skipping any whose
		// pref is saved.
		SeaHole(gm => gm.m_displayAvoidObstaclesTutorial = gm.m_displayAimingHintTutorial = gm.m_displayKatKillTutorial = gm.m_displayShortcutTutorial = true,
			() => tutorials = new GUIViewButtonEventList[] { Screen<AvoidObstaclesTutorial>("AvoidObstaclesTutorialController"),
				Screen<AimHintTutorialController>("CannonHintTutorialController"), Screen<KatKillTutorial>("KatKillTutorialController"),
				Screen<ShortcutTutorial>("ShortcutTutorialController") });
		Assert.Equal(controller, ActiveController);
		// With all four saved the HUD comes straight up and there is nothing to OK.
		if (pref == null) return;
		Assert.False(PlayerPrefsX.GetBool(pref));
		PressOK(System.Array.Find(tutorials, t => t.name == controller));
		Host.RunFrames(1);
		Assert.Equal("HUD", ActiveController);
		Assert.True(PlayerPrefsX.GetBool(pref));
		// Closing the tutorial releases the cannon.
		Assert.True(Manager.GetCannon().IsIdle());
	}

	// The Hurtle tutorial comes up when a shot stops inside its trigger, not elsewhere.
	[Theory]
	[InlineData(true, "HurtleKillTutorialController")]
	[InlineData(false, "HUD")]
	public void J25_HurtleTutorialShowsWhenTheShotStopsInItsTrigger(bool inTrigger, string controller)
	{
		SeaHole(gm => gm.m_displayHurtleKillTutorial = true, () =>
		{
			Screen<HurtleKillTutorial>("HurtleKillTutorialController");
			// The trigger is either ahead of the cannon at z = 70 or behind it at z = -70, where
			// no shot stops.
			Collider zone = Box("HurtleZone", new Vector3(0, 2, inTrigger ? 70 : -70), new Vector3(50, 6, 80), 0, true, "Air");
			zone.gameObject.AddComponent<HurtleKillTutorialTrigger>();
		});
		Fire();
		// This waits up to 20 s for the shot to end.
		for (int i = 0; i < 20 && Manager.GetCurrentScore() == 1; i++) Host.RunSeconds(1f);
		Host.RunSeconds(2f);
		Assert.Equal(controller, ActiveController);
		Assert.Equal(inTrigger, Manager.IsInTutorial());
		NoScriptErrors();
	}

	// The playable title's first time: the initial tutorial's screens, then the aiming one, which moves on as the player
	// drags the cannon and lets go, OKs, and fires; then the HUD, and the initial tutorial is saved as shown.
	[Fact]
	public void J25_TitleTutorialsTeachAimingAndFiring()
	{
		InitialTutorial initial = null;
		AimingTutorial aiming = null;
		SeaHole(gm => gm.m_isTitleScreen = true, () =>
		{
			initial = Screen<InitialTutorial>("InitialTutorialController", 2);
			aiming = Screen<AimingTutorial>("AimingTutorialController", 4);
		});
		Assert.Equal("InitialTutorialController", ActiveController);
		PressOK(initial);
		Host.RunFrames(1);
		// The first OK moves on to the second screen, and the second OK to the aiming tutorial.
		Assert.True(initial.m_tutorialScreens[1].Toggle);
		PressOK(initial);
		Host.RunFrames(1);
		Assert.Equal("AimingTutorialController", ActiveController);
		Assert.Null(Fire());

		// A tap on the barrel's screen point is the drag and let go that moves aiming to its third
		// screen.
		Host.Tap(OnScreen(Cannon.transform.Find("Barrel").position));
		Host.RunFrames(1);
		Assert.True(aiming.m_tutorialScreens[2].Toggle);
		PressOK(aiming);
		Host.RunFrames(1);
		Assert.True(aiming.m_fireHighlight.Toggle);
		// Only after that OK does firing go through, handing over to the HUD.
		Assert.NotNull(Fire());
		Assert.Equal("HUD", ActiveController);
		Assert.True(PlayerPrefsX.GetBool("ShownInitialTutorial"));
		NoScriptErrors();
	}
}
