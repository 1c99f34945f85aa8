// A golf hole ("Water1", par 3) as its scene would hold it, for the golf jobs (J12-J27, J30, J32): GameManager with its
// prefabs (cannon, cameras, drop zone, hamster ball with its items and deaths, putting hamster), the start pipe, the iris
// transition, the managers (stats, lives, deaths, achievements, Flurry, music), GUIViewCore with the HUD, the tally,
// end-game, pause and tutorial screens, and the ground: the course (a fairway and a green on the ground layer with the
// physic materials the code tests, the putting zone and plane, the hole with its flag) or, for the hazard tests, one long
// fairway over the sea.
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

public abstract class GolfHoleTest : HostTest
{
	protected const int GroundLayer = 8, CannonLayer = 24, FireButtonLayer = 25, PuttingPlaneLayer = 20, CameraTerrainLayer = 21;
	protected static readonly Vector3 HolePos = new Vector3(6f, 0.25f, 112f);
	protected const float FlythroughLength = 20f;
	// The sea hole's fairway (where it ends, its physic material), the hamster ball prefab, the GUI core.
	protected static float m_fairwayEnd;
	protected static string m_fairwayMaterial;
	protected static GameObject m_ball;
	static GUIViewCore m_core;

	// A fresh player: the game's statics (other tests' holes and equipped items leave them set) as they start.
	protected GolfHoleTest()
	{
		GameManager.m_hasHatEquipped = GameManager.m_hasTrailEquipped = GameManager.m_hasHamsterSkinEquipped = false;
		HamsterTracker.m_isFlying = HamsterTracker.m_isPutting = Putting.m_isPutting = Putting.m_jalapenoEnabled = Parachute.m_isParachuting = false;
		HoleController.m_hitHole = false;
		// Defaults for the sea hole. A test may change them after construction and before SeaHole,
		// because BuildHole reads them only when the scene is built.
		m_fairwayEnd = 350f;
		m_fairwayMaterial = "Fairway";
	}

	protected static GameManager Manager { get { return GameManager.GetInstance(); } }
	protected static HUD Hud { get { return HUD.GetInstance(); } }
	protected static Camera Current { get { return Manager.GetCurrentCamera(); } }
	protected static string ActiveController { get { return MonoSingleton<GUIViewCore>.Instance.ActiveController.name; } }
	protected static AimCannon Cannon { get { return Manager.GetCannon(); } }

	// The hole loads as the level "Water1" and plays until the cannon is ready (the fly-through tapped away).
	protected static void LoadHole(Action<GameManager> set = null)
	{
		Host.RegisterScene("Water1", () => BuildHole("FlythroughHUD", false, set, null));
		Host.LoadScene("Water1");
		Host.RunSeconds(1.5f);
	}

	protected static void StartHole(Action<GameManager> set = null)
	{
		LoadHole(set);
		// At 1.5 s the 20 s fly-through clip is still running, so the tap is what ends it.
		Host.Tap(new Vector2(500, 300));
		Host.RunSeconds(8f);
	}

	// Loads a hole with its par (set: inspector values before Awake; extras: more scene objects; sea: the sea hole), then
	// readies the cannon as the end of the hole's start does (the dropped hamster reaches the drop zone) and runs until the
	// HUD or a tutorial is up.
	protected static GameManager ReadyHole(string scene, int par, Action<GameManager> set = null, Action extras = null, bool sea = false)
	{
		// Stored before the load so the hole finds them when it starts. Par 3 on "Water1" is the
		// string "3" under "Water1ParExpected".
		PlayerPrefs.SetString(scene + "ParExpected", "" + par);
		PlayerPrefs.SetFloat(scene + "TimeParVal", 60f);
		Host.RegisterScene(scene, () => BuildHole("IntroController", sea, set, extras));
		Host.LoadScene(scene);
		Host.RunSeconds(0.2f);
		// Called directly instead of waiting for the pipe hamster to fall into the drop zone.
		Manager.DropzoneToCannon();
		Host.RunSeconds(3.5f);
		return Manager;
	}

	protected static GameManager SeaHole(Action<GameManager> set = null, Action extras = null) { return ReadyHole("Water1", 3, set, extras, true); }

