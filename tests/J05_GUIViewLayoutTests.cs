// J5 GUIView layout: anchors, alignment, point-to-pixel scaling, mirroring, text and object attachment -> pixel rects.
// GuiViewTest: the GUI scene pieces the J3-J8 tests share (a GUI camera, GUIViewCore with its input manager, controllers, views).
using UnityEngine;
using Xunit;

public abstract class GuiViewTest : HostTest
{
	protected GUIViewCore m_core;

	// Call inside Host.Build: the GUI camera that sizes the core, GUIViewCore (point base 1024x768) and its input manager.
	protected GUIViewCore Core()
	{
		m_core = Make<GUIViewCore>("GUIViewCore");
		m_core.gameObject.AddComponent<GUIViewInputManager>();
		Set(m_core, "m_observerCamera", Make<Camera>("GUICamera"));
		return m_core;
	}

	protected GUIViewController Controller(string name, GUIViewButtonEventList events = null, bool start = false)
	{
		GUIViewController c = Make<GUIViewController>(name, m_core.transform);
		if (events != null) Set(c, "m_eventList", events);
		m_core.Controllers.Add(c);
		if (start) m_core.StartController = c;
		return c;
	}

	// A view of w x h points, anchored to and aligned by the same corner/edge of its parent, moved by (x, y) points.
	protected static T View<T>(string name, Component parent, float w, float h, float x = 0, float y = 0,
		GUIViewAnchorX ax = GUIViewAnchorX.Center, GUIViewAnchorY ay = GUIViewAnchorY.Middle, float layer = 0) where T : GUIView
	{
		T v = Make<T>(name, parent.transform);
		Set(v, "m_sizeInPoints", new Vector2(w, h));
		Set(v, "m_localPositionInPoints", new Vector2(x, y));
		Set(v, "m_anchor", new GUIViewAnchor(ax, ay));
		Set(v, "m_alignment", new GUIViewAnchor(ax, ay));
		Set(v, "m_layerAboveParent", layer);
		return v;
	}

	/// <summary>
	/// The GUITexture's pixel rect has its origin at the screen's bottom-left, so views anchored at
	/// the top have the larger y.
	/// </summary>
	protected static Rect Px(GUIView v) { return v.ViewGuiTexture.GetScreenRect(); }
	protected static Vector2 Centre(GUIView v) { Rect r = Px(v); return new Vector2(r.x + r.width / 2, r.y + r.height / 2); }

	protected static void AssertRect(float x, float y, float w, float h, Rect r)
	{
		Assert.Equal(x, r.x, 1); Assert.Equal(y, r.y, 1); Assert.Equal(w, r.width, 1); Assert.Equal(h, r.height, 1);
	}

	// The mouse pressed at one point, held while moved to another in steps, released there.
	protected static void Drag(Vector2 from, Vector2 to, int steps = 1)
	{
		Host.SetMouse(from, true); Host.RunFrames(1);
		// The loop starts at 1, so the last held step lands on the end point before the release
		// there; each position gets its own frame.
		for (int i = 1; i <= steps; i++) { Host.SetMouse(Vector2.Lerp(from, to, (float)i / steps), true); Host.RunFrames(1); }
		Host.SetMouse(to, false); Host.RunFrames(2);
	}
}

