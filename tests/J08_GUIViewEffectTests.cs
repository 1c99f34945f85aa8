// J8 GUIView effects and animation: scale/alpha effects by screen position (GUIViewEffect_Scale/_Alpha with
// GUIViewEffectController_Translation), MoveInAnimation with GUIViewAnimation, TextReaction flashing and sparkles,
// FadeInText, TextureCrossFader and GUIParticleSpawner.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test makes a HUD controller, puts one effect, animation or spawner component on views in
/// it, then steps the host clock and checks scale, alpha, toggles or pixel rects at chosen times.
/// </summary>
public class J08_GUIViewEffectTests : GuiViewTest
{
	/// <summary>
	/// The start controller made by BuildHud; every view the tests build is parented under it.
	/// </summary>
	GUIViewController m_hud;

	/// <summary>
	/// Runs the factory inside Host.Build after the core and HUD exist, so it can parent views to
	/// m_hud, then lets two frames pass before any test reads a value; returns whatever the factory
	/// made.
	/// </summary>
	T BuildHud<T>(System.Func<T> more)
	{
		T made = default(T);
		Host.Build(() =>
		{
			Core();
			m_hud = Controller("HUD", start: true);
			made = more();
		});
		Host.RunFrames(2);
		return made;
	}

	[Fact]
	public void J8_CardsShrinkAndFadeAwayFromTheCentre()
	{
		GUIViewTexture card = BuildHud(() =>
		{
			// At −256 points from the centre of the 1024-point-wide screen, the card's centre sits
			// at x = 256.
			GUIViewTexture c = View<GUIViewTexture>("CourseCard", m_hud, 200, 200, -256, 0);
			GUIViewEffectController_Translation controller = c.gameObject.AddComponent<GUIViewEffectController_Translation>();
			Set(controller, "m_axisEvaluated", new AxisToggle { x = true });
			// With point 512 and range 0..1024, x = 256 is halfway from the centre to an edge, so
			// the 0.5..1 scale range gives 0.75 and the 0.2..1 alpha range gives 0.6, as asserted
			// below.
			Set(controller, "m_effectRangeX", new PointWithinRange { point = 512, range = new Vector2(0, 1024) });
			Set(c.gameObject.AddComponent<GUIViewEffect_Scale>(), "m_scaleRange", new Vector2(0.5f, 1f));
			Set(c.gameObject.AddComponent<GUIViewEffect_Alpha>(), "m_alphaRange", new Vector2(0.2f, 1f));
			return c;
		});
		Assert.Equal(0.75f, card.Scale, 3);
		Assert.Equal(0.6f, card.TextureColor.a, 3);
		// The scaled side is 200 × 0.75 = 150, so x = 256 − 75 = 181 and y = 384 − 75 = 309.
		AssertRect(181, 309, 150, 150, Px(card)); // still centred on x = 256

		card.LocalPositionInPointSpace = Vector2.zero; // scrolled to the centre
		card.ReCalculate();
		Host.RunFrames(3);
		// At the centre the distance is zero, so both effects reach their top values and the rect
		// is the full 200 points around 512, 384.
		Assert.Equal(1f, card.Scale);
		Assert.Equal(1f, card.TextureColor.a, 3);
		AssertRect(412, 284, 200, 200, Px(card));
		NoScriptErrors();
	}

