/*
 * Static string helpers: color-tag wrapping, digit extraction, a first line break that skips
 * bracketed tags, and checks for whitespace, line breaks, letter-or-digit content and a weighted
 * length.
 */
using System.Text;
using UnityEngine;

public static class StringUtil
{
	const string SPEECH_SPECIAL_CHARS = "[]{}<>\\|@#$%^&*=+`";

	public static string GetLastIndexString(this string str)
	{
		// "a_b_c" gives "c". With no underscore, LastIndexOf is -1, so the whole string is
		// returned.
		return str.Substring(str.LastIndexOf('_') + 1);
	}

	public static string Coloring(Color32 color, string text)
	{
		// Writes eight hex digits in R, G, B, A order: (255,0,0,255) gives "[FF0000FF]text[-]".
		return string.Format("[{0:X2}{1:X2}{2:X2}{3:X2}]{4}[-]", color.r, color.g, color.b, color.a, text);
	}

	public static string ExtractNumb(string str)
	{
		if (str == null)
		{
			return null;
		}

		StringBuilder sb = new StringBuilder();
		foreach (char ch in str)
		{
			if (ch >= '0' && ch <= '9')
			{
				sb.Append(ch);
			}
		}
		return sb.ToString();
	}

	public static string GetAddedFirstNewLine(string text, int lineLength)
	{
		// Bracketed tags are jumped over and not counted. "[FF0000]abcdef" with lineLength 3
		// becomes "[FF0000]abc\ndef". A '[' with no later ']' counts as a visible character, and
		// text with no more than lineLength visible characters comes back unchanged.
		int visible = 0;
		for (int i = 0; i < text.Length; i++)
		{
			if (text[i] == '[')
			{
				int close = text.IndexOf(']', i);
				if (close > i)
				{
					i = close;
					continue;
				}
			}

			if (visible == lineLength)
			{
				return text.Substring(0, i) + "\n" + text.Substring(i);
			}
			visible++;
		}
		return text;
	}

	public static bool IsIncludedLineFeed(string str)
	{
		return str.IndexOf('\n') >= 0 || str.IndexOf('\r') >= 0;
	}

	public static bool IsIncludedSpaceChar(string str)
	{
		foreach (char ch in str)
		{
			if (char.IsWhiteSpace(ch))
			{
				return true;
			}
		}
		return false;
	}

	public static bool IsVaildStr(string str)
	{
		foreach (char ch in str)
		{
			if (!char.IsLetterOrDigit(ch))
			{
				return false;
			}
		}
		return true;
	}

	public static bool IsOverSizeANSI(string str, int maxSize)
	{
		int size = 0;
		foreach (char ch in str)
		{
			// ASCII characters count 1 and all others count 2, so "abé" counts 4 and exceeds a
			// maxSize of 3.
			size += ch < 0x80 ? 1 : 2;
		}
		return size > maxSize;
	}

	public static bool IsValidSpeech(string str)
	{
		return str.IndexOfAny(SPEECH_SPECIAL_CHARS.ToCharArray()) >= 0;
	}
}
