// J27 playable title: the hole-like title with its Timer, the "O" target (OScoreController) paying a CoinJump coin,
// the popping flag (TSFlagController) → PlayableTitleLoaded, then SelectCourseScreen.
using UnityEngine;
using Xunit;

public class J27_PlayableTitleTests : GolfHoleTest
{
	/// <summary>
	/// Makes a prefab carrying component T, an AudioClipPlayer and one Sound child for each name
	/// given.
	/// </summary>
	static GameObject Prefab<T>(string name, params string[] sounds) where T : Component
	{
		GameObject go = Host.Prefab(name);
		go.AddComponent<T>();
		go.AddComponent<AudioClipPlayer>();
		foreach (string sound in sounds) Sound(go.transform, sound);
		return go;
	}

	// The title scene: a golf hole whose GameManager plays the title, with the countdown, the O target, the flag and its
	// spawn points, and the event zones opened after the first shot.
	static void BuildTitle(GameManager gm)
	{
		gm.m_isTitleScreen = true;
		gm.m_practiceTexurePrefab = Host.Prefab("Practice");
		gm.m_practiceTexurePrefab.AddComponent<GUIViewTexture>();
		Transform hud = GameObject.Find("HUD").transform;
		// The coin text starts at "0" so that it later reads the number of hits.
		hud.GetComponent<HUD>().m_coinsText.DisplayText = "0";
		// Created bare; the test then finds them, in this order and inactive, in the Timer's
		// m_activateAfterFirstShot.
		new GameObject("EventZoneBoom");
		new GameObject("EventZoneGolf");

		Timer timer = Make<GUIView>("TimerView", hud).gameObject.AddComponent<Timer>();
		timer.gameObject.AddComponent<AudioClipPlayer>();
		Sound(timer, "TimeUp_Once");
		// A 15 s countdown, checked as "0:00" just after it has run out.
		timer.m_seconds = 15;
		timer.m_lightText = Make<GUIViewText>("TimeLight", timer.transform);
		timer.m_darkText = Make<GUIViewText>("TimeDark", timer.transform);
		timer.m_skipBtn = Make<GUIViewButton>("Skip", timer.transform);
		timer.m_timesUpTexture = Prefab<GUIViewTexture>("TimesUp");

		// The O is a trigger 50 m along z with an InHole_Once sound and a CoinJump coin as its
		// reward.
		OScoreController o = Make<Collider>("O").gameObject.AddComponent<OScoreController>();
		o.collider.isTrigger = true;
		o.transform.position = new Vector3(0, 0, 50);
		o.gameObject.AddComponent<AudioClipPlayer>();
		Sound(o, "InHole_Once");
		o.m_coinSpawnEffect = Host.Prefab("CoinSpawn");
		o.m_coin = Prefab<CoinJump>("CoinReward", "Hit_Once", "Collect_Once");
		o.m_coin.AddComponent<Rigidbody>();
		// A mesh child is placed under the reward coin.
		Host.Prefab("Mesh").AddComponent<MeshRenderer>().transform.parent = o.m_coin.transform;

		TSFlagController flag = Make<TSFlagController>("TSFlag");
		flag.m_flag = new GameObject("Flag");
		Animation anim = flag.m_flag.AddComponent<Animation>();
		foreach (string clip in new[] { "PopOut", "IdleLook", "PopIn" }) anim.AddClip(new AnimationClip(clip, 0.5f), clip);
		flag.m_flagRender = Make<MeshRenderer>("FlagRender").gameObject;
		flag.m_poleRender = Make<MeshRenderer>("PoleRender").gameObject;
		// Two spawn points; the flag must end up parented to one of them.
		flag.m_spawnPoints = new[] { new GameObject("Spawn1"), new GameObject("Spawn2") };
	}

	// A hamster shot through the O.
	static void Hit(GameManager gm)
	{
		// Builds a tagged hamster directly inside the O at (0, 1, 50), hands it to the GameManager
		// and runs 0.5 s so that the trigger reacts.
		GameObject hamster = new GameObject("HamsterBall");
		hamster.tag = "Hamster";
		hamster.AddComponent<SphereCollider>().radius = 0.25f;
		hamster.AddComponent<Rigidbody>();
		hamster.AddComponent<AttachObject>();
		hamster.transform.position = new Vector3(0, 1f, 50);
		gm.SetCurrentHamster(hamster);
		Host.RunSeconds(0.5f);
	}

	// The title's achievement is paid at time up once three shots have gone through the O.
	[Theory]
	[InlineData(1, 0f)]
	[InlineData(3, 3f)]
	public void J27_TitleShotIntoTheOPaysACoinThenTimeUpGoesToCourseSelect(int hits, float achievement)
	{
		PlayerPrefsX.SetBool("ShownInitialTutorial", true);
		GameManager gm = LoadHole("playableTitle", 3, BuildTitle);
		Assert.True(gm.GetCannon().IsIdle());
		// Reads the private zone array by reflection.
		GameObject[] zones = (GameObject[])Get(Timer.GetInstance(), "m_activateAfterFirstShot");
		Assert.Equal("EventZoneBoom", zones[0].name);
		Assert.False(zones[0].activeSelf);
		GameObject flag = GameObject.Find("Flag");
		Assert.Contains(flag.transform.parent.name, new[] { "Spawn1", "Spawn2" });

		Hit(gm);
		// The hamster is gone once it has passed through the O.
		Assert.True(gm.GetCurrentHamster() == null);
		Assert.Equal(1, PlayerPrefs.GetInt("TitleHoleSuccessCount"));
		Assert.True(J09_CourseSelectTests.Played("O", "InHole_Once"));
		Assert.NotNull(GameObject.Find("CoinReward(Clone)"));
		Assert.True(zones[0].activeSelf && zones[1].activeSelf);
		// The loop starts at 1 because the first hit has already been made.
		for (int i = 1; i < hits; i++) Hit(gm);

		Host.RunSeconds(4f);
		// Each hit banks one CoinJump coin on top of a count that starts at zero.
		Assert.Equal(hits, PlayerPrefs.GetInt("CoinCount"));
		Assert.Equal("" + hits, HUD.GetInstance().GetGUICoinsText().DisplayText);
		// The title is not yet marked as shown before time runs out.
		Assert.False(StatManager.GetInstance().HasShownPlayableTitleScreen());

		// Hits take 0.5 s each, so hits * 0.5 + 4 + (8 - hits * 0.5) makes 12 s after the load
		// whatever the number of hits.
		Host.RunSeconds(8f - hits * 0.5f); // until just after time up
		Assert.True(StatManager.GetInstance().HasShownPlayableTitleScreen());
		Assert.True(J09_CourseSelectTests.Played("TimerView", "TimeUp_Once"));
		Assert.NotNull(GameObject.Find("TimesUp(Clone)"));
		Assert.Equal("0:00", Timer.GetInstance().m_lightText.DisplayText);
		Host.RunSeconds(6f);
		Assert.Equal(new[] { "playableTitle", "Loading", "SelectCourseScreen" }, Host.LoadedScenes);
		// The achievement is 3 only in the row with three hits, and 0 after a single hit.
		Assert.Equal(achievement, PlayerPrefs.GetFloat("AchievementTitleHole"));
		NoScriptErrors();
	}
}