	// The course hole with its par, ready with the HUD up.
	protected static GameManager LoadHole(string scene, int par, Action<GameManager> set = null)
	{
		GameManager gm = ReadyHole(scene, par, set);
		Assert.Equal("HUD", ActiveController);
		return gm;
	}

	// Plays the strokes before the last one (4 s of play), then the last shot's hamster drops into the hole.
	protected static GameManager PlayHole(string scene, int par, int strokes, Action<GameManager> set = null)
	{
		GameManager gm = LoadHole(scene, par, set);
		// Counts from 1, so strokes - 1 are added: 4 strokes add 3, and the dropped hamster is the
		// fourth. With 1 or fewer, none is added.
		for (int i = 1; i < strokes; i++) gm.IncrementScore();
		Host.RunSeconds(4f);

		GameObject hamster = new GameObject("HamsterBall");
		hamster.tag = "Hamster";
		hamster.AddComponent<SphereCollider>().radius = 0.25f;
		hamster.AddComponent<Rigidbody>();
		// 0.75 m over the hole puts it at y 1.0. The hole's trigger spans y 0 to 0.5, and the ball
		// falls into it under gravity within the 0.5 s run.
		hamster.transform.position = HolePos + Vector3.up * 0.75f;
		// Made the manager's current hamster, as a fired ball would be.
		gm.SetCurrentHamster(hamster);
		Host.RunSeconds(0.5f);
		Assert.True(HoleController.m_hitHole);
		return gm;
	}

	/// <summary>
	/// Up to two decimals with trailing zeros dropped: (1.234, 0, 5.5) gives "(1.23, 0, 5.5)".
	/// </summary>
	protected static string V(Vector3 v) { return string.Format("({0:0.##}, {1:0.##}, {2:0.##})", v.x, v.y, v.z); }

	protected static Vector2 OnScreen(Vector3 world)
	{
		Vector3 p = Current.WorldToScreenPoint(world);
		// The depth (z) is dropped.
		return new Vector2(p.x, p.y);
	}

	// Runs frames until the condition holds (true) or the time is up (false).
	protected static bool WaitFor(Func<bool> condition, float maxSeconds)
	{
		// The condition is checked before each frame, so one that is already true costs no frame.
		// With maxSeconds of zero or less it is checked once.
		for (float t = 0f; t < maxSeconds; t += Host.FrameTime)
		{
			if (condition()) return true;
			Host.RunFrames(1);
		}
		// A last check, so a condition that turns true on the final frame still counts.
		return condition();
	}

	// A finger (the mouse) pressed at a screen point, moved by an offset over some frames, then lifted.
	protected static void Drag(Vector2 from, Vector2 by, int frames = 10)
	{
		Host.SetMouse(from, true);
		// Held still for two frames first, so the press lands at from before any movement.
		Host.RunFrames(2);
		// Step i moves i/frames of the offset (with 10 frames, step 5 is halfway), and the last
		// step reaches from + by exactly. With frames of zero the loop is skipped and the finger
		// lifts at once at from + by.
		for (int i = 1; i <= frames; i++) { Host.SetMouse(from + by * ((float)i / frames), true); Host.RunFrames(1); }
		Host.SetMouse(from + by, false);
		Host.RunFrames(1);
	}

	// Points the barrel up by some degrees, as the player's drag on the cannon does.
	protected static void Aim(float degreesUp)
	{
		// Sets rather than adds: each call replaces the last aim and zeroes the yaw. A negative x
		// angle tilts the barrel's forward upward.
		Cannon.transform.localRotation = Quaternion.Euler(-degreesUp, 0, 0);
	}

	// Holds the cannon's fire button for some seconds and lets go (or keeps holding when release is false), then runs frames.
	protected static GameObject Fire(float holdSeconds = 0.5f, bool release = true, int frames = 2)
	{
		// Found by the name Launcher gives it and projected through the current camera, so the
		// button must be in that camera's view.
		Vector2 button = OnScreen(Cannon.transform.Find("FireButton").position);
		Host.SetMouse(button, true);
		Host.RunSeconds(holdSeconds);
		// Without the release the button stays down into whatever input the test sends next.
		if (release) Host.SetMouse(button, false);
		Host.RunFrames(frames);
		return Manager.GetCurrentHamster();
	}

