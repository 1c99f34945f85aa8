// Stand-in for the Unity engine (UnityEngine.LayerMask): int bit mask of layers, and layer names.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		int m_Mask;
		// Unity's built-in layers; the host API adds the project's layers.
		internal static readonly Dictionary<string, int> s_layerNames = new Dictionary<string, int> { { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 } };
		public int value { get { return m_Mask; } }
		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }
		public static int NameToLayer(string layerName) { int l; return layerName != null && s_layerNames.TryGetValue(layerName, out l) ? l : -1; }
	}
}
