// A golf hole as the Water holes hold it, built by host code, for the J18–J26 tests (items, pipes, deaths, coins, tutorials,
// enemies): GameManager and its prefabs (cannon, hamster ball, cameras), the screen-transition iris, the pipe system,
// hamster lives, the HUD, a fairway and the sea round it.
using System;
using UnityEngine;

public abstract class HazardHoleTest : HostTest
{
	protected GameManager Manager { get { return GameManager.GetInstance(); } }
	protected HUD Hud { get { return HUD.GetInstance(); } }
	protected string ActiveController { get { return GUIViewCore.Instance.ActiveController.name; } }
	protected GameObject m_ball;
	protected GUIViewCore m_core;
	protected float m_fairwayEnd = 350f;
	protected string m_fairwayMaterial = "Fairway";

	// The statics a fresh player starts with (earlier tests' holes and equipped items leave theirs set).
	protected HazardHoleTest()
	{
		GameManager.m_hasHatEquipped = GameManager.m_hasTrailEquipped = GameManager.m_hasHamsterSkinEquipped = false;
		HoleController.m_hitHole = false;
	}

	// Loads hole "Water1" (set: inspector values before Awake; extras: more scene objects), then readies the cannon as the
	// end of the hole's start does (the dropped hamster reaches the drop zone) and runs until the HUD or a tutorial is up.
	protected void LoadHole(Action<GameManager> set = null, Action extras = null)
	{
		Host.RegisterScene("Water1", 1, () => { BuildHole(set); if (extras != null) extras(); });
		Host.LoadScene("Water1");
		Host.RunFrames(2);
		Manager.DropzoneToCannon();
		Host.RunSeconds(3.5f);
	}

	// Points the barrel up by some degrees, as the player's drag on the cannon does.
	protected void Aim(float degreesUp)
	{
		Manager.GetCannon().transform.localRotation = Quaternion.Euler(-degreesUp, 0, 0);
	}

	// Holds the cannon's fire button (its layer-25 trigger under the screen's centre) and lets go: the hamster flies.
	protected GameObject Fire(float hold = 0.5f)
	{
		Host.SetMouse(new Vector3(512, 384, 0), true);
		Host.RunSeconds(hold);
		Host.SetMouse(new Vector3(512, 384, 0), false);
		Host.RunFrames(1);
		return Manager.GetCurrentHamster();
	}

	protected static AnimationClip Clip(string name, float length, string eventName = null)
	{
		AnimationClip clip = new AnimationClip(name, length);
		if (eventName != null) clip.AddEvent(new AnimationEvent { time = length, functionName = eventName });
		return clip;
	}

	protected static Animation Anim(GameObject go, params AnimationClip[] clips)
	{
		Animation anim = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
		foreach (AnimationClip clip in clips) anim.AddClip(clip, clip.name);
		return anim;
	}

	protected static Animation Anim(GameObject go, params string[] names)
	{
		return Anim(go, Array.ConvertAll(names, n => Clip(n, 0.5f)));
	}

	// A solid static box (on the ground layer 8 unless told), with a physic material of that name.
	protected static Collider Box(string name, Vector3 position, Vector3 size, string material, int layer = 8)
	{
		Collider box = Make<Collider>(name);
		box.transform.position = position;
		box.size = size;
		box.material = new PhysicMaterial(material);
		box.gameObject.layer = layer;
		return box;
	}

	protected static GameObject Effect(string name) { return Host.Prefab(name); }

	protected static GUIViewController Controller(GUIViewCore core, string name)
	{
		GUIViewController controller = Make<GUIViewController>(name, core.transform);
		core.Controllers.Add(controller);
		return controller;
	}

	// A controller whose buttons call the event list T on it, as the HUD and the tutorials are made.
	protected static T Controller<T>(GUIViewCore core, string name) where T : GUIViewButtonEventList
	{
		GUIViewController controller = Controller(core, name);
		T list = controller.gameObject.AddComponent<T>();
		Set(controller, "m_eventList", list);
		controller.gameObject.AddComponent<AudioClipPlayer>();
		return list;
	}

