/*
 * Loads a word list once at startup and checks or masks text against it. On awake it reuses or
 * adds the loader and data components, falls back to the SwearWord text resource, and splits the
 * text on line breaks and commas into trimmed lowercase words. Nickname checks drop every
 * character that is not a letter or digit, on both sides. Chat checks and masking compare the
 * lowercased text directly.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class SwearWordManager : SingletonMonoBehaviour<SwearWordManager>
{
	const string SWEAR_WORD_PATH = "SwearWord";
	const char REPLACE_CHAR = '*';

	SwearWordDataLoader loader;

	protected override void OnAwakeSingleton()
	{
		DontDestroyOnLoad(gameObject);

		loader = GetComponent<SwearWordDataLoader>();
		if (loader == null)
		{
			loader = gameObject.AddComponent<SwearWordDataLoader>();
		}
		if (loader.swearWordText == null)
		{
			loader.swearWordText = Resources.Load<TextAsset>(SWEAR_WORD_PATH);
		}
		if (loader.swearWordData == null)
		{
			loader.swearWordData = gameObject.AddComponent<SwearWordData>();
		}

		List<string> words = new List<string>();
		foreach (string line in loader.swearWordText.text.Split(new char[] { '\n', '\r', ',' }, StringSplitOptions.RemoveEmptyEntries))
		{
			string word = line.Trim().ToLowerInvariant();
			// Blank entries are dropped. CheckAndReplaceChat depends on this, because a
			// zero-length match would never move its search forward.
			if (word.Length > 0)
			{
				words.Add(word);
			}
		}
		loader.swearWordData.swearWords = words.ToArray();
		loader.swearWordData.count = words.Count;
	}

	static string RemoveSeparators(string text)
	{
		StringBuilder sb = new StringBuilder(text.Length);
		foreach (char ch in text)
		{
			if (char.IsLetterOrDigit(ch))
			{
				sb.Append(char.ToLowerInvariant(ch));
			}
		}
		return sb.ToString();
	}

	public bool IsSwearWordNickName(string nickName)
	{
		// With separators removed, "B.a d!" reduces to "bad" and so matches a listed "bad".
		string text = RemoveSeparators(nickName);
		foreach (string word in loader.swearWordData.swearWords)
		{
			if (text.Contains(RemoveSeparators(word)))
			{
				return true;
			}
		}
		return false;
	}

	public bool IsSwearWordChat(string chat)
	{
		string text = chat.ToLowerInvariant();
		foreach (string word in loader.swearWordData.swearWords)
		{
			if (text.Contains(word))
			{
				return true;
			}
		}
		return false;
	}

	public string CheckAndReplaceChat(string chat)
	{
		string lower = chat.ToLowerInvariant();
		char[] result = chat.ToCharArray();
		foreach (string word in loader.swearWordData.swearWords)
		{
			// Indices from the lowercased copy are applied to the original characters, since
			// ToLowerInvariant keeps the length. Each hit is masked and the search resumes after
			// it: "ab" in "xABab" gives "x****".
			int index = lower.IndexOf(word, StringComparison.Ordinal);
			while (index >= 0)
			{
				for (int i = index; i < index + word.Length; i++)
				{
					result[i] = REPLACE_CHAR;
				}
				index = lower.IndexOf(word, index + word.Length, StringComparison.Ordinal);
			}
		}
		return new string(result);
	}
}
