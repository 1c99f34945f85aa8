// J35 Target minigame: the intro hamster loads the cannon on the HUD's tap; the player aims and fires by touch;
// time runs out into the tally. Also both minigames' pause menus, the tally's best and coins, the moving targets.
using UnityEngine;
using Xunit;

public class J35_TargetMinigameTests : MinigameTest
{
	TMTallyScreen m_tally;
	TMHUDController m_hud;

	TargetMinigameManager Manager { get { return (TargetMinigameManager)m_manager; } }

	// The target minigame scene on a phone (touch input); the cannon's grab handle on layer 24 behind its base.
	void Build()
	{
		Host.SetPlatform(RuntimePlatform.IPhonePlayer);
		Host.RegisterScene("TargetMinigame", () =>
		{
			Core();
			m_hud = List<TMHUDController>("HUD");
			Transform view = Controller("HUD", m_hud).transform;
			m_hud.m_startText = Text("StartText", view);
			m_hud.m_allHUDText = new GUIViewText[0];
			m_hud.m_pauseBtn = Make<GUIViewButton>("PauseBtn", view);
			m_hud.m_livesTexture = Make<GUIViewTexture>("LivesTexture", view);
			CannonGame(typeof(TargetMinigameManager), typeof(TMAimCannon), typeof(TMAimCamera), typeof(TMHamsterTracker), view, 10f);
			Box("CannonHandle", new Vector3(0, 0, -3), Vector3.one * 0.6f).gameObject.layer = 24;
			GameObject look = new GameObject("StartLook");
			look.transform.position = new Vector3(0, 1, 20);
			Set(m_manager, "m_startLookPos", look);
			AudioSource title = Make<AudioSource>("TitleMusic");
			title.gameObject.AddComponent<AudioFade>();
			Set(m_manager, "m_titleMusic", title);
			Set(m_manager, "m_gameMusic", Make<AudioSource>("GameMusic"));
			IntroHamsterController intro = Make<IntroHamsterController>("IntroHamster");
			Clips(intro.gameObject, "CannonPopOut", "CannonLoad", "CannonIdle", "CannonWinkIdle", "CannonSniff", "CannonWink", "CannonSmile");
			Set(m_manager, "m_loadHamster", intro);
			m_tally = List<TMTallyScreen>("Tally");
			Tally(m_tally, Controller("EndGameScreen", m_tally).transform, "m_replayBtn");
			TMPauseMenu pause = List<TMPauseMenu>("Pause");
			pause.m_cannon = m_launcher.GetComponent<TMAimCannon>();
			Controller("PauseScreen", pause);
		});
		Host.LoadScene("TargetMinigame");
		Host.RunSeconds(7.5f);
	}

	// The player's start: a tap on the HUD; the intro hamster pops into the cannon, which turns to its first shot.
	void TapToStart()
	{
		Host.Tap(new Vector2(512, 384));
		Host.RunSeconds(3f);
	}

	static Vector2 OnScreen(Vector3 world)
	{
		Vector3 p = TMAimCamera.GetInstance().camera.WorldToScreenPoint(world);
		return new Vector2(p.x, p.y);
	}