	static GUIViewText Text(string name, Transform parent)
	{
		GUIViewText text = Make<GUIViewText>(name, parent);
		text.gameObject.AddComponent<TextReaction>().m_darkText = Make<GUIViewText>(name + "Dark", text.transform);
		return text;
	}

	static GUIViewTexture Tex(string name, Transform parent)
	{
		GUIViewTexture tex = Make<GUIViewTexture>(name, parent);
		tex.gameObject.AddComponent<GUIViewAnimation>();
		return tex;
	}

	// A part of a prefab (or of a scene object), parented first so that a prefab's part runs no lifecycle. Transforms are
	// the node's own (AddComponent<Transform> would add a second one that nothing follows).
	protected static T Part<T>(string name, GameObject parent) where T : Component
	{
		Transform node = Node(name, parent.transform);
		return typeof(T) == typeof(Transform) ? (T)(Component)node : node.gameObject.AddComponent<T>();
	}

	protected static Transform Node(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = Vector3.zero;
		return go.transform;
	}

	static Camera CameraPrefab<T>(string name) where T : Component
	{
		GameObject prefab = Host.Prefab(name);
		Camera cam = prefab.AddComponent<Camera>();
		prefab.AddComponent<T>();
		return cam;
	}

	void BuildHole(Action<GameManager> set)
	{
		Host.DefineLayer("WorldCollisionRaycast", 8);
		Host.DefineLayer("Hamster", 10);
		Make<StatManager>("StatManager");
		Make<AchievementManager>("AchievementManager");
		SceneTransition transition = Make<SceneTransition>("SceneTransition");
		transition.m_introController = "IntroController";
		transition.m_minDisplayTime = transition.m_maxDisplayTime = 1000f;
		MeshFilter sea = Make<MeshFilter>("sea");
		sea.mesh = new Mesh { vertices = new Vector3[4] };
		sea.transform.position = new Vector3(0, -1, 0);
		sea.gameObject.AddComponent<ModifyVerts>().m_amplitude = 0;
		Box("Fairway", new Vector3(0, -5, (m_fairwayEnd - 400) / 2), new Vector3(800, 10, m_fairwayEnd + 400), m_fairwayMaterial);

		// GUI: the intro controller the hole starts on, the HUD, the end-of-game view
		m_core = Make<GUIViewCore>("GUIViewCore");
		m_core.gameObject.AddComponent<GUIViewInputManager>();
		Set(m_core, "m_observerCamera", Make<Camera>("GUIObserver"));
		m_core.StartController = Controller(m_core, "IntroController");
		Controller(m_core, "EndGameViewController");
		HUD hud = Controller<HUD>(m_core, "HUD");
		Transform h = hud.transform;
		hud.m_parachuteBtn = Make<GUIViewButton>("ParachuteBtn", h); hud.m_parachuteText = Text("ParachuteText", h); hud.m_parachuteTexture = Tex("ParachuteTex", h);
		hud.m_jalBtn = Make<GUIViewButton>("JalBtn", h); hud.m_jalText = Text("JalText", h); hud.m_jalTexture = Tex("JalTex", h);
		hud.m_rocketBtn = Make<GUIViewButton>("RocketBtn", h); hud.m_rocketText = Text("RocketText", h); hud.m_rocketTexture = Tex("RocketTex", h);
		hud.m_glueBtn = Make<GUIViewButton>("GlueBtn", h); hud.m_glueText = Text("GlueText", h); hud.m_glueTexture = Tex("GlueTex", h);
		hud.m_guiCoin = Tex("HUD_Coin", h); hud.m_guiCoin.gameObject.AddComponent<CollectReaction>().m_hudAnims = new GameObject[0];
		hud.m_coinsText = Text("CoinsText", h);
		hud.m_livesView = Make<GUIViewTexture>("LivesView", h); hud.m_guiLivesTexture = Tex("LivesTex", h); hud.m_livesText = Text("LivesText", h);
		hud.m_guiFlag = Tex("Flag", h); hud.m_holeText = Text("HoleText", h);
		hud.m_pauseBtn = Make<GUIViewButton>("PauseBtn", h);
		hud.m_shotsText = Text("ShotsText", h); hud.m_scoreText = Text("ShotsValLight", h); hud.m_scoreText.gameObject.AddComponent<CollectReaction>().m_hudAnims = new GameObject[0];
		hud.m_parText = Text("ParText", h); hud.m_parVal = Text("ParVal", h); hud.m_timeText = Text("TimeText", h); hud.m_distanceText = Text("DistText", h);
		hud.m_endParTexture = Tex("EndParTex", h);
		hud.m_leftFlagIndicator = Tex("LeftFlag", h); hud.m_rightFlagIndicator = Tex("RightFlag", h);

		// The screen-transition iris: each shape's close and open animations tell BaseScreenTransition when they end
		GameObject render = new GameObject("RenderCamera");
		foreach (string shape in new[] { "Star", "Death", "Circle" })
		{
			IrisBehavior iris = Make<IrisBehavior>(shape, render.transform);
			Anim(iris.gameObject, Clip("IrisScaleDown", 0.5f, "IrisClosed"), Clip("IrisScaleDownNoRot", 0.5f, "IrisClosed"), Clip("IrisScaleUp", 0.5f, "IrisOpen"));
		}

		// The hamster ball the cannon fires
		m_ball = Host.Prefab("HamsterBall");
		m_ball.tag = "Hamster";
		m_ball.AddComponent<Rigidbody>().useGravity = false;
		m_ball.AddComponent<SphereCollider>();
		m_ball.AddComponent<AudioClipPlayer>();
		m_ball.AddComponent<AttachObject>();
		m_ball.AddComponent<SwipeSpinDirection>();
		GameObject mesh = Part<Transform>("Hamster", m_ball).gameObject;
		Anim(mesh, "ball", "Flying_Idle", "idle", "Splat", "SlideDown", "Victory", "Sprint", "EatFreakOut", "ballSlow", "RocketGrab", "RocketIdle");
		HamsterTracker tracker = m_ball.AddComponent<HamsterTracker>();
		tracker.m_hamsterMesh = mesh;
		tracker.m_grassCollideEffectPrefab = tracker.m_woodCollideEffectPrefab = tracker.m_stoneCollideEffectPrefab = tracker.m_metalCollideEffectPrefab = Effect("HitEffect");
		tracker.m_waterSplashPrefab = Effect("Splash");
		tracker.m_waterGhostPrefab = Effect("WaterGhost");
		tracker.m_waterGhostHintPrefab = Effect("WaterGhostHint");
		tracker.m_jalapenoObjects = new GameObject[0];
		Parachute parachute = m_ball.AddComponent<Parachute>();
		parachute.m_attachPoint = Part<Transform>("ParachuteAttach", m_ball);
		parachute.m_parachuteObj = Effect("Parachute");
		Anim(parachute.m_parachuteObj, Clip("Open", 1f), Clip("Idle", 1f), Clip("Detach", 0.5f));
		parachute.m_windParticles = Effect("ParachuteWind");
		JalapenoController jalapeno = m_ball.AddComponent<JalapenoController>();
		jalapeno.m_hamster = mesh;
		jalapeno.m_mouthAttach = Part<Transform>("Mouth", m_ball);
		jalapeno.m_backAttach = Part<Transform>("Back", m_ball);
		jalapeno.m_fire = jalapeno.m_pepperChunks = jalapeno.m_pepperChunksEating = jalapeno.m_freakOutParticle = jalapeno.m_flameBurst = jalapeno.m_jalSmoke = jalapeno.m_smack = Effect("PepperEffect");
		RocketItem rocket = m_ball.AddComponent<RocketItem>();
		rocket.m_warning = Part<ParticleSystem>("Warning", m_ball);
		rocket.m_rocketTransform = Part<Transform>("RocketPos", m_ball);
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
		m_ball.AddComponent<StopItem>().m_glueBlob = Effect("GlueBlob");
		HamsterCollider deaths = m_ball.AddComponent<HamsterCollider>();
		deaths.m_sawDeathPrefab = Effect("SawDeath");
		deaths.m_hamsterGhostPrefab = Effect("HamsterGhost");
		deaths.m_hamsterPoofEffectPrefab = Effect("HamsterPoof");
		deaths.m_hamsterPoofEffectHintPrefab = Effect("HamsterPoofHint");

		// The cannon: its base follows the ground, its fire button is a layer-25 trigger round the barrel, the part to drag
		// (layer 24) beside it
		GameObject launcher = Host.Prefab("Launcher");
		launcher.tag = "Cannon";
		launcher.AddComponent<AudioClipPlayer>();
		AimCannon cannon = launcher.AddComponent<AimCannon>();
		cannon.m_cannonAnim = launcher.AddComponent<Animation>();
		cannon.m_aimProjector = launcher.AddComponent<Projector>();
		cannon.m_firePos = Part<Transform>("FirePos", launcher);
		cannon.m_firePos.localPosition = new Vector3(0, 1, 1.5f);
		Collider button = Part<Collider>("FireButton", launcher);
		button.isTrigger = true;
		button.size = new Vector3(4, 4, 4);
		button.center = new Vector3(0, 1, 0);
		button.gameObject.layer = 25;
		Collider barrel = Part<Collider>("Barrel", launcher);
		barrel.isTrigger = true;
		barrel.center = new Vector3(3, 1, 0);
		barrel.gameObject.layer = 24;
		cannon.m_cannonBasePrefab = Host.Prefab("CannonBase");
		cannon.m_cannonBasePrefab.AddComponent<GroundClamp>();
		cannon.m_hamsterBallPrefab = m_ball;
		cannon.m_muzzleBurstEffectPrefab = Effect("MuzzleBurst");

		// The pipe the hole starts from
		PipeSystem pipes = Make<PipeSystem>("PipeSystem");
		pipes.gameObject.AddComponent<AudioClipPlayer>();
		pipes.m_startSpawnPoint = Node("SpawnPoint", pipes.transform).gameObject;
		pipes.m_pipeAnim = Anim(Node("Pipe", pipes.transform).gameObject, "Up", "Down");
		pipes.transform.position = new Vector3(-20, 0, 0);
		Anim(pipes.gameObject, Clip("StartPipeSpawnHamster", 0.5f), Clip("SpawnWarpedHamster", 0.5f, "SpawnWarpedHamster"));

		Make<HamsterLife>("HamsterLife");
		Make<DeathInfo>("DeathInfo").m_deathMarkerPrefab = Effect("DeathMarker");

		GameObject go = new GameObject("GameManager");
		go.transform.position = new Vector3(0, 1, 0);
		go.AddComponent<AudioClipPlayer>();
		go.AddComponent<BaseScreenTransition>().m_material = new Material((Shader)null);
		GameManager gm = go.AddComponent<GameManager>();
		gm.m_launcherPrefab = launcher;
		gm.m_dropAreaPrefab = Effect("DropArea");
		gm.m_aimCameraPrefab = CameraPrefab<AimCamera>("AimCamera");
		AimCamera aim = gm.m_aimCameraPrefab.GetComponent<AimCamera>();
		aim.m_offsetDist = 10; aim.m_offset = new Vector3(0, 4, 0); aim.m_targetOffset = new Vector3(0, 1, 0);
		gm.m_followCameraPrefab = CameraPrefab<FollowCamera>("FollowCamera");
		gm.m_followCameraPrefab.GetComponent<FollowCamera>().m_speedWind = gm.m_followCameraPrefab.gameObject.AddComponent<ParticleSystem>();
		gm.m_pipeCameraPrefab = CameraPrefab<PipeCamera>("PipeCamera");
		gm.m_rotationCameraPrefab = CameraPrefab<RotationCamera>("RotationCamera");
		gm.m_freeLookCameraPrefab = CameraPrefab<FreeLookCamera>("FreeLookCamera");
		gm.m_flyThroughCameraPrefab = CameraPrefab<FlythroughCamera>("FlythroughCamera");
		gm.m_flyThroughCameraPrefab.gameObject.AddComponent<Animation>();
		gm.m_flyThroughAnimClip = new AnimationClip("Flythrough", 5f);
		gm.m_eventCameraPrefab = CameraPrefab<EventCamera>("EventCamera");
		gm.m_dramaCatPrefab = CameraPrefab<DramaCatCamera>("DramaCatCamera");
		gm.m_GUICamera = CameraPrefab<GUICamera>("GUICamera");
		gm.m_objectsToDestroyWhenPutting = new GameObject[0];
		if (set != null) set(gm);
	}
}
