// Stand-in for the NGUI library: UILabel and NGUIText (text widget and its measuring; every glyph has a fixed advance scaled by the font size).
using System.Text;
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline, Outline8 }
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

	string mText = "";
	int mFontSize = 16;
	FontStyle mFontStyle = FontStyle.Normal;
	Overflow mOverflow = Overflow.ShrinkContent;
	bool mEncoding = true;
	bool mResizing = false;

	public Font trueTypeFont;
	public Effect effectStyle = Effect.None;
	public Color effectColor = Color.black;
	public Vector2 effectDistance = Vector2.one;
	public bool applyGradient = false;
	public Color gradientTop = Color.white;
	public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);
	public int spacingX = 0;
	public int spacingY = 0;

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; ProcessText(); }
	}

	public int fontSize
	{
		get { return mFontSize; }
		set { mFontSize = Mathf.Max(value, 0); ProcessText(); }
	}

	public FontStyle fontStyle
	{
		get { return mFontStyle; }
		set { mFontStyle = value; ProcessText(); }
	}

	public bool supportEncoding
	{
		get { return mEncoding; }
		set { mEncoding = value; ProcessText(); }
	}

	public Overflow overflowMethod
	{
		get { return mOverflow; }
		set { mOverflow = value; ProcessText(); }
	}

	// The text as it is laid out: wrapped to the width unless the label grows freely.
	public string processedText
	{
		get
		{
			UpdateNGUIText();
			if (mOverflow == Overflow.ResizeFreely) return mText;
			string wrapped;
			// The wrap result is discarded, so lines below the label's height stay in the text;
			// NGUI's ClampContent cuts those lines off and ShrinkContent lowers the font size
			// until the text fits.
			NGUIText.WrapText(mText, out wrapped);
			return wrapped;
		}
	}

	public Vector2 printedSize
	{
		get
		{
			string shown = processedText;
			return NGUIText.CalculatePrintedSize(shown);
		}
	}

	public void UpdateNGUIText()
	{
		NGUIText.fontSize = mFontSize;
		NGUIText.fontStyle = mFontStyle;
		NGUIText.spacingX = spacingX;
		NGUIText.spacingY = spacingY;
		NGUIText.encoding = mEncoding;
		NGUIText.rectWidth = mOverflow == Overflow.ResizeFreely ? int.MaxValue : mWidth;
		NGUIText.rectHeight = mHeight;
	}

	protected override void OnResize() { if (!mResizing) ProcessText(); }

	// Labels that size themselves follow their text.
	void ProcessText()
	{
		if (mOverflow != Overflow.ResizeFreely && mOverflow != Overflow.ResizeHeight) return;
		Vector2 size = printedSize;
		mResizing = true;
		if (mOverflow == Overflow.ResizeFreely) SetDimensions(Mathf.CeilToInt(size.x), Mathf.CeilToInt(size.y));
		else SetDimensions(mWidth, Mathf.CeilToInt(size.y));
		mResizing = false;
	}
}

public static class NGUIText
{
	public static int fontSize = 16;
	public static FontStyle fontStyle = FontStyle.Normal;
	public static int spacingX = 0;
	public static int spacingY = 0;
	public static bool encoding = true;
	public static int rectWidth = 1000000;
	public static int rectHeight = 1000000;

	// Latin glyphs advance half the font size, wide (Hangul, CJK, full-width) glyphs the full size.
	public static float GetGlyphWidth(char ch)
	{
		bool wide = ch >= 0x1100 && (ch <= 0x115F || (ch >= 0x2E80 && ch <= 0xA4CF) || (ch >= 0xAC00 && ch <= 0xD7A3) || (ch >= 0xF900 && ch <= 0xFAFF) || (ch >= 0xFF00 && ch <= 0xFF60));
		float w = wide ? fontSize : fontSize * 0.5f;
		return fontStyle == FontStyle.Bold || fontStyle == FontStyle.BoldAndItalic ? w * 1.1f : w;
	}