	[Fact]
	public void J8_MoveInAnimationDropsTheCardInWithABounce()
	{
		GUIViewTexture card = BuildHud(() =>
		{
			GUIViewTexture c = View<GUIViewTexture>("ScoreCard", m_hud, 400, 300);
			c.gameObject.AddComponent<MoveInAnimation>();
			GUIViewAnimation anim = c.gameObject.AddComponent<GUIViewAnimation>();
			Set(anim, "m_clip", new AnimationClip("ScoreCardIn", 1f));
			Set(anim, "m_animateOnStart", true);
			return c;
		});
		// StartMoveIn is reached through the MoveInAnimation singleton after BuildHud's two
		// frames; each of the next 100 frames then records the card's local y.
		MoveInAnimation.GetInstance().StartMoveIn();
		List<float> ys = new List<float>();
		for (int i = 0; i < 100; i++)
		{
			Host.RunFrames(1);
			ys.Add(card.LocalPositionInPointSpace.y);
			// 234 is 384 − 150, the bottom edge of a 300-point card centred on the 768-point
			// screen, so the pixel y is that edge plus the local offset.
			Assert.Equal(234f + ys[i], Px(card).y, 1); // the rect follows every frame
		}
		// The lowest sample must dip below −95, a later one must rise above 98 for the bounce, and
		// the last must settle within 0.1 of zero.
		int low = ys.IndexOf(System.Linq.Enumerable.Min(ys));
		Assert.True(ys[low] < -95f);
		Assert.True(ys.GetRange(low, 100 - low).Exists(y => y > 98f));
		Assert.InRange(ys[99], -0.1f, 0.1f);
		NoScriptErrors();
	}

	[Fact]
	public void J8_NewBestTextFlashesWithItsShadowAndSparkles()
	{
		GUIViewText text = null, shadow = null;
		Transform guiCamera = null;
		// One sparkle prefab is shared by both reactions as their particle effect.
		GameObject sparkle = Host.Prefab("Sparkle");
		BuildHud(() =>
		{
			guiCamera = Make<GUICamera>("GUICamera3D").transform;
			shadow = View<GUIViewText>("NewTextDark", m_hud, 200, 50, 3, -3);
			text = View<GUIViewText>("NewText", m_hud, 200, 50);
			foreach (GUIViewText t in new[] { shadow, text })
			{
				TextReaction reaction = t.gameObject.AddComponent<TextReaction>();
				// Both texts set m_otherText and m_startDisabled, and the first assertion shows
				// the front text hidden before FlashText.
				reaction.m_otherText = reaction.m_startDisabled = true;
				reaction.m_particleEffect = sparkle;
			}
			// Only the front text is given its shadow; FlashText is called on it alone, yet the
			// shadow is expected to toggle in step.
			text.GetComponent<TextReaction>().m_darkText = shadow;
			return text;
		});
		Assert.False(text.Toggle);
		text.GetComponent<TextReaction>().FlashText();
		text.GetComponent<TextReaction>().ParticleEffect(new Vector3(1, 2, 3));

		// Samples at 0.55, 1.05 and 1.55 s fall on, off and on again, about half a second apart.
		Host.RunSeconds(0.55f);
		Assert.True(text.Toggle && shadow.Toggle);
		Host.RunSeconds(0.5f);
		Assert.False(text.Toggle || shadow.Toggle);
		Host.RunSeconds(0.5f);
		Assert.True(text.Toggle && shadow.Toggle);

		// The sparkle is looked up as a child of GUICamera3D at the world position passed to
		// ParticleEffect, and is expected destroyed 1.5 s later.
		Transform spawned = guiCamera.Find("Sparkle(Clone)");
		Assert.Equal(new Vector3(1, 2, 3), spawned.position);
		Host.RunSeconds(1.5f);
		Assert.True(spawned == null);

		text.GetComponent<TextReaction>().DisableFlashing();
		Host.RunSeconds(1f);
		Assert.False(text.Toggle || shadow.Toggle);
		NoScriptErrors();
	}