	// Putting: grabs the hamster's tail 2 m behind it on the putting plane and pulls it back to pullBack metres.
	protected static void Putt(float pullBack)
	{
		Transform putt = Putting.GetInstance().transform;
		// A pullBack under 2 puts the pull ahead of the grab, moving the tail forward instead of
		// back.
		Vector3 grab = putt.position - putt.forward * 2f, pull = putt.position - putt.forward * pullBack;
		// 0.55 is the top of the putting plane, whose 0.1 m box is centred at y 0.5.
		grab.y = pull.y = 0.55f;
		Host.SetMouse(OnScreen(grab), true);
		Host.RunFrames(2);
		Host.SetMouse(OnScreen(pull), true);
		Host.RunFrames(5);
		Host.SetMouse(OnScreen(pull), false);
		Host.RunFrames(1);
	}

	static void BuildHole(string intro, bool sea, Action<GameManager> set, Action extras)
	{
		Host.DefineLayer("PuttingPlane", PuttingPlaneLayer);
		Host.DefineLayer("CameraTerrain", CameraTerrainLayer);
		// The ground layer also answers to this name, so raycasts by that name hit the fairway and
		// green.
		Host.DefineLayer("WorldCollisionRaycast", GroundLayer);
		Host.DefineLayer("Hamster", 10);
		// The putting tutorial counts as already shown.
		PlayerPrefsX.SetBool("ShownPuttingTutorial", true);
		Make<HamsterLife>("HamsterLife");
		Make<AchievementManager>("AchievementManager");
		Make<FlurryManager>("FlurryManager");
		Make<AudioManager>("AudioManager").gameObject.AddComponent<AudioSource>();
		Make<DeathInfo>("DeathInfo").m_deathMarkerPrefab = Effect("DeathMarker");

		// GUI: the intro controller the hole starts on, the fly-through's, the HUD, the tally, end-game, pause and tutorial
		// screens
		m_core = J09_CourseSelectTests.Menu(intro);
		m_core.StartController = J09_CourseSelectTests.Plain(m_core, "IntroController");
		foreach (string name in new[] { "FlythroughHUD", "AvoidObstaclesTutorialController", "BackspinTutorialController", "PuttingTutorialController" })
			J09_CourseSelectTests.Plain(m_core, name);
		HUD hud = Screen<HUD>("HUD");
		hud.m_guiCoin.name = "HUD_Coin";
		hud.m_scoreText.name = "ShotsValLight";
		// One empty array, shared by both reactions.
		hud.m_guiCoin.gameObject.AddComponent<CollectReaction>().m_hudAnims = hud.m_scoreText.gameObject.AddComponent<CollectReaction>().m_hudAnims = new GameObject[0];
		TallyScreenController tally = Screen<TallyScreenController>("TallyScreenController", 1, "Increment_Once", "Increments_Once", "Decrement_Once", "Tally_Once");
		tally.m_buttons = new[] { tally.m_menuBtn, tally.m_replayBtn };
		Screen<EndGameViewController>("EndGameViewController", 1, "GameOver_Once");
		Screen<PauseMenuController>("PauseScreen");
		// Four texture screens: each GUIViewTexture array on the tutorial gets four entries.
		Screen<LookCamTutorial>("LookCamTutorialController", 4, "StepComplete_Once");

		// The screen-transition iris: each shape's close and open animations tell BaseScreenTransition when they end
		GameObject render = new GameObject("RenderCamera");
		render.AddComponent<Camera>();
		foreach (string shape in new[] { "Star", "Death", "Circle" })
			Anim(Make<IrisBehavior>(shape, render.transform).gameObject, Clip("IrisScaleDown", 0.5f, "IrisClosed"), Clip("IrisScaleDownNoRot", 0.5f, "IrisClosed"), Clip("IrisScaleUp", 0.5f, "IrisOpen"));

		if (sea)
		{
			MeshFilter water = Make<MeshFilter>("sea");
			// Four vertices, all at the origin.
			water.mesh = new Mesh { vertices = new Vector3[4] };
			water.transform.position = new Vector3(0, -1, 0);
			water.gameObject.AddComponent<ModifyVerts>().m_amplitude = 0;
			// The box spans z from -400 to m_fairwayEnd (350 gives centre -25, length 750), x from
			// -400 to 400, and y from -10 to 0, so its top lies a metre over the sea.
			Box("Fairway", new Vector3(0, -5, (m_fairwayEnd - 400) / 2), new Vector3(800, 10, m_fairwayEnd + 400), GroundLayer, false, m_fairwayMaterial);
		}
		else
		{
			// Fairway z -20 to 80 and green 80 to 140, both topped at y 0, so the hole at z 112
			// lies on the green.
			Box("Fairway", new Vector3(0f, -0.5f, 30f), new Vector3(40f, 1f, 100f), GroundLayer, false, "Fairway");
			Box("Green", new Vector3(0f, -0.5f, 110f), new Vector3(40f, 1f, 60f), GroundLayer, false, "Green");
			// The putting zone trigger covers the green from y -1 to 3. The putting plane is a 0.1
			// m slab at y 0.5.
			Box("PuttingZone", new Vector3(0f, 1f, 110f), new Vector3(40f, 4f, 60f), 0, true);
			Box("PuttingPlane", new Vector3(0f, 0.5f, 110f), new Vector3(40f, 0.1f, 60f), PuttingPlaneLayer, true);
			// A slab from y 9 to 10 over x -100 to 100 and z -100 to 200.
			Box("CameraTerrain", new Vector3(0f, 9.5f, 50f), new Vector3(200f, 1f, 300f), CameraTerrainLayer, true);

			// The hole's trigger spans x 5.5 to 6.5, y 0 to 0.5 and z 111.5 to 112.5.
			HoleController hole = Box("Hole", HolePos, new Vector3(1f, 0.5f, 1f), 0, true).gameObject.AddComponent<HoleController>();
			hole.gameObject.AddComponent<HoleExcitement>();
			Sounds(hole, "CrowdYay_Once", "CrowdOoh_Once", "CrowdAww_Once");
			FlagpoleBehavior flag = Make<FlagpoleBehavior>("Flagpole");
			flag.transform.position = HolePos;
			flag.m_flag = Model("FlagModel", flag.transform);
			flag.m_pole = Model("PoleModel", flag.transform);
			Anim(flag.gameObject, "Idle", "IdleLook", "IdleWave", "PopIn", "PopOut");
			Sounds(flag, "PopIn_Once", "PopOut_Once");
		}

		// The pipe the hole starts from, spitting the pipe hamster (or a warped one) out
		PipeSystem pipe = Make<PipeSystem>("StartPipe");
		// On the fairway in both holes, since the course fairway starts at z -20.
		pipe.transform.position = new Vector3(0f, 0f, -4f);
		Anim(pipe.gameObject, Clip("StartPipeSpawnHamster", 0.5f, "SpawnPipeHamster"), Clip("SpawnWarpedHamster", 0.5f, "SpawnWarpedHamster"));
		pipe.m_pipeAnim = Anim(Child("Pipe", pipe.transform), "Up", "Down");
		pipe.m_startSpawnPoint = Child("SpawnPoint", pipe.transform);
		// The hamster comes out 3 m above the pipe.
		pipe.m_startSpawnPoint.transform.localPosition = new Vector3(0f, 3f, 0f);
		GameObject pipeHamster = Host.Prefab("PipeHamster");
		pipeHamster.tag = "Hamster";
		pipeHamster.AddComponent<Rigidbody>();
		pipeHamster.AddComponent<SphereCollider>();
		pipe.m_hamsterGameObject = pipeHamster;
		Sounds(pipe, "Up_Once", "Down_Once", "Pop_Once", "Exit_Once");

		GameManager gm = Make<GameManager>("GameManager");
		gm.gameObject.AddComponent<BaseScreenTransition>().m_material = new Material((Shader)null);
		Sounds(gm, "Par_Once", "Birdie_Once", "Eagle_Once", "Albatross_Once", "Bogey_Once", "DBogey_Once", "TBogey_Once", "Condor_Once");
		gm.m_launcherPrefab = Launcher(sea);
		gm.m_hamsterPuttPrefab = PuttHamster();
		Cameras(gm, FlythroughLength);
		AimCamera aim = gm.m_aimCameraPrefab.GetComponent<AimCamera>();
		aim.m_offsetDist = 8f; aim.m_offset = new Vector3(0f, 3f, 0f); aim.m_targetOffset = new Vector3(0f, 1f, 0f);
		aim.m_puttingOffsetDist = 5f; aim.m_puttingOffset = new Vector3(0f, 2.5f, 0f);
		gm.m_followCameraPrefab.GetComponent<FollowCamera>().m_speedWind = gm.m_followCameraPrefab.gameObject.AddComponent<ParticleSystem>();
		gm.m_dropAreaPrefab = Host.Prefab("DropArea");
		gm.m_dropAreaPrefab.AddComponent<HamsterDrop>();
		gm.m_dropAreaPrefab.AddComponent<Collider>().isTrigger = true;
		gm.m_dropAreaPrefab.collider.size = new Vector3(4f, 6f, 4f);
		gm.m_objectsToDestroyWhenPutting = new GameObject[0];
		foreach (FieldInfo f in typeof(GameManager).GetFields())
			if (f.FieldType == typeof(Texture)) f.SetValue(gm, new Texture { name = f.Name });
		// set runs after every default above so its values win. extras come last, into an
		// otherwise finished scene.
		if (set != null) set(gm);
		if (extras != null) extras();
	}

