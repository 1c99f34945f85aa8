// J18 items: the parachute, the pepper (JalapenoController), the glue (StopItem), the rocket (RocketItem, RocketBehavior),
// each used from its HUD button, its count used up on the HUD.
using UnityEngine;
using Xunit;

public class J18_ItemsTests : GolfHoleTest
{
	[Fact]
	public void J18_ParachuteOpensOverTheFlightAndItsCountIsUsedUp()
	{
		// Exactly one parachute, so using it must leave x0.
		SeaHole(gm => gm.m_numberOfParachutes = 1);
		Assert.Equal("x1", Hud.m_parachuteText.DisplayText);
		Aim(30);
		GameObject hamster = Fire();
		Host.RunSeconds(0.3f);
		// The button is already live 0.3 s into the flight.
		Assert.True(Hud.m_parachuteBtn.InputEnabled);
		Hud.EnableParachute(Hud.m_parachuteBtn);
		Assert.Equal("x0", Hud.m_parachuteText.DisplayText);
		Assert.Equal(0, Manager.GetNumParachutes());
		Assert.False(Hud.m_parachuteBtn.Toggle);
		Assert.True(Parachute.m_isParachuting);
		Assert.Equal(FollowCamera.GetInstance().camera, Manager.GetCurrentCamera());

		Host.RunSeconds(1.5f);
		GameObject chute = GameObject.Find("Parachute(Clone)");
		Assert.Equal(hamster.GetComponent<Parachute>().m_attachPoint, chute.transform.parent);
		Assert.True(chute.animation.IsPlaying("Open"));
		float height = hamster.transform.position.y;
		Host.RunSeconds(3f);
		// A 6 to 12 drop in 3 seconds is the chute's slow descent.
		Assert.InRange(height - hamster.transform.position.y, 6f, 12f); // down at the chute's speed, not in free fall
		Assert.NotNull(chute.transform.parent);

		Host.RunSeconds(3f);
		// Later the chute lets go, a wind effect spawns, gravity comes back, and within 2 seconds
		// the chute is destroyed.
		Assert.Null(chute.transform.parent);
		Assert.NotNull(GameObject.Find("ParachuteWind(Clone)"));
		Assert.True(hamster.rigidbody.useGravity);
		Host.RunSeconds(2f);
		Assert.True(chute == null);
		// More than 4 seconds under the chute is recorded for the achievement.
		Assert.True(PlayerPrefs.GetFloat("AchievementParachuteTime") > 4f);
		NoScriptErrors();
	}

	// The pepper is eaten on the ground, its count used up; over water it is refused and kept.
	[Theory]
	[InlineData("Fairway", true, 0)]
	[InlineData("Water", false, 1)]
	public void J18_PepperIsEatenOnGroundButNotOverWater(string ground, bool eaten, int left)
	{
		// Set before SeaHole so that the hole is built with this ground.
		m_fairwayMaterial = ground;
		SeaHole(gm => gm.m_numberOfJalapenos = 1);
		GameObject hamster = Fire();
		// 1.5 s lets the hamster come down onto the ground.
		Host.RunSeconds(1.5f);
		Hud.EnableJalapeno(Hud.m_jalBtn);
		Host.RunFrames(1);
		Assert.Equal(eaten, JalapenoController.GetInstance().JalapenoEnabled());
		Assert.Equal(left, Manager.GetNumJalapenos());
		Assert.Equal("x" + left, Hud.m_jalText.DisplayText);
		// Eating the pepper stops the hamster dead; when refused, it keeps moving.
		Assert.Equal(eaten, hamster.rigidbody.velocity == Vector3.zero);
		NoScriptErrors();
	}

	// Glue: once the rolling hamster touches glue the button comes on; pressed, it sticks the hamster there and the shot is over.
	[Fact]
	public void J18_GlueStopsTheHamsterOnGlue()
	{
		m_fairwayMaterial = "Glue";
		SeaHole(gm => gm.m_numberOfGlues = 1);
		GameObject hamster = Fire();
		Host.RunSeconds(1.5f);
		// It is still rolling fast when the glue is used, so the stop below comes from the glue.
		Assert.True(hamster.rigidbody.velocity.magnitude > 5f);
		Assert.True(Hud.m_glueBtn.InputEnabled);
		Hud.EnableGlue(Hud.m_glueBtn);
		Assert.Equal("x0", Hud.m_glueText.DisplayText);
		Host.RunFrames(2);
		Vector3 stopped = hamster.transform.position;
		Assert.Equal(Vector3.zero, hamster.rigidbody.velocity);
		// The glue use is counted in ItemCount.
		Assert.Equal(1, PlayerPrefs.GetInt("ItemCount"));
		Assert.NotNull(GameObject.Find("GlueBlob(Clone)"));
		Host.RunSeconds(3f);
		Assert.Equal(2, Manager.GetCurrentScore());
		// The next stroke starts within 1.5 of where the glue stopped it.
		Assert.True(Vector3.Distance(stopped, Manager.GetCannon().GetCannonBase().transform.position) < 1.5f);
		NoScriptErrors();
	}

	// The rocket flies in, the hamster grabs it and is carried straight on, without gravity, until its time runs out; then
	// the spent rocket falls away and the hamster flies on.
	[Fact]
	public void J18_RocketCarriesTheHamsterUntilItRunsOut()
	{
		SeaHole(gm => gm.m_numberOfRockets = 1);
		Aim(20);
		// Fired with a single-frame press.
		GameObject hamster = Fire(frames: 1);
		Host.RunSeconds(0.2f);
		Assert.True(Hud.m_rocketBtn.InputEnabled);
		Hud.EnableRocket(Hud.m_rocketBtn);
		Assert.Equal("x0", Hud.m_rocketText.DisplayText);
		Assert.False(Hud.m_rocketBtn.InputEnabled);
		GameObject rocket = GameObject.Find("Rocket(Clone)");
		Host.RunSeconds(1f);
		Assert.True(RocketItem.GetInstance().IsBoosting());
		Assert.Same(hamster.transform, rocket.transform.parent);
		Vector3 from = hamster.transform.position;
		Host.RunSeconds(1f);
		// Carried 30 in one second with gravity off, a rocket speed of 30, checked to the nearest
		// unit.
		Assert.Equal(30f, Vector3.Distance(from, hamster.transform.position), 0);
		Assert.False(hamster.rigidbody.useGravity);

		// By 7 seconds in, the rocket has run out.
		Host.RunSeconds(6f);
		Assert.False(RocketItem.GetInstance().IsBoosting());
		Assert.Null(rocket.transform.parent);
		Assert.True(rocket.rigidbody.useGravity);
		Assert.Equal(FollowCamera.GetInstance().camera, Manager.GetCurrentCamera());
		// The hamster keeps more than 25 of its speed after the rocket falls away.
		Assert.True(hamster.rigidbody.velocity.magnitude > 25f);
		NoScriptErrors();
	}
}
