/*
 * Keeps a table of localized strings keyed by text key and language, loaded from the CSV resource
 * "L10n" and optionally merged with more CSV later. Init reads the saved app and voice languages
 * from PlayerPrefs, falling back to the system language, and then builds the table. Every lookup
 * uses the current language and falls back to the key itself or to an empty string when no text
 * exists. The helper methods build keys in fixed formats, and GetList reads numbered key series up
 * to the first gap.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BlackSurvival.Model;
using UnityEngine;

public static class LocalizationDB
{
	const string RESOURCE_PATH = "L10n";
	const string KEY_LANGUAGE = "AppLanguage";
	const string KEY_VOICE_LANGUAGE = "VoiceLanguage";
	const string GOOGLE_FONT_PATH = "Font/GoogleFont";

	/// <summary>
	/// One row per key, mapping each language to its text; only languages with non-empty cells are
	/// present.
	/// </summary>
	static Dictionary<string, Dictionary<SupportLanguage, string>> table = new Dictionary<string, Dictionary<SupportLanguage, string>>();

	/// <summary>
	/// Set once a language has been stored, whether read at Init or chosen with SetLanguage;
	/// IsBetaService depends on it.
	/// </summary>
	static bool isLanguageSaved;

	public static SupportLanguage language { get; private set; } = SupportLanguage.English;

	public static SupportLanguage voiceLanguage { get; private set; } = SupportLanguage.English;

	public static Font googleFont { get; private set; }

	public static bool isMerging { get; private set; }

	public static void Init()
	{
		// On first run the system language is stored right away, yet isLanguageSaved stays false
		// for the rest of this session.
		isLanguageSaved = PlayerPrefs.HasKey(KEY_LANGUAGE);
		if (isLanguageSaved)
		{
			language = (SupportLanguage)PlayerPrefs.GetInt(KEY_LANGUAGE);
		}
		else
		{
			language = SupportLanguageExtension.FromSystemLanguage();
			PlayerPrefs.SetInt(KEY_LANGUAGE, (int)language);
		}

		if (PlayerPrefs.HasKey(KEY_VOICE_LANGUAGE))
		{
			voiceLanguage = (SupportLanguage)PlayerPrefs.GetInt(KEY_VOICE_LANGUAGE);
		}
		else
		{
			// The voice language isn't stored here, so it follows the app language until
			// SetVoiceLanguage is called.
			voiceLanguage = language.GetSupportedVoice();
		}

		// Resets the table, so calling Init again drops earlier merges. A missing resource leaves
		// the table empty, and every lookup returns its fallback.
		table = new Dictionary<string, Dictionary<SupportLanguage, string>>();
		TextAsset asset = Resources.Load<TextAsset>(RESOURCE_PATH);
		if (asset != null)
		{
			Load(table, asset.text);
		}

		googleFont = Resources.Load<Font>(GOOGLE_FONT_PATH);
	}

	public static void Merge(string csv)
	{
		isMerging = true;
		// Merging into a copy and then swapping it in means readers see either the old table or
		// the fully merged one. The per-key dictionaries are copied too, so new text never alters
		// the old table's rows.
		Dictionary<string, Dictionary<SupportLanguage, string>> merged = new Dictionary<string, Dictionary<SupportLanguage, string>>();
		foreach (KeyValuePair<string, Dictionary<SupportLanguage, string>> row in table)
		{
			merged[row.Key] = new Dictionary<SupportLanguage, string>(row.Value);
		}
		Load(merged, csv);
		table = merged;
		isMerging = false;
	}

	public static void SetLanguage(SupportLanguage lang)
	{
		language = lang;
		isLanguageSaved = true;
		PlayerPrefs.SetInt(KEY_LANGUAGE, (int)lang);
		PlayerPrefs.Save();
	}

	public static void SetVoiceLanguage(SupportLanguage lang)
	{
		voiceLanguage = lang;
		PlayerPrefs.SetInt(KEY_VOICE_LANGUAGE, (int)lang);
		PlayerPrefs.Save();
	}

	public static bool IsBetaService(SystemLanguage systemLanguage)
	{
		if (isLanguageSaved)
		{
			return false;
		}
		SupportLanguage lang = SupportLanguageExtension.FromStringCode(systemLanguage.ToString());
		// True only when no language was stored and the system language maps to a value after
		// Japanese in SupportLanguage order.
		return (int)lang > (int)SupportLanguage.Japanese;
	}

	static bool TryGet(string key, out string value)
	{
		value = null;
		Dictionary<SupportLanguage, string> row;
		if (key == null || !table.TryGetValue(key, out row))
		{
			return false;
		}
		// A key with no text for the current language, or with empty text, counts as missing;
		// there is no fallback to another language.
		return row.TryGetValue(language, out value) && !string.IsNullOrEmpty(value);
	}

	public static string Dynamic(string key)
	{
		string value;
		// Missing text returns the key, so an untranslated key appears on screen as itself.
		return TryGet(key, out value) ? value : key;
	}

	public static string IgnoreDynamic(string key)
	{
		string value;
		return TryGet(key, out value) ? value : string.Empty;
	}

	public static string StringFormat(string key, params object[] args)
	{
		// The key doubles as the format string when it has no text, e.g. StringFormat("a {0}", 3)
		// with no entry gives "a 3".
		return string.Format(Dynamic(key), args);
	}

	public static string CharacterSkinName(int skinType)
	{
		return Dynamic(string.Format("Concept/Skin_Name/{0}", skinType));
	}

	public static string FieldName(int fieldType)
	{
		return Dynamic(string.Format("Concept/Map_Name/{0}", fieldType));
	}

	public static string ItemName(int itemCode)
	{
		return Dynamic(string.Format("Concept/Item_Name/{0}", itemCode));
	}

	public static string StatusEffectName(int id)
	{
		return Dynamic(string.Format("Concept/Status_Name/{0}", id));
	}

	public static string StatusEffectDesc(int id)
	{
		return Dynamic(string.Format("Concept/Status_Desc/{0}", id));
	}

	public static string StatusEffectDescAdd(int id)
	{
		// Optional extra texts use IgnoreDynamic, so a missing one gives empty text rather than
		// its key.
		return IgnoreDynamic(string.Format("Concept/Status_DescAdd/{0}", id));
	}

	public static string FieldStatusName(int id)
	{
		return Dynamic(string.Format("Concept/FieldStatus_Name/{0}", id));
	}

	public static string FieldStatusDesc(int id)
	{
		return Dynamic(string.Format("Concept/FieldStatus_Desc/{0}", id));
	}

	public static string FieldStatusDescAdd(int id)
	{
		return IgnoreDynamic(string.Format("Concept/FieldStatus_DescAdd/{0}", id));
	}

	public static string DeadReason(string msgParam, string method)
	{
		return IgnoreDynamic(string.Format("dead_reason/{0}/{1}", msgParam, method));
	}

	public static string MailCreateTime(string unit)
	{
		return Dynamic(string.Format("mail/create_time/{0}", unit));
	}

	public static string MailExpireTime(string unit)
	{
		return Dynamic(string.Format("mail/expire_time/{0}", unit));
	}

	public static string GetHotComboActionLog(int stack)
	{
		return Dynamic(string.Format("actionlog/hot_combo/{0}", stack));
	}

	public static string BattleActionLogger(FlushActionLogSequence seq, int skillId, params object[] args)
	{
		string typeStr = seq == FlushActionLogSequence.UsePassive ? "skill_passive" : "skill_field";
		// Passive skills read skill_passive keys and other sequences read skill_field; with no
		// text the method returns empty without formatting.
		string format = IgnoreDynamic(string.Format("actionlog/{0}/{1}", typeStr, skillId));
		if (string.IsNullOrEmpty(format))
		{
			return string.Empty;
		}
		return string.Format(format, args);
	}

	public static string GetCharacterContent(int charCode, RecordType recordType)
	{
		return Dynamic(string.Format("lobby_scenario/record/{0}/{1}", charCode, recordType));
	}

	public static string GetGuideText(int index)
	{
		return Dynamic(string.Format("lobby_scenario/beginner/content_{0}", index));
	}

	static List<string> GetList(string format, params object[] args)
	{
		List<string> list = new List<string>();
		// The loop index is added as the last format argument, e.g. GetBackGroundStoryText(2)
		// reads content_2_0, content_2_1 and so on. The loop stops at the first key with no text
		// in the current language.
		object[] formatArgs = new object[args.Length + 1];
		Array.Copy(args, formatArgs, args.Length);
		for (int i = 0; ; i++)
		{
			formatArgs[args.Length] = i;
			string value;
			if (!TryGet(string.Format(format, formatArgs), out value))
			{
				break;
			}
			list.Add(value);
		}
		return list;
	}

	public static List<string> GetScenerioSelect(string key)
	{
		return GetList("lobby_scenario/{0}/select_{1}", key);
	}

	public static List<string> GetBackGroundStoryText(int index)
	{
		return GetList("lobby_scenario/background/content_{0}_{1}", index);
	}

	public static List<string> GetRuleBookTitles(int index)
	{
		return GetList("lobby_scenario/faq/{0}/title_{1}", index);
	}

	public static List<string> GetRuleBookImages(int index)
	{
		return GetRuleBookEntries(index, "image");
	}

	public static List<string> GetRuleBookPages(int index)
	{
		return GetRuleBookEntries(index, "page");
	}

	static List<string> GetRuleBookEntries(int index, string entry)
	{
		List<string> list = new List<string>();
		// Pages and images are counted from the titles, and a missing entry adds an empty string
		// so indexes stay aligned with the titles.
		int count = GetRuleBookTitles(index).Count;
		for (int i = 0; i < count; i++)
		{
			list.Add(IgnoreDynamic(string.Format("lobby_scenario/faq/{0}/{1}_{2}", index, entry, i)));
		}
		return list;
	}

	static void Load(Dictionary<string, Dictionary<SupportLanguage, string>> target, string csv)
	{
		List<List<string>> rows = ParseCsv(csv);
		if (rows.Count == 0)
		{
			return;
		}

		// The first row is the header. Column 0 holds keys and each other column is named after a
		// SupportLanguage value; columns whose name doesn't parse are ignored.
		List<string> header = rows[0];
		SupportLanguage?[] columns = new SupportLanguage?[header.Count];
		for (int c = 1; c < header.Count; c++)
		{
			SupportLanguage lang;
			if (Enum.TryParse(header[c].Trim(), out lang))
			{
				columns[c] = lang;
			}
		}

		for (int r = 1; r < rows.Count; r++)
		{
			List<string> row = rows[r];
			// Rows with an empty key are skipped.
			if (row.Count == 0 || string.IsNullOrEmpty(row[0]))
			{
				continue;
			}

			Dictionary<SupportLanguage, string> values;
			// A key already present, whether from an earlier row or from the table being merged,
			// is updated in place rather than replaced.
			if (!target.TryGetValue(row[0], out values))
			{
				values = new Dictionary<SupportLanguage, string>();
				target[row[0]] = values;
			}

			for (int c = 1; c < row.Count && c < columns.Length; c++)
			{
				// Empty cells leave existing text alone, so a merge CSV only needs the cells it
				// changes; cells beyond the header's width are ignored.
				if (columns[c].HasValue && row[c].Length > 0)
				{
					values[columns[c].Value] = row[c];
				}
			}
		}
	}

	/// <summary>
	/// Splits CSV text into rows of fields. Quoted fields may hold commas and line breaks, and a
	/// doubled quote inside quotes yields one quote. Carriage returns outside quotes are dropped,
	/// and blank lines produce no row.
	/// </summary>
	static List<List<string>> ParseCsv(string csv)
	{
		List<List<string>> rows = new List<List<string>>();
		List<string> row = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false;
		bool rowHasData = false;

		for (int i = 0; i < csv.Length; i++)
		{
			char ch = csv[i];
			if (quoted)
			{
				if (ch == '"')
				{
					if (i + 1 < csv.Length && csv[i + 1] == '"')
					{
						field.Append('"');
						i++;
					}
					else
					{
						quoted = false;
					}
				}
				else
				{
					field.Append(ch);
				}
				continue;
			}

			switch (ch)
			{
				case '"':
					quoted = true;
					// A quote in mid-field also enters quoted mode, and the quoted text joins the
					// same field.
					rowHasData = true;
					break;
				case ',':
					row.Add(field.ToString());
					field.Length = 0;
					rowHasData = true;
					break;
				case '\r':
					break;
				case '\n':
					// E.g. "a,b\n\n" gives one row ["a","b"] and the empty second line is skipped.
					// A line holding only "," gives two empty fields, since the comma sets
					// rowHasData.
					if (rowHasData || field.Length > 0)
					{
						row.Add(field.ToString());
						rows.Add(row);
					}
					row = new List<string>();
					field.Length = 0;
					rowHasData = false;
					break;
				default:
					field.Append(ch);
					rowHasData = true;
					break;
			}
		}

		// The last row is kept even without a trailing newline.
		if (rowHasData || field.Length > 0)
		{
			row.Add(field.ToString());
			rows.Add(row);
		}
		return rows;
	}
}