	// The game manager's camera prefabs, the fly-through's clip of its length.
	internal static void Cameras(GameManager gm, float flythrough)
	{
		gm.m_aimCameraPrefab = CameraPrefab<AimCamera>("AimCamera");
		gm.m_followCameraPrefab = CameraPrefab<FollowCamera>("FollowCamera");
		gm.m_pipeCameraPrefab = CameraPrefab<PipeCamera>("PipeCamera");
		gm.m_rotationCameraPrefab = CameraPrefab<RotationCamera>("RotationCamera");
		gm.m_freeLookCameraPrefab = CameraPrefab<FreeLookCamera>("FreeLookCamera");
		gm.m_flyThroughCameraPrefab = CameraPrefab<FlythroughCamera>("FlythroughCamera");
		gm.m_flyThroughCameraPrefab.gameObject.AddComponent<Animation>();
		// The clip is as long as the fly-through: 20 s through FlythroughLength.
		gm.m_flyThroughAnimClip = new AnimationClip("Flythrough", flythrough);
		gm.m_eventCameraPrefab = CameraPrefab<EventCamera>("EventCamera");
		gm.m_dramaCatPrefab = CameraPrefab<DramaCatCamera>("DramaCatCamera");
		gm.m_GUICamera = CameraPrefab<GUICamera>("GUICamera");
	}

