// J40 Effects: SimpleSplash from CachedInstances(Manager) with MeshTint and CopyTransform, the iris (IrisBehavior),
// effects that remove themselves (DestroySoundWhenFinished, ParticleController, DestroyParticleSystem).
using UnityEngine;
using Xunit;

/// <summary>
/// Tests effect components by building them in the host, stepping frames or seconds, and reading
/// back position, scale, tint alpha, active state and whether objects still exist. The splash test
/// pools one water splash and one splash geometry, spawns the splash, lets it fade, and gets the
/// same object back on the next spawn. The iris test reuses J38's Core, Hud and Game so it can
/// check the HUD pause button during a transition, and gives three iris shapes clips that end in
/// IrisClosed or IrisOpen. The last test waits out sound and particle effects and checks which have
/// destroyed themselves.
/// </summary>
public class J40_EffectsTests : HostTest
{
	[Fact]
	public void J40_PooledSplashPlaysFollowsFadesAndGoesBackToItsPool()
	{
		Host.Build(() =>
		{
			GameObject geom = Host.Prefab("SplashGeom");
			geom.AddComponent<MeshTint>().m_tintMeshes = new GameObject[0];
			geom.AddComponent<CopyTransform>();
			GameObject splash = Host.Prefab("WaterSplash");
			splash.SetActive(false);
			// The cache name ties each splash to the SplashGeomCache pool, from which its wave
			// geometry comes.
			splash.AddComponent<SimpleSplash>().m_splashGeomCacheName = "SplashGeomCache";
			splash.AddComponent<AudioClipPlayer>();
			GameObject sound = Host.Prefab("SplashSound_Once");
			sound.transform.parent = splash.transform;
			sound.AddComponent<AudioSource>().clip = new AudioClip("SplashSound_Once", 1f);
			CachedInstances geoms = Make<CachedInstances>("SplashGeomCache");
			geoms.instanceObject = geom;
			// With one instance per pool, a second spawn while the first is out returns null, and
			// once the first is deactivated the same object comes back.
			geoms.numInstancesInPool = 1;
			CachedInstances splashes = Make<CachedInstances>("WaterSplashCache");
			splashes.instanceObject = splash;
			splashes.numInstancesInPool = 1;
			Make<CachedInstancesManager>("CachedInstancesManager");
		});
		// One frame lets the caches and manager set up before anything is spawned.
		Host.RunFrames(1);

		GameObject spawned = CachedInstancesManager.Instance.SpawnObjectFromCacheNamed("WaterSplashCache", new Vector3(5f, 0f, 2f), Quaternion.identity);
		Assert.True(spawned.GetComponentInChildren<AudioSource>().isPlaying);
		Assert.Null(CachedInstancesManager.Instance.SpawnObjectFromCacheNamed("WaterSplashCache", Vector3.zero, Quaternion.identity));
		Host.RunFrames(1);
		GameObject wave = GameObject.Find("SplashGeom(Clone)");
		Assert.Equal(new Vector3(5f, 0f, 2f), wave.transform.position);
		// The wave takes the splash's spawn position (5, 0, 2) and is scaled to (0.75, 2, 0.75).
		Assert.Equal(new Vector3(0.75f, 2f, 0.75f), wave.transform.localScale);
		// At 0.68 s the tint alpha is partway between 0.05 and 0.95; 0.2 s later the splash and
		// the wave are both inactive, back in their pools.
		Host.RunSeconds(0.68f);
		float alpha = wave.GetComponent<MeshTint>().m_currentColor.a;
		Assert.InRange(alpha, 0.05f, 0.95f);
		Host.RunSeconds(0.2f);
		Assert.False(spawned.activeSelf);
		Assert.False(wave.activeSelf);

		Assert.Same(spawned, CachedInstancesManager.Instance.SpawnObjectFromCacheNamed("WaterSplashCache", Vector3.zero, Quaternion.identity));
		Assert.True(wave.activeSelf);
		NoScriptErrors();
	}

