// The game server's stand-in: the data tables read from data/*.json, with a version number computed from each file's contents.
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Server
{
	public partial class GameData
	{
		public static readonly string[] Keys = { "item", "battle", "character", "monster", "field", "league", "product", "quest", "skill", "webResource", "attendanceEvent", "researcherLevel", "miniLeague" };

		public readonly Dictionary<string, JToken> Tables = new Dictionary<string, JToken>();

		public readonly Dictionary<string, uint> Versions = new Dictionary<string, uint>();

		public JObject Server = new JObject();

		public static GameData Load(string dir)
		{
			GameData data = new GameData();
			foreach (string key in Keys)
			{
				string path = Path.Combine(dir, key + ".json");
				string text = File.Exists(path) ? File.ReadAllText(path, Encoding.UTF8) : "{}";
				data.Tables[key] = JToken.Parse(text);
				data.Versions[key] = Fnv(text);
			}
			string serverPath = Path.Combine(dir, "server.json");
			if (File.Exists(serverPath))
			{
				data.Server = JObject.Parse(File.ReadAllText(serverPath, Encoding.UTF8));
			}
			return data;
		}

		private static uint Fnv(string text)
		{
			uint hash = 2166136261;
			foreach (byte b in Encoding.UTF8.GetBytes(text))
			{
				hash ^= b;
				hash *= 16777619;
			}
			return hash;
		}

		public bool AdminCommands
		{
			get { return System.Environment.GetEnvironmentVariable("SERVER_ADMIN_COMMANDS") == "1" || (bool?)Server["adminCommands"] == true; }
		}

		public JToken Table(string key)
		{
			return Tables[key];
		}
	}
}
