// J36 Endless pepper runner: the game manager in endless-pepper mode, the fly-through whose end starts the run, the
// hamster steered with the Left/Right buttons over generated path pieces, death by a hazard, the pepper tally.
using UnityEngine;
using Xunit;

/// <summary>
/// Each test builds the scene through Build, which registers a builder, loads it and then runs 7.5
/// seconds of game time, so the run has already begun when a test starts asserting.
/// </summary>
public class J36_EndlessPepperTests : MinigameTest
{
	/// <summary>
	/// Assigned inside the scene builder, so it is only set once Host.LoadScene has run that
	/// builder; the tests later read its count-up text and call SelectCourse on it.
	/// </summary>
	PepperTally m_tally;

	// A straight piece from its start connection along +z: ground on layer 8 and the safe zone over it.
	static EPPathPiece Piece(GameObject root, float length, bool start, params EPPathPiece.ObstacleLayout[] layouts)
	{
		EPPathPiece piece = root.AddComponent<EPPathPiece>();
		piece.m_startPath = start;
		piece.m_straight = true;
		piece.m_bottom = new GameObject[0];
		piece.m_sideAnims = new Animation[0];
		piece.m_sideIntroAnimClips = new AnimationClip[0];
		piece.m_obstacleLayouts = layouts;
		piece.m_startConnection = Child("Start", root.transform).transform;
		GameObject end = Child("End", root.transform);
		// The single end connection sits length units along local +z from the start connection at
		// the root, so the next piece can attach where this one ends.
		end.transform.localPosition = new Vector3(0, 0, length);
		piece.m_endConnections = new[] { end.transform };
		piece.m_anim = root.AddComponent<Animation>();
		piece.m_introAnimClips = new[] { new AnimationClip("Rise", 0.2f) };
		// The ground box is centred half a unit down, so its top is at y 0, and it is centred at
		// length/2, so it spans z 0 to length; with length 300 it covers z 0 to 300 and x -20 to
		// 20.
		Box("Ground", new Vector3(0, -0.5f, length / 2), new Vector3(40, 1, length), "Fairway", root.transform).gameObject.layer = 8;
		// The trigger is 4 high from y 0 to 4 and as wide and long as the ground; the SteerOff
		// case steers the hamster out across its side.
		Collider zone = Box("SafeZone", new Vector3(0, 2, length / 2), new Vector3(40, 4, length), null, root.transform);
		zone.isTrigger = true;
		zone.tag = "RespawnZone";
		return piece;
	}

	// A layout with one hazard at z along a piece.
	static EPPathPiece.ObstacleLayout Layout(Transform piece, GameObject hazard, float z)
	{
		EPPieceLayout layout = Make<EPPieceLayout>("Layout", piece);
		GameObject at = Child("At", layout.transform);
		// The position is set in world space at build time, so z counts along the piece only while
		// the piece root is at the origin, as the new StartPiece object is.
		at.transform.position = new Vector3(0, 0, z);
		layout.m_obstacles = new[] { hazard };
		layout.m_spawnTransform = new[] { at.transform };
		return new EPPathPiece.ObstacleLayout { layout = layout };
	}

	static GameObject Obstacle()
	{
		GameObject rock = Host.Prefab("Rock");
		// The face is 40 wide, the full width of the ground, so the hamster cannot steer round it
		// within the path.
		Box("RockFace", new Vector3(0, 1, 0), new Vector3(40, 2, 1), "Stone", rock.transform).tag = "Obstacle";
		return rock;
	}

