// The game server's stand-in: the matching websocket (EnterMatching, ExitMatching, Ping; MatchingComplete once a room is made, with AI entrants after a short wait).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace Server
{
	public class Matching
	{
		private const int InvalidMatchingMode = 2000;
		private const int AlreadyJoinedMatching = 2001;
		private const int EmptyMatchingToken = 2003;
		private const int InvalidCommand = 2004;
		private const int NotMatchingUser = 2005;

		private class Waiter
		{
			public Connection Conn;
			public SeatState Seat;
			public int Mode;
			public int Difficulty;
			public int RankPoint;
			public long SinceMicros;
			public int BonusSteps;
		}

		private readonly Store store;
		private readonly List<Waiter> queue = new List<Waiter>();

		public Matching(Store store)
		{
			this.store = store;
			Task.Run(Loop);
		}

		private async Task Loop()
		{
			while (true)
			{
				await Task.Delay(500);
				lock (store)
				{
					MatchUp();
				}
			}
		}

		public bool PayRankBonus(long userNum, int step)
		{
			Waiter w = queue.FirstOrDefault(x => x.Seat.UserNum == userNum && x.Mode == PlayMode.RANK && !x.Conn.Closed);
			if (w == null || step != w.BonusSteps)
			{
				return false;
			}
			w.BonusSteps++;
			return true;
		}

		private void MatchUp()
		{
			queue.RemoveAll(w => w.Conn.Closed);
			int size = (int?)store.Data.Server["roomSize"] ?? 10;
			double wait = (double?)store.Data.Server["matchingWaitSeconds"] ?? 5;
			foreach (IGrouping<string, Waiter> group in queue.GroupBy(w => w.Mode + "/" + (w.Mode == PlayMode.NORMAL ? w.Difficulty : 0)).ToList())
			{
				List<Waiter> list = group.OrderBy(w => w.SinceMicros).ToList();
				while (list.Count >= size || (list.Count > 0 && Micros.Now() - list[0].SinceMicros >= wait * Micros.Second))
				{
					List<Waiter> taken = list.Take(size).ToList();
					list.RemoveRange(0, taken.Count);
					Room room = store.Ingame.CreateMatchedRoom(taken[0].Mode, taken[0].Difficulty, taken.Select(w => w.Seat).ToList());
					foreach (Waiter w in taken)
					{
						queue.Remove(w);
						w.Conn.Push("MatchingComplete", new JObject { ["roomKey"] = room.Key, ["host"] = Program.WsBase + "/ingame" });
					}
				}
			}
		}

		public async Task Serve(HttpContext ctx)
		{
			Connection conn = new Connection(await ctx.WebSockets.AcceptWebSocketAsync());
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
					try
					{
						conn.Reply(req, 200, "OK", Handle(conn, req));
					}
					catch (SocketError e)
					{
						conn.Reply(req, e.code, e.Message, null);
					}
				}
			}
			lock (store)
			{
				queue.RemoveAll(w => w.Conn == conn);
			}
			await conn.Close();
		}

		private void Refund(SeatState seat)
		{
			UserState u = store.FindUser(seat.UserNum);
			u.gem += seat.PaidGem;
			foreach (JObject goods in seat.Bought)
			{
				GoodsState owned = u.inven.FirstOrDefault(g => g.goodsType == Views.GoodsTypeOf(goods) && g.subType == Views.SubTypeOf(goods));
				if (owned != null)
				{
					owned.amount -= Views.AmountOf(goods);
				}
			}
		}

		private JToken Handle(Connection conn, JObject req)
		{
			JObject prm = req["prm"] as JObject ?? new JObject();
			switch ((string)req["mtd"])
			{
				case "Ping":
					return null;
				case "EnterMatching":
				{
					JObject mp = prm["matchingParam"] as JObject;
					string key = mp == null ? null : (string)mp["bk"];
					if (string.IsNullOrEmpty(key))
					{
						throw new SocketError(EmptyMatchingToken, "EmptyMatchingToken");
					}
					SeatState seat;
					if (!store.Seats.TryGetValue(key, out seat) || seat.UserNum != (long?)mp["un"])
					{
						throw new SocketError(NotMatchingUser, "NotMatchingUser");
					}
					int mode = (int?)mp["bm"] ?? -1;
					if (mode != seat.PlayMode || (mode != PlayMode.NORMAL && mode != PlayMode.RANK))
					{
						throw new SocketError(InvalidMatchingMode, "InvalidMatchingMode");
					}
					if (queue.Any(w => w.Seat.UserNum == seat.UserNum))
					{
						throw new SocketError(AlreadyJoinedMatching, "AlreadyJoinedMatching");
					}
					queue.Add(new Waiter { Conn = conn, Seat = seat, Mode = mode, Difficulty = (int?)mp["df"] ?? 0, RankPoint = (int?)mp["rp"] ?? 0, SinceMicros = Micros.Now() });
					return null;
				}
				case "ExitMatching":
				{
					Waiter w = queue.FirstOrDefault(x => x.Conn == conn);
					if (w == null)
					{
						throw new SocketError(NotMatchingUser, "NotMatchingUser");
					}
					queue.Remove(w);
					Refund(w.Seat);
					return null;
				}
				default:
					throw new SocketError(InvalidCommand, "InvalidCommand");
			}
		}
	}
}
