// Stand-in for Unity 4's legacy GUI elements (GUIElement, GUITexture, GUIText), fonts, text meshes and text assets:
// nothing is drawn. Screen rects are in pixels from the screen's bottom-left, placed as Unity places them: the
// transform's position x,y is a point of the screen in 0..1.
namespace UnityEngine
{
	public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }

	public enum TextAlignment { Left = 0, Center = 1, Right = 2 }

	public class GUIElement : Behaviour
	{
		internal virtual Rect ScreenRect() { return new Rect(); }
		public Rect GetScreenRect() { return ScreenRect(); }
		public bool HitTest(Vector3 screenPosition) { return enabled && gameObject.activeInHierarchy && GetScreenRect().Contains(screenPosition); }
	}

	public sealed class GUITexture : GUIElement
	{
		public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Texture texture { get; set; }
		public Rect pixelInset { get; set; }

		// A localScale.x*W by localScale.y*H rect centred on the position, its corners moved by pixelInset.
		internal override Rect ScreenRect()
		{
			Vector3 p = transform.position, s = transform.localScale;
			float w = Screen.width, h = Screen.height;
			Rect r = pixelInset;
			return new Rect(p.x * w - s.x * w * 0.5f + r.x, p.y * h - s.y * h * 0.5f + r.y, s.x * w + r.width, s.y * h + r.height);
		}
	}

	public sealed class GUIText : GUIElement
	{
		public string text { get; set; } = "";
		public Material material { get; set; }
		public Vector2 pixelOffset { get; set; }
		public Font font { get; set; }
		public TextAlignment alignment { get; set; }
		public TextAnchor anchor { get; set; }
		public int fontSize { get; set; }

		// The text's estimated size (0.6 fontSize a character, fontSize a line; fontSize 0 is the font's 16) put at the
		// position plus pixelOffset by its anchor.
		internal override Rect ScreenRect()
		{
			string[] lines = (text ?? "").Split('\n');
			int chars = 0;
			foreach (string l in lines) chars = System.Math.Max(chars, l.Length);
			float size = fontSize > 0 ? fontSize : 16, w = chars * size * 0.6f, h = lines.Length * size;
			Vector3 p = transform.position;
			int a = (int)anchor;
			return new Rect(p.x * Screen.width + pixelOffset.x - w * (a % 3) * 0.5f, p.y * Screen.height + pixelOffset.y - h * (2 - a / 3) * 0.5f, w, h);
		}
	}

	public sealed class Font : Object
	{
		public Material material { get; set; }
	}

	public sealed class TextMesh : Component
	{
		public string text { get; set; }
	}

	public sealed class TextAsset : Object
	{
		// Host-only constructor (not Unity's API): Unity makes text assets from imported files.
		public TextAsset(string text) { this.text = text; }
		public string text { get; private set; }
	}
}
