// Stand-in for NGUI's UILabel and NGUIText: a text widget keeping its text and style, its printed size estimated from the font size.
using System.Text.RegularExpressions;
using UnityEngine;

public static class NGUIText
{
	public enum Alignment
	{
		Automatic,
		Left,
		Center,
		Right,
		Justified,
	}

	private static readonly Regex markup = new Regex(@"\[(?:[0-9a-fA-F]{6}|[0-9a-fA-F]{8}|-|/?[bisuc]|/?sub|/?sup|/?url(?:=[^\]]*)?)\]");

	/// <summary>
	/// Width is estimated, not measured from a font: characters below 0x1100 count half the font
	/// size and all others the full size, so "Hi" at size 16 with no spacing comes out 16 by 16.
	/// </summary>
	internal static Vector2 CalculatePrintedSize(string text, int fontSize, int spacingX, int spacingY)
	{
		if (string.IsNullOrEmpty(text))
			return Vector2.zero;
		string[] lines = markup.Replace(text, string.Empty).Replace("\\n", "\n").Split('\n');
		float maxWidth = 0f;
		foreach (string line in lines)
		{
			float w = 0f;
			foreach (char c in line)
				w += (c < 0x1100 ? fontSize * 0.5f : fontSize) + spacingX;
			if (line.Length > 0)
				w -= spacingX;
			maxWidth = Mathf.Max(maxWidth, w);
		}
		return new Vector2(Mathf.Ceil(maxWidth), lines.Length * fontSize + (lines.Length - 1) * spacingY);
	}
}

public class UILabel : UIWidget
{
	public enum Effect
	{
		None,
		Shadow,
		Outline,
		Outline8,
	}

	public enum Overflow
	{
		ShrinkContent,
		ClampContent,
		ResizeFreely,
	}

	private string mText = "";
	private int mFontSize = 16;
	private Font mTrueTypeFont;
	private Effect mEffectStyle = Effect.None;
	private Color mEffectColor = Color.black;
	private Overflow mOverflow = Overflow.ShrinkContent;
	private NGUIText.Alignment mAlignment = NGUIText.Alignment.Automatic;
	private bool mApplyGradient;
	private Color mGradientTop = Color.white;
	private Color mGradientBottom = new Color(0.7f, 0.7f, 0.7f);
	private int mSpacingX;
	private int mSpacingY;

	public string text
	{
		get { return mText; }
		set
		{
			mText = value ?? "";
			FitToText();
		}
	}

	public int fontSize
	{
		get { return mFontSize; }
		set
		{
			mFontSize = Mathf.Clamp(value, 0, 256);
			FitToText();
		}
	}

	public Font trueTypeFont
	{
		get { return mTrueTypeFont; }
		set { mTrueTypeFont = value; }
	}

	public Effect effectStyle
	{
		get { return mEffectStyle; }
		set { mEffectStyle = value; }
	}

	public Color effectColor
	{
		get { return mEffectColor; }
		set { mEffectColor = value; }
	}

	public Overflow overflowMethod
	{
		get { return mOverflow; }
		set
		{
			mOverflow = value;
			FitToText();
		}
	}

	public NGUIText.Alignment alignment
	{
		get { return mAlignment; }
		set { mAlignment = value; }
	}

	public bool applyGradient
	{
		get { return mApplyGradient; }
		set { mApplyGradient = value; }
	}

	public Color gradientTop
	{
		get { return mGradientTop; }
		set { mGradientTop = value; }
	}

	public Color gradientBottom
	{
		get { return mGradientBottom; }
		set { mGradientBottom = value; }
	}

	public int spacingX
	{
		get { return mSpacingX; }
		set
		{
			mSpacingX = value;
			FitToText();
		}
	}

	public int spacingY
	{
		get { return mSpacingY; }
		set
		{
			mSpacingY = value;
			FitToText();
		}
	}

	public Vector2 printedSize
	{
		get { return NGUIText.CalculatePrintedSize(mText, mFontSize, mSpacingX, mSpacingY); }
	}

	private void FitToText()
	{
		// ShrinkContent and ClampContent change nothing here, where NGUI would shrink or clip the
		// text to fit.
		if (mOverflow != Overflow.ResizeFreely)
			return;
		Vector2 size = printedSize;
		SetDimensions(Mathf.RoundToInt(size.x), Mathf.RoundToInt(size.y));
	}
}
