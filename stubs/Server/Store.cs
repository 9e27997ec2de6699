// The game server's stand-in: the in-memory state (users, sessions, rooms) and the session header's decoding.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Server
{
	public class SessionState
	{
		public int ShardNum;
		public string SessionKey;
		public long UserNum;
	}

	public partial class Store
	{
		public readonly GameData Data;
		public Ingame Ingame;
		public Matching Matching;
		public bool Maintenance;
		public string MaintenanceMessage = "";
		public readonly Dictionary<long, UserState> Users = new Dictionary<long, UserState>();
		public readonly Dictionary<string, SessionState> Sessions = new Dictionary<string, SessionState>();
		private long nextUserNum = 100001;
		private long nextNum = 1;
		private readonly byte[] secret = RandomNumberGenerator.GetBytes(16);

		public Store(GameData data)
		{
			Data = data;
		}

		public long NextNum()
		{
			return nextNum++;
		}

		public UserState FindUser(long userNum)
		{
			UserState user;
			return Users.TryGetValue(userNum, out user) ? user : null;
		}

		public SessionState FindSession(string header)
		{
			if (string.IsNullOrEmpty(header))
			{
				return null;
			}
			try
			{
				JObject obj = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(header)));
				string key = (string)obj["sessionKey"];
				SessionState session;
				if (key != null && Sessions.TryGetValue(key, out session) && session.ShardNum == (int)obj["shardNum"])
				{
					return session;
				}
			}
			catch (FormatException)
			{
			}
			catch (Newtonsoft.Json.JsonException)
			{
			}
			return null;
		}

		public SessionState OpenSession(UserState user)
		{
			foreach (string old in Sessions.Where(p => p.Value.UserNum == user.userNum).Select(p => p.Key).ToList())
			{
				Sessions.Remove(old);
			}
			SessionState session = new SessionState { ShardNum = (int)(user.userNum % 4), SessionKey = Guid.NewGuid().ToString("N"), UserNum = user.userNum };
			Sessions[session.SessionKey] = session;
			return session;
		}

		public string Encrypt(long userNum)
		{
			byte[] plain = BitConverter.GetBytes(userNum);
			byte[] mac = HMACSHA256.HashData(secret, plain);
			byte[] all = plain.Concat(mac.Take(8)).ToArray();
			return Convert.ToBase64String(all);
		}

		public long Decrypt(string encrypted)
		{
			try
			{
				byte[] all = Convert.FromBase64String(encrypted);
				if (all.Length != 16)
				{
					return 0;
				}
				byte[] plain = all.Take(8).ToArray();
				byte[] mac = HMACSHA256.HashData(secret, plain);
				return mac.Take(8).SequenceEqual(all.Skip(8)) ? BitConverter.ToInt64(plain, 0) : 0;
			}
			catch (FormatException)
			{
				return 0;
			}
		}

		public UserState CreateUser(int authProvider, string playerId)
		{
			UserState user = new UserState(this, nextUserNum++, authProvider, playerId);
			Users[user.userNum] = user;
			return user;
		}
	}
}
