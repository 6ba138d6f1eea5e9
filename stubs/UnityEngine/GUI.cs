// Stand-in for the Unity engine: immediate-mode GUI that records every control drawn in a frame and answers the Player's clicks and typing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// One control drawn in this frame's OnGUI pass. Rect is in screen pixels (top-left origin),
	// after the offsets of the groups, scroll views and windows it sits in.
	public class GUIRecord
	{
		public string Kind;     // "Button", "Label", "Box", "Texture", "TextField", "PasswordField", "Toggle", "Slider", "Window"
		public Rect Rect;
		public string Text;     // the text shown; "[name]" for a texture or an image without text
		public string Style;    // the GUIStyle's name, "" when it has none
		public string Name;     // the name set by GUI.SetNextControlName, or null
		public bool Enabled;    // GUI.enabled when it was drawn: a disabled control ignores clicks and typing
		public override string ToString() { return Kind + " \"" + Text + "\" " + Rect; }
	}

	public class GUI
	{
		// ---- Recording contract with the host and the Player ----
		// Recorded: the controls drawn since BeginFrame, in drawing order.
		// ClickIndex: ordinal into Recorded of the control pressed this frame (-1 for none); EndFrame resets it.
		// Typed: ordinal -> text for the TextField/PasswordField drawn at that ordinal this frame (a Slider
		//   takes it as a number); it applies to one OnGUI pass only: EndFrame clears it.
		public static List<GUIRecord> Recorded = new List<GUIRecord>();
		public static int ClickIndex = -1;
		// ClickTarget: the record the Player chose; when set, a control is pressed only if it has that kind
		//   and text, at ClickIndex or at the target's rect (a frame may draw more or fewer controls before it).
		public static GUIRecord ClickTarget;
		public static Dictionary<int, string> Typed = new Dictionary<int, string>();

		static readonly List<Vector2> offsets = new List<Vector2>();
		static string nextControlName;
		static GUISkin currentSkin, defaultSkin;

		public delegate void WindowFunction(int id);

		public static GUISkin skin
		{
			get { if (currentSkin == null) currentSkin = DefaultSkin; return currentSkin; }
			set { currentSkin = value ?? DefaultSkin; }
		}
		static GUISkin DefaultSkin { get { if (defaultSkin == null) defaultSkin = new GUISkin { name = "Default" }; return defaultSkin; } }

		public static Color color = Color.white;
		public static Color backgroundColor = Color.white;
		public static Color contentColor = Color.white;
		public static bool enabled = true;
		public static bool changed;
		public static int depth;

		// Called by the host before the OnGUI pass of a frame.
		public static void BeginFrame()
		{
			Recorded.Clear();
			offsets.Clear();
			nextControlName = null;
			BeginOnGUI();
		}

		// Called by the host before each script's OnGUI, as Unity starts every OnGUI call afresh:
		// default skin, white colors, enabled, no open group.
		public static void BeginOnGUI()
		{
			currentSkin = null;
			color = backgroundColor = contentColor = Color.white;
			enabled = true;
			changed = false;
			offsets.Clear();
		}

		// Called by the host after the OnGUI pass: the click and the typed texts were for this frame only.
		public static void EndFrame()
		{
			offsets.Clear();
			ClickIndex = -1;
			ClickTarget = null;
			Typed.Clear();
		}

		static Vector2 Offset { get { return offsets.Count == 0 ? Vector2.zero : offsets[offsets.Count - 1]; } }
		static void PushOffset(Vector2 add) { offsets.Add(Offset + add); }
		static void PopOffset() { if (offsets.Count > 0) offsets.RemoveAt(offsets.Count - 1); }

		// Records one control and tells whether the Player pressed it this frame.
		static int Record(string kind, Rect position, string text, GUIStyle style)
		{
			Vector2 o = Offset;
			Recorded.Add(new GUIRecord
			{
				Kind = kind,
				Rect = new Rect(position.x + o.x, position.y + o.y, position.width, position.height),
				Text = text ?? string.Empty,
				Style = style == null ? string.Empty : style.name ?? string.Empty,
				Name = nextControlName,
				Enabled = enabled
			});
			nextControlName = null;
			return Recorded.Count - 1;
		}
		static bool Clicked(int ordinal)
		{
			GUIRecord r = Recorded[ordinal], t = ClickTarget;
			if (t == null) return enabled && ClickIndex == ordinal;
			return enabled && r.Kind == t.Kind && r.Text == t.Text && (ClickIndex == ordinal || r.Rect == t.Rect);
		}
		static bool TypedText(int ordinal, out string text)
		{
			text = null;
			return enabled && Typed.TryGetValue(ordinal, out text);
		}

		static string TextOf(GUIContent content)
		{
			if (content == null) return string.Empty;
			if (string.IsNullOrEmpty(content.text) && content.image != null) return "[" + content.image.name + "]";
			return content.text ?? string.Empty;
		}
		static string TextOf(Texture image) { return image == null ? "[]" : "[" + image.name + "]"; }

		// ---- Labels, boxes, textures ----
		public static void Label(Rect position, string text) { Label(position, text, skin.label); }
		public static void Label(Rect position, string text, GUIStyle style) { Record("Label", position, text, style); }
		public static void Label(Rect position, GUIContent content) { Label(position, content, skin.label); }
		public static void Label(Rect position, GUIContent content, GUIStyle style) { Record("Label", position, TextOf(content), style); }

		public static void Box(Rect position, string text) { Box(position, text, skin.box); }
		public static void Box(Rect position, string text, GUIStyle style) { Record("Box", position, text, style); }

		public static void DrawTexture(Rect position, Texture image) { DrawTexture(position, image, ScaleMode.StretchToFill, true, 0f); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { DrawTexture(position, image, scaleMode, true, 0f); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect)
		{
			if (image == null) throw new ArgumentException("null texture passed to GUI.DrawTexture");
			Record("Texture", position, TextOf(image), null);
		}
		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) { DrawTextureWithTexCoords(position, image, texCoords, true); }
		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords, bool alphaBlend)
		{
			if (image == null) throw new ArgumentException("null texture passed to GUI.DrawTextureWithTexCoords");
			Record("Texture", position, TextOf(image), null);
		}

		// ---- Buttons ----
		public static bool Button(Rect position, string text) { return Button(position, text, skin.button); }
		public static bool Button(Rect position, string text, GUIStyle style) { return Clicked(Record("Button", position, text, style)); }
		public static bool Button(Rect position, GUIContent content) { return Button(position, content, skin.button); }
		public static bool Button(Rect position, GUIContent content, GUIStyle style) { return Clicked(Record("Button", position, TextOf(content), style)); }

		public static bool Toggle(Rect position, bool value, string text) { return Toggle(position, value, text, skin.toggle); }
		public static bool Toggle(Rect position, bool value, string text, GUIStyle style)
		{
			bool pressed = Clicked(Record("Toggle", position, text, style));
			if (pressed) changed = true;
			return pressed ? !value : value;
		}

		// ---- Text input ----
		public static string TextField(Rect position, string text) { return TextField(position, text, -1, skin.textField); }
		public static string TextField(Rect position, string text, int maxLength, GUIStyle style)
		{
			return InputField("TextField", position, text, text, maxLength, style);
		}

		public static string PasswordField(Rect position, string password, char maskChar, int maxLength, GUIStyle style)
		{
			return InputField("PasswordField", position, password, new string(maskChar, password == null ? 0 : password.Length), maxLength, style);
		}

		static string InputField(string kind, Rect position, string text, string shown, int maxLength, GUIStyle style)
		{
			if (text == null) throw new ArgumentNullException("text");
			int ordinal = Record(kind, position, shown, style);
			string typed;
			if (!TypedText(ordinal, out typed)) return text;
			if (maxLength >= 0 && typed.Length > maxLength) typed = typed.Substring(0, maxLength);
			if (typed != text) changed = true;
			return typed;
		}

		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
		{
			return HorizontalSlider(position, value, leftValue, rightValue, skin.horizontalSlider, skin.horizontalSliderThumb);
		}
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb)
		{
			int ordinal = Record("Slider", position, value.ToString(System.Globalization.CultureInfo.InvariantCulture), slider);
			string typed;
			float v;
			if (TypedText(ordinal, out typed) && float.TryParse(typed, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out v))
			{
				float v2 = Mathf.Clamp(v, Math.Min(leftValue, rightValue), Math.Max(leftValue, rightValue));
				if (v2 != value) changed = true;
				return v2;
			}
			return value;
		}

		public static void SetNextControlName(string name) { nextControlName = name; }

		// ---- Groups, scroll views, windows: their contents are drawn relative to their rect ----
		public static void BeginGroup(Rect position) { PushOffset(position.position); }
		public static void EndGroup() { PopOffset(); }

		// Contents are laid out in viewRect's coordinates: viewRect's corner shows at position's corner, moved by the scroll.
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
		{
			return BeginScrollView(position, scrollPosition, viewRect, false, false);
		}
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical)
		{
			float maxX = Math.Max(0f, viewRect.width - position.width), maxY = Math.Max(0f, viewRect.height - position.height);
			scrollPosition = new Vector2(Mathf.Clamp(scrollPosition.x, 0f, maxX), Mathf.Clamp(scrollPosition.y, 0f, maxY));
			PushOffset(position.position - viewRect.position - scrollPosition);
			return scrollPosition;
		}
		public static void EndScrollView() { PopOffset(); }

		// The window records itself, then its function draws the contents at once, offset by the window's rect.
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) { return DoWindow("Window", id, clientRect, func, text, skin.window); }
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style) { return DoWindow("Window", id, clientRect, func, text, style); }
		public static Rect Window(int id, Rect clientRect, WindowFunction func, GUIContent content) { return DoWindow("Window", id, clientRect, func, TextOf(content), skin.window); }
		public static Rect ModalWindow(int id, Rect clientRect, WindowFunction func, string text) { return DoWindow("Window", id, clientRect, func, text, skin.window); }

		static Rect DoWindow(string kind, int id, Rect clientRect, WindowFunction func, string text, GUIStyle style)
		{
			// A window is placed on the screen, not inside the group that draws it.
			int depthBefore = offsets.Count;
			offsets.Add(Vector2.zero);
			Record(kind, clientRect, text, style);
			offsets.Add(clientRect.position);
			try { func(id); }
			finally { while (offsets.Count > depthBefore) PopOffset(); }
			return clientRect;
		}

		// Windows are drawn where they are called; stacking order has no effect without a renderer.
		public static void BringWindowToFront(int windowID) { }
	}

	public static class GUIUtility
	{
		// The GUI matrix only turns what is painted; recorded rects stay unrotated.
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint) { }
	}

	public class GUIContent
	{
		public static readonly GUIContent none = new GUIContent(string.Empty);

		public string text = string.Empty;
		public Texture image;

		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
	}

	public class RectOffset
	{
		public int left, right, top, bottom;
		public RectOffset() { }
		public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
	}

	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor = Color.black;
	}

	public class GUIStyle
	{
		public string name = string.Empty;
		public GUIStyleState normal = new GUIStyleState();
		public RectOffset padding = new RectOffset();
		public int fontSize;
		public TextAnchor alignment;
		public float fixedWidth, fixedHeight;

		public GUIStyle() { }

		public override string ToString() { return name; }
	}

	// A blank skin: the built-in styles by their names, and 64 blank custom styles
	// ("custom0".."custom63") standing in for the ones a skin asset would hold.
	public class GUISkin : Object
	{
		public Font font;
		public GUIStyle box = Named("box"), label = Named("label"), button = Named("button"), toggle = Named("toggle"),
			textField = Named("textfield"), window = Named("window"),
			horizontalSlider = Named("horizontalslider"), horizontalSliderThumb = Named("horizontalsliderthumb");
		public GUIStyle[] customStyles;

		public GUISkin()
		{
			customStyles = new GUIStyle[64];
			for (int i = 0; i < customStyles.Length; i++) customStyles[i] = Named("custom" + i);
		}

		static GUIStyle Named(string n) { return new GUIStyle { name = n }; }
	}
}
