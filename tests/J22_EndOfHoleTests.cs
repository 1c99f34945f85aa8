// J22 end of hole vs par: the hamster drops into the hole (HoleController) → GameManager.EndGame → score sound and
// texture, the tally's texts, PlayerPrefs, Flurry "Hole Completed".
using UnityEngine;
using Xunit;

public class J22_EndOfHoleTests : HostTest
{
	static readonly string[] ScoreNames = { "Par", "Eagle", "Birdie", "Albatross", "Bogey", "DoubleBogey", "TripleBogey", "HoleInOne", "Condor" };
	static readonly string[] ScoreSounds = { "Par_Once", "Eagle_Once", "Birdie_Once", "Albatross_Once", "Bogey_Once", "DBogey_Once", "TBogey_Once", "Condor_Once" };

	static Camera Cam<T>(string name) where T : MonoBehaviour
	{
		GameObject go = Host.Prefab(name);
		Camera cam = go.AddComponent<Camera>();
		go.AddComponent<T>();
		return cam;
	}

	static GUIViewButton Btn(string name, Transform parent) { return Make<GUIViewButton>(name, parent); }

	// A golf hole as its scene holds it: GameManager with its prefabs (cannon on its base, drop area, the cameras),
	// the screen transition's render camera, the start pipe, the GUI (intro, HUD, tally, pause and score card screens),
	// HamsterLife, Flurry, and the hole with its trigger.
	internal static void BuildHole()
	{
		GUIViewCore core = J09_CourseSelectTests.Menu("IntroController");
		core.StartController = J09_CourseSelectTests.Plain(core, "IntroController");
		Make<FlurryManager>("FlurryManager");
		Make<HamsterLife>("HamsterLife");

		HUD hud = J09_CourseSelectTests.MenuScreen<HUD>(core, "HUD");
		Transform h = hud.transform;
		foreach (string field in new[] { "m_parachuteText", "m_jalText", "m_rocketText", "m_glueText", "m_coinsText", "m_livesText", "m_holeText", "m_shotsText", "m_scoreText", "m_parText", "m_parVal", "m_timeText", "m_distanceText" })
			Set(hud, field, J09_CourseSelectTests.Text(field, h));
		foreach (string field in new[] { "m_parachuteBtn", "m_jalBtn", "m_rocketBtn", "m_glueBtn", "m_pauseBtn" }) Set(hud, field, Btn(field, h));
		foreach (string field in new[] { "m_parachuteTexture", "m_jalTexture", "m_rocketTexture", "m_glueTexture", "m_guiCoin", "m_guiLivesTexture", "m_guiFlag", "m_leftFlagIndicator", "m_rightFlagIndicator" })
			Set(hud, field, Make<GUIViewTexture>(field, h));
		hud.m_livesView = Make<GUIView>("LivesView", h);
		hud.m_endParTexture = Host.Prefab("EndPar").AddComponent<GUIViewTexture>();

		GameObject sparkle = Host.Prefab("Sparkle");
		TallyScreenController tally = J09_CourseSelectTests.MenuScreen<TallyScreenController>(core, "TallyScreenController", "Increment_Once", "Increments_Once", "Decrement_Once", "Tally_Once");
		Transform t = tally.transform;
		foreach (string field in new[] { "m_parCountUpText", "m_timeCountUpText", "m_deathsCountUpText", "m_parExpectedText", "m_timeExpectedText", "m_deathsExpectedText", "m_parText", "m_timeText", "m_deathsText", "m_totalText", "m_bestText", "m_coinsText" })
		{
			GUIViewText text = J09_CourseSelectTests.Text(field, t);
			text.GetComponent<TextReaction>().m_particleEffect = sparkle;
			Set(tally, field, text);
		}
		tally.m_newTexture = Make<GUIViewTexture>("New", t);
		tally.m_newTexture.gameObject.AddComponent<GUIViewAnimation>();
		tally.m_menuBtn = Btn("MenuBtn", t);
		tally.m_nextButton = Btn("NextBtn", t);
		tally.m_leaderboardBtn = Btn("LeaderboardBtn", t);
		tally.m_replayBtn = Btn("ReplayBtn", t);
		tally.m_buttons = new[] { tally.m_menuBtn, tally.m_replayBtn };
		tally.m_confirmationView = Make<GUIView>("TallyConfirm", t);

		ScoreCardController card = J09_CourseSelectTests.MenuScreen<ScoreCardController>(core, "ScoreCard");
		Transform c = card.transform;
		foreach (string field in new[] { "m_timeTexts", "m_timeParTexts", "m_shotsTexts", "m_parTexts", "m_deathsTexts", "m_pointsTexts" })
		{
			GUIViewText[] texts = new GUIViewText[9];
			for (int i = 0; i < 9; i++) texts[i] = Make<GUIViewText>(field + i, c);
			Set(card, field, texts);
		}
		card.m_totalText = Make<GUIViewText>("CardTotal", c);
		card.m_bestText = Make<GUIViewText>("CardBest", c);
		foreach (string field in new[] { "m_backButton", "m_courseBtn", "m_leaderBtn", "m_shopBtn" }) Set(card, field, Btn("Card" + field, c));
		card.m_scoreCardView = Make<GUIView>("CardView", c);
		card.m_confirmView = Make<GUIView>("CardConfirm", c);

		EndGameViewController end = J09_CourseSelectTests.MenuScreen<EndGameViewController>(core, "EndGameViewController", "GameOver_Once");
		foreach (string field in new[] { "m_confirm", "m_gameover", "m_continue", "m_replay", "m_mainMenu" }) Set(end, field, Make<GUIView>("End" + field, end.transform));

		PauseMenuController pause = J09_CourseSelectTests.MenuScreen<PauseMenuController>(core, "PauseScreen");
		pause.m_pauseText = J09_CourseSelectTests.Text("PauseText", pause.transform);
		pause.m_pauseView = Make<GUIView>("PauseView", pause.transform);
		pause.m_confirmationView = Make<GUIView>("PauseConfirm", pause.transform);
		Make<AudioManager>("AudioManager").gameObject.AddComponent<AudioSource>();

		GameObject render = new GameObject("RenderCamera");
		foreach (string shape in new[] { "Star", "Death", "Circle" }) new GameObject(shape).transform.parent = render.transform;
		Make<PipeSystem>("PipeSystem").m_startSpawnPoint = new GameObject("StartSpawnPoint");

		GameManager gm = Make<GameManager>("GameManager");
		gm.gameObject.AddComponent<BaseScreenTransition>().m_material = new Material(Shader.Find("Transition"));
		gm.gameObject.AddComponent<AudioClipPlayer>();
		foreach (string sound in ScoreSounds) Sound(gm, sound).clip = new AudioClip(sound, 5f);
		GameObject launcher = Host.Prefab("Launcher");
		AimCannon cannon = launcher.AddComponent<AimCannon>();
		launcher.AddComponent<AudioClipPlayer>();
		cannon.m_cannonAnim = launcher.AddComponent<Animation>();
		cannon.m_aimProjector = launcher.AddComponent<Projector>();
		cannon.m_cannonBasePrefab = Host.Prefab("CannonBase");
		cannon.m_cannonBasePrefab.AddComponent<GroundClamp>();
		gm.m_launcherPrefab = launcher;
		gm.m_dropAreaPrefab = Host.Prefab("DropArea");
		gm.m_aimCameraPrefab = Cam<AimCamera>("AimCamera");
		gm.m_followCameraPrefab = Cam<FollowCamera>("FollowCamera");
		gm.m_pipeCameraPrefab = Cam<PipeCamera>("PipeCamera");
		gm.m_rotationCameraPrefab = Cam<RotationCamera>("RotationCamera");
		gm.m_freeLookCameraPrefab = Cam<FreeLookCamera>("FreeLookCamera");
		gm.m_flyThroughCameraPrefab = Cam<FlythroughCamera>("FlythroughCamera");
		gm.m_flyThroughCameraPrefab.gameObject.AddComponent<Animation>();
		gm.m_eventCameraPrefab = Cam<EventCamera>("EventCamera");
		gm.m_dramaCatPrefab = Cam<DramaCatCamera>("DramaCatCamera");
		gm.m_GUICamera = Cam<GUICamera>("GUICamera");
		gm.m_flyThroughAnimClip = new AnimationClip("Flythrough", 5f);
		string[] fields = { "m_parTexture", "m_EagleTexture", "m_BirdieTexture", "m_albatrossTexture", "m_bogeyTexture", "m_doubleBogey", "m_tripleBogey", "m_holeInOneTexture", "m_condorTexture" };
		for (int i = 0; i < fields.Length; i++) Set(gm, fields[i], new Texture { name = ScoreNames[i] });

		Collider hole = Make<Collider>("Hole");
		hole.transform.position = new Vector3(0, 0, 30);
		hole.isTrigger = true;
		hole.size = new Vector3(1, 1, 1);
		hole.gameObject.AddComponent<HoleController>();
	}

