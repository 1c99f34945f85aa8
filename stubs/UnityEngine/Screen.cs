// Stand-in for the Unity engine: Screen, sized by the host (Host.SetScreen).
namespace UnityEngine
{
	public sealed class Screen
	{
		internal static int s_width = 1024, s_height = 768;
		internal static float s_dpi = 132f;

		public static int width { get { return s_width; } }
		public static int height { get { return s_height; } }
		public static float dpi { get { return s_dpi; } }
		public static bool autorotateToLandscapeLeft { get; set; }
		public static bool autorotateToLandscapeRight { get; set; }
	}
}
