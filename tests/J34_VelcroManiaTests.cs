// J34 Velcro Mania: the cannon minigame built by host code; the mouse fires the hamster at targets scored by their
// collider names; time runs out into the end-game tally. MinigameTest holds the scene parts J35-J37 share.
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public abstract class MinigameTest : HostTest
{
	protected GUIViewCore m_core;
	protected GameObject m_launcher;
	protected Component m_manager;

	protected static GameObject Child(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		return go;
	}

	protected static Animation Clips(GameObject go, params string[] names)
	{
		Animation a = go.AddComponent<Animation>();
		foreach (string n in names) a.AddClip(new AnimationClip(n, 0.5f), n);
		return a;
	}

	protected static Collider Box(string name, Vector3 at, Vector3 size, string material = null, Transform parent = null)
	{
		Collider c = Make<Collider>(name, parent);
		c.transform.position = at;
		c.size = size;
		if (material != null) c.material = new PhysicMaterial(material);
		return c;
	}

	protected GUIViewController Controller(string name, GUIViewButtonEventList list = null)
	{
		GUIViewController c = Make<GUIViewController>(name, m_core.transform);
		if (list != null) Set(c, "m_eventList", list);
		m_core.Controllers.Add(c);
		return c;
	}

	protected static T List<T>(string name) where T : GUIViewButtonEventList { return Make<T>(name + "Events"); }

	// A text as the HUD and tally texts are: its dark twin and a TextReaction with a particle effect.
	protected static GUIViewText Text(string name, Transform parent)
	{
		GUIViewText text = Make<GUIViewText>(name, parent);
		TextReaction reaction = text.gameObject.AddComponent<TextReaction>();
		reaction.m_otherText = true;
		reaction.m_darkText = Make<GUIViewText>(name + "Dark", text.transform);
		reaction.m_particleEffect = Host.Prefab("Sparkle");
		return text;
	}

	// The core with a loading controller first; SceneTransition brings in the intro controller; the outro loads
	// through "Loading".
	protected void Core(string intro = "HUD")
	{
		Make<StatManager>("StatManager");
		Make<AudioSource>("Music").gameObject.AddComponent<AudioManager>();
		m_core = Make<GUIViewCore>("GUIViewCore");
		m_core.gameObject.AddComponent<GUIViewInputManager>();
		Set(m_core, "m_observerCamera", Make<Camera>("GUIViewCamera"));
		m_core.StartController = Controller("LoadingController");
		GUIViewController outro = Controller("OutroController");
		FadeOutTransition fade = outro.gameObject.AddComponent<FadeOutTransition>();
		fade.m_fadeTextures = new GUIViewTexture[0];
		Set(outro, "m_introTransitions", new List<GUIViewTransition> { fade });
		Make<SceneTransition>("SceneTransition").m_introController = intro;
		Make<Camera>("GUICamera").gameObject.AddComponent<GUICamera>();
		Host.RegisterScene("Loading", () => Make<LoadingLevelCleanUp>("LoadingLevelCleanUp"));
	}

	// The launcher, its prefabs, the aim camera and the manager's HUD parts, wired by field name as both games name them.
	protected void CannonGame(Type managerType, Type cannonType, Type cameraType, Type trackerType, Transform hud, float camDist)
	{
		foreach (string n in new[] { "ButtonGlow", "ChargeParticle", "SleepyZs" }) Make<ParticleSystem>(n);
		Clips(new GameObject("VMCannonBase"), "Off", "On");

		GameObject ball = Host.Prefab("HamsterBall");
		ball.AddComponent<Rigidbody>().useGravity = false;
		ball.AddComponent<SphereCollider>();
		ball.AddComponent<AudioClipPlayer>();
		Clips(Child("Hamster", ball.transform), "Flying_Idle", "ball", "Splat", "SlideDown");
		Component tracker = ball.AddComponent(trackerType);
		foreach (string f in new[] { "m_whackParticle", "m_spikeWhackParticle", "m_bloodSplatParticle" }) Set(tracker, f, Host.Prefab(f));

		GameObject cannonBase = Host.Prefab("CannonBase");
		cannonBase.AddComponent<GroundClamp>();
		GameObject arc = Host.Prefab("ArcIndicator");
		arc.AddComponent<Rotator>();
		GameObject blast = Host.Prefab("FireEffect");
		Clips(blast, "blast");

		m_launcher = new GameObject("Launcher");
		m_launcher.AddComponent<AudioClipPlayer>();
		Component cannon = m_launcher.AddComponent(cannonType);
		Set(cannon, "m_hamsterBallPrefab", ball);
		Set(cannon, "m_muzzleBurstEffectPrefab", Host.Prefab("MuzzleBurst"));
		Set(cannon, "m_shotArcIndicator", arc);
		Set(cannon, "m_cannonBasePrefab", cannonBase);
		Set(cannon, "m_cannonAnim", Clips(m_launcher, "Fire", "Idle", "Loading"));
		Set(cannon, "m_cannonFireAnimEffect", blast);
		GameObject firePos = Child("FirePos", m_launcher.transform);
		firePos.transform.localPosition = new Vector3(0, 1, 2);
		Set(cannon, "m_firePos", firePos.transform);

		Camera aim = Make<Camera>("AimCamera");
		aim.transform.position = new Vector3(0, 2, -camDist);
		Component aimCam = aim.gameObject.AddComponent(cameraType);
		Set(aimCam, "m_attachObject", m_launcher);
		Set(aimCam, "m_offsetDist", camDist);
		Set(aimCam, "m_offset", new Vector3(0, 2, 0));
		Set(aimCam, "m_targetOffset", new Vector3(0, 1, 0));
		// The fire button the player taps, on the cannon's layer 25, at the middle of the aim camera's view.
		Box("FireButton", new Vector3(0, 1, 0), Vector3.one * 0.6f).gameObject.layer = 25;

		GameObject popup = Host.Prefab("ScorePopup");
		popup.AddComponent<MeshRenderer>().material = new Material((Shader)null);
		m_manager = new GameObject("Manager").AddComponent(managerType);
		m_manager.gameObject.AddComponent<AudioClipPlayer>();
		Set(m_manager, "m_currentLauncher", m_launcher);
		Set(m_manager, "m_currentAimCam", aim);
		Set(m_manager, "m_animatedObjects", new GameObject[0]);
		Set(m_manager, "m_GUIScoreIncrement", popup);
		foreach (string f in new[] { "m_scoreText", "m_hamsterLives", "m_timeText" })
		{
			Set(m_manager, f, Text(f, hud));
			Set(m_manager, f + "Dark", Make<GUIViewText>(f + "Dark", hud));
		}
		Set(m_manager, "m_timeExtendedTexture", Make<GUIViewTexture>("TimeExtended", hud));
		Set(m_manager, "m_timesUpTexture", Make<GUIViewTexture>("TimesUp", hud));
	}

	// A target board ahead of the cannon: its scoring face named as the game names it, a velcro ("Splat") surface.
	protected static Collider Target(string name, float z, string material = "Splat", float x = 0f, float width = 6f)
	{
		GameObject board = new GameObject("Board" + name);
		Collider face = Box(name, new Vector3(x, 1, z), new Vector3(width, 6, 0.5f), material, board.transform);
		face.tag = "MovingPlatform";
		return face;
	}

	// A crab rig: the crab T between the rig's two end points (at ±end), with a trigger across the way it drives, its tread.
	protected static T Crab<T>(string rigName, Vector3 size, float end) where T : Component
	{
		GameObject rig = Host.Prefab(rigName), go = Child("Crab", rig.transform), tread = Child("Tread", go.transform);
		GameObject start = Child("StartPos", rig.transform), finish = Child("EndPos", rig.transform), dust = Host.Prefab("TreadDust");
		start.transform.localPosition = new Vector3(-end, 0, 0);
		finish.transform.localPosition = new Vector3(end, 0, 0);
		go.AddComponent<AudioClipPlayer>();
		go.AddComponent<GroundClamp>();
		Collider body = go.AddComponent<Collider>();
		body.size = size;
		body.isTrigger = true;
		tread.AddComponent<MeshRenderer>().material = new Material((Shader)null);
		tread.AddComponent<AnimateUV>();
		dust.AddComponent<ParticleSystem>();
		T crab = go.AddComponent<T>();
		Set(crab, "m_startPosition", start.transform);
		Set(crab, "m_endPosition", finish.transform);
		Set(crab, "m_treadObject", tread);
		Set(crab, "m_treadLeftTransform", tread.transform);
		Set(crab, "m_treadRightTransform", tread.transform);
		Set(crab, "m_treadKickupPrefab", dust);
		return Set(crab, "m_knockEffectPrefab", Host.Prefab("Knock"));
	}

	// The end-game tally's texts and buttons under its controller (VMEndGameController and TMTallyScreen name them alike).
	protected static void Tally(Component tally, Transform view, params string[] buttonFields)
	{
		Set(tally, "m_guiCamera", Make<Camera>("TallyCamera"));
		foreach (string f in new[] { "m_scoreCountDownText", "m_scoreCountUpText", "m_livesCountDownText", "m_livesCountUpText",
			"m_livesText", "m_calcText", "m_totalText", "m_bestText", "m_coinsText", "m_newText" })
			Set(tally, f, Text(f, view));
		tally.gameObject.AddComponent<AudioClipPlayer>();
		foreach (string f in buttonFields)
		{
			GUIViewButton b = Make<GUIViewButton>(f, view);
			Set(tally, f, f == "m_buttons" ? (object)new[] { b } : b);
		}
	}

	// The Velcro Mania scene: the HUD brings in play; game over, end-game and pause screens.
	protected VMEndGameController BuildVelcro()
	{
		VMEndGameController endGame = null;
		Host.RegisterScene("VelcroMinigame", () =>
		{
			Core();
			HUD hud = List<HUD>("HUD");
			hud.m_isMinigame = true;
			Transform hudView = Controller("HUD", hud).transform;
			CannonGame(typeof(VMManager), typeof(VAimCannon), typeof(VAimCamera), typeof(VHamsterTracker), hudView, 5f);
			Controller("GameOverHUD", List<MiniGameFailController>("GameOver"));
			endGame = List<VMEndGameController>("EndGame");
			Tally(endGame, Controller("EndGameScreen", endGame).transform, "m_buttons", "m_leaderboardBtn");
			PauseMinigameMenu pause = List<PauseMinigameMenu>("Pause");
			pause.m_cannon = m_launcher.GetComponent<VAimCannon>();
			Transform pauseView = Controller("PauseScreen", pause).transform;
			pause.m_selectCourseBtn = Make<GUIViewButton>("SelectCourse", pauseView);
			pause.m_leaderboardBtn = Make<GUIViewButton>("Leaderboard", pauseView);
			pause.m_replayBtn = Make<GUIViewButton>("Replay", pauseView);
		});
		Host.LoadScene("VelcroMinigame");
		Host.RunSeconds(5.5f);
		return endGame;
	}

	// Runs until the tally (VMEndGameController or TMTallyScreen) counts up the coins it has paid, and taps then.
	protected static void CoinCountTap(Component tally)
	{
		for (int i = 0; i < 10000 && Get(tally, "m_state").ToString() != "CountingCoins"; i++) Host.RunFrames(1);
		Assert.Equal("CountingCoins", Get(tally, "m_state").ToString());
		Host.Tap(new Vector2(512, 100));
	}

	protected static void Fire()
	{
		Host.Tap(new Vector2(512, 384));
	}
}

