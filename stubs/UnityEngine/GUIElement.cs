// Stand-in for the Unity engine: GUIText and GUITexture, placed by their transform in viewport units plus a pixel offset.
namespace UnityEngine
{
	public class GUIElement : Behaviour
	{
		// The element's rect in screen pixels, origin bottom-left (as Input.mousePosition).
		public virtual Rect GetScreenRect() { return new Rect(0f, 0f, 0f, 0f); }

		public bool HitTest(Vector3 screenPosition) { return GetScreenRect().Contains(screenPosition); }
	}

	public class GUITexture : GUIElement
	{
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;

		// As Unity: the transform's position in viewport units times the screen size, grown by its
		// scale (a fraction of the screen, centred there), plus pixelInset.
		public override Rect GetScreenRect()
		{
			Vector3 p = transform.position, s = transform.localScale;
			float w = Screen.width, h = Screen.height;
			return new Rect(p.x * w - s.x * w * 0.5f + pixelInset.x, p.y * h - s.y * h * 0.5f + pixelInset.y,
				s.x * w + pixelInset.width, s.y * h + pixelInset.height);
		}
	}

	public class GUIText : GUIElement
	{
		public string text = string.Empty;
		public Vector2 pixelOffset;
		public int fontSize;
		public TextAnchor anchor = TextAnchor.UpperLeft;

		// No font metrics here: each character counts as half the font size wide, each line as the font size high (16 when unset).
		public override Rect GetScreenRect()
		{
			float size = fontSize > 0 ? fontSize : 16f;
			string[] lines = (text ?? string.Empty).Split('\n');
			int longest = 0;
			foreach (string l in lines) if (l.Length > longest) longest = l.Length;
			float tw = longest * size * 0.5f, th = lines.Length * size;
			Vector3 p = transform.position;
			float x = p.x * Screen.width + pixelOffset.x, y = p.y * Screen.height + pixelOffset.y;
			int a = (int)anchor;
			x -= tw * (a % 3) * 0.5f;           // left, center, right
			y -= th * (2 - a / 3) * 0.5f;       // upper, middle, lower (y grows upwards)
			return new Rect(x, y, tw, th);
		}
	}
}
