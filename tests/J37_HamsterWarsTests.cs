// J37 Hamster Wars: the manager spawns the hamster, its cameras, peppers and crabs; the hamster steered with the
// Left/Right buttons catches a running pepper, burns through a crab; crabs fling it when it isn't on fire; saws,
// bisectors and the sea send it back to the start.
using UnityEngine;
using Xunit;

/// <summary>
/// Build loads the HamsterWars scene without running it, so each test advances time itself from the
/// moment the hamster spawns.
/// </summary>
public class J37_HamsterWarsTests : MinigameTest
{
	/// <summary>
	/// Set in the scene builder; the tests instantiate crabs from its m_crabEnemyPrefab.
	/// </summary>
	HWManager m_hw;

	// A crab rig whose crab blows up with its reward when burnt through.
	static GameObject CrabRig(string name)
	{
		// At x 1000 the prefab's own crab lies beyond the island, which spans x -500 to 500.
		HWCrab crab = Crab<HWCrab>(name, new Vector3(1000, 2, 2), 200);
		crab.m_explosionTransform = crab.gameObject;
		crab.m_deathParticleEffectPrefab = Host.Prefab("CrabBits");
		BreakableEmitter bits = crab.m_deathParticleEffectPrefab.AddComponent<BreakableEmitter>();
		bits.m_breakablePieces = new GameObject[0];
		bits.m_breakableSpawnDelay = 0.2f;
		crab.m_rewardObj = Make<EnemyDeathReward>("Reward", crab.transform);
		// The rig root is returned, so instantiating the prefab brings the parent along with the
		// crab.
		return crab.transform.parent.gameObject;
	}

	// The island (ground on layer 8, "Fairway") from z -20 to 280, the sea below it, the manager at the start.
	void Build()
	{
		Host.RegisterScene("HamsterWars", () =>
		{
			Core();
			HUD hud = List<HUD>("HUD");
			hud.m_isMinigame = true;
			hud.m_coinsText = Text("Coins", Controller("HUD", hud).transform);
			// The box is 1000 wide and 300 deep, centred at z 130, so its top at y 0 covers x -500
			// to 500.
			Box("Island", new Vector3(0, -0.5f, 130), new Vector3(1000, 1, 300), "Fairway").gameObject.layer = 8;
			MeshFilter sea = Make<MeshFilter>("sea");
			sea.mesh = new Mesh();
			sea.gameObject.AddComponent<ModifyVerts>();
			sea.transform.position = new Vector3(0, -20, 0);

			GameObject hamster = Host.Prefab("HWHamster");
			hamster.tag = "Hamster";
			hamster.AddComponent<Rigidbody>();
			hamster.AddComponent<SphereCollider>();
			hamster.AddComponent<GroundClamp>();
			hamster.AddComponent<AudioClipPlayer>();
			HWDeathCollider death = hamster.AddComponent<HWDeathCollider>();
			// Poof and poof hint share one prefab; the SawBlade case expects a "Poof(Clone)" to be
			// left in the scene.
			death.m_hamsterPoofEffectPrefab = death.m_hamsterPoofEffectHintPrefab = Host.Prefab("Poof");
			death.m_hamsterGhostPrefab = Host.Prefab("Ghost");
			death.m_sawDeathPrefab = Host.Prefab("SawChunks");
			death.m_torsoHalfPrefab = Host.Prefab("TorsoHalf");
			// The halves have no gravity, so the Bisect case can still find "TorsoHalf(Clone)"
			// after the cut.
			death.m_torsoHalfPrefab.AddComponent<Rigidbody>().useGravity = false;
			death.m_buttHalfPrefab = Host.Prefab("ButtHalf");
			death.m_buttHalfPrefab.AddComponent<Rigidbody>().useGravity = false;
			HWHamster runner = hamster.AddComponent<HWHamster>();
			runner.m_target = Child("Model", hamster.transform);
			// Clips returns the Animation, so Loop applies to all three of the hamster's clips.
			Clips(runner.m_target, "Sprint", "Flying_Idle", "ball").wrapMode = WrapMode.Loop;
			runner.m_backAttach = runner.m_target.transform;
			runner.m_fire = Host.Prefab("Fire");
			runner.m_fire.AddComponent<ParticleSystem>();

			// The pepper runs too, slower than the hamster.
			GameObject pepper = Host.Prefab("Pepper");
			pepper.AddComponent<Rigidbody>().useGravity = false;
			Collider grab = pepper.AddComponent<Collider>();
			grab.isTrigger = true;
			pepper.AddComponent<AudioClipPlayer>();
			pepper.AddComponent<HWPepperPickup>();
			HWPepper runningPepper = pepper.AddComponent<HWPepper>();
			// At 5 units per second from z 40, the pepper is past 40.2 within the test's 0.4
			// seconds.
			runningPepper.m_normalRunSpeed = 5f;
			runningPepper.m_target = Child("PepperModel", pepper.transform);
			Clips(runningPepper.m_target, "Sprint", "Flying_Idle", "ball");

			m_hw = Make<HWManager>("HWManager");
			m_hw.transform.position = new Vector3(0, 1, 0);
			m_hw.m_hamsterPrefab = hamster;
			m_hw.m_followCameraPrefab = Host.Prefab("FollowCamera").AddComponent<Camera>();
			m_hw.m_followCameraPrefab.gameObject.AddComponent<HWFollowCamera>();
			m_hw.m_pepperPrefab = pepper;
			GameObject spot = new GameObject("PepperSpot");
			spot.transform.position = new Vector3(0, 0.5f, 40);
			m_hw.m_pepperSpawnLocations = new[] { spot };
			GameObject far = new GameObject("FarIsland");
			far.transform.position = new Vector3(0, 0, 1000);
			// The crab island at z 1000 is far beyond the island's end at z 280.
			m_hw.m_crabIsland = new[] { far };
			m_hw.m_crabEnemyPrefab = CrabRig("CrabRig");

			HWCamera overview = Make<Camera>("HWCamera").gameObject.AddComponent<HWCamera>();
			overview.m_offsetDist = 10f;
			overview.m_offset = new Vector3(0, 4, 0);
		});
		Host.LoadScene("HamsterWars");
	}

