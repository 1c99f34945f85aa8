// J16 swipe spin after landing: for a while after the hamster touches the ground a swipe along its path pushes it on with
// topspin, a swipe against it holds it back with backspin; the backspin tutorial zone brings its tutorial up once.
using UnityEngine;
using Xunit;

public class J16_SwipeSpinTests : GolfHoleTest
{
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void J16_SwipeAlongOrAgainstTheRollAfterLandingSpinsTheHamster(bool forward)
	{
		// Swipes are only read with a SwipeDetector in the scene.
		StartHole(gm => Make<SwipeDetector>("SwipeDetector"));
		GameObject hamster = Fire(0.2f);
		Assert.True(WaitFor(() => HamsterTracker.GetInstance().IsOnGround(), 3f));
		// 300 up swipes along the roll, which is +z, and 300 down swipes against it.
		Vector2 from = new Vector2(512f, 384f), by = new Vector2(0f, forward ? 300f : -300f);
		Host.SetMouse(from, true);
		Host.RunFrames(1);
		// Spread over 15 frames so that it reads as a swipe rather than a jump.
		for (int i = 1; i <= 15; i++) { Host.SetMouse(from + by * (i / 15f), true); Host.RunFrames(1); }
		// Read before the release, because the spin is applied when the swipe ends.
		float before = hamster.rigidbody.velocity.z;
		Host.SetMouse(from + by, false);
		Host.RunFrames(2);
		float after = hamster.rigidbody.velocity.z;

		// Backspin must take off at least 1.5, while topspin only needs to add 0.5.
		Assert.True(forward ? after > before + 0.5f : after < before - 1.5f, before + " -> " + after);
		Assert.True(forward ? hamster.rigidbody.angularVelocity.x > 1f : hamster.rigidbody.angularVelocity.x < -1f);
		Assert.True(hamster.GetComponent<SwipeSpinDirection>().WasSwipeSpinUsed());
		Assert.True(Played(hamster.GetComponent<SwipeSpinDirection>(), "SpinSwipe_Once"));
		Assert.NotNull(GameObject.Find("SpinDust(Clone)"));
		Assert.Equal(forward, Host.Logs.Contains("up swipe"));
		NoScriptErrors();
	}

	[Theory]
	[InlineData(false, "BackspinTutorialController")]
	[InlineData(true, "HUD")]
	public void J16_BackspinTutorialComesUpWhenTheHamsterLandsInItsZoneUntilShown(bool shownBefore, string controller)
	{
		PlayerPrefsX.SetBool("ShownBackspinTutorial", shownBefore);
		StartHole(gm =>
		{
			gm.m_displayBackspinTutorial = true;
			// A trigger 20 on a side, centred 20 ahead, where a 0.2 s shot of speed 21 lands.
			Box("BackspinZone", new Vector3(0f, 1f, 20f), new Vector3(20f, 4f, 20f), 0, true).gameObject.AddComponent<SwipeTutorialTrigger>();
		});
		Fire(0.2f);
		Assert.True(WaitFor(() => HamsterTracker.GetInstance().IsOnGround(), 3f));
		Host.RunFrames(2);
		Assert.Equal(controller, ActiveController);
		// The zone is removed when its tutorial comes up and is left in place when the tutorial
		// was already shown.
		Assert.Equal(shownBefore, GameObject.Find("BackspinZone") != null);
	}
}