	// The endless pepper scene; its fly-through clip ends with the event that turns the camera behind the hamster.
	void Build(GameObject hazard, bool onNextPiece = false)
	{
		Host.RegisterScene("EndlessPepperMinigame", () =>
		{
			Core("IntroController");
			Controller("IntroController");
			HUD hud = List<HUD>("HUD");
			Transform view = Controller("HUD", hud).transform;
			hud.m_livesView = Make<GUIViewTexture>("Lives", view);
			hud.m_leftFlagIndicator = Make<GUIViewTexture>("LeftFlag", view);
			hud.m_rightFlagIndicator = Make<GUIViewTexture>("RightFlag", view);
			hud.m_parachuteBtn = Make<GUIViewButton>("Parachute", view);
			hud.m_jalBtn = Make<GUIViewButton>("Jalapeno", view);
			hud.m_rocketBtn = Make<GUIViewButton>("Rocket", view);
			hud.m_glueBtn = Make<GUIViewButton>("Glue", view);
			hud.m_distanceText = Text("Distance", view);
			hud.m_coinsText = Text("Coins", view);
			m_tally = List<PepperTally>("Tally");
			m_tally.gameObject.AddComponent<AudioClipPlayer>();
			Transform tally = Controller("EndGameTally", m_tally).transform;
			// Each tally text field is filled by name with a Text child of the same name, so
			// adding a field here needs no other change.
			foreach (string f in new[] { "m_distText", "m_coinText", "m_coinsCountUpText", "m_killText", "m_killsCountUpText", "m_totalCountUpText", "m_bestText", "m_newText" })
				Set(m_tally, f, Text(f, tally));
			m_tally.m_buttons = new[] { Make<GUIViewButton>("Replay", tally) };

			// Only found later by name: the main test checks that it is deactivated once the
			// hamster has left the start piece.
			new GameObject("StartPipe");
			GameObject render = new GameObject("RenderCamera");
			foreach (string n in new[] { "Star", "Death", "Circle" }) Child(n, render.transform);
			GameManager game = Make<GameManager>("GameManager");
			game.m_isEndlessPepper = true;
			game.gameObject.AddComponent<BaseScreenTransition>().m_material = new Material((Shader)null);
			GolfHoleTest.Cameras(game, 1f);
			game.m_flyThroughAnimClip.AddEvent(new AnimationEvent { time = 1f, functionName = "RotateToBehindCannon" });

			GameObject start = new GameObject("StartPiece");
			EPManager ep = Make<EPManager>("EPManager");
			GameObject next = Host.Prefab("StraightPiece");
			EPPathPiece.ObstacleLayout[] none = new EPPathPiece.ObstacleLayout[0];
			// The hazard goes on the start piece at z 220 unless onNextPiece is set, and then on
			// the generated piece at z 50; Build(null) leaves both pieces empty.
			ep.m_startPiece = Piece(start, 300, true, hazard != null && !onNextPiece ? new[] { Layout(start.transform, hazard, 220) } : none);
			// The piece prefab is the only entry, so every generated piece is a copy of this
			// 300-long straight.
			ep.m_pathPieces = new[] { Piece(next, 300, false, onNextPiece ? new[] { Layout(next.transform, hazard, 50) } : none).gameObject };
			ep.m_topObstacles = new GameObject[0];
			ep.m_followCameraPrefab = GolfHoleTest.CameraPrefab<EPFollowCamera>("EPFollowCamera");
			// One ValidConnections instance that allows only straights is shared by all four
			// connection kinds, so every choice yields a straight piece.
			ep.m_straightConnections = ep.m_splitConnections = ep.m_turnConnections = ep.m_hillConnections = new EPManager.ValidConnections { m_straight = true };

			GameObject go = new GameObject("Hamster");
			go.tag = "Hamster";
			// At (0, 2, 5) the hamster starts above the ground's top at y 0 and inside the safe
			// zone, which spans y 0 to 4 and z 0 to 300.
			go.transform.position = new Vector3(0, 2, 5);
			go.AddComponent<Rigidbody>();
			go.AddComponent<SphereCollider>().radius = 0.25f;
			go.AddComponent<AudioClipPlayer>();
			go.AddComponent<EPGroundFollow>();
			EPHamster hamster = go.AddComponent<EPHamster>();
			hamster.m_target = Child("Model", go.transform);
			Clips(hamster.m_target, "ball", "EatFreakOut", "Sprint");
			foreach (string n in new[] { "eyeballs", "l_b_eLid", "l_t_eLid", "r_b_eLid", "pCylinder1" }) Child(n, hamster.m_target.transform).AddComponent<MeshRenderer>();
			hamster.m_death = Make<EPDeathCollider>("Death", go.transform);
			// The three death-effect prefabs are set by field name, each a separate prefab named
			// after its field.
			foreach (string f in new[] { "m_hamsterPoofEffectPrefab", "m_hamsterGhostPrefab", "m_hamsterPoofEffectHintPrefab" }) Set(hamster.m_death, f, Host.Prefab(f));
			hamster.m_backAttach = Child("Back", go.transform).transform;
			hamster.m_mouthAttach = Child("Mouth", go.transform).transform;
			foreach (string f in new[] { "m_pepperChunksEating", "m_pepperChunks", "m_freakOutParticle", "m_flameBurst" }) Set(hamster, f, Host.Prefab(f));
			hamster.m_fire = Host.Prefab("Fire");
			hamster.m_fire.AddComponent<ParticleSystem>();
			hamster.m_boostShere = Child("BoostSphere", go.transform);
			hamster.m_boostFadeWarning = Make<ParticleSystem>("BoostWarning", go.transform);
			hamster.m_ballgroundEffect = Make<ParticleSystem>("BallGround", go.transform);
		});
		Host.LoadScene("EndlessPepperMinigame");
		Host.RunSeconds(7.5f);
	}