	/// <summary>
	/// GetInstance is looked up on every access, so after a respawn this returns whatever instance
	/// is current at that moment.
	/// </summary>
	static Transform Hamster { get { return HWHamster.GetInstance().transform; } }

	[Fact]
	public void J37_HamsterSteersCatchesThePepperAndBurnsThroughACrab()
	{
		Build();
		// The crab is placed at z 110, beyond the pepper spawn at z 40, so the hamster reaches it
		// only after it has caught fire.
		GameObject crab = (GameObject)Object.Instantiate(m_hw.m_crabEnemyPrefab, new Vector3(0, 0, 110), Quaternion.identity);
		Host.RunFrames(2);
		Assert.Single(Object.FindObjectsOfType(typeof(HWPepper)));
		HWPepper pepper = (HWPepper)Object.FindObjectOfType(typeof(HWPepper));
		Host.RunSeconds(0.4f);
		Assert.True(pepper.transform.position.z > 40.2f);
		Host.RunSeconds(2f);
		// Unity's == treats the destroyed, caught pepper as null.
		Assert.True(pepper == null);
		Assert.True(HWHamster.GetInstance().IsOnFire());

		Host.RunSeconds(2.5f);
		Assert.True(crab == null);
		Assert.True(HWHamster.GetInstance().IsOnFire());
		Assert.True(Hamster.position.z > 110f);
		Assert.True(HWFollowCamera.GetInstance().transform.position.z < Hamster.position.z);
		Assert.True(HWCamera.GetInstance().transform.position.z < Hamster.position.z);
		// Left is never released, because the test ends while it is still held.
		Host.SetButton("Left", true);
		Host.RunSeconds(0.5f);
		Assert.NotEmpty(Object.FindObjectsOfType(typeof(HWCrab)));
		Assert.True(Hamster.forward.x < -0.1f);
		Assert.True(Hamster.GetComponent<Rigidbody>().velocity.x < -5f);
		NoScriptErrors();
	}

	// Met without fire, a crab flings the hamster into the air; it lands on the fairway and runs on.
	[Fact]
	public void J37_CrabFlingsTheHamsterWhenNotOnFire()
	{
		Build();
		// At z 20 the crab lies before the pepper at z 40, so the hamster meets it while not on
		// fire.
		Object.Instantiate(m_hw.m_crabEnemyPrefab, new Vector3(0, 0, 20), Quaternion.identity);
		Host.RunSeconds(1.6f);
		Assert.False(HWHamster.GetInstance().IsOnFire());
		Assert.True(Hamster.position.y > 5f);
		Assert.True(HWHamster.GetInstance().m_target.animation.IsPlaying("Flying_Idle"));
		Host.RunSeconds(5f);
		Assert.True(Hamster.position.y < 2f);
		Assert.True(HWHamster.GetInstance().m_target.animation.IsPlaying("Sprint"));
		Vector3 v = Hamster.GetComponent<Rigidbody>().velocity;
		// Only horizontal speed is checked, so any leftover vertical motion from the landing is
		// ignored.
		Assert.InRange(new Vector2(v.x, v.z).magnitude, 25f, 35f);
		NoScriptErrors();
	}

	// A saw, a bisector (with violence on: the halves fly) or the sea sends the hamster back to the start.
	[Theory]
	[InlineData("SawBlade", false, "Poof(Clone)")]
	[InlineData("Bisect", true, "TorsoHalf(Clone)")]
	[InlineData("Water", false, null)]
	public void J37_DeathSendsTheHamsterBackToTheStart(string hazard, bool violence, string leftBehind)
	{
		// Set before Build, so the value is already stored when the scene loads.
		PlayerPrefsX.SetBool("ViolenceEnabled", violence);
		Build();
		// The hazard box is tagged with its own name and spans x -10 to 10 at z 30, across the
		// hamster's path; Water adds no box.
		if (hazard != "Water") Box(hazard, new Vector3(0, 1, 30), new Vector3(20, 2, 1), "Metal").tag = hazard;
		bool sentBack = false;
		float last = 0f;
		for (int i = 0; i < 120 && !sentBack; i++)
		{
			Host.RunSeconds(0.1f);
			// A send-back shows as z dropping more than 20 within one 0.1 second step; for
			// example, last 28 and now 2 gives 2 < 8.
			sentBack = Hamster.position.z < last - 20f;
			last = Hamster.position.z;
		}
		Assert.True(sentBack);
		Assert.InRange(Hamster.position.z, 0f, 5f);
		if (leftBehind != null) Assert.NotNull(GameObject.Find(leftBehind));
		// The coins text must read "0" once the hamster has been sent back.
		Assert.Equal("0", ((GUIViewText)HUD.GetInstance().GetGUICoinsText()).DisplayText);
		NoScriptErrors();
	}
}
