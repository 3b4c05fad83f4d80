using UnityEngine;

/// <summary>
/// Lays out a line of text in the device's system font and draws it into a texture. There is no
/// font rasteriser here, so the layout is measured only: a full-width character takes the font
/// size, a Latin one (below U+0100) half of it, and the texture stays blank.
/// </summary>
public class SystemFontDraw
{
	int width;
	int fontSize;

	public float ActualHeight {
		get { return fontSize; }
	}

	public void Initialize(int width, int height, int fontSize)
	{
		this.width = width;
		this.fontSize = fontSize;
	}

	public void Release()
	{
	}

	int CharWidth(char c)
	{
		// The second half of a surrogate pair adds nothing: the pair is one character.
		if (char.IsLowSurrogate(c)) return 0;
		return (c < 0x100) ? (fontSize + 1) / 2 : fontSize;
	}

	public int ChkWidth(string text)
	{
		int w = 0;
		foreach (char c in text) {
			w += CharWidth(c);
		}
		return w;
	}

	/// <summary>
	/// How many chars of text fit in maxWidth, never splitting a surrogate pair.
	/// </summary>
	public int BreakString(string text, int maxWidth)
	{
		int w = 0;
		int i = 0;
		while (i < text.Length) {
			int n = (char.IsHighSurrogate(text[i]) && i + 1 < text.Length) ? 2 : 1;
			w += CharWidth(text[i]);
			if (w > maxWidth) break;
			i += n;
		}
		return i;
	}

	/// <summary>
	/// Draws the text and returns its width, at most the texture's width.
	/// </summary>
	public int DrawStringRGBA(string text, Color color)
	{
		return Mathf.Min(ChkWidth(text), width);
	}

	public static Texture2D CreateTexture(int width, int height)
	{
		return new Texture2D(width, height);
	}

	public void ApplyTexture(Texture2D texture, int width, int height)
	{
	}
}
