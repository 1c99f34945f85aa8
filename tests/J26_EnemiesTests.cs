// J26 enemies and hazards: a seagull the hamster knocks out of the air (Seagull, SeagullFlightMessageForwarder) pays its
// coins and is filmed falling by the drama camera; a Hurtle (ReflectingAreaEnemy, TurtleCollisionForwarder) hit on its
// head while out of its shell explodes; a Kat (HomingEnemy) run down by the peppered hamster explodes and pays; a fan's
// wind (WindForce) blows the flying hamster only while it runs.
using UnityEngine;
using Xunit;

/// <summary>
/// Each test builds its hole through SeaHole, whose setup callback places the enemy, then fires the
/// hamster. It advances simulated time in steps with Host.RunSeconds and checks the scene, the
/// current camera and the HUD's coin text between steps.
/// </summary>
public class J26_EnemiesTests : GolfHoleTest
{
	/// <summary>
	/// Each call makes a fresh coin prefab with a Rigidbody and a RewardBehavior. Every reward
	/// below takes one as its m_rewardPrefab.
	/// </summary>
	static GameObject RewardCoin()
	{
		GameObject coin = Host.Prefab("Coin");
		coin.AddComponent<Rigidbody>();
		coin.AddComponent<RewardBehavior>();
		return coin;
	}

	[Fact]
	public void J26_SeagullKnockedDownPaysItsCoinsAndIsFilmedFalling()
	{
		// The setup callback assigns this, so the asserts that run after SeaHole can reach the
		// seagull. Unity's overloaded == later reports it as null once it is destroyed.
		Seagull gull = null;
		SeaHole(null, () =>
		{
			// The flight object is the gull's parent. The first check expects it gone shortly
			// after the hit, while the gull itself is still alive.
			GameObject flight = new GameObject("SeagullFlight");
			flight.AddComponent<SeagullFlightMessageForwarder>();
			flight.transform.position = new Vector3(0, 3, 12);
			gull = Make<Seagull>("Seagull", flight.transform);
			gull.transform.position = new Vector3(0, 3, 12);
			gull.gameObject.AddComponent<Collider>().size = new Vector3(2, 2, 2);
			gull.collider.material = new PhysicMaterial("Feathers");
			// With gravity off, the rigidbody does not pull the gull down on its own.
			gull.gameObject.AddComponent<Rigidbody>().useGravity = false;
			gull.gameObject.AddComponent<GroundSampler>();
			// The hit clip lasts 0.5 s, and the fall, glide and flap clips last 1 s each.
			gull.m_seagullAnim = Anim(Child("Model", gull.transform), Clip("Hit", 0.5f), Clip("Fall", 1f), Clip("Glide", 1f), Clip("Flap", 1f));
			gull.m_hitEffectPrefab = Effect("FeatherBurst");
			gull.m_waterSplashPrefab = Effect("Splash");
			gull.m_reward = Make<EnemyDeathReward>("GullReward", gull.transform);
			// The two coins spawned here are the "2" the HUD must show at the end.
			gull.m_reward.m_numToSpawn = 2;
			gull.m_reward.m_rewardPrefab = RewardCoin();
		});
		GameObject hamster = Fire();
		// Within 0.3 s the flight object is gone, a FeatherBurst clone exists, and the drama
		// camera is current with the gull as its target.
		Host.RunSeconds(0.3f);
		Assert.True(GameObject.Find("SeagullFlight") == null);
		Assert.NotNull(GameObject.Find("FeatherBurst(Clone)"));
		Assert.Equal(DramaCatCamera.GetInstance().camera, Manager.GetCurrentCamera());
		Assert.Same(gull.gameObject, DramaCatCamera.GetInstance().m_target);

		// One second later the gull has been destroyed, and the follow camera is current again,
		// following the hamster.
		Host.RunSeconds(1f);
		Assert.True(gull == null);
		Assert.Equal(FollowCamera.GetInstance().camera, Manager.GetCurrentCamera());
		Assert.Same(hamster, FollowCamera.GetInstance().GetFollowTarget());
		// The extra 3 s give the spawned coins time to be counted into the HUD text.
		Host.RunSeconds(3f);
		Assert.Equal("2", Hud.GetGUICoinsText().DisplayText);
		NoScriptErrors();
	}

	// A fan's wind zone pushes the flying hamster sideways while the fan runs; once it has turned off it does nothing.
	[Theory]
	[InlineData(100f, true)]
	[InlineData(1f, false)]
	public void J26_WindBlowsTheHamsterOnlyWhileTheFanRuns(float onDuration, bool blown)
	{
		WindForce fan = null;
		SeaHole(null, () =>
		{
			Collider zone = Box("WindZone", new Vector3(0, 2, 30), new Vector3(10, 10, 40), 0, true, "Air");
			// This turns the zone's forward axis to world +x, the axis along which the assert
			// measures the hamster's drift.
			zone.transform.rotation = Quaternion.LookRotation(Vector3.right);
			fan = zone.gameObject.AddComponent<WindForce>();
			fan.m_force = 300f;
			// The two cases differ only here: the fan stays on for 100 s or for 1 s, with 100 s
			// off after either.
			fan.m_onDuration = onDuration;
			fan.m_offDuration = 100f;
			fan.m_particleSystem = Make<ParticleSystem>("FanWind", zone.transform).gameObject;
		});
		GameObject hamster = Fire();
		Host.RunSeconds(0.8f);
		// The hamster counts as blown if it has drifted more than 1 unit along +x after 0.8 s. The
		// fan's particles must be playing in exactly the same case.
		Assert.Equal(blown, hamster.transform.position.x > 1f);
		Assert.Equal(blown, fan.m_particleSystem.particleSystem.isPlaying);
	}