public class J34_VelcroManiaTests : MinigameTest
{
	VMManager Manager { get { return (VMManager)m_manager; } }

	[Fact]
	public void J34_VelcroShotScoresByColliderNameThenTallySavesBestAndLeaves()
	{
		VMEndGameController endGame = BuildVelcro();
		Collider face = Target("90point", 20f);
		Assert.Equal("HUD", m_core.ActiveController.name);
		Fire();
		Host.RunSeconds(1f);
		Assert.Equal(90, Manager.GetScore());
		Assert.Equal("Score 90", ((GUIViewText)Get(Manager, "m_scoreText")).DisplayText);
		face.transform.parent.position += Vector3.right * 1.5f;
		Fire();

		Host.RunSeconds(62f);
		Assert.Equal("EndGameScreen", m_core.ActiveController.name);
		CoinCountTap(endGame);
		Host.RunSeconds(12f);
		Assert.Equal(210, PlayerPrefs.GetInt("VelcroMinigameHoleBest"));
		Assert.Equal("210", endGame.m_bestText.DisplayText);
		Assert.Equal(1, PlayerPrefs.GetInt("CoinCount"));

		endGame.SelectCourse(null);
		Host.RunSeconds(3f);
		Assert.Equal("SelectCourseScreen", Application.loadedLevelName);
		NoScriptErrors();
	}