	internal static Camera CameraPrefab<T>(string name) where T : Component
	{
		GameObject go = Host.Prefab(name);
		go.AddComponent<T>();
		// The Camera is returned, so each prefab field holds a camera whose object also carries T.
		return go.AddComponent<Camera>();
	}

	// The cannon: the barrel (layer 24) to drag, the fire button (layer 25), the fire point, the model's animations, its
	// base following the ground (the sea hole's a metre over it, firing from a metre over the base).
	static GameObject Launcher(bool sea)
	{
		GameObject launcher = Host.Prefab("Launcher");
		launcher.tag = "Cannon";
		AimCannon cannon = launcher.AddComponent<AimCannon>();
		Sounds(cannon, "Rotate_Loop", "MoveCannon_Once", "ChargingShot_Once", "HeavyShot_Once");
		// The barrel is solid (not a trigger) on the cannon layer, which the drag hits. The fire
		// button is a trigger 2.5 m to the side.
		Box("Barrel", new Vector3(0f, 0.5f, 0f), Vector3.one, CannonLayer, false).transform.parent = launcher.transform;
		Box("FireButton", new Vector3(2.5f, 0f, 0f), Vector3.one, FireButtonLayer, true).transform.parent = launcher.transform;
		cannon.m_firePos = Child("FirePos", launcher.transform).transform;
		cannon.m_firePos.localPosition = sea ? new Vector3(0f, 1f, 1.5f) : new Vector3(0f, 0.5f, 2.5f);
		cannon.m_cannonAnim = Anim(Child("CannonModel", launcher.transform), "Fire", "Idle");
		cannon.m_aimProjector = Make<Projector>("AimProjector", launcher.transform);
		cannon.m_cannonBasePrefab = Host.Prefab("CannonBase");
		cannon.m_cannonBasePrefab.AddComponent<GroundClamp>().m_heightOffset = sea ? 1f : 0.5f;
		cannon.m_muzzleBurstEffectPrefab = Effect("MuzzleBurst");
		// Kept in m_ball as well, so tests can reach the flying hamster prefab.
		cannon.m_hamsterBallPrefab = m_ball = HamsterBall();
		return launcher;
	}

