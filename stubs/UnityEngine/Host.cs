// Not Unity's API: the stand-in engine's own host API and frame loop. It lets a program or a test play the Unity
// player's part: register the code that builds each scene, load a scene, set input and the screen, run frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static partial class Host
	{
		sealed class Scene
		{
			internal string m_name;
			internal int m_index;
			internal Action m_build;
		}

		static readonly List<Scene> s_scenes = new List<Scene>();
		internal static readonly List<KeyValuePair<Object, float>> s_destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly List<Component> s_pendingAwake = new List<Component>();
		internal static readonly List<Action> s_resetHooks = new List<Action>();
		static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
		internal static int s_deferAwake;
		static string s_pendingLevel;
		static AsyncOperation s_pendingOp;

		/// <summary>Unscaled seconds that one frame lasts.</summary>
		public static float FrameTime = 0.02f;
		/// <summary>Whether Debug output is also written to the console.</summary>
		public static bool Echo = true;
		/// <summary>Everything written through Debug, in order.</summary>
		public static readonly List<string> Logs = new List<string>();
		/// <summary>Exceptions thrown by scripts (the player logs them and goes on).</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();
		/// <summary>Each scene loaded, in order.</summary>
		public static readonly List<string> LoadedScenes = new List<string>();
		public static event Action<string> SceneLoaded;

		/// <summary>Destroys every object and resets time, input, prefs, scenes and logs, as a fresh player start.</summary>
		public static void Reset()
		{
			foreach (GameObject go in GameObject.s_scene) { go.m_destroyed = true; foreach (Component c in go.m_components) c.m_destroyed = true; }
			GameObject.s_scene.Clear();
			s_scenes.Clear(); s_destroyQueue.Clear(); s_pendingAwake.Clear();
			s_deferAwake = 0; s_pendingLevel = null; s_pendingOp = null;
			Time.s_time = Time.s_deltaTime = Time.s_fixedTime = Time.s_realtime = 0f;
			Time.s_timeScale = 1f; Time.s_fixedDeltaTime = 0.02f; Time.s_frameCount = 0; Time.s_inFixedStep = false;
			Input.Clear();
			PlayerPrefs.DeleteAll();
			Resources.s_assets.Clear();
			Application.s_loadedLevel = 0; Application.s_loadedLevelName = "";
			Application.s_platform = RuntimePlatform.WindowsPlayer;
			Application.s_reachability = NetworkReachability.NotReachable;
			Screen.s_width = 1024; Screen.s_height = 768; Screen.s_dpi = 132f;
			Random.Seed(12345);
			Logs.Clear(); Exceptions.Clear(); LoadedScenes.Clear(); SceneLoaded = null;
			foreach (Action hook in s_resetHooks) hook();
		}

		public static void RegisterScene(string name, Action build) { RegisterScene(name, -1, build); }
		public static void RegisterScene(string name, int buildIndex, Action build)
		{
			s_scenes.RemoveAll(s => s.m_name == name);
			s_scenes.Add(new Scene { m_name = name, m_index = buildIndex, m_build = build });
		}

		/// <summary>Loads a scene now, as the player does at start.</summary>
		public static void LoadScene(string name) { DoLoad(name); }

		/// <summary>Runs host code that makes objects; as in a scene load, their Awake and OnEnable run once it returns.</summary>
		public static void Build(Action build)
		{
			s_deferAwake++;
			try { build(); }
			catch (Exception e) { Report(e); }
			finally { s_deferAwake--; }
			AwakePending();
		}

		/// <summary>Makes an asset (a prefab): it runs no lifecycle, is found by no search and survives loads; Instantiate copies it into the scene.</summary>
		public static GameObject Prefab(string name)
		{
			GameObject go = new GameObject(name, false);
			go.m_asset = true;
			return go;
		}

		public static void RegisterResource(string path, Object asset) { Resources.s_assets[path] = asset; }
		public static void DefineLayer(string name, int index) { LayerMask.s_layerNames[name] = index; }
		public static void Seed(int seed) { Random.Seed(seed); }
		public static void SetScreen(int width, int height, float dpi) { Screen.s_width = width; Screen.s_height = height; Screen.s_dpi = dpi; }
		public static void SetPlatform(RuntimePlatform platform) { Application.s_platform = platform; }
		/// <summary>What Application.internetReachability reports; there is no network here either way.</summary>
		public static void SetReachability(NetworkReachability reachability) { Application.s_reachability = reachability; }

		public static void SetMouse(Vector3 position, bool buttonDown) { Input.s_mouse = position; Input.s_held[0] = buttonDown; }
		public static void SetMouseButton(int button, bool down) { Input.s_held[button] = down; }
		public static void SetButton(string buttonName, bool down) { if (down) Input.s_buttons.Add(buttonName); else Input.s_buttons.Remove(buttonName); }
		public static void SetKey(KeyCode key, bool down) { if (down) Input.s_keys.Add(key); else Input.s_keys.Remove(key); }
		public static void SetAcceleration(Vector3 acceleration) { Input.s_acceleration = acceleration; }
		public static void SetTouches(params Touch[] touches) { Input.s_touches = touches; }
		public static Touch MakeTouch(int fingerId, Vector2 position, TouchPhase phase) { return new Touch(fingerId, position, phase); }

		/// <summary>A mouse click at a screen point: pressed for a frame, then released for a frame.</summary>
		public static void Tap(Vector2 position)
		{
			SetMouse(position, true);
			RunFrames(1);
			SetMouse(position, false);
			RunFrames(1);
		}

		/// <summary>A finger's tap at a screen point: Began, then Ended, then no touch.</summary>
		public static void TouchTap(Vector2 position)
		{
			SetTouches(MakeTouch(0, position, TouchPhase.Began)); RunFrames(1);
			SetTouches(MakeTouch(0, position, TouchPhase.Ended)); RunFrames(1);
			SetTouches(); RunFrames(1);
		}

		public static void RunFrames(int count) { for (int i = 0; i < count; i++) Frame(); }
		public static void RunSeconds(float seconds) { RunFrames(Mathf.CeilToInt(seconds / FrameTime)); }

		public static void Pause(bool paused) { Broadcast("OnApplicationPause", paused); }
		public static void Quit() { Broadcast("OnApplicationQuit", null); }

		static void Broadcast(string message, object value)
		{
			foreach (GameObject go in GameObject.Live()) Deliver(go, message, value);
		}

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in GameObject.Live())
				foreach (Component c in go.m_components)
					if (c is MonoBehaviour && !c.m_destroyed && c.m_awoken) list.Add((MonoBehaviour)c);
			return list;
		}

		static bool Runs(MonoBehaviour b) { return !b.m_destroyed && b.m_enabled && b.m_gameObject.IsLive; }

		static void StartPending()
		{
			foreach (MonoBehaviour b in Behaviours()) if (!b.m_started && Runs(b)) { b.m_started = true; Call(b, "Start"); }
		}

		static void Frame()
		{
			Input.BeginFrame();
			Time.s_frameCount++;
			Time.s_deltaTime = FrameTime * Time.s_timeScale;
			Time.s_time += Time.s_deltaTime;
			Time.s_realtime += FrameTime;
			while (Time.s_fixedDeltaTime > 0f && Time.s_fixedTime + Time.s_fixedDeltaTime <= Time.s_time + 1e-5f)
			{
				Time.s_fixedTime += Time.s_fixedDeltaTime;
				Time.s_inFixedStep = true;
				try
				{
					StartPending(); // a script made since the last step starts before its first FixedUpdate and physics step
					foreach (MonoBehaviour b in Behaviours()) if (b.m_started && Runs(b)) Call(b, "FixedUpdate");
					EngineSystems.FixedStep(Time.s_fixedDeltaTime);
				}
				finally { Time.s_inFixedStep = false; }
			}
			StartPending();
			foreach (MonoBehaviour b in Behaviours()) if (b.m_started && Runs(b)) Call(b, "Update");
			foreach (GameObject go in GameObject.s_scene.ToArray()) // Invoke runs on inactive objects too, as in Unity; coroutines don't
				if (!go.m_destroyed && !go.IsAsset)
					foreach (Component c in go.m_components.ToArray())
						if (c is MonoBehaviour && !c.m_destroyed && c.m_awoken) { MonoBehaviour b = (MonoBehaviour)c; b.RunInvokes(); if (!b.m_destroyed && go.IsLive) b.Resume(false); }
			EngineSystems.Frame(Time.s_deltaTime);
			foreach (MonoBehaviour b in Behaviours()) if (b.m_started && Runs(b)) Call(b, "LateUpdate");
			foreach (MonoBehaviour b in Behaviours()) if (b.m_started && Runs(b)) Call(b, "OnGUI"); // once a frame, after rendering
			foreach (MonoBehaviour b in Behaviours()) if (!b.m_destroyed && b.m_gameObject.IsLive) b.Resume(true);
			foreach (KeyValuePair<Object, float> d in s_destroyQueue.ToArray())
				if (d.Value <= Time.s_time) { s_destroyQueue.Remove(d); Object.Kill(d.Key); }
			if (s_pendingLevel != null)
			{
				string level = s_pendingLevel;
				AsyncOperation op = s_pendingOp;
				s_pendingLevel = null; s_pendingOp = null;
				DoLoad(level);
				if (op != null) op.m_isDone = true;
			}
		}

		internal static void RequestLoad(string name, AsyncOperation op) { s_pendingLevel = name; s_pendingOp = op; }

		internal static string SceneName(int index)
		{
			Scene s = s_scenes.Find(x => x.m_index == index);
			return s != null ? s.m_name : "";
		}

		static void DoLoad(string name)
		{
			foreach (GameObject go in GameObject.s_scene.ToArray())
				if (go.transform.m_parent == null && !go.m_keep && !go.m_asset) go.KillHierarchy();
			s_destroyQueue.RemoveAll(d => d.Key.m_destroyed);
			Scene scene = s_scenes.Find(s => s.m_name == name);
			Application.s_loadedLevel = scene != null ? scene.m_index : -1;
			Application.s_loadedLevelName = name;
			LoadedScenes.Add(name);
			if (scene != null) Build(scene.m_build);
			else Debug.Log("[host] scene '" + name + "' is not built by the host: it loads empty");
			if (SceneLoaded != null) SceneLoaded(name);
		}

		internal static void AwakeAndEnable(Component c)
		{
			if (s_deferAwake > 0) { s_pendingAwake.Add(c); return; }
			if (c.m_destroyed || c.m_awoken) return;
			c.m_awoken = true;
			if (!(c is MonoBehaviour)) return;
			Call(c, "Awake");
			if (!c.m_destroyed && ((Behaviour)c).m_enabled && c.m_gameObject.IsLive) Call(c, "OnEnable");
		}

		internal static void AwakePending()
		{
			if (s_deferAwake > 0) return;
			List<Component> pending = new List<Component>(s_pendingAwake);
			s_pendingAwake.Clear();
			foreach (Component c in pending) if (!c.m_destroyed && c.m_gameObject.IsLive) AwakeAndEnable(c);
		}

		// Activation changes: objects that leave the live set are disabled, those that join it are woken or enabled.
		internal static void Transition(List<GameObject> before, List<GameObject> after)
		{
			foreach (GameObject go in before)
				if (!after.Contains(go))
					foreach (Component c in go.m_components.ToArray())
					{
						if (c is Behaviour && ((Behaviour)c).m_enabled && c.m_awoken) Call(c, "OnDisable");
						if (c is MonoBehaviour) ((MonoBehaviour)c).StopAllCoroutines();
					}
			foreach (GameObject go in after)
				if (!before.Contains(go))
					foreach (Component c in go.m_components.ToArray())
					{
						if (!c.m_awoken) AwakeAndEnable(c);
						else if (c is Behaviour && ((Behaviour)c).m_enabled) Call(c, "OnEnable");
					}
		}

		internal static MethodInfo FindMethod(Type type, string name, bool withArgument)
		{
			string key = type.FullName + ":" + name + ":" + withArgument;
			MethodInfo found;
			if (s_methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					int n = m.GetParameters().Length;
					if (m.Name != name || m.IsGenericMethodDefinition || n > 1) continue;
					if (found == null || (n == 1) == withArgument) found = m;
				}
			s_methods[key] = found;
			return found;
		}

		/// <summary>Calls a message method on a script; false when it has none.</summary>
		internal static bool Call(Component c, string method) { return Call(c, method, null); }

		static bool Call(Component c, string method, object value)
		{
			if (!(c is MonoBehaviour)) return false;
			MethodInfo m = FindMethod(c.GetType(), method, value != null);
			if (m == null) return false;
			try
			{
				object result = m.Invoke(c, m.GetParameters().Length == 1 ? new object[] { value } : null);
				if (result is IEnumerator && !c.m_destroyed) ((MonoBehaviour)c).Begin((IEnumerator)result, null);
			}
			catch (TargetInvocationException e) { Report(e.InnerException); }
			catch (ArgumentException e) { Report(e); }
			return true;
		}

		/// <summary>Sends a message to every script on an active object; false when none has the method.</summary>
		internal static bool Deliver(GameObject go, string method, object value)
		{
			if (go == null || !go.IsLive) return false;
			bool any = false;
			foreach (Component c in go.m_components.ToArray())
				if (!c.m_destroyed) any |= Call(c, method, value);
			return any;
		}

		internal static void Report(Exception e)
		{
			Exceptions.Add(e);
			Debug.LogException(e);
		}
	}
}