	static AnimateUV Tread(string name, GameObject parent)
	{
		// The tread is a MeshRenderer given a material built from a null shader, with an AnimateUV
		// on the same object. Both the Hurtle and the Kat use this for their two treads.
		MeshRenderer mesh = Part<MeshRenderer>(name, parent);
		mesh.material = new Material((Shader)null);
		return mesh.gameObject.AddComponent<AnimateUV>();
	}

	// A Hurtle that spins only briefly, then comes out of its shell with its head (a trigger) in the shot's path.
	static ReflectingAreaEnemy Hurtle()
	{
		ReflectingAreaEnemy hurtle = Make<ReflectingAreaEnemy>("ReflectingTurtle");
		hurtle.transform.position = new Vector3(0, 0, 20);
		hurtle.gameObject.AddComponent<AudioClipPlayer>();
		// Setting the minimum and maximum travel time equal fixes the spin at 0.1 s instead of a
		// range.
		hurtle.m_minTravelTime = hurtle.m_maxTravelTime = 0.1f;
		hurtle.m_slowSmoothTime = 0.2f;
		hurtle.m_moveRate = 0;
		hurtle.m_turtle = Child("Turtle", hurtle.transform);
		hurtle.m_turtle.transform.position = new Vector3(0, 1, 20);
		hurtle.m_turtle.AddComponent<GroundClamp>();
		Anim(hurtle.m_turtle, "Idle", "Arming", "Unarm", "SpinAttack", "GetHit");
		Collider shell = hurtle.m_turtle.AddComponent<Collider>();
		shell.size = new Vector3(3, 1, 3);
		shell.material = new PhysicMaterial("Metal");
		hurtle.m_turtle.AddComponent<TurtleCollisionForwarder>().m_turtle = hurtle;
		hurtle.m_leftTread = Tread("LeftTread", hurtle.m_turtle);
		hurtle.m_rightTread = Tread("RightTread", hurtle.m_turtle);
		// All five kickup fields share one child transform of the turtle.
		hurtle.m_centerKickupTransform = hurtle.m_leftTreadKickupTransformRear = hurtle.m_rightTreadKickupTransformRear =
			hurtle.m_leftTreadKickupTransformFront = hurtle.m_rightTreadKickupTransformFront = Child("Kickup", hurtle.m_turtle.transform);
		// One Dust prefab fills three fields, so the ParticleSystem added on the next line is on
		// all three.
		hurtle.m_centerKickupEffectPrefab = hurtle.m_treadKickupEffectPrefab = hurtle.m_shredParticleSystem = Effect("Dust");
		hurtle.m_centerKickupEffectPrefab.AddComponent<ParticleSystem>();
		hurtle.m_bloodMesh = Part<MeshRenderer>("Blood", hurtle.m_turtle).gameObject;
		hurtle.m_bloodMesh.renderer.material = new Material((Shader)null);
		hurtle.m_windMeshes = new GameObject[0];
		hurtle.m_explosionTransform = Child("ExplosionPos", hurtle.m_turtle.transform).transform;
		hurtle.m_explosionLookAtTransform = hurtle.m_explosionTransform.gameObject;
		hurtle.m_explosionPrefab = Host.Prefab("TurtleExplosion");
		hurtle.m_explosionPrefab.AddComponent<BreakableEmitter>().m_breakablePieces = new GameObject[0];
		// The breakable pieces spawn 0.5 s after the explosion starts; the Kat's wait 3.5 s.
		hurtle.m_explosionPrefab.GetComponent<BreakableEmitter>().m_breakableSpawnDelay = 0.5f;
		hurtle.m_headCollision = Child("Head", hurtle.m_turtle.transform);
		// The head sits 1 unit above the turtle as a 3×3×3 trigger. It forwards to the same hurtle
		// as the shell does.
		hurtle.m_headCollision.transform.localPosition = new Vector3(0, 1, 0);
		hurtle.m_headCollision.AddComponent<Collider>().isTrigger = true;
		hurtle.m_headCollision.collider.size = new Vector3(3, 3, 3);
		hurtle.m_headCollision.AddComponent<TurtleCollisionForwarder>().m_turtle = hurtle;
		hurtle.m_rewardObj = Make<EnemyDeathReward>("HurtleReward", hurtle.transform);
		// These three coins match the "3" the HUD must show.
		hurtle.m_rewardObj.m_numToSpawn = 3;
		hurtle.m_rewardObj.m_rewardPrefab = RewardCoin();
		return hurtle;
	}

