// J20 deaths and lives: a hamster that falls in the sea (shark, blood pool) or hits a saw blade (gore or ghost) dies; the
// shot fails, a life goes when the whole course is played, the stroke counts, DeathInfo keeps where, and the game is
// over when lives run out.
using UnityEngine;
using Xunit;

public class J20_DeathsTests : GolfHoleTest
{
	// The shark the hamster's tracker spawns when it falls in the sea with violence on.
	void Shark()
	{
		GameObject shark = Host.Prefab("Shark");
		HamsterSharkDeath death = shark.AddComponent<HamsterSharkDeath>();
		shark.AddComponent<GroundClamp>();
		shark.AddComponent<AudioClipPlayer>();
		death.m_sharkFinAnim = Anim(Part<Transform>("Fin", shark).gameObject, Clip("Swim", 2f));
		death.m_cameraTransform = Part<Transform>("SharkCam", shark).gameObject;
		death.m_cameraTransform.transform.localPosition = new Vector3(0, 5, -15);
		death.m_waveTransform = Part<Transform>("WavePos", shark).gameObject;
		death.m_wavePrefab = Host.Prefab("Wave");
		death.m_wavePrefab.AddComponent<MeshTint>().m_tintMeshes = new GameObject[0];
		death.m_bloodProjectorPrefab = Host.Prefab("BloodPool");
		death.m_bloodProjectorPrefab.AddComponent<BloodPoolProjector>();
		death.m_waterGhostPrefab = Effect("WaterGhost");
		// The tracker on the ball spawns this prefab, so the shark must be fully built before the
		// shot.
		m_ball.GetComponent<HamsterTracker>().m_sharkPrefab = shark;
	}

	[Fact]
	public void J20_SharkDeathInTheSeaCostsALifeAndAStroke()
	{
		// Lives are only spent on the whole course, so it is selected here to let this death cost
		// one.
		PlayerPrefsX.SetBool("WaterWholeSelected", true);
		PlayerPrefsX.SetBool("ViolenceEnabled", true);
		m_fairwayEnd = 15f;
		SeaHole(null, Shark);
		GameObject hamster = Fire();
		Host.RunSeconds(2f);
		Assert.NotNull(GameObject.Find("Shark(Clone)"));
		Assert.False(hamster.activeSelf);
		Host.RunSeconds(4f);
		Assert.NotNull(GameObject.Find("BloodPool(Clone)"));
		Assert.True(PlayerPrefsX.GetBool("SharkShown"));
		// Six seconds in, the shark and blood pool are out but no life has gone yet.
		Assert.Equal(3, HamsterLife.GetInstance().GetNumOfLives());

		Host.RunSeconds(2.7f);
		// The life goes later, by 8.7 s.
		Assert.Equal(2, HamsterLife.GetInstance().GetNumOfLives());
		Assert.Equal(1, HamsterLife.GetInstance().GetNumOfDeaths());
		Assert.Equal("2", Hud.GetGUILivesText().DisplayText);
		// DeathInfo's private list is read by reflection. It must hold exactly one entry, the last
		// hamster position.
		Assert.Equal(new[] { GameManager.m_lastHamsterPos }, (System.Collections.Generic.List<Vector3>)Get(DeathInfo.Instance, "m_deathPositions"));
		// The hamster died below the surface, more than 1 under y = 0.
		Assert.True(GameManager.m_lastHamsterPos.y < -1f);
		Host.RunSeconds(3f);
		// The failed shot still counts: the score text moves from 1 to 2.
		Assert.Equal("2", Hud.GetGUIScoreText().DisplayText);
		Assert.Equal(AimCamera.GetInstance().camera, Manager.GetCurrentCamera());
		Assert.True(Manager.GetCannon().IsIdle());
		Assert.Null(GameObject.Find("BloodPool(Clone)"));
		Assert.Equal(1f, PlayerPrefs.GetFloat("AchievementDeathByShark"));
		// Exactly one Death event is logged per death.
		Assert.Single(Host.Logs, l => l.StartsWith("Flurry event: Death |"));
		NoScriptErrors();
	}