public class J05_GUIViewLayoutTests : GuiViewTest
{
	[Fact]
	public void J5_ViewsLayOutToPixelRectsOnARetinaScreen()
	{
		// 1536 pixels high over 768 points gives 2 pixels per point.
		Host.SetScreen(2048, 1536, 264f);
		GUIViewTexture panel = null;
		GUIViewText label = null, mirrored = null;
		Host.Build(() =>
		{
			Core();
			GUIViewController hud = Controller("HUD", start: true);
			panel = View<GUIViewTexture>("Panel", hud, 300, 200, -20, -10, GUIViewAnchorX.Right, GUIViewAnchorY.Top);
			label = View<GUIViewText>("Label", panel, 100, 40);
			Set(label, "m_fontSize", 20);
			Set(label, "m_displayText", "Par 3");
			mirrored = View<GUIViewText>("MirroredScore", hud, 300, 200, -20, -10, GUIViewAnchorX.Right, GUIViewAnchorY.Top);
			Set(mirrored, "m_mirrorable", true);
		});
		// Panel: x = 2048 - 2*20 - 600 = 1408, y = 1536 - 2*10 - 400 = 1116. Label centred on
		// 1708, 1316: 1708 - 100 = 1608, 1316 - 40 = 1276.
		Host.RunFrames(2);

		// 1024x768 points over 2048x1536 pixels: the panel's top-right corner 20,10 points in from the screen's.
		AssertRect(1408, 1116, 600, 400, Px(panel));
		// The label centred in the panel; its text drawn at the rect's centre with the font doubled.
		AssertRect(1608, 1276, 200, 80, Px(label));
		GUIText text = label.GetComponent<GUIText>();
		Assert.Equal(new Vector2(1708, 1316), text.pixelOffset);
		Assert.Equal(40, text.fontSize);
		Assert.Equal("Par 3", text.text);
		Assert.True(text.enabled);
		// A mirrorable view is flipped to the left edge while "MirrorHorizontal" is on (its default), its text anchored there.
		AssertRect(40, 1116, 600, 400, Px(mirrored));
		// Mirroring flips the anchor and the x offset: 20 points in from the left edge is x = 40.
		Assert.Equal(TextAnchor.UpperLeft, mirrored.GetComponent<GUIText>().anchor);
		NoScriptErrors();
	}

	// A 16:9 screen (1136x640) is 1363.2 points wide: a view anchored right follows the extra width; a mirrored view takes
	// the other side.
	[Theory]
	[InlineData(GUIViewAnchorX.Right, GUIViewAnchorY.Top, false, 856, 450)]
	[InlineData(GUIViewAnchorX.Left, GUIViewAnchorY.Bottom, true, 816, 10)]
	[InlineData(GUIViewAnchorX.Right, GUIViewAnchorY.Top, true, -20, 450)]
	public void J5_AnchorPlacesViewOnAWideScreen(GUIViewAnchorX ax, GUIViewAnchorY ay, bool mirrored, float x, float y)
	{
		// 640 pixels over 768 points is 0.833 pixels per point, so 360x240 points are 300x200
		// pixels and the 24,12 offset is 20,10 pixels. Unmirrored Right/Top: x = 1136 - 300 + 20 =
		// 856, y = 640 - 200 + 10 = 450. Mirrored, the offset is negated: Left becomes 1136 - 300
		// - 20 = 816, Right becomes -20.
		Host.SetScreen(1136, 640, 326f);
		GUIViewTexture view = null;
		Host.Build(() =>
		{
			Core();
			view = View<GUIViewTexture>("Button", Controller("HUD", start: true), 360, 240, 24, 12, ax, ay);
			Set(view, "m_mirrorable", mirrored);
		});
		Host.RunFrames(1);
		AssertRect(x, y, 300, 200, Px(view));
	}

	[Fact]
	public void J5_AttachmentFollowsItsObjectOnScreen()
	{
		GUIViewGameObjectAttachment marker = null;
		GameObject robot = null;
		Host.Build(() =>
		{
			Core();
			marker = View<GUIViewGameObjectAttachment>("Marker", Controller("HUD", start: true), 64, 64);
			m_core.ObserverCamera.transform.position = new Vector3(0, 0, -10);
			// Nothing links the marker to this object but its name.
			robot = new GameObject("Robot(User Player #0)");
		});
		Host.RunFrames(2);
		Assert.True(marker.Toggle);
		// The rect's corner, not its centre, sits on the projected point; the origin, seen from 10
		// units back, projects to the screen's centre.
		AssertRect(512, 384, 64, 64, Px(marker));

		Vector3 onScreen = m_core.ObserverCamera.WorldToScreenPoint(new Vector3(2, 1, 0));
		robot.transform.position = new Vector3(2, 1, 0);
		Host.RunFrames(2);
		AssertRect(onScreen.x, onScreen.y, 64, 64, Px(marker));

		Object.Destroy(robot);
		Host.RunFrames(2);
		// Once the object is destroyed, the marker hides.
		Assert.False(marker.Toggle);
		NoScriptErrors();
	}
}
