/*
 * Resolves Korean particle placeholders such as "(이)가" by looking at the final consonant of the
 * text written just before each one. ReplaceJosa copies the text into a StringBuilder, and
 * FindJosa spots a placeholder at the current position. GetJongseong then reads the output built
 * so far, so earlier replacements count as well.
 */
using System.Text;

public static class Korean
{
	/// <summary>
	/// Each row holds the placeholder, then the form used after a final consonant, then the form
	/// used after none.
	/// </summary>
	static readonly string[][] JOSA = new string[][]
	{
		new string[] { "(을)를", "을", "를" },
		new string[] { "(이)가", "이", "가" },
		new string[] { "(은)는", "은", "는" },
		new string[] { "(과)와", "과", "와" },
		new string[] { "(으)로", "으로", "로" },
	};

	/// <summary>
	/// Unicode final-consonant index of rieul; with "(으)로" it takes the same form as no final
	/// consonant.
	/// </summary>
	const int JONGSEONG_RIEUL = 8;

	public static string ReplaceJosa(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return text;
		}

		StringBuilder sb = new StringBuilder(text.Length);
		int i = 0;
		while (i < text.Length)
		{
			string[] josa = FindJosa(text, i);
			if (josa == null)
			{
				sb.Append(text[i]);
				i++;
				continue;
			}

			// Example: for "3(을)를", GetJongseong sees '3' and returns 1, so josa[1] is appended
			// after it. If the preceding character can't be read, such as a Latin letter or the
			// start of the string, the placeholder is kept as written.
			int jongseong = GetJongseong(sb);
			if (jongseong < 0)
			{
				sb.Append(josa[0]);
			}
			else if (jongseong == 0 || (josa[0] == "(으)로" && jongseong == JONGSEONG_RIEUL))
			{
				sb.Append(josa[2]);
			}
			else
			{
				sb.Append(josa[1]);
			}
			i += josa[0].Length;
		}
		return sb.ToString();
	}

	static string[] FindJosa(string text, int index)
	{
		foreach (string[] josa in JOSA)
		{
			if (string.CompareOrdinal(text, index, josa[0], 0, josa[0].Length) == 0)
			{
				return josa;
			}
		}
		return null;
	}

	static int GetJongseong(StringBuilder sb)
	{
		int i = sb.Length - 1;
		while (i >= 0)
		{
			// A bracketed group such as a color tag is skipped whole. An unmatched ']' stops the
			// scan on itself, which leads to -1.
			if (sb[i] == ']')
			{
				int open = i - 1;
				while (open >= 0 && sb[open] != '[')
				{
					open--;
				}
				if (open < 0)
				{
					break;
				}
				i = open - 1;
				continue;
			}
			if (char.IsWhiteSpace(sb[i]) || sb[i] == '\'' || sb[i] == '"')
			{
				i--;
				continue;
			}
			break;
		}

		if (i < 0)
		{
			return -1;
		}

		char ch = sb[i];
		if (ch >= '\uAC00' && ch <= '\uD7A3')
		{
			// Unicode composes syllables from U+AC00 with 28 final-consonant slots each, so the
			// remainder is the final-consonant index, with 0 meaning none; e.g. U+AC00 gives 0.
			return (ch - '\uAC00') % 28;
		}
		switch (ch)
		{
			// Digits map by their spoken form to 0 for no final consonant, to JONGSEONG_RIEUL, or
			// to 1 for any other consonant.
			case '0': case '3': case '6': return 1;
			case '1': case '7': case '8': return JONGSEONG_RIEUL;
			case '2': case '4': case '5': case '9': return 0;
		}
		return -1;
	}
}