	// Loads the hole with its par and lives; the dropped hamster is loaded into the cannon, which turns to its first shot
	// while the fly-through camera swings behind it into the HUD.
	internal static GameManager LoadHole(string scene, int par, int lives = 3, System.Action build = null)
	{
		// A fresh player's statics: other tests' holes leave them set.
		GameManager.m_hasHatEquipped = GameManager.m_hasTrailEquipped = GameManager.m_hasHamsterSkinEquipped = false;
		HamsterTracker.m_isFlying = HamsterTracker.m_isPutting = Putting.m_isPutting = Putting.m_jalapenoEnabled = Parachute.m_isParachuting = false;
		PlayerPrefs.SetString(scene + "ParExpected", "" + par);
		PlayerPrefs.SetFloat(scene + "TimeParVal", 60f);
		Host.RegisterScene(scene, () => { (build ?? BuildHole)(); ((GameManager)Object.FindObjectOfType(typeof(GameManager))).m_numberOfLives = lives; });
		Host.LoadScene(scene);
		Host.RunSeconds(0.2f);
		GameManager gm = GameManager.GetInstance();
		gm.DropzoneToCannon();
		Host.RunSeconds(3.5f);
		Assert.Equal("HUD", GUIViewCore.Instance.ActiveController.name);
		return gm;
	}