	// Each face scores by its collider's name, a high score with the happy sound, a low one with the sad; "Spikes" costs a
	// life instead; any other name scores nothing.
	[Theory]
	[InlineData("90point", 90, 3, "ScoreHigh_Once")]
	[InlineData("20point", 20, 3, "ScoreLow_Once")]
	[InlineData("Spikes", 0, 2, null)]
	[InlineData("Rock", 0, 3, null)]
	public void J34_ScoreComesFromTheNameOfTheColliderHit(string face, int score, int lives, string sound)
	{
		BuildVelcro();
		Target(face, 20f, face.EndsWith("point") ? "Splat" : "Stone");
		string[] scoreSounds = { "ScoreHigh_Once", "ScoreLow_Once" };
		foreach (string s in scoreSounds) Sound(Manager, s);
		Fire();
		Host.RunSeconds(1f);
		Assert.Equal(score, Manager.GetScore());
		Assert.Equal(lives, Manager.GetLives());
		foreach (string s in scoreSounds) Assert.Equal(s == sound, J09_CourseSelectTests.Played("Manager", s));
		NoScriptErrors();
	}

	// Passing 500 points adds 10 seconds to the clock; reaching 900 pays the points achievement. The target moves aside
	// after each hit, as the game's targets move, so the next hamster doesn't land on the last one.
	[Theory]
	[InlineData(5, false)]
	[InlineData(10, true)]
	public void J34_PassingFiveHundredPointsAddsTenSeconds(int hits, bool extended)
	{
		BuildVelcro();
		Collider face = Target("90point", 20f);
		face.size = new Vector3(40, 6, 0.5f);
		for (int i = 0; i < hits; i++)
		{
			Fire();
			Host.RunSeconds(0.7f);
			face.transform.parent.position += Vector3.right * 1.5f;
		}
		Assert.Equal(hits * 90, Manager.GetScore());
		Assert.StartsWith(extended ? "1:0" : "0:5", ((GUIViewText)Get(Manager, "m_timeText")).DisplayText);
		Assert.Equal(hits * 90 >= 900 ? 999f : 0f, PlayerPrefs.GetFloat("AchievementVelcroPoints"));
	}

	// Losing the last life ends the run: game over, then the fail screen zeroes the lives and shows the tally.
	[Fact]
	public void J34_LosingTheLastLifeEndsTheRun()
	{
		BuildVelcro();
		Target("Spikes", 20f, "Stone");
		for (int i = 0; i < 3; i++) { Fire(); Host.RunSeconds(1f); }
		Assert.Equal(0, Manager.GetLives());
		Assert.Equal("HUD", m_core.ActiveController.name);
		Fire();
		Host.RunSeconds(1f);
		Assert.True(Manager.GameEnded());
		Assert.Equal("GameOverHUD", m_core.ActiveController.name);
		Fire();
		Assert.Empty(UnityEngine.Object.FindObjectsOfType(typeof(VHamsterTracker)));
		Host.RunSeconds(3f);
		Assert.Equal("EndGameScreen", m_core.ActiveController.name);
		Assert.Equal(0, Manager.GetLives());
		NoScriptErrors();
	}
}