	[Fact]
	public void J40_IrisClosesSwitchesTheCameraAndOpensThroughItsAnimationEvents()
	{
		Camera flythrough = null, follow = null;
		BaseScreenTransition iris = null;
		HUD hud = null;
		Host.Build(() =>
		{
			hud = J38_HamsterJamHUDTests.Hud(J38_HamsterJamHUDTests.Core("HUD", "HUD"));
			J38_HamsterJamHUDTests.Game(1, 1, 1, 1);
			GameObject renderCamera = new GameObject("RenderCamera");
			foreach (string shape in new[] { "Star", "Death", "Circle" })
			{
				IrisBehavior behavior = Make<IrisBehavior>(shape, renderCamera.transform);
				Animation anim = behavior.gameObject.AddComponent<Animation>();
				foreach (string clipName in new[] { "IrisScaleDown", "IrisScaleDownNoRot", "IrisScaleUp" })
				{
					AnimationClip clip = new AnimationClip(clipName, 0.5f);
					// Each clip ends at 0.5 s with IrisClosed, or with IrisOpen for IrisScaleUp,
					// which times the close and the open.
					clip.AddEvent(new AnimationEvent { time = 0.5f, functionName = clipName == "IrisScaleUp" ? "IrisOpen" : "IrisClosed" });
					anim.AddClip(clip, clipName);
				}
			}
			iris = Make<BaseScreenTransition>("ScreenTransition");
			iris.m_material = new Material(Shader.Find("Iris"));
			flythrough = Make<Camera>("FlythroughCamera");
			follow = Make<Camera>("FollowCamera");
			// Follow starts inactive, and the test expects the switch to activate it and
			// deactivate the flythrough camera.
			follow.gameObject.SetActive(false);
		});
		Host.RunFrames(1);
		iris.SetCurrentCam(flythrough);

		iris.BeginTransition(follow, BaseScreenTransition.SwipeShape.STAR);
		// At 0.3 s the iris is still closing: the old camera is current and pause input is off.
		Host.RunSeconds(0.3f);
		Assert.Same(flythrough, iris.GetCurrentCamera());
		Assert.False(hud.m_pauseBtn.InputEnabled);
		// At 0.6 s, past the 0.5 s close event, the camera has switched and the GUI observer
		// camera has followed it.
		Host.RunSeconds(0.3f);
		Assert.True(iris.IsMidTransition());
		Assert.Same(follow, iris.GetCurrentCamera());
		Assert.True(follow.gameObject.activeSelf);
		Assert.False(flythrough.gameObject.activeSelf);
		Assert.Same(follow, GUIViewCore.Instance.ObserverCamera);
		// At 2.3 s the transition has finished, the render camera is hidden and pause input is
		// back on.
		Host.RunSeconds(1.7f);
		Assert.False(iris.IsTransitioning());
		Assert.False(iris.m_renderCamera.activeSelf);
		Assert.True(hud.m_pauseBtn.InputEnabled);
		NoScriptErrors();
	}

	[Fact]
	public void J40_OneShotEffectsRemoveThemselvesWhenDone()
	{
		AudioSource ding = null, unplayed = null;
		ParticleSystem puff = null, smoke = null;
		Host.Build(() =>
		{
			ding = Make<AudioSource>("Ding");
			ding.clip = new AudioClip("Ding", 1f);
			ding.gameObject.AddComponent<DestroySoundWhenFinished>();
			unplayed = Make<AudioSource>("Unplayed");
			unplayed.clip = new AudioClip("Unplayed", 1f);
			// Unplayed is never played, and the test expects it to survive while ding, played with
			// its 1 s clip, is gone by 1.2 s.
			unplayed.gameObject.AddComponent<DestroySoundWhenFinished>();
			puff = Make<ParticleSystem>("Puff");
			puff.duration = 1f;
			puff.startLifetime = 0.5f;
			// The test expects the puff to outlast its 1 s duration at 1.2 s and to be gone by 1.6
			// s.
			puff.gameObject.AddComponent<DestroyParticleSystem>();
			smoke = Make<ParticleSystem>("Smoke");
			smoke.gameObject.AddComponent<ParticleController>();
		});
		ding.Play();
		// After FadeOut, the smoke's emission rate is between 1 and 40 at 1.6 s, and the smoke is
		// destroyed by 3.1 s.
		smoke.GetComponent<ParticleController>().FadeOut();
		Host.RunSeconds(1.2f);
		Assert.True(ding == null);
		Assert.True(puff != null);
		Host.RunSeconds(0.4f);
		Assert.True(puff == null);
		Assert.True(smoke != null);
		Assert.InRange(smoke.emissionRate, 1f, 40f);
		Host.RunSeconds(1.5f);
		Assert.True(smoke == null);
		Assert.True(unplayed != null);
		NoScriptErrors();
	}
}
