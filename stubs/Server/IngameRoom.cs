// The game server's stand-in: room membership (create, join, start, ready, leave), AI entrants, restricted areas and the end of a game with its result.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Server
{
	public partial class Ingame
	{
		private Player NewPlayer(Room room, UserState u, string seatKey)
		{
			SeatState seat;
			JObject option = seatKey != null && store.Seats.TryGetValue(seatKey, out seat) ? seat.Option as JObject : null;
			CharacterState ch = u.ActiveCharacter();
			Player p = new Player
			{
				UserNum = u.userNum,
				Nickname = u.nickname,
				SeatKey = seatKey,
				CharacterClass = ch == null ? 1 : ch.characterClass,
				SkinType = ch == null ? data.DefaultSkin(1) : ch.activeCharacterSkinType,
				CharacterNum = ch == null ? 0 : ch.characterNum,
				Grade = ch == null ? 1 : ch.characterGrade,
				Watchword = u.watchword,
				Lastword = u.lastword,
				League = u.league,
				UseGoods = option != null && option["ugs"] is JArray goods ? goods : new JArray(),
				Observer = option != null && ((bool?)option["uob"] ?? false) && room.PlayMode == PlayMode.HIDDEN,
			};
			ApplyBaseStats(p);
			return p;
		}

		private void ApplyBaseStats(Player p)
		{
			JObject stat = data.CharacterStat(p.CharacterClass, p.Grade);
			p.MaxHp = p.Hp = stat == null ? 100 : (int)(double)stat["hp"];
			p.MaxStamina = p.Stamina = 100;
			p.Attack = stat == null ? 10 : (int)(double)stat["atk"];
			p.Defence = stat == null ? 2 : (int)(double)stat["dfn"];
		}

		private void FillWithAi(Room room)
		{
			List<JObject> classes = data.Rows("character", "characterClass").ToList();
			int n = room.Players.Count(p => p.IsAi) + 1;
			while (room.Players.Count(p => !p.Left && !p.Observer) < room.Size && classes.Count > 0)
			{
				JObject row = classes[random.Next(classes.Count)];
				int cls = (int)row["cn"];
				Player ai = new Player { UserNum = -(n), Nickname = "AI-" + room.Key + "-" + n, IsAi = true, Ready = true, CharacterClass = cls, SkinType = data.DefaultSkin(cls) };
				ApplyBaseStats(ai);
				room.Players.Add(ai);
				n++;
			}
		}

		private IEnumerable<Player> Others(Room room, Player me)
		{
			return room.Players.Where(p => p != me && !p.Left && !p.IsAi && p.Conn != null);
		}

		private void Broadcast(Room room, string method, JToken prm, Player except = null)
		{
			foreach (Player p in room.Players.Where(x => x != except && !x.Left && !x.IsAi && x.Conn != null))
			{
				p.Conn.Push(method, prm);
			}
		}

		private Room RoomOf(Player me)
		{
			Room room = me == null ? null : rooms.Values.FirstOrDefault(r => r.Players.Contains(me));
			if (room == null)
			{
				throw Fail(BattleActionErrorType.NO_ROOM_EXISTS);
			}
			return room;
		}

		private SeatState TakeSeat(string seatKey)
		{
			SeatState seat;
			if (seatKey == null || !store.Seats.TryGetValue(seatKey, out seat))
			{
				throw Fail(BattleActionErrorType.NO_BATTLE_SEAT);
			}
			return seat;
		}

		private JObject JoinResult(Room room, Player me)
		{
			Player observer = room.Players.FirstOrDefault(p => p.Observer && !p.Left);
			JObject o = new JObject
			{
				["characters"] = new JArray(room.Players.Where(p => !p.Left && !p.Observer).Select(CharacterView)),
				["roomKey"] = room.Key,
				["observerNickName"] = observer == null ? null : observer.Nickname,
				["observerUserNum"] = observer == null ? 0 : observer.UserNum,
			};
			return o;
		}

		private JObject CharacterView(Player p)
		{
			return new JObject
			{
				["cn"] = p.CharacterNum,
				["un"] = p.UserNum,
				["unn"] = p.Nickname,
				["cc"] = p.CharacterClass,
				["cg"] = p.Grade,
				["cs"] = 1,
				["acst"] = p.SkinType,
			};
		}

		private JToken CreateRoom(Connection conn, ref Player me, JObject prm)
		{
			SeatState seat = TakeSeat(Str(prm, "battleSeatKey", "seatKey"));
			UserState u = store.FindUser(seat.UserNum);
			int mode = prm["playMode"] != null ? Int(prm, "playMode") : seat.PlayMode;
			Room room = NewRoom(mode, 0);
			room.HostUserNum = u.userNum;
			room.TaskNum = seat.TaskNum;
			if (mode == PlayMode.SCENARIO || mode == PlayMode.AI)
			{
				room.Size = (int?)data.Server["aiRoomSize"] ?? room.Size;
			}
			me = NewPlayer(room, u, seat.SeatKey);
			me.Conn = conn;
			room.Players.Add(me);
			store.Seats.Remove(seat.SeatKey);
			return JoinResult(room, me);
		}

		private JToken JoinPrivate(Connection conn, ref Player me, JObject prm)
		{
			SeatState seat = TakeSeat(Str(prm, "battleSeatKey", "seatKey"));
			string key = Str(prm, "roomKey") ?? seat.RoomKey;
			Room room;
			if (key == null || !rooms.TryGetValue(key, out room))
			{
				throw Fail(BattleActionErrorType.NO_ROOM_EXISTS);
			}
			if (room.Started)
			{
				throw Fail(BattleActionErrorType.ROOM_IS_PLAYING);
			}
			if (room.Players.Count(p => !p.Left && !p.Observer) >= room.Size)
			{
				throw Fail(BattleActionErrorType.ROOM_IS_FULL);
			}
			if (room.Players.Any(p => p.UserNum == seat.UserNum && !p.Left))
			{
				throw Fail(BattleActionErrorType.ALREADY_JOINED);
			}
			me = NewPlayer(room, store.FindUser(seat.UserNum), seat.SeatKey);
			me.Conn = conn;
			room.Players.Add(me);
			store.Seats.Remove(seat.SeatKey);
			Broadcast(room, "userJoin", new JObject { ["character"] = CharacterView(me) }, me);
			return JoinResult(room, me);
		}

		private JToken JoinMatched(Connection conn, ref Player me, JObject prm)
		{
			string key = Str(prm, "roomKey");
			string seatKey = Str(prm, "battleSeatKey", "seatKey");
			long userNum = Long(prm, "userNum");
			Room room;
			if (key == null || !rooms.TryGetValue(key, out room))
			{
				throw Fail(BattleActionErrorType.NO_ROOM_EXISTS);
			}
			Player p = room.Players.FirstOrDefault(x => !x.IsAi && x.UserNum == userNum && x.SeatKey == seatKey);
			if (p == null)
			{
				throw Fail(BattleActionErrorType.NO_BATTLE_MATCHING_INFO);
			}
			p.Conn = conn;
			me = p;
			store.Seats.Remove(seatKey);
			if (!room.Started && room.Players.Where(x => !x.IsAi).All(x => x.Conn != null))
			{
				StartGame(room);
			}
			return JoinResult(room, me);
		}

		private JToken Rejoin(Connection conn, ref Player me, JObject prm)
		{
			long userNum = Long(prm, "userNum");
			Room room = RunningRoomOf(userNum);
			if (room == null)
			{
				throw Fail(BattleActionErrorType.NO_BATTLE_EXISTS);
			}
			Player p = room.Players.First(x => x.UserNum == userNum && !x.Left);
			p.Conn = conn;
			me = p;
			if (!room.Started)
			{
				StartGame(room);
			}
			return MyInfo(room, p);
		}

		private JToken StartRoom(Player me, JObject prm)
		{
			Room room = RoomOf(me);
			if (room.HostUserNum != me.UserNum)
			{
				throw Fail(BattleActionErrorType.ROOM_START_FAILED);
			}
			if (room.Started)
			{
				throw Fail(BattleActionErrorType.ROOM_IS_PLAYING);
			}
			if (room.PlayMode == PlayMode.AI || room.PlayMode == PlayMode.SCENARIO)
			{
				FillWithAi(room);
			}
			if (room.Players.Count(p => !p.Left && !p.Observer) < 2)
			{
				throw Fail(BattleActionErrorType.ROOM_START_FAILED);
			}
			StartGame(room);
			return new JObject();
		}

		private JToken JoinAi(Player me)
		{
			Room room = RoomOf(me);
			if (room.HostUserNum != me.UserNum || room.Started)
			{
				throw Fail(BattleActionErrorType.FAILED_TO_REQUEST_AI);
			}
			int before = room.Players.Count;
			Room temp = new Room { Size = room.Players.Count(p => !p.Left && !p.Observer) + 1 };
			temp.Key = room.Key;
			temp.Players.AddRange(room.Players.Where(p => !p.Left && !p.Observer));
			FillWithAi(temp);
			Player ai = temp.Players.LastOrDefault();
			if (ai == null || !ai.IsAi || room.Players.Count(p => !p.Left && !p.Observer) >= room.Size)
			{
				throw Fail(BattleActionErrorType.FAILED_TO_REQUEST_AI);
			}
			ai.UserNum = -(room.Players.Count(p => p.IsAi) + 1);
			ai.Nickname = "AI-" + room.Key + "-" + (-ai.UserNum);
			room.Players.Add(ai);
			Broadcast(room, "userJoin", new JObject { ["character"] = CharacterView(ai) });
			return new JObject { ["character"] = CharacterView(ai) };
		}

		private JToken UserBan(Player me, string nick)
		{
			Room room = RoomOf(me);
			if (room.HostUserNum != me.UserNum || room.Started)
			{
				throw Fail(BattleActionErrorType.NOT_ALLOWED_CHANGE);
			}
			foreach (Player p in room.Players.Where(p => p != me && !p.Left && (nick == null || p.Nickname == nick)).ToList())
			{
				p.Left = true;
				if (p.Conn != null)
				{
					p.Conn.Push("userBaned", new JObject());
				}
				Broadcast(room, "userLeft", new JObject { ["character"] = CharacterView(p) });
			}
			room.Players.RemoveAll(p => p.Left);
			return new JObject();
		}

		private JToken LeftRoom(ref Player me)
		{
			Player leaving = me;
			Room room = rooms.Values.FirstOrDefault(r => r.Players.Contains(leaving));
			if (room == null)
			{
				me = null;
				return new JObject();
			}
			me.Left = true;
			if (!room.Started)
			{
				room.Players.Remove(me);
				if (room.HostUserNum == me.UserNum)
				{
					foreach (Player p in room.Players.Where(p => !p.IsAi && p.Conn != null))
					{
						p.Conn.Push("userBaned", new JObject());
					}
					room.Ended = true;
				}
				else
				{
					Broadcast(room, "userLeft", new JObject { ["character"] = CharacterView(me) });
				}
			}
			me = null;
			return new JObject();
		}

		private JToken GameExit(Player me)
		{
			Room room = RoomOf(me);
			if (room.Started && !me.Dead && !me.Observer)
			{
				Kill(room, me, null, DEAD_GIVE_UP);
				CheckEnd(room);
			}
			return new JObject();
		}

		private void StartGame(Room room)
		{
			room.Started = true;
			room.Reserved = false;
			room.StartMicros = Micros.Now();
			room.NextRestrictMicros = room.StartMicros + RestrictMicros();
			List<int> fields = data.FieldCodes().Where(f => f != 0).ToList();
			foreach (int f in fields)
			{
				room.FieldItems[f] = data.FieldItemCodes(f).Select(code => new ItemState { Code = room.NextItemCode++, ItemCode = code }).ToList();
				room.Monsters[f] = data.FieldMonsters(f).Select(m => NewMonster(room, m)).ToList();
				room.Corpses[f] = new List<CorpseState>();
			}
			foreach (Player p in room.Players.Where(x => !x.Observer))
			{
				foreach (int code in ((JArray)data.Server["startItems"] ?? new JArray()).Select(c => (int)c))
				{
					p.Inventory.Add(new ItemState { Code = room.NextItemCode++, ItemCode = code, Count = data.ItemBundle(code) });
				}
				UseStartGoods(room, p);
				p.Field = (int?)data.Server["startField"] ?? (fields.Count == 0 ? 0 : fields[random.Next(fields.Count)]);
			}
			foreach (Player p in room.Players.Where(x => !x.IsAi && x.Conn != null))
			{
				p.Conn.Push(p.Observer ? "startObserve" : "startGame", MyInfo(room, p));
				if (room.PlayMode == PlayMode.SCENARIO)
				{
					p.Conn.Push("monsterLocation", new JObject { ["monsterLocation"] = new JObject(room.Monsters.Where(m => m.Value.Count > 0).Select(m => new JProperty(m.Key.ToString(), m.Value.Count))) });
				}
			}
		}

		private void UseStartGoods(Room room, Player p)
		{
			UserState u = p.IsAi ? null : store.FindUser(p.UserNum);
			if (u == null)
			{
				return;
			}
			foreach (JObject goods in p.UseGoods.OfType<JObject>())
			{
				int type = Views.GoodsTypeOf(goods);
				string sub = Views.SubTypeOf(goods);
				GoodsState owned = u.inven.FirstOrDefault(g => g.goodsType == type && g.subType == sub && g.amount > 0);
				if (owned == null)
				{
					continue;
				}
				owned.amount--;
				if (GoodsType.Name(type) == "BOOSTER")
				{
					p.Boosters.Add(sub);
				}
				else if (GoodsType.Name(type) == "SUPPLY_BOX")
				{
					int code = data.SupplyBoxItem(sub, random);
					if (code != 0)
					{
						p.Inventory.Add(new ItemState { Code = room.NextItemCode++, ItemCode = code });
					}
				}
			}
			long now = Micros.Now();
			foreach (GoodsState g in u.inven.Where(g => GoodsType.Name(g.goodsType) == "BOOSTER_DURATION" && g.expireMicros > now))
			{
				p.Boosters.Add(g.subType);
			}
		}

		private MonsterState NewMonster(Room room, JObject m)
		{
			int cls = (int)m["mc"];
			JObject stat = data.MonsterClass(cls);
			int hp = stat == null ? 50 : (int)(double)stat["hp"];
			return new MonsterState
			{
				MonsterClass = cls,
				Hp = hp,
				MaxHp = hp,
				Attack = stat == null ? 5 : (int)(double)stat["atk"],
				Drops = ((JArray)m["fdi"] ?? new JArray()).Select(d => new ItemState { Code = room.NextItemCode++, ItemCode = (int)d }).ToList(),
			};
		}

		private JToken Ready(Player me)
		{
			Room room = RoomOf(me);
			bool was = room.Begun;
			me.Ready = true;
			if (!was && AllReady(room))
			{
				Begin(room);
			}
			return new JObject { ["wasStarted"] = was };
		}

		private static bool AllReady(Room room)
		{
			return room.Players.Where(p => !p.Left && !p.Observer).All(p => p.Ready || p.Conn == null);
		}

		private void Begin(Room room)
		{
			long now = Micros.Now();
			room.Begun = true;
			room.NextRestrictMicros = now + RestrictMicros();
			foreach (Player ai in room.Players.Where(p => p.IsAi))
			{
				ai.NextAiMicros = now + 3 * Micros.Second;
			}
			DropSupply(room);
			Broadcast(room, "readyGame", new JObject());
		}

		private void Tick(Room room)
		{
			if (!room.Started && !room.Ended && room.PlayMode == PlayMode.SCENARIO && room.Players.Any(p => !p.IsAi && p.Conn != null))
			{
				FillWithAi(room);
				StartGame(room);
			}
			if (!room.Started || room.Ended)
			{
				return;
			}
			long now = Micros.Now();
			if (!room.Begun && AllReady(room) && now >= room.StartMicros + (long)(((double?)data.Server["readySeconds"] ?? 10) * Micros.Second))
			{
				Begin(room);
			}
			if (!room.Begun)
			{
				return;
			}
			if (now >= room.NextRestrictMicros)
			{
				Restrict(room);
				room.NextRestrictMicros = now + RestrictMicros();
			}
			if (now >= room.NextStaminaMicros)
			{
				room.NextStaminaMicros = now + (long)(((double?)data.Server["staminaSeconds"] ?? 10) * Micros.Second);
				foreach (Player p in room.Players.Where(x => !x.Dead && !x.Observer && x.RestSinceMicros == 0 && x.Stamina < x.MaxStamina))
				{
					p.Stamina++;
					p.Conn?.Push("characterAbilityUpdated", new JObject { ["setCharacterAbility"] = AbilityView(p), ["setCharacterStatUpdate"] = new JObject { ["hea"] = 0, ["mht"] = 0, ["sta"] = 1, ["msm"] = 0 } });
				}
			}
			foreach (Player ai in room.Players.Where(p => p.IsAi && !p.Dead && p.NextAiMicros <= now).ToList())
			{
				try
				{
					AiTurn(room, ai);
				}
				catch (SocketError)
				{
				}
				ai.NextAiMicros = now + (long)((2 + random.NextDouble() * 4) * Micros.Second);
			}
			CheckEnd(room);
		}

		private void Restrict(Room room)
		{
			List<int> open = data.FieldCodes().Where(f => f != 0 && !room.Restricted.Contains(f)).ToList();
			if (open.Count <= 1)
			{
				return;
			}
			List<int> next = room.WillRestrict.Count > 0 ? room.WillRestrict : new List<int> { open[random.Next(open.Count)] };
			room.Restricted.AddRange(next);
			room.RestrictStep++;
			open = open.Except(next).ToList();
			room.WillRestrict = open.Count > 1 ? new List<int> { open[random.Next(open.Count)] } : new List<int>();
			if (room.Supply == null || room.Restricted.Contains(room.SupplyField))
			{
				DropSupply(room);
			}
			foreach (Player p in room.Players.Where(x => !x.Dead && !x.Observer && room.Restricted.Contains(x.Field)).ToList())
			{
				Kill(room, p, null, DEAD_RESTRICTED_FIELD);
			}
			foreach (Player p in room.Players.Where(x => !x.IsAi && !x.Left && x.Conn != null))
			{
				p.Conn.Push("restrictField", RestrictInfo(room, p));
			}
		}

		private void DropSupply(Room room)
		{
			List<int> open = data.FieldCodes().Where(f => f != 0 && !room.Restricted.Contains(f) && !room.WillRestrict.Contains(f)).ToList();
			int code = data.SupplyBoxItem("OFFENSIVE_BOX", random);
			room.Supply = open.Count == 0 || code == 0 ? null : new ItemState { Code = room.NextItemCode++, ItemCode = code };
			room.SupplyField = room.Supply == null ? 0 : open[random.Next(open.Count)];
		}

		private long RemainSeconds(Room room)
		{
			return Math.Max(0, (room.NextRestrictMicros - Micros.Now()) / Micros.Second);
		}

		private JObject RestrictInfo(Room room, Player p)
		{
			return new JObject
			{
				["restrictedFieldTypes"] = new JArray(room.Restricted),
				["willRestrictFieldTypes"] = new JArray(room.WillRestrict),
				["remainRestrictionCounts"] = new JObject(),
				["randomBoxField"] = room.SupplyField,
				["fieldRestrictRemainSec"] = RemainSeconds(room),
				["restrictionFieldStep"] = room.RestrictStep,
				["characterAbility"] = AbilityView(p),
				["isNight"] = room.RestrictStep % 2 == 1,
				["weaponType"] = WeaponTypeOf(p),
				["characterOffence"] = Offence(p),
				["characterDefence"] = Defence(p),
			};
		}

		private void Kill(Room room, Player dead, Player killer, int reason = 0, int monsterClass = 0)
		{
			if (Record(room, dead, killer, reason, monsterClass) || (!dead.Dead && dead.Hp == 0))
			{
				Announce(room, dead, killer);
			}
		}

		private bool Record(Room room, Player dead, Player killer, int reason, int monsterClass = 0)
		{
			if (dead.Dead)
			{
				return false;
			}
			dead.Dead = room.PlayMode != PlayMode.SCENARIO || dead.IsAi || reason == DEAD_GIVE_UP;
			dead.Hp = 0;
			dead.DeadMicros = Micros.Now();
			dead.KilledBy = killer == null ? null : killer.Nickname;
			dead.KilledByMonsterClass = monsterClass;
			dead.KilledByItem = killer != null && killer.Equipment.TryGetValue(0, out ItemState weapon) ? weapon.ItemCode : 0;
			dead.DeadReason = reason;
			dead.Rank = room.Players.Count(p => !p.Dead && !p.Observer) + 1;
			if (killer != null)
			{
				killer.Kills++;
			}
			if (!dead.Dead)
			{
				return false;
			}
			if (!room.Corpses.ContainsKey(dead.Field))
			{
				room.Corpses[dead.Field] = new List<CorpseState>();
			}
			room.Corpses[dead.Field].Add(new CorpseState { Nickname = dead.Nickname, SkinType = dead.SkinType, Killer = dead.KilledBy, KillerMonster = dead.KilledByMonsterClass, Items = dead.Inventory.Concat(dead.Equipment.Values).ToList() });
			dead.Inventory.Clear();
			dead.Equipment.Clear();
			return true;
		}

		private void Announce(Room room, Player dead, Player killer)
		{
			if (!dead.Dead)
			{
				dead.Conn?.Push("dead", DeathView(room, dead, killer, true));
				return;
			}
			Broadcast(room, "dead", DeathView(room, dead, killer, false), dead);
			if (!dead.IsAi && !dead.Left && dead.Conn != null)
			{
				dead.Conn.Push("dead", DeathView(room, dead, killer, true));
			}
			Broadcast(room, "screamSound", new JObject { ["fieldType"] = dead.Field }, dead);
			FinishPlayer(room, dead);
		}

		private void CheckEnd(Room room)
		{
			List<Player> alive = room.Players.Where(p => !p.Dead && !p.Observer && !p.Left).ToList();
			if (room.Ended || alive.Count > 1)
			{
				return;
			}
			room.Ended = true;
			foreach (Player p in alive)
			{
				p.Rank = 1;
				FinishPlayer(room, p);
			}
			Player winner = alive.FirstOrDefault();
			Broadcast(room, "win", new JObject { ["userNick"] = winner == null ? null : winner.Nickname });
		}

		private static int QuestGain(Room room, Player p, int questType)
		{
			switch (questType)
			{
				case 201: return room.PlayMode == PlayMode.RANK ? 1 : 0;
				case 202: return room.PlayMode == PlayMode.NORMAL ? 1 : 0;
				case 203: return room.PlayMode == PlayMode.AI ? 1 : 0;
				case 501: return p.Rank == 1 ? 1 : 0;
				case 801: return p.Kills;
				case 802: return p.MonsterKills;
				case 1401: return p.Crafted;
			}
			return 0;
		}

		private void FinishPlayer(Room room, Player p)
		{
			if (p.IsAi)
			{
				return;
			}
			UserState u = store.FindUser(p.UserNum);
			if (u == null)
			{
				return;
			}
			int players = room.Players.Count(x => !x.Observer);
			int league = data.LeagueOf(u.leaguePoint);
			int gainedRp = room.PlayMode == PlayMode.RANK || room.PlayMode == PlayMode.NORMAL && league <= Api.ELEPHANT1 ? Math.Max(-u.leaguePoint, (players / 2 - p.Rank) * 10 + p.Kills * 5) : 0;
			int gold = room.PlayMode == PlayMode.SCENARIO ? 0 : Math.Max(10, (players - p.Rank + 1) * 10 + p.Kills * 20);
			int bearpoint = p.Rank == 1 ? 10 : 2;
			int exp = room.PlayMode == PlayMode.SCENARIO ? 0 : (players - p.Rank + 1) * 5;
			int boostGold = p.Boosters.Contains("GOLD") ? gold : 0;
			int boostRp = p.Boosters.Contains("RANKPOINT") && gainedRp > 0 ? gainedRp : 0;
			int boostBp = p.Boosters.Contains("BEARPOINT") ? bearpoint : 0;
			int boostExp = p.Boosters.Contains("CHARACTER_EXP") ? exp : 0;
			gold += boostGold;
			gainedRp += boostRp;
			bearpoint += boostBp;
			exp += boostExp;
			CharacterState ch = u.characters.FirstOrDefault(x => x.characterNum == p.CharacterNum);
			int beforeExp = ch == null ? 0 : ch.enhanceExp;
			int maxExp = ch == null ? 0 : data.GradeMaxExp(ch.characterGrade);
			int beforeResearcher = u.researcherExp;
			u.leaguePoint += gainedRp;
			u.gold += gold;
			u.bearPoint += bearpoint;
			u.researcherExp += exp;
			u.league = data.LeagueOf(u.leaguePoint);
			if (ch != null)
			{
				ch.enhanceExp = Math.Min(maxExp, ch.enhanceExp + exp);
				if (room.PlayMode == PlayMode.RANK)
				{
					ch.rankPlayCount++;
					if (p.Rank == 1)
					{
						ch.rankWinCount++;
					}
					if (p.Dead)
					{
						ch.characterStatus = 3;
						ch.deadTimeMicros = Micros.Now();
					}
				}
				else
				{
					ch.normalPlayCount++;
				}
			}
			if (room.PlayMode == PlayMode.RANK && u.miniLeagueGroup != 0)
			{
				u.miniLeaguePoint += Math.Max(0, gainedRp);
				if (p.Rank == 1)
				{
					u.miniLeagueWin++;
				}
			}
			if (p.Rank == 1)
			{
				u.todayWin = true;
			}
			foreach (QuestState q in u.quests.Where(q => !q.rewarded))
			{
				q.progress = Math.Min(q.goal, q.progress + QuestGain(room, p, q.questType));
			}
			u.bestLeaguePoint = Math.Max(u.bestLeaguePoint, u.leaguePoint);
			u.records.Add(new BattleRecordState { battleNum = store.NextNum(), playMode = room.PlayMode, characterClass = p.CharacterClass, rank = p.Rank, killCount = p.Kills, rankPoint = u.leaguePoint, endMicros = Micros.Now(), playSeconds = (Micros.Now() - room.StartMicros) / (double)Micros.Second, players = players, skinType = p.SkinType, level = p.Level, killer = p.KilledBy, monsterKills = p.MonsterKills, ability = AbilityView(p) });
			u.lastBattleResult = new JObject
			{
				["rnk"] = p.Rank,
				["srk"] = p.Rank,
				["pct"] = players,
				["pkc"] = p.Kills,
				["mkc"] = p.MonsterKills,
				["grp"] = gainedRp,
				["bbrp"] = boostRp,
				["ggd"] = gold,
				["bbg"] = boostGold,
				["bp"] = bearpoint,
				["bbbp"] = boostBp,
				["bxp"] = boostExp,
				["blg"] = league,
				["alg"] = u.league,
				["sct"] = store.Maintenance,
				["cnt"] = u.records.Count(r => r.playMode == PlayMode.RANK),
				["cdr"] = new JArray(),
				["bfe"] = beforeExp,
				["gxp"] = exp,
				["mxp"] = maxExp,
				["bre"] = beforeResearcher,
				["re"] = u.researcherExp,
				["mlp"] = u.miniLeaguePoint,
			};
		}
	}
}
