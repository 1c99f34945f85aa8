// A golf hole ("Water1", par 3) as its scene would hold it, for the golf jobs (J12-J17): GameManager with its prefabs
// (cannon, cameras, drop zone, hamster ball, putting hamster), the start pipe, the iris transition, GUIViewCore with the
// HUD and the other controllers, a fairway and a green (colliders on the ground layer with the physic materials the code
// tests), the putting zone and plane, the hole with its flag.
using System;
using System.Reflection;
using UnityEngine;

public abstract class GolfHoleTest : HostTest
{
	protected const int GroundLayer = 8, CannonLayer = 24, FireButtonLayer = 25, PuttingPlaneLayer = 20, CameraTerrainLayer = 21;
	protected static readonly Vector3 HolePos = new Vector3(6f, 0.25f, 112f);
	protected const float FlythroughLength = 20f;

	// A fresh player: the game's statics (other tests' holes leave them set) as they start.
	protected GolfHoleTest()
	{
		GameManager.m_hasHatEquipped = GameManager.m_hasTrailEquipped = GameManager.m_hasHamsterSkinEquipped = false;
		HamsterTracker.m_isFlying = HamsterTracker.m_isPutting = Putting.m_isPutting = Putting.m_jalapenoEnabled = Parachute.m_isParachuting = false;
	}

	protected static GameManager Manager { get { return GameManager.GetInstance(); } }
	protected static Camera Current { get { return Manager.GetCurrentCamera(); } }
	protected static string ActiveController { get { return MonoSingleton<GUIViewCore>.Instance.ActiveController.name; } }