	// Plays the strokes before the last one (4 s of play), then the last shot's hamster drops into the hole.
	internal static GameManager PlayHole(string scene, int par, int strokes)
	{
		GameManager gm = LoadHole(scene, par);
		for (int i = 1; i < strokes; i++) gm.IncrementScore();
		Host.RunSeconds(4f);

		GameObject hamster = new GameObject("HamsterBall");
		hamster.tag = "Hamster";
		hamster.AddComponent<SphereCollider>().radius = 0.25f;
		hamster.AddComponent<Rigidbody>();
		hamster.transform.position = new Vector3(0, 1f, 30);
		gm.SetCurrentHamster(hamster);
		Host.RunSeconds(0.5f);
		Assert.True(HoleController.m_hitHole);
		return gm;
	}

	static bool EndTextureShown(string name)
	{
		foreach (GUIViewTexture t in Object.FindObjectsOfType(typeof(GUIViewTexture)))
			if (t.name == "EndPar(Clone)" && t.ViewTexture != null && t.ViewTexture.name == name && t.Toggle) return true;
		return false;
	}

	[Fact]
	public void J22_BirdieOnTheWholeCourseScoresAndSaves()
	{
		PlayerPrefs.SetString("CurrentCourse", "Water");
		PlayerPrefsX.SetBool("WaterWholeSelected", true);
		GameManager gm = PlayHole("Water3", 3, 2);
		Assert.True(gm.GameEnded());
		Assert.True(GameObject.Find("HamsterBall").rigidbody.isKinematic);
		Host.RunSeconds(1f);
		Assert.True(J09_CourseSelectTests.Played("GameManager", "Birdie_Once"));
		Assert.True(EndTextureShown("Birdie"));
		TallyScreenController tally = TallyScreenController.GetInstance();
		Assert.Equal("2", tally.m_parText.DisplayText);
		Assert.Equal("3", tally.m_parExpectedText.DisplayText);
		Assert.Equal("1:00", tally.m_timeExpectedText.DisplayText);
		Assert.Equal("2", PlayerPrefs.GetString("Water3Par"));
		Assert.Equal("0", PlayerPrefs.GetString("Water3Deaths"));
		Assert.Equal(1f, PlayerPrefs.GetFloat("AchievementBirdies"));
		Assert.True(PlayerPrefs.HasKey("Water3TimeVal"));
		Assert.Contains(Host.Logs, l => l.Contains("Flurry event: Hole Completed | Level Name: Water3 | Par Difference: 1"));
		NoScriptErrors();
	}

	// The score against par picks the sound and texture; a hole in one shows its own texture over the sound's.
	[Theory]
	[InlineData(3, 3, "Par_Once", "Par")]
	[InlineData(3, 4, "Bogey_Once", "Bogey")]
	[InlineData(3, 6, "TBogey_Once", "TripleBogey")]
	[InlineData(4, 2, "Eagle_Once", "Eagle")]
	[InlineData(3, 1, "Eagle_Once", "HoleInOne")]
	[InlineData(5, 1, "Condor_Once", "HoleInOne")]
	public void J22_ScoreAgainstParPicksSoundAndTexture(int par, int strokes, string sound, string texture)
	{
		PlayHole("Water5", par, strokes);
		Host.RunSeconds(2.5f);
		foreach (string s in ScoreSounds) Assert.Equal(s == sound, J09_CourseSelectTests.Played("GameManager", s));
		Assert.True(EndTextureShown(texture));
		Assert.Equal(texture == "HoleInOne" ? 1f : 0f, PlayerPrefs.GetFloat("AchievementHoleInOnes"));
		Assert.Equal(0f, PlayerPrefs.GetFloat("AchievementBirdies"));
		NoScriptErrors();
	}
}
