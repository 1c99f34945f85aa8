// J15 putting: a hamster resting in the green's putting zone becomes the putting hamster; pulling its tail back on the
// putting plane and letting go putts it, and rolling into the hole ends the hole with the score against par.
using UnityEngine;
using Xunit;

public class J15_PuttingTests : GolfHoleTest
{
	// The tee shot that rests on the green, then the putting hamster facing the hole.
	static Putting OnTheGreen()
	{
		// A 0.8 s tee shot rests on the green, and the 2 seconds let the putting hamster turn
		// toward the hole.
		StartHole();
		Fire(0.8f);
		Assert.True(WaitFor(() => Putting.GetInstance() != null, 10f));
		Host.RunSeconds(2f);
		return Putting.GetInstance();
	}

	[Fact]
	public void J15_PuttIntoTheHoleEndsTheHoleWithTheScoreAgainstPar()
	{
		Putting putt = OnTheGreen();
		Assert.InRange(putt.transform.position.z, 80f, 140f);
		// The cannon base is hidden while putting.
		Assert.False(Cannon.GetCannonBase().activeSelf);
		Assert.Equal(2, Manager.GetCurrentScore());
		Assert.Same(AimCamera.GetInstance().camera, Current);
		Assert.False(AimCamera.GetInstance().IsUsingCannon());
		Vector3 toHole = HolePos - putt.transform.position;
		// Flattened so that only the heading is compared, not the slope.
		toHole.y = 0f;
		Assert.True(Vector3.Angle(toHole, putt.transform.forward) < 1f);

		// A 2.7 pull from where the tee shot rests holes the putt.
		Putt(2.7f);
		Assert.False(putt.IsNotMoving());
		Assert.Same(FollowCamera.GetInstance().camera, Current);
		Assert.True(WaitFor(() => Manager.GameEnded(), 5f));
		Host.RunSeconds(1f);
		// Tee shot plus one putt is 2 on a par 3, a birdie.
		Assert.Equal("2", Manager.GetEndGameText());
		Assert.True(Played(Manager, "Birdie_Once"));
		Assert.True(Played(HoleController.GetInstance(), "CrowdYay_Once"));
		Assert.Equal("2", TallyScreenController.GetInstance().m_parText.DisplayText);
		Assert.Equal("3", TallyScreenController.GetInstance().m_parExpectedText.DisplayText);
		Assert.Equal("m_BirdieTexture", GameObject.Find("m_endParTexture(Clone)").GetComponent<GUIViewTexture>().ViewTexture.name);
		NoScriptErrors();
	}

	[Theory]
	[InlineData(1.55f, 3)]
	[InlineData(1.4f, 2)]
	public void J15_ShortPuttCountsAStrokeAndTooShortAPullPuttsNothing(float pullBack, int strokes)
	{
		Putting putt = OnTheGreen();
		Vector3 start = putt.transform.position;
		Putt(pullBack);
		Host.RunSeconds(5f);
		Assert.False(Manager.GameEnded());
		Assert.Equal(strokes, Manager.GetCurrentScore());
		// The putt count leaves out the tee shot, hence the minus 2.
		Assert.Equal(strokes - 2, putt.GetPuttCount());
		Assert.True(putt.IsNotMoving());
		Assert.Equal(strokes == 3, Vector3.Distance(start, putt.transform.position) > 1f);
		Assert.Same(AimCamera.GetInstance().camera, Current);
		NoScriptErrors();
	}
}
