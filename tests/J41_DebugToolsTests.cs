// J41 Debug tools: DetectLeaks (a count of the scene's objects by type, most first).
using UnityEngine;
using Xunit;

public class J41_DebugToolsTests : HostTest
{
	[Fact]
	public void J41_DetectLeaksLogsTheSceneObjectCountsMostFirst()
	{
		Host.Build(() =>
		{
			for (int i = 0; i < 3; i++) Make<Camera>("Camera" + i);
			for (int i = 0; i < 2; i++) Make<AudioListener>("Listener" + i);
			Make<DetectLeaks>("DetectLeaks");
		});
		Host.RunFrames(1);
		string counts = Host.Logs[Host.Logs.Count - 1];
		// Three cameras, two listeners and DetectLeaks make six GameObjects, each with one
		// Transform.
		Assert.Contains("UnityEngine.GameObject: 6\n", counts);
		Assert.Contains("UnityEngine.Transform: 6\n", counts);
		// Counts are listed most first, so the single-count types close the log after the larger
		// ones.
		Assert.EndsWith("UnityEngine.Camera: 3\nUnityEngine.AudioListener: 2\nDetectLeaks: 1\n", counts);
	}
}