	// A saw blade across the shot's path, with the swapper that makes it bloody.
	static SawBladeMaterialSwapper SawBlade()
	{
		GameObject root = new GameObject("SawBladeRoot");
		root.AddComponent<AudioClipPlayer>();
		Collider blade = Box("SawBlade", new Vector3(0, 1, 12), new Vector3(6, 6, 1), 0, false, "Metal");
		blade.transform.parent = root.transform;
		blade.tag = "SawBlade";
		Child("SafePos", blade.transform).transform.position = new Vector3(0, 1, 5);
		SawBladeMaterialSwapper swapper = blade.gameObject.AddComponent<SawBladeMaterialSwapper>();
		swapper.m_bloodEffectPrefab = Effect("SawBloodEffect");
		swapper.m_bloodTransform = blade.gameObject;
		swapper.m_sawBlood = new Material((Shader)null) { name = "SawBlood" };
		swapper.m_sawRegular = new Material((Shader)null) { name = "SawRegular" };
		swapper.m_sawMesh = Make<MeshRenderer>("SawMesh", blade.transform).gameObject;
		swapper.m_sawMesh.renderer.sharedMaterial = swapper.m_sawRegular;
		return swapper;
	}

	// Gore (the sawn hamster, a bloody blade) only with violence on; else a ghost, the hint ghost when the plain one was
	// shown more than five times and gore wasn't bought.
	[Theory]
	[InlineData(true, false, 0, "SawDeath", "SawBlood")]
	[InlineData(false, true, 0, "HamsterPoof", "SawRegular")]
	[InlineData(false, false, 6, "HamsterPoofHint", "SawRegular")]
	public void J20_SawBladeKillsWithGoreOnlyWhenViolenceIsOn(bool violence, bool gorePurchased, int ghostsShown, string death, string bladeMaterial)
	{
		if (gorePurchased) Buy("goremode");
		PlayerPrefsX.SetBool("ViolenceEnabled", violence);
		PlayerPrefs.SetInt("TimesShownNormalGhost", ghostsShown);
		SawBladeMaterialSwapper saw = null;
		SeaHole(null, () => saw = SawBlade());
		Fire();
		// At most 50 frames, so a shot that misses the blade fails the next assert instead of
		// running on.
		for (int i = 0; i < 50 && HamsterTracker.GetInstance() != null; i++) Host.RunFrames(1);
		Assert.True(HamsterTracker.GetInstance() == null);
		// Exactly one of the three death effects may appear, the one named by the case.
		foreach (string effect in new[] { "SawDeath", "HamsterPoof", "HamsterPoofHint" })
			Assert.Equal(effect == death, GameObject.Find(effect + "(Clone)") != null);
		Assert.Equal(bladeMaterial, saw.m_sawMesh.renderer.sharedMaterial.name);
		// SawShown is saved only when gore was shown.
		Assert.Equal(violence, PlayerPrefsX.GetBool("SawShown"));
		// The ghost counter goes back to 0 in every case, even after the hint ghost at 6.
		Assert.Equal(0, PlayerPrefs.GetInt("TimesShownNormalGhost"));
		Assert.Equal(1, HamsterLife.GetInstance().GetNumOfDeaths());
		Host.RunSeconds(3f);
		// Three seconds later the blade is back to its regular material.
		Assert.Equal("SawRegular", saw.m_sawMesh.renderer.sharedMaterial.name);
		Assert.Equal(2, Manager.GetCurrentScore());
		NoScriptErrors();
	}

	// Lives are only spent when the whole course is played: the last one ends the game on the end-game view, with no
	// transition back to the cannon.
	[Theory]
	[InlineData(true, "EndGameViewController", true)]
	[InlineData(false, "HUD", false)]
	public void J20_LosingTheLastLifeEndsTheGame(bool wholeCourse, string controller, bool failed)
	{
		PlayerPrefsX.SetBool("WaterWholeSelected", wholeCourse);
		// One life, so this death is the last one.
		SeaHole(gm => gm.m_numberOfLives = 1, () => SawBlade());
		Fire();
		Host.RunSeconds(4f);
		Assert.Equal(failed, HamsterLife.GetInstance().GameFailed());
		Assert.Equal(controller, ActiveController);
		// Off the whole course the life is not spent and stays at 1.
		Assert.Equal(wholeCourse ? 0 : 1, HamsterLife.GetInstance().GetNumOfLives());
		// When the game is over the stroke is not added. Otherwise the score moves to 2.
		Assert.Equal(failed ? 1 : 2, Manager.GetCurrentScore());
		// After game over the cannon never becomes idle again.
		Assert.Equal(!failed, Manager.GetCannon().IsIdle());
	}
}