	protected static GameManager BuildHole()
	{
		Host.DefineLayer("PuttingPlane", PuttingPlaneLayer);
		Host.DefineLayer("CameraTerrain", CameraTerrainLayer);
		PlayerPrefsX.SetBool("ShownPuttingTutorial", true);
		Make<StatManager>("StatManager");
		Make<HamsterLife>("HamsterLife");

		GUIViewCore core = Make<GUIViewCore>("GUIViewCore");
		core.gameObject.AddComponent<GUIViewInputManager>();
		Set(core, "m_observerCamera", Make<Camera>("GUIViewCamera"));
		core.StartController = Controller(core, "IntroController", null);
		Controller(core, "FlythroughHUD", null);
		Controller(core, "HUD", typeof(HUD));
		Controller(core, "TallyScreenController", typeof(TallyScreenController));
		Controller(core, "LookCamTutorialController", typeof(LookCamTutorial));
		foreach (string name in new[] { "AvoidObstaclesTutorialController", "BackspinTutorialController", "PuttingTutorialController" })
			Controller(core, name, null);
		SceneTransition transition = Make<SceneTransition>("SceneTransition");
		transition.m_introController = "FlythroughHUD";
		transition.m_maxDisplayTime = 1f;

		GameObject render = new GameObject("RenderCamera");
		render.AddComponent<Camera>();
		foreach (string shape in new[] { "Star", "Death", "Circle" })
		{
			Animation iris = Make<Animation>(shape, render.transform);
			iris.gameObject.AddComponent<IrisBehavior>();
			Clips(iris, "IrisScaleDown:IrisClosed", "IrisScaleDownNoRot:IrisClosed", "IrisScaleUp:IrisOpen");
		}

		Box("Fairway", new Vector3(0f, -0.5f, 30f), new Vector3(40f, 1f, 100f), GroundLayer, false).material = new PhysicMaterial("Fairway");
		Box("Green", new Vector3(0f, -0.5f, 110f), new Vector3(40f, 1f, 60f), GroundLayer, false).material = new PhysicMaterial("Green");
		Box("PuttingZone", new Vector3(0f, 1f, 110f), new Vector3(40f, 4f, 60f), 0, true);
		Box("PuttingPlane", new Vector3(0f, 0.5f, 110f), new Vector3(40f, 0.1f, 60f), PuttingPlaneLayer, true);
		Box("CameraTerrain", new Vector3(0f, 9.5f, 50f), new Vector3(200f, 1f, 300f), CameraTerrainLayer, true);

		HoleController hole = Box("Hole", HolePos, new Vector3(1f, 0.5f, 1f), 0, true).gameObject.AddComponent<HoleController>();
		hole.gameObject.AddComponent<HoleExcitement>();
		Sounds(hole, "CrowdYay_Once", "CrowdOoh_Once", "CrowdAww_Once");
		FlagpoleBehavior flag = Make<FlagpoleBehavior>("Flagpole");
		flag.transform.position = HolePos;
		flag.m_flag = Model("Flag", flag.transform);
		flag.m_pole = Model("Pole", flag.transform);
		Clips(flag.gameObject.AddComponent<Animation>(), "Idle", "IdleLook", "IdleWave", "PopIn", "PopOut");
		Sounds(flag, "PopIn_Once", "PopOut_Once");

		PipeSystem pipe = Make<PipeSystem>("StartPipe");
		pipe.transform.position = new Vector3(0f, 0f, -4f);
		Clips(pipe.gameObject.AddComponent<Animation>(), "StartPipeSpawnHamster:SpawnPipeHamster");
		pipe.m_pipeAnim = Make<Animation>("Pipe", pipe.transform);
		Clips(pipe.m_pipeAnim, "Up", "Down");
		pipe.m_startSpawnPoint = Child("SpawnPoint", pipe.transform);
		pipe.m_startSpawnPoint.transform.localPosition = new Vector3(0f, 3f, 0f);
		GameObject pipeHamster = Host.Prefab("PipeHamster");
		pipeHamster.tag = "Hamster";
		pipeHamster.AddComponent<Rigidbody>();
		pipeHamster.AddComponent<SphereCollider>();
		pipe.m_hamsterGameObject = pipeHamster;
		Sounds(pipe, "Up_Once", "Down_Once", "Pop_Once", "Exit_Once");

		GameManager gm = Make<GameManager>("GameManager");
		gm.gameObject.AddComponent<BaseScreenTransition>().m_material = new Material((Shader)null);
		Sounds(gm, "Par_Once", "Birdie_Once", "Eagle_Once", "Bogey_Once", "DBogey_Once", "TBogey_Once");
		gm.m_launcherPrefab = Launcher();
		gm.m_hamsterPuttPrefab = PuttHamster();
		gm.m_aimCameraPrefab = CameraPrefab<AimCamera>("AimCamera");
		AimCamera aim = gm.m_aimCameraPrefab.GetComponent<AimCamera>();
		aim.m_offsetDist = 8f; aim.m_offset = new Vector3(0f, 3f, 0f); aim.m_targetOffset = new Vector3(0f, 1f, 0f);
		aim.m_puttingOffsetDist = 5f; aim.m_puttingOffset = new Vector3(0f, 2.5f, 0f);
		gm.m_followCameraPrefab = CameraPrefab<FollowCamera>("FollowCamera");
		gm.m_pipeCameraPrefab = CameraPrefab<PipeCamera>("PipeCamera");
		gm.m_rotationCameraPrefab = CameraPrefab<RotationCamera>("RotationCamera");
		gm.m_freeLookCameraPrefab = CameraPrefab<FreeLookCamera>("FreeLookCamera");
		gm.m_flyThroughCameraPrefab = CameraPrefab<FlythroughCamera>("FlythroughCamera");
		gm.m_flyThroughCameraPrefab.gameObject.AddComponent<Animation>();
		gm.m_eventCameraPrefab = CameraPrefab<EventCamera>("EventCamera");
		gm.m_dramaCatPrefab = CameraPrefab<DramaCatCamera>("DramaCatCamera");
		gm.m_GUICamera = CameraPrefab<GUICamera>("GUICamera");
		gm.m_flyThroughAnimClip = new AnimationClip("Flythrough", FlythroughLength);
		gm.m_dropAreaPrefab = Host.Prefab("DropArea");
		gm.m_dropAreaPrefab.AddComponent<HamsterDrop>();
		gm.m_dropAreaPrefab.AddComponent<Collider>().isTrigger = true;
		gm.m_dropAreaPrefab.collider.size = new Vector3(4f, 6f, 4f);
		gm.m_objectsToDestroyWhenPutting = new GameObject[0];
		foreach (FieldInfo f in typeof(GameManager).GetFields())
			if (f.FieldType == typeof(Texture)) f.SetValue(gm, new Texture { name = f.Name });
		return gm;
	}

	// The hole loads as the level "Water1" and plays until the cannon is ready (the fly-through tapped away).
	protected static void LoadHole(Action<GameManager> set = null)
	{
		Host.RegisterScene("Water1", 3, () => { GameManager gm = BuildHole(); if (set != null) set(gm); });
		Host.LoadScene("Water1");
		Host.RunSeconds(1.5f);
	}

	protected static void StartHole(Action<GameManager> set = null)
	{
		LoadHole(set);
		Host.Tap(new Vector2(500, 300));
		Host.RunSeconds(8f);
	}

	protected static string V(Vector3 v) { return string.Format("({0:0.##}, {1:0.##}, {2:0.##})", v.x, v.y, v.z); }

