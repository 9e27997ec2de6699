// Stand-in for UnityEngine.PlayerPrefs: typed key/value pairs kept in a JSON file in the data folder.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public sealed class PlayerPrefs
	{
		private sealed class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		private static Store store;

		private static string FilePath
		{
			get { return Path.Combine(Application.DataFolder, "PlayerPrefs.json"); }
		}

		private static Store Data
		{
			get
			{
				if (store == null)
				{
					string path = FilePath;
					if (File.Exists(path))
						store = JsonSerializer.Deserialize<Store>(File.ReadAllText(path));
					if (store == null)
						store = new Store();
				}
				return store;
			}
		}

		private static void Remove(string key)
		{
			Data.ints.Remove(key);
			Data.floats.Remove(key);
			Data.strings.Remove(key);
		}

		/// <summary>
		/// Each Set call writes the whole file at once, while Unity keeps changes in memory until
		/// Save or quit; DeleteKey and DeleteAll also write at once.
		/// </summary>
		public static void SetInt(string key, int value)
		{
			Remove(key);
			Data.ints[key] = value;
			Save();
		}

		public static void SetFloat(string key, float value)
		{
			Remove(key);
			Data.floats[key] = value;
			Save();
		}

		public static void SetString(string key, string value)
		{
			Remove(key);
			Data.strings[key] = value;
			Save();
		}

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			return Data.ints.TryGetValue(key, out int value) ? value : defaultValue;
		}

		public static float GetFloat(string key)
		{
			return Data.floats.TryGetValue(key, out float value) ? value : 0f;
		}

		public static string GetString(string key)
		{
			return GetString(key, "");
		}

		public static string GetString(string key, string defaultValue)
		{
			return Data.strings.TryGetValue(key, out string value) ? value : defaultValue;
		}

		public static bool HasKey(string key)
		{
			return Data.ints.ContainsKey(key) || Data.floats.ContainsKey(key) || Data.strings.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			Remove(key);
			Save();
		}

		public static void DeleteAll()
		{
			store = new Store();
			Save();
		}

		public static void Save()
		{
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
		}

		internal static void Reset()
		{
			store = null;
		}
	}
}