	// The flying hamster: a ball that travels straight (no gravity) for the shot's linear distance, then falls; its items
	// (parachute, pepper, rocket, glue) and the deaths it can meet.
	static GameObject HamsterBall()
	{
		GameObject ball = Host.Prefab("HamsterBall");
		ball.tag = "Hamster";
		ball.AddComponent<Rigidbody>().useGravity = false;
		ball.AddComponent<SphereCollider>();
		ball.AddComponent<AttachObject>();
		HamsterTracker tracker = ball.AddComponent<HamsterTracker>();
		Sounds(tracker, "GrassHit_Once", "GrassRoll_Once", "SpinSwipe_Once", "Flying_Loop");
		GameObject mesh = tracker.m_hamsterMesh = HamsterModel(ball.transform);
		tracker.m_grassCollideEffectPrefab = tracker.m_woodCollideEffectPrefab = tracker.m_stoneCollideEffectPrefab = tracker.m_metalCollideEffectPrefab = Effect("HitEffect");
		tracker.m_waterSplashPrefab = Effect("Splash");
		tracker.m_waterGhostPrefab = Effect("WaterGhost");
		tracker.m_waterGhostHintPrefab = Effect("WaterGhostHint");
		tracker.m_jalapenoObjects = new GameObject[0];
		foreach (FieldInfo f in typeof(HamsterTracker).GetFields())
			if (f.FieldType == typeof(GameObject) && f.GetValue(tracker) == null) f.SetValue(tracker, Effect());
		SwipeSpinDirection spin = ball.AddComponent<SwipeSpinDirection>();
		spin.m_spinGrassPrefab = spin.m_spinWoodPrefab = spin.m_spinStonePrefab = spin.m_spinMetalPrefab = Effect("SpinDust");
		Parachute parachute = ball.AddComponent<Parachute>();
		parachute.m_attachPoint = Part<Transform>("ParachuteAttach", ball);
		parachute.m_parachuteObj = Effect("Parachute");
		Anim(parachute.m_parachuteObj, Clip("Open", 1f), Clip("Idle", 1f), Clip("Detach", 0.5f));
		parachute.m_windParticles = Effect("ParachuteWind");
		JalapenoController jalapeno = ball.AddComponent<JalapenoController>();
		jalapeno.m_hamster = mesh;
		jalapeno.m_mouthAttach = Part<Transform>("Mouth", ball);
		jalapeno.m_backAttach = Part<Transform>("Back", ball);
		jalapeno.m_fire = jalapeno.m_pepperChunks = jalapeno.m_pepperChunksEating = jalapeno.m_freakOutParticle = jalapeno.m_flameBurst = jalapeno.m_jalSmoke = jalapeno.m_smack = Effect("PepperEffect");
		RocketItem rocket = ball.AddComponent<RocketItem>();
		rocket.m_warning = Part<ParticleSystem>("Warning", ball);
		rocket.m_rocketTransform = Part<Transform>("RocketPos", ball);
		rocket.m_rocketPrefab = Host.Prefab("Rocket");
		rocket.m_rocketPrefab.AddComponent<Rigidbody>().isKinematic = true;
		rocket.m_rocketPrefab.AddComponent<Collider>().isTrigger = true;
		rocket.m_rocketPrefab.collider.material = new PhysicMaterial("Metal");
		rocket.m_rocketPrefab.AddComponent<GroundSampler>();
		RocketBehavior rocketBody = rocket.m_rocketPrefab.AddComponent<RocketBehavior>();
		rocketBody.m_tail = Part<Transform>("Tail", rocket.m_rocketPrefab).gameObject;
		rocketBody.m_smoke = Part<ParticleSystem>("Smoke", rocket.m_rocketPrefab);
		rocketBody.m_explode = Part<ParticleSystem>("Explode", rocket.m_rocketPrefab);
		rocketBody.m_waterSplashPrefab = Effect("Splash");
		ball.AddComponent<StopItem>().m_glueBlob = Effect("GlueBlob");
		HamsterCollider deaths = ball.AddComponent<HamsterCollider>();
		deaths.m_sawDeathPrefab = Effect("SawDeath");
		deaths.m_hamsterGhostPrefab = Effect("HamsterGhost");
		deaths.m_hamsterPoofEffectPrefab = Effect("HamsterPoof");
		deaths.m_hamsterPoofEffectHintPrefab = Effect("HamsterPoofHint");
		return ball;
	}

