// J13 aim and fire the cannon: dragging the cannon (layer 24) turns and pitches it, holding its button (layer 25) charges
// the shot and letting go fires the hamster; it flies straight for the shot's distance, then falls under gravity.
using UnityEngine;
using Xunit;

public class J13_AimAndFireTests : GolfHoleTest
{
	[Fact]
	public void J13_DraggingAimsTheCannonAndReleasingItsButtonFiresTheHamster()
	{
		StartHole();
		// Dragging down and left from the barrel turns the cannon right and pitches it up.
		Drag(OnScreen(Cannon.transform.Find("Barrel").position), new Vector2(-50f, -100f));
		Vector3 aim = Cannon.transform.forward;
		Assert.True(aim.x > 0.05f && aim.y > 0.1f, V(aim));
		Assert.True(Played(Cannon, "MoveCannon_Once"));

		Vector3 start = Cannon.m_firePos.position;
		GameObject hamster = Fire(0.5f);
		Assert.NotNull(hamster.GetComponent<HamsterTracker>());
		// The speeds fit 15 plus 30 per second held: 0.2 s gives 21, and 0.5 s gives 30.
		Assert.Equal(30f, hamster.rigidbody.velocity.magnitude, 3);
		Assert.True(Vector3.Angle(aim, hamster.rigidbody.velocity) < 0.1f);
		Assert.Equal(hamster.rigidbody.velocity, Cannon.GetLastShotVelocity());
		Assert.True(Played(Cannon, "HeavyShot_Once"));
		Assert.True(Cannon.IsLocked());
		Assert.Same(FollowCamera.GetInstance().camera, Current);

		Assert.True(WaitFor(() => hamster.rigidbody.useGravity, 2f));
		// It flies straight for 25 to 26 units before gravity takes over.
		Assert.InRange(Vector3.Distance(start, hamster.transform.position), 25f, 26f);
		Assert.True(WaitFor(() => HamsterTracker.GetInstance().IsOnGround(), 5f));
		Assert.Equal(HamsterTracker.GroundType.Grass, HamsterTracker.GetInstance().GetGroundType());
		Assert.Equal(0.5f, hamster.transform.position.y, 2);
		NoScriptErrors();
	}

	[Theory]
	[InlineData(0.2f, true, 21f)]
	[InlineData(2f, false, 45f)]
	public void J13_ShotPowerGrowsWithTheTimeTheButtonIsHeldAndFullPowerFiresByItself(float hold, bool release, float speed)
	{
		StartHole();
		GameObject hamster = Fire(hold, release);
		Assert.NotNull(hamster);
		Assert.Equal(speed, hamster.rigidbody.velocity.magnitude, 3);
		Assert.Equal(Vector3.forward, hamster.rigidbody.velocity.normalized);
	}
}
