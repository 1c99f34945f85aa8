// J12 hole start: GameManager's Awake/Start, the fly-through (a tap skips it), the start pipe spitting the hamster into
// the drop zone, the cannon turning to its first shot, then a tutorial or the HUD.
using UnityEngine;
using Xunit;

public class J12_HoleStartTests : GolfHoleTest
{
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void J12_FlythroughThenThePipeHamsterLoadsTheCannonAndTheHudComesUp(bool tap)
	{
		LoadHole();
		Assert.Equal("FlythroughHUD", ActiveController);
		Assert.Same(FlythroughCamera.GetInstance().camera, Current);
		Assert.False(Cannon.IsIdle());
		// A tap anywhere skips the fly-through; 8 seconds then covers the pipe and the cannon
		// turning.
		if (tap) Host.Tap(new Vector2(500, 300));
		Host.RunSeconds(8f);
		// Without a tap the fly-through is still running after 8 seconds, so the test waits out
		// the rest of it.
		if (!tap)
		{
			Assert.Equal("FlythroughHUD", ActiveController);
			Host.RunSeconds(FlythroughLength);
		}

		Assert.True(Played(PipeSystem.GetInstance(), "Pop_Once"));
		// The drop zone is gone once the hamster has dropped in.
		Assert.Null(GameObject.Find("DropArea(Clone)"));
		Assert.Equal("HUD", ActiveController);
		Assert.Same(AimCamera.GetInstance().camera, Current);
		Assert.True(Cannon.IsIdle());
		Assert.True(Vector3.Angle(Vector3.forward, Cannon.transform.forward) < 1f, V(Cannon.transform.forward));
		Assert.Equal(new Vector3(0f, 0.5f, 0f), Cannon.GetCannonBase().transform.position);
		Assert.Equal("1", HUD.GetInstance().m_holeText.DisplayText);
		Assert.Equal("3", HUD.GetInstance().m_parVal.DisplayText);
		NoScriptErrors();
	}

	[Theory]
	[InlineData(false, "AvoidObstaclesTutorialController")]
	[InlineData(true, "HUD")]
	public void J12_TheHolesTutorialComesUpUntilItHasBeenShown(bool shownBefore, string controller)
	{
		// The stored flag decides the outcome even though the hole asks for the tutorial.
		PlayerPrefsX.SetBool("ShownAvoidObstaclesTutorial", shownBefore);
		StartHole(gm => gm.m_displayAvoidObstaclesTutorial = true);
		Assert.Equal(controller, ActiveController);
		Assert.Same(AimCamera.GetInstance().camera, Current);
	}
}