	static GameObject PuttHamster()
	{
		GameObject putt = Host.Prefab("HamsterPutt");
		putt.tag = "Hamster";
		putt.AddComponent<Rigidbody>();
		putt.AddComponent<SphereCollider>();
		putt.AddComponent<GroundClamp>().m_heightOffset = 0.5f;
		Putting putting = putt.AddComponent<Putting>();
		Sounds(putting, "GrabTail_Once", "StretchTail_Loop", "ReleaseTail_Once", "Uncurl_Once");
		GameObject model = HamsterModel(putt.transform);
		putting.m_target = model.transform;
		putting.m_tailSnapLocation = model.transform;
		putting.m_arrowObject = Child("Arrow", putt.transform);
		putting.m_sphereCollider = putt;
		putting.m_tailSnapEffect = Effect();
		putting.m_jalapenoObjects = new GameObject[0];
		Make<ParticleSystem>("SleepyZs", model.transform);
		putt.AddComponent<JalapenoController>().m_hamster = model;
		putt.AddComponent<AttachObject>();
		return putt;
	}

	static GameObject HamsterModel(Transform parent)
	{
		return Anim(Child("Hamster", parent), "ball", "ballSlow", "Flying_Idle", "idle", "Tail_stretch_end", "Tail_stretch_start", "Splat", "SlideDown",
			"Victory", "Par", "Boggie", "Yawn", "Sleeping", "Sprint", "EatFreakOut", "RocketGrab", "RocketIdle").gameObject;
	}

	protected static GameObject Effect(string name = "Effect") { return Host.Prefab(name); }

	static GameObject Model(string name, Transform parent)
	{
		MeshRenderer r = Make<MeshRenderer>(name, parent);
		r.material = new Material((Shader)null);
		return r.gameObject;
	}

	// A box collider at a world position (or local, once parented), with a physic material of that name if given.
	protected static Collider Box(string name, Vector3 position, Vector3 size, int layer, bool trigger, string material = null)
	{
		Collider c = Make<Collider>(name);
		c.transform.position = position;
		c.size = size;
		c.isTrigger = trigger;
		c.gameObject.layer = layer;
		// Without a name no physic material is set.
		if (material != null) c.material = new PhysicMaterial(material);
		return c;
	}

	// A clip; one with an event name sends that event at its end.
	protected static AnimationClip Clip(string name, float length, string eventName = null)
	{
		AnimationClip clip = new AnimationClip(name, length);
		// The event fires at the clip's last moment, at a time equal to its length.
		if (eventName != null) clip.AddEvent(new AnimationEvent { time = length, functionName = eventName });
		return clip;
	}

	protected static Animation Anim(GameObject go, params AnimationClip[] clips)
	{
		// An existing Animation is reused, so several calls on one object add clips to one
		// component.
		Animation anim = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
		foreach (AnimationClip clip in clips) anim.AddClip(clip, clip.name);
		return anim;
	}