	protected static AimCannon Cannon { get { return Manager.GetCannon(); } }

	protected static Vector2 OnScreen(Vector3 world)
	{
		Vector3 p = Current.WorldToScreenPoint(world);
		return new Vector2(p.x, p.y);
	}

	// Runs frames until the condition holds (true) or the time is up (false).
	protected static bool WaitFor(Func<bool> condition, float maxSeconds)
	{
		for (float t = 0f; t < maxSeconds; t += Host.FrameTime)
		{
			if (condition()) return true;
			Host.RunFrames(1);
		}
		return condition();
	}

	// A finger (the mouse) pressed at a screen point, moved by an offset over some frames, then lifted.
	protected static void Drag(Vector2 from, Vector2 by, int frames = 10)
	{
		Host.SetMouse(from, true);
		Host.RunFrames(2);
		for (int i = 1; i <= frames; i++) { Host.SetMouse(from + by * ((float)i / frames), true); Host.RunFrames(1); }
		Host.SetMouse(from + by, false);
		Host.RunFrames(1);
	}

	// Holds the cannon's fire button for some seconds and lets go (or keeps holding when release is false).
	protected static GameObject Fire(float holdSeconds, bool release = true)
	{
		Vector2 button = OnScreen(ButtonOf(Cannon).position);
		Host.SetMouse(button, true);
		Host.RunSeconds(holdSeconds);
		if (release) Host.SetMouse(button, false);
		Host.RunFrames(2);
		return Manager.GetCurrentHamster();
	}

	protected static Transform ButtonOf(AimCannon cannon) { return cannon.transform.Find("FireButton"); }

	// Putting: grabs the hamster's tail 2 m behind it on the putting plane and pulls it back to pullBack metres.
	protected static void Putt(float pullBack)
	{
		Transform putt = Putting.GetInstance().transform;
		Vector3 grab = putt.position - putt.forward * 2f, pull = putt.position - putt.forward * pullBack;
		grab.y = pull.y = 0.55f;
		Host.SetMouse(OnScreen(grab), true);
		Host.RunFrames(2);
		Host.SetMouse(OnScreen(pull), true);
		Host.RunFrames(5);
		Host.SetMouse(OnScreen(pull), false);
		Host.RunFrames(1);
	}

	// The cannon: the barrel (layer 24) to drag, the fire button (layer 25), the fire point, the model's animations.
	static GameObject Launcher()
	{
		GameObject launcher = Host.Prefab("Launcher");
		AimCannon cannon = launcher.AddComponent<AimCannon>();
		Sounds(cannon, "Rotate_Loop", "MoveCannon_Once", "ChargingShot_Once", "HeavyShot_Once");
		Box("Barrel", new Vector3(0f, 0.5f, 0f), Vector3.one, CannonLayer, false).transform.parent = launcher.transform;
		Box("FireButton", new Vector3(2.5f, 0f, 0f), Vector3.one, FireButtonLayer, true).transform.parent = launcher.transform;
		cannon.m_firePos = Child("FirePos", launcher.transform).transform;
		cannon.m_firePos.localPosition = new Vector3(0f, 0.5f, 2.5f);
		cannon.m_cannonAnim = Make<Animation>("CannonModel", launcher.transform);
		Clips(cannon.m_cannonAnim, "Loading", "Fire", "Idle");
		cannon.m_aimProjector = Make<Projector>("AimProjector", launcher.transform);
		cannon.m_cannonBasePrefab = Host.Prefab("CannonBase");
		cannon.m_cannonBasePrefab.AddComponent<GroundClamp>().m_heightOffset = 0.5f;
		cannon.m_muzzleBurstEffectPrefab = Effect();
		cannon.m_hamsterBallPrefab = HamsterBall();
		return launcher;
	}

