// Stand-in for Unity's engine: UnityEngine.GUIStyle, GUIStyleState, TextAnchor, FontStyle and ImagePosition
// (a style's settings; drawing with it draws no pixels but keeps the text drawn (GUI.cs), measuring text estimates
// it from the font size).
using System;
using System.Text;

namespace UnityEngine
{
	public sealed class GUIStyle
	{
		Font m_font;
		int m_fontSize;
		FontStyle m_fontStyle;
		TextAnchor m_alignment;
		ImagePosition m_imagePosition;
		bool m_richText;
		GUIStyleState m_normal = new GUIStyleState();

		public GUIStyle()
		{
		}

		public Font font
		{
			get { return m_font; }
			set { m_font = value; }
		}

		// 0: the font's own size.
		public int fontSize
		{
			get { return m_fontSize; }
			set { m_fontSize = value; }
		}

		public FontStyle fontStyle
		{
			get { return m_fontStyle; }
			set { m_fontStyle = value; }
		}

		public TextAnchor alignment
		{
			get { return m_alignment; }
			set { m_alignment = value; }
		}

		public ImagePosition imagePosition
		{
			get { return m_imagePosition; }
			set { m_imagePosition = value; }
		}

		public bool richText
		{
			get { return m_richText; }
			set { m_richText = value; }
		}

		public GUIStyleState normal
		{
			get { return m_normal; }
			set { m_normal = value ?? new GUIStyleState(); }
		}

		public void Draw(Rect position, string text, bool isHover, bool isActive, bool on, bool hasKeyboardFocus)
		{
			GUI.DrawnText(text);
		}

		// The size the content takes. There are no glyphs here, so the text is measured as a font of this size
		// would roughly set it: half the size per character, the whole size for a wide (CJK, Hangul, full-width)
		// one, a line height of 1.15 times the size (Arial's), rich-text tags not counted.
		public Vector2 CalcSize(GUIContent content)
		{
			string text = content == null ? "" : content.text;
			if (m_richText)
				text = StripTags(text);
			float size = m_fontSize > 0 ? m_fontSize : DefaultFontSize;
			float width = 0f, line = 0f;
			int lines = 1;
			foreach (char c in text)
			{
				if (c == '\n')
				{
					++lines;
					line = 0f;
					continue;
				}
				line += IsWide(c) ? size : size * 0.5f;
				if (line > width)
					width = line;
			}
			return new Vector2((float)Math.Ceiling(width), (float)Math.Ceiling(lines * size * 1.15f));
		}

		// The size of Unity's built-in font.
		const int DefaultFontSize = 16;

		static bool IsWide(char c)
		{
			return (c >= '\u1100' && c <= '\u115F') || (c >= '\u2E80' && c <= '\uA4CF') || (c >= '\uAC00' && c <= '\uD7A3')
				|| (c >= '\uF900' && c <= '\uFAFF') || (c >= '\uFF00' && c <= '\uFF60') || (c >= '\uFFE0' && c <= '\uFFE6');
		}

		// Removes the tags of Unity's rich text (<b>, <i>, <size=..>, <color=..> and their ends).
		static string StripTags(string text)
		{
			StringBuilder sb = new StringBuilder(text.Length);
			int i = 0;
			while (i < text.Length)
			{
				if (text[i] == '<')
				{
					int end = text.IndexOf('>', i);
					if (end > i && IsTag(text.Substring(i + 1, end - i - 1)))
					{
						i = end + 1;
						continue;
					}
				}
				sb.Append(text[i]);
				++i;
			}
			return sb.ToString();
		}

		static bool IsTag(string inner)
		{
			string t = inner.StartsWith("/") ? inner.Substring(1) : inner;
			int eq = t.IndexOf('=');
			string tagName = eq >= 0 ? t.Substring(0, eq) : t;
			if (inner.StartsWith("/") && eq >= 0)
				return false;
			return tagName == "b" || tagName == "i" || tagName == "size" || tagName == "color" || tagName == "material" || tagName == "quad";
		}
	}

	public sealed class GUIStyleState
	{
		Color m_textColor = new Color(0f, 0f, 0f, 1f);

		public Color textColor
		{
			get { return m_textColor; }
			set { m_textColor = value; }
		}
	}

	public enum TextAnchor
	{
		UpperLeft = 0,
		UpperCenter = 1,
		UpperRight = 2,
		MiddleLeft = 3,
		MiddleCenter = 4,
		MiddleRight = 5,
		LowerLeft = 6,
		LowerCenter = 7,
		LowerRight = 8
	}

	public enum FontStyle
	{
		Normal = 0,
		Bold = 1,
		Italic = 2,
		BoldAndItalic = 3
	}

	public enum ImagePosition
	{
		ImageLeft = 0,
		TextOnly = 3
	}
}
