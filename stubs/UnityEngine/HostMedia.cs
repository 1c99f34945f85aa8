// Host-only members of the stand-in (not Unity's API) for the media parts: asset bundles.
namespace UnityEngine
{
	public static partial class Host
	{
		// Host-only: the objects (e.g. Host.Prefab assets) that the built asset bundle named bundleName holds.
		public static void RegisterAssetBundle(string bundleName, params Object[] assets) { AssetBundle.s_registered[bundleName] = assets; }
	}
}