	// Clips of 0.5 s.
	protected static Animation Anim(GameObject go, params string[] names)
	{
		return Anim(go, Array.ConvertAll(names, n => Clip(n, 0.5f)));
	}

	// The AudioClipPlayer's sounds, with long clips so a test sees that they played.
	protected static void Sounds(Component owner, params string[] names)
	{
		// One AudioClipPlayer per object. Each sound is an AudioSource child named after its clip.
		if (owner.GetComponent<AudioClipPlayer>() == null) owner.gameObject.AddComponent<AudioClipPlayer>();
		foreach (string name in names) Make<AudioSource>(name, owner.transform).clip = new AudioClip(name, 100f);
	}

	protected static bool Played(Component owner, string sound)
	{
		// Inactive children count too. The first source with that clip name decides, so a later
		// one with the same name is never looked at.
		foreach (AudioSource s in owner.GetComponentsInChildren<AudioSource>(true))
			if (s.clip.name == sound) return s.isPlaying;
		return false;
	}

	// A screen: a controller under the core (the scene's own of that name if it has one) whose buttons call the event list
	// T on it, with the sounds it plays, T's GUIView fields filled as the scene's are (texture arrays of `screens`).
	protected static T Screen<T>(string name, int screens = 1, params string[] sounds) where T : GUIViewButtonEventList
	{
		// A controller already in the core is reused, and the event list is added to it.
		GUIViewController controller = m_core.Controllers.Find(c => c.name == name) ?? J09_CourseSelectTests.Plain(m_core, name);
		T list = controller.gameObject.AddComponent<T>();
		list.enabled = false;
		// Through reflection, as the field would be set from a scene file.
		Set(controller, "m_eventList", list);
		Sounds(list, sounds);
		// One sparkle, shared by all single text views.
		GameObject sparkle = Host.Prefab("Sparkle");
		foreach (FieldInfo f in typeof(T).GetFields())
		{
			Type t = f.FieldType, e = t.GetElementType();
			if (typeof(GUIView).IsAssignableFrom(t)) f.SetValue(list, View(f.Name, t, controller.transform, sparkle));
			else if (t.IsArray && typeof(GUIView).IsAssignableFrom(e))
			{
				// Text arrays always get 9 views, texture arrays get `screens`, and any other
				// GUIView array gets none. LookCamTutorial gets 9 texts and 4 textures per array.
				Array views = Array.CreateInstance(e, e == typeof(GUIViewText) ? 9 : e == typeof(GUIViewTexture) ? screens : 0);
				// Named by the field's name plus the index from 0. Passing no sparkle makes array
				// texts plain views.
				for (int i = 0; i < views.Length; i++) views.SetValue(View(f.Name + i, e, controller.transform, null), i);
				f.SetValue(list, views);
			}
		}
		return list;
	}

	// A view: a text with its dark text and its reaction's sparkle (a plain one in arrays), a texture with its animation.
	static Component View(string name, Type type, Transform parent, GameObject sparkle)
	{
		// Only single texts take this path.
		if (type == typeof(GUIViewText) && sparkle != null)
		{
			GUIViewText text = J09_CourseSelectTests.Text(name, parent);
			text.GetComponent<TextReaction>().m_particleEffect = sparkle;
			return text;
		}
		Component view = Child(name, parent).AddComponent(type);
		if (type == typeof(GUIViewTexture)) view.gameObject.AddComponent<GUIViewAnimation>();
		return view;
	}

	// A node under a parent, at the parent's position.
	protected static GameObject Child(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = Vector3.zero;
		return go;
	}

	// A part of a prefab (or of a scene object), parented first so that a prefab's part runs no lifecycle. Transforms are
	// the node's own (AddComponent<Transform> would add a second one that nothing follows).
	protected static T Part<T>(string name, GameObject parent) where T : Component
	{
		Transform node = Child(name, parent.transform).transform;
		return typeof(T) == typeof(Transform) ? (T)(Component)node : node.gameObject.AddComponent<T>();
	}
}