	[Fact]
	public void J35_TouchAimedShotScoresThenTallySavesBestAndReplays()
	{
		Build();
		Target("10point", 20f, "Splat", 0f, 2f);
		Target("90point", 20f, "Splat", -8f, 8f);
		GameObject[] moving = MovingTargets(new Vector3(40, 5, 20), new Vector3(30, 1, 20));
		TapToStart();
		Assert.True(moving[3].activeSelf);
		Assert.True(IntroHamsterController.GetInstance() == null);
		Assert.True(Manager.GetCannon().IsIdle());

		// Drag the cannon's handle right: the cannon turns left.
		Vector2 handle = OnScreen(new Vector3(0, 0, -3));
		Host.SetTouches(Host.MakeTouch(0, handle, TouchPhase.Began)); Host.RunFrames(1);
		Host.SetTouches(Host.MakeTouch(0, handle + new Vector2(240, 0), TouchPhase.Moved)); Host.RunFrames(1);
		Host.SetTouches(Host.MakeTouch(0, handle + new Vector2(240, 0), TouchPhase.Ended)); Host.RunFrames(1);
		Host.SetTouches(); Host.RunSeconds(1f);
		Assert.True(Manager.GetCannon().GetCannonBase().transform.forward.x < -0.2f);
		Sound(Manager, "ScoreHigh_Once");
		Host.TouchTap(OnScreen(new Vector3(0, 1, 0)));
		Host.RunSeconds(1f);
		Assert.Equal(90, Manager.GetScore());
		Assert.True(J09_CourseSelectTests.Played("Manager", "ScoreHigh_Once"));

		Host.RunSeconds(63f);
		Assert.Equal("EndGameScreen", m_core.ActiveController.name);
		Assert.Equal(0f, moving[0].transform.GetChild(0).animation["RotateTarget"].speed);
		Assert.Equal(0f, moving[2].animation["RotateRing"].speed);
		Assert.Equal(0f, moving[3].GetComponentInChildren<MiniTargetMovement>().animation["MiniFlip"].speed);
		Host.RunSeconds(12f);
		Assert.Equal(120, PlayerPrefs.GetInt("TargetMinigameHoleBest"));
		m_tally.Replay(null);
		Host.RunSeconds(3f);
		Assert.Equal(new[] { "TargetMinigame", "Loading", "TargetMinigame" }, Host.LoadedScenes);
		NoScriptErrors();
	}

	// The game's moving targets, inactive until play starts: the revolving target (its "30point" face tagged
	// RevolvingTarget), the translating target, a randomly flipping ring and a mini target with three "50point" sides.
	GameObject[] MovingTargets(Vector3 revolvingAt, Vector3 miniAt)
	{
		Animation revolvingRoot = Clips(new GameObject("RevolvingRoot"), "UpTargetRT", "DownTargetRT");
		RevolvingTarget revolving = Make<RevolvingTarget>("Revolver", Clips(Child("Spin", revolvingRoot.transform), "RotateTarget").transform);
		revolving.transform.position = revolvingAt;
		revolving.m_waterDrops = Make<ParticleSystem>("Drops", revolving.transform);
		Box("30point", revolvingAt, new Vector3(12, 12, 0.5f), "Splat", revolving.transform).tag = "RevolvingTarget";
		Animation translatingRoot = Clips(new GameObject("TranslatingRoot"), "UpTarget", "DownTarget", "RotateTarget");
		translatingRoot.gameObject.AddComponent<AudioClipPlayer>();
		Make<TranslatingTarget>("Translator", translatingRoot.transform).m_waterDrops = Make<ParticleSystem>("Drops", translatingRoot.transform);
		RandomRotate ring = Make<RandomRotate>("Ring");
		ring.gameObject.AddComponent<AudioClipPlayer>();
		Clips(ring.gameObject, "RotateRing");
		GameObject miniRoot = new GameObject("MiniTargetRoot");
		miniRoot.tag = "MiniTarget";
		MiniTargetMovement mini = Make<MiniTargetMovement>("MiniTarget", miniRoot.transform);
		mini.transform.position = miniAt;
		mini.gameObject.AddComponent<AudioClipPlayer>();
		Clips(mini.gameObject, "MiniFlip", "MiniTargetDownWarning");
		mini.m_waterDrops = Make<ParticleSystem>("Drops", mini.transform);
		mini.m_targetSides = new GameObject[3];
		for (int i = 0; i < 3; i++) mini.m_targetSides[i] = Box("50point", new Vector3(0, -50, 0), new Vector3(4, 4, 0.5f), "Splat").gameObject;
		GameObject[] moving = { revolvingRoot.gameObject, translatingRoot.gameObject, ring.gameObject, miniRoot };
		foreach (GameObject go in moving) go.SetActive(false);
		Set(m_manager, "m_animatedObjects", moving);
		return moving;
	}

	void Shoot()
	{
		Host.TouchTap(OnScreen(new Vector3(0, 1, 0)));
	}