	static void Steer(string button, float seconds)
	{
		// The button is released only after the run, so it is held for exactly the given span of
		// game time.
		Host.SetButton(button, true);
		Host.RunSeconds(seconds);
		Host.SetButton(button, false);
	}

	[Fact]
	public void J36_RunnerSteersAlongGeneratedPathUntilARockEndsTheRunAndTheTallySavesBest()
	{
		// The rock goes on the generated piece, so the run has to carry on past the start piece to
		// reach it.
		Build(Obstacle(), true);
		GameObject startPiece = GameObject.Find("StartPiece"), startPipe = GameObject.Find("StartPipe");
		Transform hamster = EPHamster.GetInstance().transform;
		Assert.Equal("HUD", m_core.ActiveController.name);
		Assert.True(EPFollowCamera.GetInstance().gameObject.activeSelf);
		Steer("Left", 0.1f);
		Assert.True(hamster.forward.x < -0.1f);
		Steer("Right", 0.1f);
		Assert.True(Mathf.Abs(hamster.forward.x) < 0.05f);
		Host.RunSeconds(2f);
		Assert.True(EPManager.GetInstance().GetDistanceTraveled() > 5);
		Assert.Equal("" + EPManager.GetInstance().GetDistanceTraveled(), HUD.GetInstance().GetGUIDistText().DisplayText);
		// Two pieces: the start piece and one generated copy of the prefab.
		Assert.Equal(2, Object.FindObjectsOfType(typeof(EPPathPiece)).Length);

		// Onto the next piece: the start piece and its pipe go; then the rock beyond.
		Host.RunSeconds(7f);
		Assert.True(EPManager.GetInstance().IsGameOver());
		int distance = EPManager.GetInstance().GetDistanceTraveled();
		// The range brackets z 350, the start piece's length of 300 plus the rock's 50, so the
		// hamster has stopped a little short of the rock.
		Assert.InRange(hamster.position.z, 330f, 355f);
		// Unity's overloaded == reports a destroyed object as null, which is how the removal of
		// the start piece shows.
		Assert.True(startPiece == null);
		Assert.False(startPipe.activeSelf);
		Host.RunSeconds(10f);
		Assert.Equal("EndGameTally", m_core.ActiveController.name);
		// The tally's total and the HUD both show the same integer distance that was read at game
		// over.
		Assert.Equal("" + distance, m_tally.m_totalCountUpText.DisplayText);
		Assert.Equal("" + distance, HUD.GetInstance().GetGUIDistText().DisplayText);
		Assert.Equal(distance, PlayerPrefs.GetInt("EndlessPepperMinigameHoleBest"));
		m_tally.SelectCourse(null);
		Host.RunSeconds(3f);
		Assert.Equal("SelectCourseScreen", Application.loadedLevelName);
		NoScriptErrors();
	}

	// Death ends the run, besides a rock: a crab met without a boost, or steering off the path's safe zone. The
	// distance stops with it.
	[Theory]
	[InlineData("Crab")]
	[InlineData("SteerOff")]
	public void J36_DeathEndsTheRunIntoTheTally(string hazard)
	{
		// The crab rig's root, the crab's parent, is the object that is placed in the start
		// piece's layout at z 220.
		Build(hazard == "Crab" ? Crab<EPCrab>("CrabRig", new Vector3(8, 2, 1), 3).transform.parent.gameObject : null);
		Assert.False(EPManager.GetInstance().IsGameOver());
		if (hazard == "SteerOff") Steer("Left", 1f);
		// This polls in 0.1 second steps for at most 7 seconds and stops at the first frame that
		// reports game over.
		for (int i = 0; i < 70 && !EPManager.GetInstance().IsGameOver(); i++) Host.RunSeconds(0.1f);
		Assert.True(EPManager.GetInstance().IsGameOver());
		int distance = EPManager.GetInstance().GetDistanceTraveled();
		Host.RunSeconds(3f);
		Assert.Equal("EndGameTally", m_core.ActiveController.name);
		// The distance may still rise by one after game over, so the check allows distance or
		// distance + 1.
		Assert.InRange(EPManager.GetInstance().GetDistanceTraveled(), distance, distance + 1);
		NoScriptErrors();
	}
}
