// Stand-in for the game engine: GUI (immediate mode, recorded for the host), GUIStyle, ScaleMode and GuiRecord. Plain, written from the game scripts' calls.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine {
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	public class GUIStyle {
		public string name { get; set; } = "";

		public GUIStyle() { }
		public GUIStyle(string name) { this.name = name ?? ""; }

		/// <summary>
		/// Makes a new style that holds only the name, unlike Unity, which looks the name up in the
		/// current GUI.skin.
		/// </summary>
		public static implicit operator GUIStyle(string name) { return new GUIStyle(name); }
	}

	// One thing drawn in an OnGUI pass: rect in absolute screen pixels (top-left origin).
	public class GuiRecord {
		public string Kind;
		public Rect Rect;
		public string Text;
		public string Style;
		public Color Color;
		public Color ContentColor;

		public override string ToString() {
			string line = string.Format(CultureInfo.InvariantCulture, "{0} \"{1}\" [{2:0},{3:0} {4:0}x{5:0}]",
				Kind, (Text ?? "").Replace("\n", "\\n"), Rect.x, Rect.y, Rect.width, Rect.height);
			if (Style != "") line += " style=" + Style;
			if (ContentColor != Color.white) line += " content=" + ContentColor;
			if (Color != Color.white) line += " color=" + Color;
			return line;
		}
	}

	public static class GUI {
		/// <summary>
		/// Holds whatever is set, null included, and each pass resets it to null; in Unity, setting
		/// null brings back the built-in skin.
		/// </summary>
		public static GUISkin skin { get; set; }
		public static Color color { get; set; } = Color.white;
		public static Color contentColor { get; set; } = Color.white;
		public static Color backgroundColor { get; set; } = Color.white;

		internal static List<GuiRecord> records = new List<GuiRecord>();
		internal static List<GuiRecord> last = new List<GuiRecord>();
		internal static Vector2? click;
		// A click on the button drawn with this text, wherever it has slid to.
		internal static string clickText;
		internal static string typed;
		static Vector2 offset;
		static readonly Stack<Vector2> offsets = new Stack<Vector2>();

		internal static void BeginPass() {
			skin = null;
			color = contentColor = backgroundColor = Color.white;
			offset = Vector2.zero;
			offsets.Clear();
			records = new List<GuiRecord>();
		}

		// A click nobody took is dropped with the pass.
		internal static void EndPass() {
			last = records;
			click = null;
			clickText = null;
		}

		internal static void Clear() {
			BeginPass();
			last = new List<GuiRecord>();
			click = null;
			clickText = null;
			typed = null;
		}

		static Rect Record(string kind, Rect r, string text, GUIStyle style) {
			Rect abs = new Rect(r.x + offset.x, r.y + offset.y, r.width, r.height);
			records.Add(new GuiRecord { Kind = kind, Rect = abs, Text = text ?? "", Style = style == null ? "" : style.name, Color = color, ContentColor = contentColor });
			return abs;
		}

		static bool Take(Rect abs) {
			GuiRecord button = records[records.Count - 1];
			if ((click.HasValue && abs.Contains(click.Value)) || (clickText != null && button.Text.Trim() == clickText)) {
				click = null;
				clickText = null;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Labels, like the other controls here, are only recorded for the host and nothing is
		/// drawn, unlike Unity.
		/// </summary>
		public static void Label(Rect position, string text) { Record("Label", position, text, null); }
		public static void Label(Rect position, string text, GUIStyle style) { Record("Label", position, text, style); }

		public static bool Button(Rect position, string text) { return Take(Record("Button", position, text, null)); }
		public static bool Button(Rect position, string text, GUIStyle style) { return Take(Record("Button", position, text, style)); }
		public static bool Button(Rect position, Texture image) { return Button(position, image, null); }
		public static bool Button(Rect position, Texture image, GUIStyle style) {
			return Take(Record("Button", position, image == null ? "" : image.name, style));
		}

		public static string TextField(Rect position, string text) { return TextField(position, text, int.MaxValue, null); }
		public static string TextField(Rect position, string text, int maxLength, GUIStyle style) {
			if (typed != null) {
				text = typed.Length > maxLength ? typed.Substring(0, maxLength) : typed;
				typed = null;
			}
			Record("TextField", position, text, style);
			return text;
		}

		public static void DrawTexture(Rect position, Texture image) { DrawTexture(position, image, ScaleMode.StretchToFill); }
		/// <summary>
		/// Ignores scaleMode and records only the texture name, where Unity scales and draws the
		/// image.
		/// </summary>
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) {
			Record("Texture", position, image == null ? "" : image.name, null);
		}

		// Contents are drawn at position - scroll; no clipping. The scroll is kept within the view.
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) {
			scrollPosition.x = Mathf.Clamp(scrollPosition.x, 0, Mathf.Max(0, viewRect.width - position.width));
			scrollPosition.y = Mathf.Clamp(scrollPosition.y, 0, Mathf.Max(0, viewRect.height - position.height));
			offsets.Push(offset);
			offset += new Vector2(position.x - scrollPosition.x, position.y - scrollPosition.y);
			return scrollPosition;
		}
		public static void EndScrollView() { if (offsets.Count > 0) offset = offsets.Pop(); }

		public static void BeginGroup(Rect position) {
			offsets.Push(offset);
			offset += new Vector2(position.x, position.y);
		}
		public static void EndGroup() { if (offsets.Count > 0) offset = offsets.Pop(); }
	}
}
