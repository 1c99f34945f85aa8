// Stand-in for Unity 4's WWW and AssetBundle. Only local files are read ("file://" urls) and loading is done at once.
// Bundles are built assets, as scenes are: a bundle holds the objects the host registered under its name (the url's
// file name without directory or extension) with Host.RegisterAssetBundle (HostMedia.cs).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public sealed class WWW : IDisposable
	{
		AssetBundle m_bundle;
		public WWW(string url)
		{
			string path = url.StartsWith("file://") ? url.Substring(7) : url, bundleName = Path.GetFileNameWithoutExtension(path);
			if (File.Exists(path) || AssetBundle.s_registered.ContainsKey(bundleName)) m_bundle = new AssetBundle(bundleName);
		}
		public bool isDone { get { return true; } }
		public AssetBundle assetBundle { get { return m_bundle; } }
		public void Dispose() { }
	}

	public sealed class AssetBundle : Object
	{
		internal static readonly Dictionary<string, Object[]> s_registered = new Dictionary<string, Object[]>();
		readonly List<Object> m_loaded = new List<Object>();
		bool m_unloaded;
		internal AssetBundle(string bundleName) { name = bundleName; }

		// The request's asset is a copy of the registered object of that name and type, or null.
		public AssetBundleRequest LoadAsync(string name, Type type)
		{
			Object[] assets;
			if (!m_unloaded && s_registered.TryGetValue(this.name, out assets))
				foreach (Object o in assets)
					if (o != null && o.name == name && type.IsInstanceOfType(o))
					{
						Object copy = AssetCopy(o);
						m_loaded.Add(copy);
						return new AssetBundleRequest(copy);
					}
			return new AssetBundleRequest(null);
		}

		// A copy that stays an asset, as a prefab is: its scripts don't wake, and Instantiate copies it into the scene.
		static Object AssetCopy(Object o)
		{
			Host.s_deferAwake++;
			Object copy = Instantiate(o);
			GameObject go = copy is Component ? ((Component)copy).gameObject : copy as GameObject;
			if (!ReferenceEquals(go, null)) go.m_asset = true;
			Host.s_deferAwake--;
			Host.AwakePending();
			copy.name = o.name;
			return copy;
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			m_unloaded = true;
			if (unloadAllLoadedObjects) foreach (Object o in m_loaded) DestroyImmediate(o, true);
			m_loaded.Clear();
		}
	}

	public sealed class AssetBundleRequest : AsyncOperation
	{
		internal AssetBundleRequest(Object asset) { this.asset = asset; m_isDone = true; }
		public Object asset { get; private set; }
	}
}