	// Fades in, holds, fades out; then goes, or is only switched off when it is kept for later.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void J8_FadeInTextFadesInHoldsAndFadesOut(bool disableAtEnd)
	{
		FadeInText fade = BuildHud(() =>
		{
			// FadeInText sits on a GUIViewTexture and is checked through that object's GUITexture
			// alpha.
			FadeInText f = View<GUIViewTexture>("GoText", m_hud, 300, 100).gameObject.AddComponent<FadeInText>();
			f.m_fadeInSpeed = 1f; f.m_showDuration = 1f; f.m_fadeOutSpeed = 1f; f.m_disableAtEnd = disableAtEnd;
			return f;
		});
		GUITexture texture = fade.GetComponent<GUITexture>();
		// At 1 per second the alpha is about 0.5 at 0.5 s, full by 1.5 s while held, part-faded at
		// 2.5 s, and finished by 3.1 s.
		Host.RunSeconds(0.5f);
		Assert.InRange(texture.color.a, 0.4f, 0.6f);
		Host.RunSeconds(1f);
		Assert.Equal(1f, texture.color.a);
		Host.RunSeconds(1f);
		Assert.InRange(texture.color.a, 0.3f, 0.8f);
		Host.RunSeconds(0.6f);
		// Kept for later means the object is deactivated and its view toggled off; otherwise the
		// component is destroyed, which Unity's overloaded == null reports.
		if (disableAtEnd) Assert.False(fade.gameObject.activeSelf || fade.GetComponent<GUIViewTexture>().Toggle);
		else Assert.True(fade == null);
		NoScriptErrors();
	}

	[Fact]
	public void J8_TextureCrossFaderShowsEachPictureInTurn()
	{
		GUIViewTexture[] pictures = BuildHud(() =>
		{
			GUIViewTexture[] p = new GUIViewTexture[3];
			// Layer 3 − i puts Picture0 highest, so it is the top picture and the first to fade.
			for (int i = 0; i < 3; i++) p[i] = View<GUIViewTexture>("Picture" + i, m_hud, 300, 200, 0, 0, GUIViewAnchorX.Center, GUIViewAnchorY.Middle, 3 - i);
			m_hud.gameObject.AddComponent<TextureCrossFader>().m_crossFadingTextures = p;
			return p;
		});
		Host.RunSeconds(2f);
		Assert.InRange(pictures[0].TextureColor.a, 0.4f, 0.6f); // the top picture fades out over 2 s
		Host.RunSeconds(1.5f);
		Assert.Equal(0f, pictures[0].TextureColor.a);
		Assert.Equal(1f, pictures[1].TextureColor.a);
		Host.RunSeconds(3f);
		Assert.Equal(0f, pictures[1].TextureColor.a); // then the next, showing the last
		Host.RunSeconds(1.5f);
		Assert.InRange(pictures[0].TextureColor.a, 0.4f, 0.6f); // the first fades back in over them
		Host.RunSeconds(1.2f);
		Assert.Equal(1f, pictures[1].TextureColor.a); // and the others are put back under it
		NoScriptErrors();
	}

	[Fact]
	public void J8_ParticleSpawnerSparklesUnderTheGUICameraAtItsTexture()
	{
		GameObject sparkle = Host.Prefab("Sparkle");
		Camera game = null;
		GUIParticleSpawner spawner = BuildHud(() =>
		{
			game = Make<Camera>("Main Camera");
			game.gameObject.AddComponent<VAimCamera>();
			game.transform.position = new Vector3(10, 5, -20);
			Make<Camera>("GUICamera3D").gameObject.AddComponent<GUICamera>();
			// The icon sits 300 points right of centre, which is why the sparkle's local x is
			// expected positive.
			GUIParticleSpawner s = View<GUIViewTexture>("CoinIcon", m_hud, 100, 100, 300, 0, GUIViewAnchorX.Center, GUIViewAnchorY.Middle, 5).gameObject.AddComponent<GUIParticleSpawner>();
			s.m_particleSystemPrefab = sparkle;
			return s;
		});
		spawner.SpawnParticles();
		Host.RunFrames(1);
		Transform guiCamera = GUICamera.GetInstance().transform;
		// After one frame the GUI camera is expected at the main camera's position, and the
		// spawned sparkle is checked as its child.
		Assert.Equal(game.transform.position, guiCamera.position);
		Transform spawned = guiCamera.Find("Sparkle(Clone)");
		Assert.Equal(26, spawned.gameObject.layer);
		Vector3 local = spawned.localPosition; // right of the centre, below and behind the icon's spot
		Assert.True(local.x > 0.5f);
		Assert.Equal(8f, local.z, 2);
		Host.RunSeconds(3f);
		Assert.True(spawned == null);
		NoScriptErrors();
	}
}
