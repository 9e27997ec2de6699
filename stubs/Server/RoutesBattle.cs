// The game server's stand-in: the /battle paths (seats for matching and rooms, running battle, result, opening hours).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Server
{
	public class SeatState
	{
		public string SeatKey;
		public long UserNum;
		public int PlayMode;
		public string RoomKey;
		public int TaskNum;
		public JToken Option;
		public int PaidGem;
		public List<JObject> Bought = new List<JObject>();
	}

	public partial class Store
	{
		public readonly System.Collections.Generic.Dictionary<string, SeatState> Seats = new System.Collections.Generic.Dictionary<string, SeatState>();

		public SeatState NewSeat(long userNum, int playMode, string roomKey, JToken option)
		{
			SeatState seat = new SeatState { SeatKey = Guid.NewGuid().ToString("N"), UserNum = userNum, PlayMode = playMode, RoomKey = roomKey, Option = option };
			Seats[seat.SeatKey] = seat;
			return seat;
		}
	}

	public static class PlayMode
	{
		public const int NORMAL = 0;
		public const int SCENARIO = 1;
		public const int HIDDEN = 2;
		public const int RANK = 3;
		public const int AI = 5;
	}

	public partial class Api
	{
		public const int ELEPHANT1 = 25;

		private SeatState BuyFailedProducts(UserState u, SeatState seat)
		{
			JObject option = seat.Option as JObject;
			if (option == null || !(option["fpi"] is JArray ids) || ids.Count == 0)
			{
				return seat;
			}
			List<JObject> products = ids.Select(id => data.Product((string)id)).ToList();
			int gem = products.Where(p => u.league > ELEPHANT1 || GoodsType.Name(Views.GoodsTypeOf(data.GoodsOf(p))) != "SUPPLY_BOX").Sum(p => data.PriceOf(p).Amount);
			Spend(u, new Price { Method = PurchaseMethod.GEM, Amount = gem });
			seat.PaidGem = gem;
			JArray use = option["ugs"] as JArray ?? new JArray();
			foreach (JObject product in products)
			{
				Give(u, data.GoodsOf(product));
				seat.Bought.Add(data.GoodsOf(product));
				use.Add(data.GoodsOf(product));
			}
			option["ugs"] = use;
			return seat;
		}

		private JObject SeatReply(SeatState seat, string socket)
		{
			return new JObject
			{
				["ingameServerInfo"] = new JObject { ["a"] = Program.WsBase + socket, ["t"] = seat.SeatKey },
				["isChatRestricted"] = false,
			};
		}

		private void CheckCanBattle(UserState u, int playMode)
		{
			if (store.Ingame.RunningRoomOf(u.userNum) != null)
			{
				throw new ApiError(ErrorType.ABNORMAL_ACCESS, "a battle is running", ErrorAction.BATTLE_RESUME);
			}
			CharacterState ch = u.ActiveCharacter();
			if (ch == null || ch.characterStatus == CHARACTER_DEAD)
			{
				throw new ApiError(ErrorType.CHARACTER_STATUS_IS_DEAD, "the entry character is dead");
			}
			if (playMode == PlayMode.RANK && ch.characterPurchaseType == 1)
			{
				throw new ApiError(ErrorType.NOT_AVAILABLE_CHARACTER_FOR_RANK, "trial characters cannot play rank games");
			}
		}

		private void AddBattleRoutes()
		{
			On("POST", "/battle/matching/normal", c =>
			{
				CheckCanBattle(c.User, PlayMode.NORMAL);
				return SeatReply(BuyFailedProducts(c.User, store.NewSeat(c.User.userNum, PlayMode.NORMAL, null, c.Body)), "/matching");
			});
			On("POST", "/battle/matching/rank", c =>
			{
				CheckCanBattle(c.User, PlayMode.RANK);
				return SeatReply(BuyFailedProducts(c.User, store.NewSeat(c.User.userNum, PlayMode.RANK, null, c.Body)), "/matching");
			});
			On("POST", "/battle/privateRoom/join/{roomKey}", c =>
			{
				if (!store.Ingame.IsJoinable(c.Arg("roomKey")))
				{
					throw new ApiError(ErrorType.INVALID_BATTLE_ROOM_KEY, "invalid room key");
				}
				CheckCanBattle(c.User, PlayMode.HIDDEN);
				return SeatReply(BuyFailedProducts(c.User, store.NewSeat(c.User.userNum, PlayMode.HIDDEN, c.Arg("roomKey"), c.Body)), "/ingame");
			});
			On("POST", "/battle/privateRoom/{playMode}", c =>
			{
				int mode = c.IntArg("playMode");
				CheckCanBattle(c.User, mode);
				return SeatReply(BuyFailedProducts(c.User, store.NewSeat(c.User.userNum, mode, null, c.Body)), "/ingame");
			});
			On("GET", "/battle/running/request", c =>
			{
				Room room = store.Ingame.RunningRoomOf(c.User.userNum);
				if (room == null)
				{
					throw new ApiError(ErrorType.NO_RUNNING_BATTLE_EXISTS, "no running battle exists");
				}
				SeatState seat = store.NewSeat(c.User.userNum, room.PlayMode, room.Key, null);
				return new JObject
				{
					["battleHost"] = Program.WsBase + "/ingame",
					["isStarted"] = room.Started,
					["battleSeatKey"] = seat.SeatKey,
					["roomKey"] = room.Key,
					["isChatRestricted"] = false,
				};
			});
			On("GET", "/battle/result", c =>
			{
				if (c.User.lastBattleResult == null)
				{
					throw new ApiError(ErrorType.NO_RUNNING_BATTLE_EXISTS, "no battle result");
				}
				return new JObject { ["battleResult"] = c.User.lastBattleResult };
			});
			On("GET", "/battle/decisionStartGame", c =>
			{
				JObject hours = (JObject)data.Server["battleHours"] ?? new JObject();
				DateTime today = DateTime.UtcNow.Date;
				long start = Micros.Of(today.AddHours((double?)hours["startHour"] ?? 0));
				long end = Micros.Of(today.AddHours((double?)hours["endHour"] ?? 24));
				long now = Micros.Now();
				return new JObject { ["timeRange"] = new JObject { ["stm"] = start, ["etm"] = end, ["csm"] = now >= start && now <= end } };
			});
			On("PUT", "/battle/doubtHacking/{rooted}/{tick}", c =>
			{
				c.User.hackReports.Add("rooted=" + c.Arg("rooted") + " tick=" + c.Arg("tick"));
				return null;
			});
		}
	}
}
