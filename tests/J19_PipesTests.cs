// J19 warp pipes and event zones: a shortcut pipe takes the flying hamster in and out of its exit pipe, filmed by the event
// camera the exit pipe's EventZone turns on through GameManager.SwitchToEventCamera.
using UnityEngine;
using Xunit;

/// <summary>
/// Builds a shortcut exit pipe at (40,0,80) with an EventZone camera point, an Up/Down animated
/// pipe and a ShortcutPos 3 units up. It adds a trigger entrance 12 units down the shot line, whose
/// PipeShortcut points at the exit. The test fires through the entrance and follows the hamster as
/// it is hidden and counted as a warp, then placed at the exit and filmed by the event camera. It
/// is then let go with speed, and the next stroke starts near the exit.
/// </summary>
public class J19_PipesTests : GolfHoleTest
{
	[Fact]
	public void J19_ShortcutPipeWarpsTheHamsterToItsExitFilmedByTheEventCamera()
	{
		GameObject exit = null;
		SeaHole(null, () =>
		{
			exit = new GameObject("ShortcutPipe");
			exit.transform.position = new Vector3(40, 0, 80);
			exit.AddComponent<AudioClipPlayer>();
			EventZone zone = exit.AddComponent<EventZone>();
			zone.m_cameraPos = Child("ExitCam", exit.transform);
			zone.m_cameraPos.transform.localPosition = new Vector3(10, 5, 0);
			Anim(Child("Pipe", exit.transform), Clip("Up", 1f), Clip("Down", 0.5f));
			Child("ShortcutPos", exit.transform).transform.localPosition = new Vector3(0, 3, 0);
			Collider entrance = Box("ShortcutEntrance", new Vector3(0, 2, 12), new Vector3(4, 4, 1), 0, true, "Metal");
			entrance.gameObject.AddComponent<PipeShortcut>().m_shortcut = exit;
		});
		GameObject hamster = Fire();
		Host.RunSeconds(0.5f);
		Assert.False(hamster.activeSelf);
		Assert.Equal(1f, PlayerPrefs.GetFloat("AchievementWarpsUsed"));

		Host.RunSeconds(1f);
		// The exit at (40,0,80) plus ShortcutPos's local (0,3,0) gives (40,3,80).
		Assert.Equal(new Vector3(40, 3, 80), hamster.transform.position);
		Assert.Equal(EventCamera.GetInstance().camera, Manager.GetCurrentCamera());
		Assert.Same(hamster, EventCamera.GetInstance().GetTarget());
		Assert.Same(exit, EventCamera.GetInstance().GetCurrentZone());

		Host.RunSeconds(1.5f);
		Assert.True(hamster.activeSelf);
		Assert.False(hamster.rigidbody.isKinematic);
		Assert.True(hamster.rigidbody.velocity.magnitude > 5f);
		Host.RunSeconds(5f);
		Assert.Equal(2, Manager.GetCurrentScore());
		Assert.True(Vector3.Distance(Manager.GetCannon().GetCannonBase().transform.position, new Vector3(40, 1, 80)) < 20f);
		NoScriptErrors();
	}
}