	[Fact]
	public void J26_HurtleHitOnItsHeadOutOfItsShellExplodesAndPays()
	{
		ReflectingAreaEnemy hurtle = null;
		SeaHole(null, () => hurtle = Hurtle());
		// Here the head is already active before the shot is fired.
		Assert.True(hurtle.m_headCollision.activeSelf);
		Fire();
		// Within 0.7 s the kill achievement reads 1, the drama camera is current and the explosion
		// has spawned. The hurtle is gone 0.5 s after that.
		Host.RunSeconds(0.7f);
		Assert.Equal(1f, PlayerPrefs.GetFloat("AchievementKillHurtle"));
		Assert.Equal(DramaCatCamera.GetInstance().camera, Manager.GetCurrentCamera());
		Assert.NotNull(GameObject.Find("TurtleExplosion(Clone)"));
		Host.RunSeconds(0.5f);
		Assert.True(hurtle == null);
		Host.RunSeconds(3f);
		Assert.Equal("3", Hud.GetGUICoinsText().DisplayText);
		NoScriptErrors();
	}

	// A Kat (HomingEnemy) with its parts: the body (metal) with its animations, treads, smoke and tread dust, the
	// explosion that breaks 3.5 s after it starts, and the coins it leaves.
	static HomingEnemy Kat(Vector3 at)
	{
		HomingEnemy kat = Make<HomingEnemy>("HomingCat");
		kat.transform.position = at;
		kat.gameObject.AddComponent<AudioClipPlayer>();
		kat.m_cat = Child("Kat", kat.transform);
		Anim(kat.m_cat, "Eat", "Idle", "Idle_chomp", "Reveal", "Alart", "Shake", "Move_chomp");
		Collider body = kat.m_cat.AddComponent<Collider>();
		body.size = new Vector3(4, 4, 4);
		body.material = new PhysicMaterial("Metal");
		kat.m_attackTrigger = Child("AttackTrigger", kat.transform);
		kat.m_treadLeft = Tread("LeftTread", kat.gameObject);
		kat.m_treadRight = Tread("RightTread", kat.gameObject);
		// One Heart child serves all six transform fields, including the smoke point and the tread
		// kickups.
		kat.m_heartTransform = kat.m_smokeTransform = kat.m_treadLeftKickupTransformRear = kat.m_treadRightKickupTransformRear =
			kat.m_treadLeftKickupTransformFront = kat.m_treadRightKickupTransformFront = Child("Heart", kat.transform);
		// One Smoke prefab serves the smoke and both tread kickup effects.
		kat.m_smokeParticleEffectPrefab = kat.m_treadKickupEffectPrefab = kat.m_lesserTreadKickupEffectPrefab = Effect("Smoke");
		kat.m_smokeParticleEffectPrefab.AddComponent<ParticleSystem>();
		kat.m_cannonChunkMeshEmitters = new ParticleSystem[0];
		kat.m_MGSSpotted = Part<ParticleSystem>("Spotted", kat.gameObject);
		kat.m_deathParticleEffectPrefab = Host.Prefab("KatExplosion");
		kat.m_deathParticleEffectPrefab.AddComponent<BreakableEmitter>().m_breakablePieces = new GameObject[0];
		kat.m_deathParticleEffectPrefab.GetComponent<BreakableEmitter>().m_breakableSpawnDelay = 3.5f;
		kat.m_reward = Make<EnemyDeathReward>("KatReward", kat.transform);
		kat.m_reward.m_numToSpawn = 2;
		kat.m_reward.m_rewardPrefab = RewardCoin();
		return kat;
	}

	// The pepper-charged hamster runs into a Kat: the Kat explodes and pays its coins, and the shot goes on, failing nothing.
	[Fact]
	public void J26_KatRunDownByThePepperedHamsterExplodesAndPays()
	{
		// The hole starts with one jalapeno for the hamster to use.
		SeaHole(gm => gm.m_numberOfJalapenos = 1);
		GameObject.Find("Fairway").transform.parent = new GameObject("Island").transform;
		GameObject hamster = Fire();
		Host.RunSeconds(1.5f);
		// The pepper is triggered through the HUD after 1.5 s of flight.
		Hud.EnableJalapeno(Hud.m_jalBtn);
		// The Kat is built mid-shot, 12 units ahead of where the hamster is then facing. This puts
		// it in the hamster's path.
		HomingEnemy kat = Kat(hamster.transform.position + hamster.transform.forward * 12f);
		// WaitFor gives the collision up to 10 s to set the Kat exploding.
		Assert.True(WaitFor(() => kat.IsExploding(), 10f));
		Assert.Equal(1f, PlayerPrefs.GetFloat("AchievementKillTotal"));
		Host.RunSeconds(5f);
		Assert.True(kat == null);
		Host.RunSeconds(3f);
		Assert.Equal("2", Hud.GetGUICoinsText().DisplayText);
		// Running the Kat down must not count as a hamster death.
		Assert.Equal(0, HamsterLife.GetInstance().GetNumOfDeaths());
		NoScriptErrors();
	}
}
