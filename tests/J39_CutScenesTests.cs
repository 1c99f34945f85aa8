// J39 Credits and cut-scenes: CreditsTimeline (+JobTitles, AnimEventForwarder), WhaleTimeline, DramaCatCamera.
using UnityEngine;
using Xunit;

/// <summary>
/// Plays the credits, whale and drama-cat cut-scenes through their animation events and the host's
/// clock, and checks at fixed times which animations play, what text shows and which scenes load.
/// Clip builds clips from alternating time and call arguments, and Animated adds clips to an
/// Animation under their own names, which is what IsPlaying looks up. StartCredits reuses J38's
/// Core for the GUI and scene transition, marks that transition for credits, and hangs the hamster,
/// four butterflies, job titles and camera on the credits object. m_credits and m_titles are only
/// filled once the scene has loaded.
/// </summary>
public class J39_CutScenesTests : HostTest
{
	static AnimationClip Clip(string name, float length, params object[] events)
	{
		AnimationClip clip = new AnimationClip(name, length);
		// The events argument alternates a float time and a call string, so it is read two items
		// at a time.
		for (int i = 0; i < events.Length; i += 2)
		{
			// A call is "function" or "function:argument": "DisplayTitle:Lead Hamster" gives
			// functionName DisplayTitle and stringParameter "Lead Hamster", while "PlayCut2" gets
			// a null parameter.
			string[] call = ((string)events[i + 1]).Split(':');
			clip.AddEvent(new AnimationEvent { time = (float)events[i], functionName = call[0], stringParameter = call.Length > 1 ? call[1] : null });
		}
		return clip;
	}

	static Animation Animated(GameObject go, params AnimationClip[] clips)
	{
		Animation anim = go.AddComponent<Animation>();
		foreach (AnimationClip clip in clips) anim.AddClip(clip, clip.name);
		return anim;
	}

	CreditsTimeline m_credits;
	JobTitles m_titles;

	// The credits scene: its roll (an animation on the credits object) times the hamster's victory, the butterflies and
	// a job title; the credits camera's own animation ends the scene through its AnimEventForwarder.
	void StartCredits()
	{
		Host.RegisterScene("CreditScreen", () =>
		{
			J38_HamsterJamHUDTests.Core("CreditsController", "IntroController", "CreditsController");
			// Flags the SceneTransition made by Core for credits; the first test expects the scene
			// to end by loading "Loading" and then "SelectCourseScreen".
			GameObject.Find("SceneTransition").GetComponent<SceneTransition>().m_credits = true;
			m_credits = Make<CreditsTimeline>("Credits");
			GameObject go = m_credits.gameObject;
			// Roll events fall at 1 s, 2 s and 3 s, and the first test checks each just after:
			// victory at 1.1 s, the first butterfly flying at 2.1 s and the title at 3.1 s.
			go.AddComponent<Animation>().clip = Clip("Roll", 10f, 1f, "PlayFirstVictory", 2f, "TahneeButterfly", 3f, "DisplayTitle:Lead Hamster");
			m_credits.m_firstHamster = Animated(new GameObject("Hamster"), Clip("Victory", 2f));
			m_credits.m_butterflyTahnee = new Butterfly[4];
			for (int i = 0; i < 4; i++)
			{
				Butterfly b = m_credits.m_butterflyTahnee[i] = Make<Butterfly>("Butterfly" + i);
				b.m_butterflyAnim = Animated(b.gameObject, Clip("Idle", 1f), Clip("Flight", 1f));
			}
			m_titles = go.AddComponent<JobTitles>();
			m_titles.m_textMesh = Make<TextMesh>("Title", go.transform);
			m_titles.m_shadowMesh = Make<TextMesh>("Shadow", go.transform);
			// Empty tint lists give the MeshTint components no extra meshes, yet their
			// m_currentColor alpha still shows the title fading in and out.
			m_titles.m_textMesh.gameObject.AddComponent<MeshTint>().m_tintMeshes = new GameObject[0];
			m_titles.m_shadowMesh.gameObject.AddComponent<MeshTint>().m_tintMeshes = new GameObject[0];
			m_titles.m_textColor = Color.white;
			GameObject cam = Make<Camera>("CreditsCamera", go.transform).gameObject;
			cam.AddComponent<AnimEventForwarder>();
			// AnimEventForwarder passes this "AnimEvent" with "SceneComplete" on; the first test
			// sees no new scene at 8.6 s but course select by 16.6 s.
			cam.AddComponent<Animation>().clip = Clip("Fly", 12f, 11.5f, "AnimEvent:SceneComplete");
		});
		Host.LoadScene("CreditScreen");
	}

	static bool Flying(Butterfly b) { return b.m_butterflyAnim.IsPlaying("Flight"); }

