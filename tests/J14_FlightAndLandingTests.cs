// J14 flight and landing: the follow camera tracks the flying hamster; once it rests on the fairway the shot succeeds,
// the cannon is moved (and clamped) to where it stopped and the stroke counts; a ball that rolls into the hole ends it.
using UnityEngine;
using Xunit;

public class J14_FlightAndLandingTests : GolfHoleTest
{
	[Fact]
	public void J14_HamsterRestingOnTheFairwayMovesTheCannonThereForTheNextStroke()
	{
		StartHole();
		GameObject hamster = Fire(0.2f);
		Assert.Same(hamster, FollowCamera.GetInstance().GetFollowTarget());
		Assert.True(WaitFor(() => HamsterTracker.GetInstance().IsOnGround(), 3f));
		Host.RunSeconds(0.5f);
		Assert.Same(FollowCamera.GetInstance().camera, Current);
		// The follow camera stays between 5 and 20 units from the resting hamster.
		Assert.InRange(Vector3.Distance(Current.transform.position, hamster.transform.position), 5f, 20f);

		Vector3 rest = Vector3.zero;
		// The hamster is destroyed when the shot ends, so its last position is kept on every check
		// until then.
		Assert.True(WaitFor(() => { if (hamster != null) rest = hamster.transform.position; return hamster == null; }, 8f));
		// It stops short of 80, where J15's putting hamster rests, so no putting starts.
		Assert.InRange(rest.z, 20f, 79f);
		// This gives the cannon time to move to the resting spot.
		Host.RunSeconds(1.5f);
		Vector3 cannonPos = Cannon.GetCannonBase().transform.position;
		// The cannon takes the rest spot's x and z, but its base stays at height 0.5.
		Assert.Equal(rest.x, cannonPos.x, 3);
		Assert.Equal(rest.z, cannonPos.z, 3);
		Assert.Equal(0.5f, cannonPos.y, 3);
		// The score is the stroke about to be played: one shot taken gives 2.
		Assert.Equal(2, Manager.GetCurrentScore());
		Assert.Equal("2", HUD.GetInstance().GetGUIScoreText().DisplayText);
		Assert.Same(AimCamera.GetInstance().camera, Current);
		Assert.True(Cannon.IsIdle());
		Assert.True(Putting.GetInstance() == null);
		NoScriptErrors();
	}

	// A hamster splatted on a 1.5 m wall slides down it and drops off its lower edge: the shot ends.
	[Fact]
	public void J14_SplattedHamsterSlidesOffTheWallsLowerEdgeAndTheShotEnds()
	{
		// A wall 1.5 high, 6 ahead of the cannon and in its line of fire.
		SeaHole(null, () => Box("SplatWall", new Vector3(0, 2, 6f), new Vector3(6, 1.5f, 0.5f), 0, false, "Splat"));
		GameObject hamster = Fire(1f);
		Assert.True(WaitFor(() => hamster == null, 6f));
		Assert.Equal(2, Manager.GetCurrentScore());
		Assert.Same(AimCamera.GetInstance().camera, Current);
		NoScriptErrors();
	}

	[Fact]
	public void J14_HamsterRollingIntoTheHoleFromTheCannonIsAHoleInOne()
	{
		// The hole and flag are moved 100 straight ahead on the cannon's line, so a 0.8 s shot
		// rolls in.
		StartHole(gm => { GameObject.Find("Hole").transform.position = GameObject.Find("Flagpole").transform.position = new Vector3(0f, 0.25f, 100f); });
		GameObject hamster = Fire(0.8f);
		Assert.True(WaitFor(() => Manager.GameEnded(), 8f));
		// The hamster is made kinematic once it drops into the hole.
		Assert.True(hamster.rigidbody.isKinematic);
		Host.RunSeconds(3f);
		// One stroke on a par 3 is two under, hence the eagle sound.
		Assert.Equal("1", Manager.GetEndGameText());
		Assert.Equal(1, Manager.GetCurrentScore());
		Assert.True(Played(Manager, "Eagle_Once"));
		Assert.NotNull(GameObject.Find("m_endParTexture(Clone)"));
		Assert.Equal("m_holeInOneTexture", GameObject.Find("m_endParTexture(Clone)").GetComponent<GUIViewTexture>().ViewTexture.name);
		Assert.True(Putting.GetInstance() == null);
		// After a holed shot the cannon stays at the tee.
		Assert.Equal(Vector3.up * 0.5f, Cannon.GetCannonBase().transform.position);
		NoScriptErrors();
	}
}