	// Both minigames' pause screens stop time and the cannon; back to the game, the cannon fires again.
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void J35_PauseStopsTimeAndTheCannonUntilBackToGame(bool velcro)
	{
		PauseMinigameMenu velcroPause = null;
		if (velcro)
		{
			BuildVelcro();
			velcroPause = Object.FindObjectOfType(typeof(PauseMinigameMenu)) as PauseMinigameMenu;
			HUD.GetInstance().ShowMinigamePause(null);
		}
		else
		{
			Build();
			TapToStart();
			m_hud.ShowMinigamePause(null);
		}
		Host.RunFrames(2);
		Assert.Equal("PauseScreen", m_core.ActiveController.name);
		Assert.Equal(0f, Time.timeScale);
		if (velcro) Fire(); else Shoot();
		Assert.Empty(Object.FindObjectsOfType(velcro ? typeof(VHamsterTracker) : typeof(TMHamsterTracker)));

		if (velcro) velcroPause.BackToGame(null); else ((TMPauseMenu)Object.FindObjectOfType(typeof(TMPauseMenu))).BackToGame(null);
		Assert.Equal("HUD", m_core.ActiveController.name);
		Assert.Equal(1f, Time.timeScale);
		if (velcro) Fire(); else Shoot();
		Assert.Single(Object.FindObjectsOfType(velcro ? typeof(VHamsterTracker) : typeof(TMHamsterTracker)));
		NoScriptErrors();
	}

	// Every fourth hamster stuck on the revolving target sends it down and brings the translating target up.
	[Theory]
	[InlineData(3, false)]
	[InlineData(4, true)]
	public void J35_FourthHamsterOnTheRevolvingTargetSwapsTheTargets(int hits, bool swapped)
	{
		Build();
		GameObject[] moving = MovingTargets(new Vector3(0, 5, 20), new Vector3(30, 1, 20));
		Animation revolvingRoot = moving[0].animation, translatingRoot = moving[1].animation;
		TapToStart();
		for (int i = 0; i < hits; i++) { Shoot(); Host.RunSeconds(0.6f); }
		Assert.Equal(hits * 30, Manager.GetScore());
		Assert.Equal(swapped, revolvingRoot.IsPlaying("DownTargetRT"));
		Assert.Equal(swapped, translatingRoot.IsPlaying("UpTarget"));
		NoScriptErrors();
	}

	// The tally saves a best only above the earlier one; coins are a 150th of the total, doubled with CoinDoubler, and
	// a tap while they count up or on the finished tally (as on its replay button) adds none again.
	[Theory]
	[InlineData(0, false, 210, 1)]
	[InlineData(500, true, 500, 2)]
	public void J35_TallyKeepsTheHigherBestAndPaysCoins(int earlierBest, bool doubler, int best, int coins)
	{
		PlayerPrefs.SetInt("TargetMinigameHoleBest", earlierBest);
		if (doubler) Buy("coindoubler");
		Build();
		Collider face = Target("90point", 20f, "Splat", 0f, 40f);
		TapToStart();
		Shoot();
		Host.RunSeconds(0.7f);
		face.transform.parent.position += Vector3.right * 1.5f;
		Shoot();
		CoinCountTap(m_tally);
		Host.RunSeconds(10f);
		Assert.Equal(best, PlayerPrefs.GetInt("TargetMinigameHoleBest"));
		Assert.Equal(coins, PlayerPrefs.GetInt("CoinCount"));
		Host.Tap(new Vector2(512, 100));
		Assert.Equal(coins, PlayerPrefs.GetInt("CoinCount"));
		Assert.Equal(best, PlayerPrefs.GetInt("TargetMinigameHoleBest"));
	}

	// A hamster stuck on a mini target rides it and is cleared after five seconds; the mini target rises in time.
	[Fact]
	public void J35_HamsterOnAMiniTargetRidesItAndIsCleared()
	{
		Build();
		GameObject mini = MovingTargets(new Vector3(40, 5, 20), new Vector3(0, 1, 20))[3];
		TapToStart();
		Shoot();
		Host.RunSeconds(1f);
		Assert.Equal(50, Manager.GetScore());
		Assert.Same(mini.transform, TMHamsterTracker.GetInstance().transform.root);
		Host.RunSeconds(4.5f);
		Assert.True(TMHamsterTracker.GetInstance() == null);
		float top = 0f;
		for (int i = 0; i < 80; i++) { Host.RunSeconds(0.1f); top = Mathf.Max(top, mini.transform.GetChild(0).position.y); }
		Assert.True(top > 30f);
		NoScriptErrors();
	}
}