	public static Vector2 CalculatePrintedSize(string text)
	{
		if (string.IsNullOrEmpty(text)) return Vector2.zero;
		if (encoding) text = StripSymbols(text);
		string[] lines = text.Split('\n');
		float maxX = 0f;
		foreach (string line in lines)
		{
			float x = 0f;
			for (int i = 0; i < line.Length; ++i) x += GetGlyphWidth(line[i]) + (i > 0 ? spacingX : 0);
			maxX = Mathf.Max(maxX, x);
		}
		return new Vector2(maxX, lines.Length * fontSize + (lines.Length - 1) * spacingY);
	}

	// Breaks lines that are wider than rectWidth, at the last space when there is one.
	public static bool WrapText(string text, out string finalText)
	{
		if (string.IsNullOrEmpty(text)) { finalText = ""; return true; }
		StringBuilder sb = new StringBuilder();
		string[] lines = text.Split('\n');
		for (int l = 0; l < lines.Length; ++l)
		{
			if (l > 0) sb.Append('\n');
			string line = lines[l];
			int start = sb.Length, lastSpace = -1;
			float x = 0f;
			for (int i = 0; i < line.Length; ++i)
			{
				int sym = encoding ? ParseSymbol(line, i) : 0;
				if (sym > 0) { sb.Append(line, i, sym); i += sym - 1; continue; }
				char ch = line[i];
				float w = GetGlyphWidth(ch) + (x > 0f ? spacingX : 0);
				if (x + w > rectWidth && x > 0f)
				{
					if (lastSpace > start) { sb[lastSpace] = '\n'; start = lastSpace + 1; x = Width(sb, start); }
					else { sb.Append('\n'); start = sb.Length; x = 0f; }
					lastSpace = -1;
					if (ch == ' ') continue;
					w = GetGlyphWidth(ch);
				}
				if (ch == ' ') lastSpace = sb.Length;
				sb.Append(ch);
				x += w;
			}
		}
		finalText = sb.ToString();
		int lineCount = finalText.Split('\n').Length;
		// finalText keeps every line even when this returns false; NGUI's WrapText ends the text
		// at the last line that fits.
		return lineCount * fontSize + (lineCount - 1) * spacingY <= rectHeight;
	}

	static float Width(StringBuilder sb, int start) { return CalculatePrintedSize(sb.ToString(start, sb.Length - start)).x; }

	static bool IsHex(char c) { return (c >= '0' && c <= '9') || (c >= 'a' && c <= 'f') || (c >= 'A' && c <= 'F'); }

	// Length of the encoding symbol ([rrggbb], [rrggbbaa], [aa], [-], [b], [/url], [url=…] …) at index, or 0.
	public static int ParseSymbol(string text, int index)
	{
		if (index >= text.Length || text[index] != '[') return 0;
		int close = text.IndexOf(']', index);
		if (close < 0) return 0;
		string inner = text.Substring(index + 1, close - index - 1);
		switch (inner)
		{
			case "-": case "b": case "/b": case "i": case "/i": case "u": case "/u": case "s": case "/s":
			case "sub": case "/sub": case "sup": case "/sup": case "c": case "/c": case "/url":
				return inner.Length + 2;
		}
		if (inner.StartsWith("url=")) return inner.Length + 2;
		if (inner.Length == 2 || inner.Length == 6 || inner.Length == 8)
		{
			foreach (char c in inner) if (!IsHex(c)) return 0;
			return inner.Length + 2;
		}
		return 0;
	}

	public static string StripSymbols(string text)
	{
		if (text == null) return null;
		StringBuilder sb = new StringBuilder(text.Length);
		for (int i = 0; i < text.Length; )
		{
			int sym = ParseSymbol(text, i);
			if (sym > 0) { i += sym; continue; }
			sb.Append(text[i++]);
		}
		return sb.ToString();
	}
}
