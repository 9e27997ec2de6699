// The game server's stand-in: the in-game websocket and its rooms (private, matched, AI and scenario), with the players' actions and the pushes they cause.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace Server
{
	public partial class Ingame
	{
		private readonly Store store;
		private readonly GameData data;
		private readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();
		private readonly Random random = new Random();

		public Ingame(Store store, GameData data)
		{
			this.store = store;
			this.data = data;
			Task.Run(Loop);
		}

		public Room RunningRoomOf(long userNum)
		{
			return rooms.Values.FirstOrDefault(r => !r.Ended && r.Players.Any(p => p.UserNum == userNum && !p.Left && !p.Dead && (r.Started || r.Reserved)));
		}

		public bool IsJoinable(string roomKey)
		{
			Room room;
			return roomKey != null && rooms.TryGetValue(roomKey, out room) && !room.Started && !room.Ended && (room.PlayMode == PlayMode.HIDDEN || room.PlayMode == PlayMode.AI) && room.Players.Count(p => !p.Left) < room.Size;
		}

		private string NewKey()
		{
			string key;
			do
			{
				key = random.Next(100000, 1000000).ToString();
			}
			while (rooms.ContainsKey(key));
			return key;
		}

		private Room NewRoom(int playMode, int difficulty)
		{
			Room room = new Room { Key = NewKey(), PlayMode = playMode, Difficulty = difficulty, Size = (int?)data.Server["roomSize"] ?? 10 };
			rooms[room.Key] = room;
			return room;
		}

		public Room CreateMatchedRoom(int playMode, int difficulty, List<SeatState> seats)
		{
			Room room = NewRoom(playMode, difficulty);
			room.Reserved = true;
			foreach (SeatState seat in seats)
			{
				seat.RoomKey = room.Key;
				room.Players.Add(NewPlayer(room, store.FindUser(seat.UserNum), seat.SeatKey));
			}
			FillWithAi(room);
			return room;
		}

		private async Task Loop()
		{
			while (true)
			{
				await Task.Delay(1000);
				lock (store)
				{
					foreach (Room room in rooms.Values.ToList())
					{
						Tick(room);
						if (room.Ended && room.Players.All(p => p.Conn == null || p.Conn.Closed || p.Left))
						{
							rooms.Remove(room.Key);
						}
					}
				}
			}
		}

		public async Task Serve(HttpContext ctx)
		{
			Connection conn = new Connection(await ctx.WebSockets.AcceptWebSocketAsync());
			Player me = null;
			while (true)
			{
				JObject req;
				try
				{
					req = await conn.Receive();
				}
				catch (Exception)
				{
					break;
				}
				if (req == null)
				{
					break;
				}
				lock (store)
				{
					string method = (string)req["mtd"] ?? "";
					JObject prm = req["prm"] as JObject ?? new JObject();
					try
					{
						JToken rst = Handle(conn, ref me, method, prm);
						conn.Reply(req, 200, "OK", rst);
					}
					catch (SocketError e)
					{
						conn.Reply(req, e.code, e.Message, null);
					}
					catch (Exception e) when (e is FormatException || e is InvalidCastException || e is ArgumentException)
					{
						conn.Reply(req, (int)BattleActionErrorType.PARAMETER_IS_MISSED, e.Message, null);
					}
				}
			}
			lock (store)
			{
				if (me != null && me.Conn == conn)
				{
					me.Conn = null;
					Room room = rooms.Values.FirstOrDefault(r => r.Players.Contains(me));
					if (room != null && !room.Started && !room.Reserved)
					{
						LeftRoom(ref me);
					}
				}
			}
			await conn.Close();
		}

		private static SocketError Fail(BattleActionErrorType type)
		{
			return new SocketError((int)type, type.ToString());
		}

		private static string Str(JObject prm, params string[] names)
		{
			foreach (string n in names)
			{
				if (prm[n] != null && prm[n].Type != JTokenType.Null)
				{
					return prm[n].ToString();
				}
			}
			return null;
		}

		private static int Int(JObject prm, params string[] names)
		{
			string s = Str(prm, names);
			int n;
			return s != null && int.TryParse(s, out n) ? n : 0;
		}

		private static long Long(JObject prm, params string[] names)
		{
			string s = Str(prm, names);
			long n;
			return s != null && long.TryParse(s, out n) ? n : 0;
		}
	}
}
