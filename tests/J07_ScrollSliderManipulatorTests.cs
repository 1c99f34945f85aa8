// J7 scroll view, slider bar and manipulators: dragging a GUIViewScrollView moves its pages and snaps the nearest one to
// the centre (a fast flick goes on to the next), a tap reports the page hit; a GUIViewSliderBar's thumb follows the
// drag; a GUIViewRenderTexture renders its camera and a GUIViewRenderTextureRotator turns the model dragged over.
using UnityEngine;
using Xunit;

public class J07_ScrollSliderManipulatorTests : GuiViewTest
{
	GUIViewScrollView m_scroller;
	GUIView m_pages;
	GUIViewTexture[] m_page = new GUIViewTexture[3];

	// Three course pages side by side in a 400x300 scroll view at the screen's centre.
	void BuildScroller()
	{
		Host.Build(() =>
		{
			Core();
			m_scroller = View<GUIViewScrollView>("CourseScroller", Controller("SelectCourseController", start: true), 400, 300, 0, 0, GUIViewAnchorX.Center, GUIViewAnchorY.Middle, 1);
			m_pages = View<GUIView>("Pages", m_scroller, 400, 300, 0, 0, GUIViewAnchorX.Center, GUIViewAnchorY.Middle, 1);
			// Pages sit 400 points apart; the range -800..0 runs from page 0 centred (0) to page 2
			// centred (-800).
			for (int i = 0; i < 3; i++) m_page[i] = View<GUIViewTexture>("Page" + i, m_pages, 400, 300, 400 * i, 0, GUIViewAnchorX.Center, GUIViewAnchorY.Middle, 1);
			Set(m_scroller, "m_target", m_pages.transform);
			Set(m_scroller, "m_sendHitInformation", true);
			Set(m_scroller, "m_rangeX", new PointWithinRange { point = 0, range = new Vector2(-800, 0) });
		});
		Host.RunFrames(2);
	}

	[Fact]
	public void J7_DraggedScrollViewSnapsToTheNearestPageAndATapHitsIt()
	{
		BuildScroller();
		GameObject hit = null;
		m_scroller.OnHitEvent += delegate(GameObject page) { hit = page; };

		// A 250-point drag to the left leaves the pages at -250, nearer page 1 (-400) than page 0
		// (0).
		Drag(new Vector2(650, 384), new Vector2(400, 384), 50);
		Assert.True(m_pages.LocalPositionInPointSpace.x > -400f); // let go at -250: still snapping
		Host.RunSeconds(1f);
		Assert.Equal(new Vector2(-400, 0), m_pages.LocalPositionInPointSpace);
		Assert.Equal(new Vector2(512, 384), Centre(m_page[1]));
		// Dragging sends no hit; only the later tap does.
		Assert.Null(hit);

		Host.Tap(new Vector2(512, 384));
		Host.RunFrames(1);
		Assert.Same(m_page[1].gameObject, hit);
		NoScriptErrors();
	}

	// The same 100-point drag snaps back when slow but flicks on to the next page when fast.
	[Theory]
	[InlineData(50, 0f)]
	[InlineData(1, -400f)]
	public void J7_SlowDragSnapsBackAndFastFlickTurnsThePage(int frames, float pagesX)
	{
		BuildScroller();
		// 100 points over 50 frames is slow and snaps back to 0; in one frame it is a flick on to
		// -400.
		Drag(new Vector2(600, 384), new Vector2(500, 384), frames);
		Host.RunSeconds(1f);
		Assert.Equal(pagesX, m_pages.LocalPositionInPointSpace.x);
	}

	[Fact]
	public void J7_SliderThumbFollowsTheDragAndReportsItsValue()
	{
		GUIViewSliderBar slider = null;
		GUIViewTexture thumb = null;
		Host.Build(() =>
		{
			Core();
			slider = View<GUIViewSliderBar>("MusicSlider", Controller("OptionsController", start: true), 400, 40, 0, 0, GUIViewAnchorX.Center, GUIViewAnchorY.Middle, 1);
			GUIViewTexture bar = View<GUIViewTexture>("Bar", slider, 360, 20);
			thumb = View<GUIViewTexture>("Thumb", bar, 40, 40);
			Set(slider, "m_bar", bar);
			Set(slider, "m_thumb", thumb);
		});
		int moved = 0, finished = 0;
		slider.OnManipulateEvent += delegate { moved++; };
		slider.OnFinishedEvent += delegate { finished++; };
		Host.RunFrames(2);
		Assert.Equal(0f, slider.ValueFractional);
		Assert.Equal(332f, Centre(thumb).x, 1); // the bar's left end

		// The bar spans 332..692 pixels (360 wide, centred on 512). Released at 602: (602 - 332) /
		// 360 = 0.75. Three held steps give three manipulate events; the release gives one
		// finished event.
		Drag(new Vector2(422, 384), new Vector2(602, 384), 3);
		Assert.Equal(0.75f, slider.ValueFractional, 3);
		Assert.Equal(602f, Centre(thumb).x, 1);
		Assert.Equal(3, moved);
		Assert.Equal(1, finished);
		NoScriptErrors();
	}

	[Fact]
	public void J7_RenderTextureShowsItsCameraAndADragTurnsTheModel()
	{
		Host.SetScreen(2048, 1536, 264f);
		GUIViewRenderTexture preview = null;
		Camera itemCamera = null;
		Transform model = null;
		Host.Build(() =>
		{
			Core();
			GUIViewController shop = Controller("ShopController", start: true);
			Controller("SelectCourseController");
			itemCamera = Make<Camera>("ItemCamera");
			itemCamera.transform.position = new Vector3(0, 0, -5);
			model = new GameObject("Hat").transform;
			preview = View<GUIViewRenderTexture>("ItemPreview", shop, 256, 256);
			preview.Observer = itemCamera;
			GUIViewRenderTextureRotator rotator = View<GUIViewRenderTextureRotator>("ItemRotator", shop, 256, 256, 0, 0, GUIViewAnchorX.Center, GUIViewAnchorY.Middle, 1);
			Set(rotator, "m_viewAreaManipulating", preview);
			Set(rotator, "m_target", model);
			Set(rotator, "m_renderingCamera", itemCamera);
		});
		Host.RunFrames(2);
		RenderTexture texture = itemCamera.targetTexture;
		Assert.NotNull(texture);
		// The texture is sized in points (256), not the 512 pixels the view covers on this screen.
		Assert.Equal(256, texture.width);
		Assert.Same(texture, preview.ViewGuiTexture.texture);

		// A horizontal 200-pixel drag through the preview's centre turns the model about y only.
		Drag(new Vector2(924, 768), new Vector2(1124, 768), 4);
		Assert.InRange(model.eulerAngles.y, 3f, 30f);
		Assert.Equal(0f, model.eulerAngles.x, 3);

		m_core.SwitchController("SelectCourseController");
		Assert.True(itemCamera.targetTexture == null); // released
		NoScriptErrors();
	}
}
