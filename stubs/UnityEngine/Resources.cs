// Stand-in for the Unity engine: Resources. Load gives what the host registered (Host.RegisterResource).
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Resources
	{
		internal static readonly Dictionary<string, Object> s_assets = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			Object asset;
			return s_assets.TryGetValue(path, out asset) ? asset : null;
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { m_isDone = true }; }
	}
}