	[Fact]
	public void J39_CreditsRollToTheirEndAndLoadCourseSelect()
	{
		StartCredits();
		Host.RunSeconds(1.1f);
		Assert.True(m_credits.m_firstHamster.IsPlaying("Victory"));
		Host.RunSeconds(1f);
		Assert.True(Flying(m_credits.m_butterflyTahnee[0]));
		// Butterfly 0 flies after the 2 s event while butterfly 3 does not yet; by 4.6 s butterfly
		// 3 flies too, so they take off one after another.
		Assert.False(Flying(m_credits.m_butterflyTahnee[3]));
		Host.RunSeconds(1f);
		Assert.Equal("Lead Hamster", m_titles.m_shadowMesh.text);
		Host.RunSeconds(1.5f);
		// Title alpha is 1 at 4.6 s and back to 0 at 8.6 s.
		Assert.Equal(1f, m_titles.m_textMesh.GetComponent<MeshTint>().m_currentColor.a);
		Assert.True(Flying(m_credits.m_butterflyTahnee[3]));
		Host.RunSeconds(4f);
		Assert.Equal(0f, m_titles.m_textMesh.GetComponent<MeshTint>().m_currentColor.a);
		Assert.Equal(new[] { "CreditScreen" }, Host.LoadedScenes);
		Host.RunSeconds(8f);
		Assert.Equal(new[] { "CreditScreen", "Loading", "SelectCourseScreen" }, Host.LoadedScenes);
		NoScriptErrors();
	}

	[Fact]
	public void J39_CreditsTapSkipsOnlyOnceTheIntroIsOver()
	{
		StartCredits();
		Host.RunSeconds(1f);
		// A tap at 1 s, during the intro, does not skip: 4.5 s later the credits scene and
		// controller are still current, and only the second tap loads course select.
		Host.Tap(new Vector2(500, 300));
		Host.RunSeconds(4.5f);
		Assert.Equal(new[] { "CreditScreen" }, Host.LoadedScenes);
		Assert.Equal("CreditsController", GUIViewCore.Instance.ActiveController.name);
		Host.Tap(new Vector2(500, 300));
		Host.RunSeconds(4f);
		Assert.Equal(new[] { "CreditScreen", "Loading", "SelectCourseScreen" }, Host.LoadedScenes);
	}

	[Fact]
	public void J39_WhaleCutsPlayInTurnAndTheExitSplashComesAndGoes()
	{
		WhaleTimeline whale = null;
		Host.Build(() =>
		{
			whale = Make<WhaleTimeline>("Whale");
			whale.gameObject.AddComponent<AudioClipPlayer>();
			Sound(whale, "WhaleSplash_Once");
			// 30 frames a second: Cut1 ends on PlayCut2 (frame 240), the splash comes in Cut2 (frame 300), then Cut3 (frame 360).
			whale.m_animatedObject = whale.gameObject.AddComponent<Animation>();
			whale.m_animatedObject.clip = Clip("WhaleTake", 1000f / 30f, 8f, "PlayCut2", 10f, "SpawnExitSplash", 12f, "PlayCut3");
			whale.m_splashExitPrefab = Host.Prefab("ExitSplash");
			whale.m_splashExitTransform = Make<Transform>("SplashPoint");
			whale.m_splashExitTransform.position = new Vector3(4f, 0f, 9f);
			whale.m_dripParticle = Make<ParticleSystem>("Drip", whale.transform);
			// Stopped at build, so the later check that it plays shows the splash started it.
			whale.m_dripParticle.Stop();
			whale.m_fireworksObj = new GameObject("Fireworks");
			whale.m_tailParticles = new ParticleSystem[0];
		});
		Host.RunSeconds(1f);
		// At 1 s the timeline plays its own Cut1 rather than the WhaleTake clip it was given.
		Assert.True(whale.m_animatedObject.IsPlaying("Cut1"));
		Assert.False(whale.m_animatedObject.IsPlaying("WhaleTake"));
		Host.RunSeconds(7.2f);
		Assert.True(whale.m_animatedObject.IsPlaying("Cut2"));
		Assert.False(whale.m_animatedObject.IsPlaying("Cut1"));
		Assert.Null(GameObject.Find("ExitSplash(Clone)"));
		// At 10.2 s the splash sits at the SplashPoint position (4, 0, 9), and the drip and the
		// splash sound are both playing.
		Host.RunSeconds(2f);
		GameObject splash = GameObject.Find("ExitSplash(Clone)");
		Assert.Equal(new Vector3(4f, 0f, 9f), splash.transform.position);
		Assert.True(whale.m_dripParticle.isPlaying);
		Assert.True(whale.GetComponentInChildren<AudioSource>().isPlaying);
		// By 15.2 s the splash has gone and Cut3 is playing.
		Host.RunSeconds(5f);
		Assert.Null(GameObject.Find("ExitSplash(Clone)"));
		Assert.True(whale.m_animatedObject.IsPlaying("Cut3"));
		NoScriptErrors();
	}

	[Fact]
	public void J39_DramaCatCameraClosesInOnItsTargetThenCompletes()
	{
		DramaCatCamera drama = null;
		GameObject cat = null;
		Host.Build(() => { drama = Make<DramaCatCamera>("DramaCatCamera"); cat = new GameObject("Cat"); });
		// The cat stays at the origin, so (0, 2, 0) in the last assert is two units above it.
		drama.ActivateDramaCamera(cat, new Vector3(40f, 0f, 0f), Vector3.forward);
		Host.RunSeconds(1f);
		Assert.False(drama.IsCompleted());
		Host.RunSeconds(15f);
		Assert.True(drama.IsCompleted());
		// A precision of 0 rounds the distance to a whole number before comparing it with 12.
		Assert.Equal(12f, Vector3.Distance(drama.transform.position, cat.transform.position), 0);
		Assert.True(Vector3.Dot(drama.transform.forward, (new Vector3(0f, 2f, 0f) - drama.transform.position).normalized) > 0.99f);
	}
}
