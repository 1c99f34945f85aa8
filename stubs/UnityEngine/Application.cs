// Stand-in for the Unity engine: Application. It runs as a desktop player (not the editor) with no network; levels
// are built by the code the host registered for them (Host.RegisterScene) at the end of the frame that asks.
using System;
using System.IO;

namespace UnityEngine
{
	public sealed class Application
	{
		internal static int s_loadedLevel;
		internal static string s_loadedLevelName = "";
		internal static RuntimePlatform s_platform = RuntimePlatform.WindowsPlayer;
		internal static NetworkReachability s_reachability = NetworkReachability.NotReachable;

		public static void LoadLevel(int index) { Host.RequestLoad(Host.SceneName(index), null); }
		public static void LoadLevel(string name) { Host.RequestLoad(name, null); }
		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			AsyncOperation op = new AsyncOperation();
			Host.RequestLoad(levelName, op);
			return op;
		}

		public static int loadedLevel { get { return s_loadedLevel; } }
		public static string loadedLevelName { get { return s_loadedLevelName; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool isWebPlayer { get { return false; } }
		public static RuntimePlatform platform { get { return s_platform; } }
		public static string dataPath { get { return Path.Combine(AppContext.BaseDirectory, "Data"); } }
		public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
		public static int targetFrameRate { get; set; }
		public static NetworkReachability internetReachability { get { return s_reachability; } }
	}
}