	// The flying hamster: a ball that travels straight (no gravity) for the shot's linear distance, then falls.
	static GameObject HamsterBall()
	{
		GameObject ball = Host.Prefab("HamsterBall");
		ball.tag = "Hamster";
		ball.AddComponent<Rigidbody>().useGravity = false;
		ball.AddComponent<SphereCollider>();
		HamsterTracker tracker = ball.AddComponent<HamsterTracker>();
		Sounds(tracker, "GrassHit_Once", "GrassRoll_Once", "SpinSwipe_Once", "Flying_Loop");
		tracker.m_hamsterMesh = HamsterModel(ball.transform);
		tracker.m_jalapenoObjects = new GameObject[0];
		foreach (FieldInfo f in typeof(HamsterTracker).GetFields())
			if (f.FieldType == typeof(GameObject) && f.GetValue(tracker) == null) f.SetValue(tracker, Effect());
		SwipeSpinDirection spin = ball.AddComponent<SwipeSpinDirection>();
		spin.m_spinGrassPrefab = spin.m_spinWoodPrefab = spin.m_spinStonePrefab = spin.m_spinMetalPrefab = Effect("SpinDust");
		ball.AddComponent<StopItem>();
		ball.AddComponent<RocketItem>().m_warning = Make<ParticleSystem>("Warning", ball.transform);
		ball.AddComponent<JalapenoController>().m_hamster = tracker.m_hamsterMesh;
		ball.AddComponent<AttachObject>();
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
		Animation anim = Make<Animation>("Hamster", parent);
		Clips(anim, "ball", "ballSlow", "Flying_Idle", "idle", "Tail_stretch_end", "Tail_stretch_start", "Splat", "SlideDown",
			"Victory", "Par", "Boggie", "Yawn", "Sleeping", "Sprint", "EatFreakOut", "RocketGrab", "RocketIdle");
		return anim.gameObject;
	}

	static Camera CameraPrefab<T>(string name) where T : Component
	{
		GameObject go = Host.Prefab(name);
		go.AddComponent<T>();
		return go.AddComponent<Camera>();
	}

	static GameObject Effect(string name = "Effect") { return Host.Prefab(name); }

	static GameObject Model(string name, Transform parent)
	{
		MeshRenderer r = Make<MeshRenderer>(name, parent);
		r.material = new Material((Shader)null);
		return r.gameObject;
	}

	// A box collider at a world position (or local, once parented).
	protected static Collider Box(string name, Vector3 position, Vector3 size, int layer, bool trigger)
	{
		Collider c = Make<Collider>(name);
		c.transform.position = position;
		c.size = size;
		c.isTrigger = trigger;
		c.gameObject.layer = layer;
		return c;
	}

	// Clips of 0.5 s; "name:Event" sends Event at the clip's end.
	protected static void Clips(Animation anim, params string[] clips)
	{
		foreach (string spec in clips)
		{
			string[] parts = spec.Split(':');
			AnimationClip clip = new AnimationClip(parts[0], 0.5f);
			if (parts.Length > 1) clip.AddEvent(new AnimationEvent { time = 0.5f, functionName = parts[1] });
			anim.AddClip(clip, parts[0]);
		}
	}

	// The AudioClipPlayer's sounds, with long clips so a test sees that they played.
	protected static void Sounds(Component owner, params string[] names)
	{
		if (owner.GetComponent<AudioClipPlayer>() == null) owner.gameObject.AddComponent<AudioClipPlayer>();
		foreach (string name in names) Make<AudioSource>(name, owner.transform).clip = new AudioClip(name, 100f);
	}

	protected static bool Played(Component owner, string sound)
	{
		foreach (AudioSource s in owner.GetComponentsInChildren<AudioSource>(true))
			if (s.clip.name == sound) return s.isPlaying;
		return false;
	}

	// A GUIViewController under the core, with its event list script whose GUIView fields are filled as the scene's are.
	static GUIViewController Controller(GUIViewCore core, string name, Type eventList)
	{
		GUIViewController controller = Make<GUIViewController>(name, core.transform);
		core.Controllers.Add(controller);
		if (eventList == null) return controller;
		Component list = controller.gameObject.AddComponent(eventList);
		Set(controller, "m_eventList", list);
		foreach (FieldInfo f in eventList.GetFields())
		{
			Type t = f.FieldType;
			if (t == typeof(GUIViewText)) f.SetValue(list, Text(f.Name, controller.transform));
			else if (typeof(GUIView).IsAssignableFrom(t)) f.SetValue(list, Child(f.Name, controller.transform).AddComponent(t));
			else if (t.IsArray && typeof(GUIView).IsAssignableFrom(t.GetElementType()))
			{
				Array views = Array.CreateInstance(t.GetElementType(), t == typeof(GUIViewTexture[]) ? 4 : 0);
				for (int i = 0; i < views.Length; i++) views.SetValue(Child(f.Name + i, controller.transform).AddComponent(t.GetElementType()), i);
				f.SetValue(list, views);
			}
		}
		if (list is LookCamTutorial) Sounds(list, "StepComplete_Once");
		return controller;
	}

	protected static GameObject Child(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		return go;
	}

	static GUIViewText Text(string name, Transform parent)
	{
		GUIViewText text = Make<GUIViewText>(name, parent);
		text.gameObject.AddComponent<TextReaction>().m_darkText = Make<GUIViewText>(name + "Dark", text.transform);
		return text;
	}
}
