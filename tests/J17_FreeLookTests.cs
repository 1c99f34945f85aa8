// J17 free-look and GUI cameras: a tap on the aiming view lifts the free-look camera over the course (the HUD's hole
// texts hide), a drag moves it, left alone it returns to the cannon; a GUI effect brings the GUI camera onto the view;
// the look-cam tutorial walks through looking, moving, turning and returning once.
using UnityEngine;
using Xunit;

/// <summary>
/// Drives a golf hole through the free-look and GUI cameras with simulated taps and drags. The
/// first test spawns GUI particles to check that the GUI camera comes on at the aiming camera's
/// position and parents the effect. It then taps into free look, drags the view forward and waits
/// for the view to return to the cannon. The second test walks through the look-cam tutorial, using
/// Step to read which tutorial screen shows after each input.
/// </summary>
public class J17_FreeLookTests : GolfHoleTest
{
	[Fact]
	public void J17_TapLooksAroundFreelyAndTheViewReturnsToTheCannonWhenLeftAlone()
	{
		// The coin's GUIParticleSpawner gets the CoinSparkle prefab, so SpawnParticles has
		// something to instantiate.
		StartHole(gm => GameObject.Find("HUD_Coin").AddComponent<GUIParticleSpawner>().m_particleSystemPrefab = Host.Prefab("CoinSparkle"));
		// Aiming camera position before any free look; the view must come back to exactly this
		// point.
		Vector3 aimPos = Current.transform.position;
		((GUIParticleSpawner)Object.FindObjectOfType(typeof(GUIParticleSpawner))).SpawnParticles();
		Host.RunFrames(2);
		Assert.True(GUICamera.GetInstance().gameObject.activeSelf);
		Assert.Equal(aimPos, GUICamera.GetInstance().transform.position);
		Assert.Same(GUICamera.GetInstance().transform, GameObject.Find("CoinSparkle(Clone)").transform.parent);

		Host.Tap(new Vector2(200f, 600f));
		Assert.Same(FreeLookCamera.GetInstance().camera, Current);
		Assert.False(HUD.GetInstance().m_holeText.Toggle);
		Host.RunSeconds(3f);
		Vector3 look = Current.transform.position;
		Assert.Equal(10f, look.y, 2);
		// A 200 point upward drag over 20 steps must carry the camera more than 10 units further
		// along z.
		Drag(new Vector2(512f, 300f), new Vector2(0f, 200f), 20);
		Host.RunSeconds(1f);
		Assert.True(Current.transform.position.z > look.z + 10f, V(Current.transform.position));

		// Seven idle seconds after the last input let the view return to the cannon on its own.
		Host.RunSeconds(7f);
		Assert.Same(AimCamera.GetInstance().camera, Current);
		Assert.Equal(aimPos, Current.transform.position);
		Assert.True(HUD.GetInstance().m_holeText.Toggle);
		Assert.True(Cannon.IsIdle());
		NoScriptErrors();
	}

	/// <summary>
	/// Index of the first tutorial screen whose Toggle is on, or -1 when none is (Array.FindIndex).
	/// </summary>
	static int Step(LookCamTutorial tutorial)
	{
		return System.Array.FindIndex(tutorial.m_tutorialScreens, screen => screen.Toggle);
	}

	[Fact]
	public void J17_LookCamTutorialWalksThroughLookingMovingTurningAndReturning()
	{
		StartHole(gm => gm.m_displayLookCamTutorial = true);
		LookCamTutorial tutorial = LookCamTutorial.GetInstance();
		Assert.Equal("LookCamTutorialController", ActiveController);
		Assert.True(Manager.IsInTutorial());
		Assert.Equal(0, Step(tutorial));

		Host.Tap(new Vector2(200f, 600f));
		Host.RunSeconds(3f);
		Assert.Equal(1, Step(tutorial));
		Drag(new Vector2(512f, 300f), new Vector2(0f, 200f), 20);
		Host.RunSeconds(1f);
		Assert.Equal(2, Step(tutorial));
		Vector3 before = Current.transform.forward;
		Host.SetMouseButton(1, true);
		// The pointer moves 10 points right per frame over 21 frames, 200 points in all, with the
		// right button set again after each move.
		for (int i = 0; i <= 20; i++) { Host.SetMouse(new Vector2(512f + 10f * i, 300f), false); Host.SetMouseButton(1, true); Host.RunFrames(1); }
		Host.SetMouseButton(1, false);
		Host.RunSeconds(1f);
		Assert.Equal(3, Step(tutorial));
		Assert.True(Vector3.Angle(before, Current.transform.forward) > 10f);
		Assert.True(Manager.IsInTutorial());

		// A last tap ends the tutorial: control goes back to the HUD and the LookCamTutorial flag
		// is stored.
		Host.Tap(new Vector2(200f, 600f));
		Host.RunSeconds(3f);
		Assert.Equal("HUD", ActiveController);
		Assert.False(Manager.IsInTutorial());
		Assert.True(PlayerPrefsX.GetBool("LookCamTutorial"));
		Assert.Same(AimCamera.GetInstance().camera, Current);
		NoScriptErrors();
	}
}
