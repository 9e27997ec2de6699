// The game server's stand-in: /lobby, notices, scenario tasks, quests, mails, goods, membership, mini-league, navigation presets and rankings.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Server
{
	public partial class Api
	{
		private JArray QuestList(UserState u)
		{
			long now = Micros.Now();
			foreach (QuestState q in u.quests.Where(q => q.expireMicros != 0 && q.expireMicros <= now))
			{
				q.questProgressId = store.NextNum();
				q.progress = 0;
				q.rewarded = false;
				q.expireMicros = UserState.QuestExpiry(q.renewalType);
			}
			return new JArray(u.quests.Select(Views.Quest));
		}

		private JArray Tasks(UserState u)
		{
			return new JArray(((JArray)data.Server["tasks"] ?? new JArray()).Select(t =>
			{
				int num = (int)t["taskNum"];
				int requires = (int?)t["requires"] ?? 0;
				return new JObject { ["tn"] = num, ["clr"] = u.clearedTasks.ContainsKey(num), ["pla"] = requires == 0 || u.clearedTasks.ContainsKey(requires) };
			}));
		}

		private JObject TaskDef(int taskNum)
		{
			JObject t = ((JArray)data.Server["tasks"] ?? new JArray()).Cast<JObject>().FirstOrDefault(x => (int)x["taskNum"] == taskNum);
			if (t == null)
			{
				throw new ApiError(ErrorType.UNKNOWN_ERROR, "no such task");
			}
			return t;
		}

		private void AddLobbyRoutes()
		{
			On("GET", "/lobby", c =>
			{
				UserState u = c.User;
				JObject rst = new JObject();
				rst["activatedPotentialSkillId"] = u.activatedPotentialSkillId;
				rst["expiredPotentialSkillId"] = u.potentialSkills.TryGetValue(u.activatedPotentialSkillId, out long until) && until <= Micros.Now() ? u.activatedPotentialSkillId : 0;
				CharacterState active = u.ActiveCharacter();
				if (active != null)
				{
					rst["activeCharacter"] = Views.Character(active);
				}
				rst["carnivorousTenPlay"] = u.records.Count(r => r.playMode == 3);
				rst["herivCount"] = u.records.Count(r => r.playMode == 0);
				rst["newDiaryCheck"] = false;
				rst["questProgressList"] = QuestList(u);
				rst["progressList"] = QuestList(u);
				rst["newPostArrived"] = u.NewPostArrived();
				rst["invenGoodsList"] = new JArray(u.inven.Select(Views.Inven));
				rst["weeklyQuestClear"] = QuestsDone(u, 2);
				rst["dailyQuestClear"] = QuestsDone(u, 1);
				rst["tutorialQuestClear"] = QuestsDone(u, 3);
				long dayStart = Micros.Of(DateTime.UtcNow.Date);
				rst["todaysPurchaseHistory"] = new JArray(u.purchaseHistory.Where(p => (long)p["ldt"] >= dayStart));
				rst["attendanceEventRecords"] = Attendance(u);
				rst["navPresetGroups"] = new JArray(u.presetGroups.Select(g => Views.PresetGroup(u, g)));
				rst["ownSkins"] = new JArray(u.skins.Select(Views.Skin));
				rst["rewardBearpoint"] = 0;
				rst["userPromotions"] = new JArray(u.promotionsBought);
				rst["bonusRewardEvents"] = Views.BonusEvents(data);
				return rst;
			});
			On("GET", "/checkRunningBattle", c =>
			{
				if (store.Ingame.RunningRoomOf(c.User.userNum) != null)
				{
					throw new ApiError(ErrorType.ABNORMAL_ACCESS, "a battle is running", ErrorAction.BATTLE_RESUME);
				}
				return null;
			});
			On("GET", "/scenario/lobbyTutorial/clear/{step}", c =>
			{
				c.User.tutorialProgress = Math.Max(c.User.tutorialProgress, c.IntArg("step"));
				return new JObject();
			});
			On("GET", "/scenario/clearedScenario", c =>
			{
				if (store.Ingame.RunningRoomOf(c.User.userNum) != null)
				{
					throw new ApiError(ErrorType.ABNORMAL_ACCESS, "a battle is running", ErrorAction.BATTLE_RESUME);
				}
				return new JObject { ["tasks"] = Tasks(c.User) };
			});
			On("GET", "/scenario/clearedTask", c => new JObject { ["clearedTask"] = new JArray(c.User.clearedTasks.Keys) });
			On("GET", "/scenario/{task}/rewardAndClearedCount", c =>
			{
				int num = c.IntArg("task");
				JObject t = TaskDef(num);
				JObject info = new JObject
				{
					["tsn"] = num,
					["gld"] = (int?)t["gold"] ?? 0,
					["gem"] = (int?)t["gem"] ?? 0,
					["obx"] = (int?)t["offensiveSupplyBox"] ?? 0,
					["dbx"] = (int?)t["deffensiveSupplyBox"] ?? 0,
					["ibx"] = (int?)t["iceBox"] ?? 0,
					["lbx"] = (int?)t["lightSupplyBox"] ?? 0,
					["rpt"] = (int?)t["rankPoint"] ?? 0,
					["cct"] = c.User.clearedTasks.TryGetValue(num, out int count) ? count : 0,
				};
				return new JObject { ["clearedTask"] = info };
			});
			On("GET", "/scenario/{task}/start", c =>
			{
				int num = c.IntArg("task");
				JObject t = TaskDef(num);
				int requires = (int?)t["requires"] ?? 0;
				if (requires != 0 && !c.User.clearedTasks.ContainsKey(requires))
				{
					throw new ApiError(ErrorType.ABNORMAL_ACCESS, "task not playable yet");
				}
				c.User.startedTask = num;
				SeatState seat = store.NewSeat(c.User.userNum, PlayMode.SCENARIO, null, null);
				seat.TaskNum = num;
				return SeatReply(seat, "/ingame");
			});
			On("GET", "/scenario/{task}/clear", c =>
			{
				UserState u = c.User;
				int num = c.IntArg("task");
				JObject t = TaskDef(num);
				bool first = !u.clearedTasks.ContainsKey(num);
				u.clearedTasks[num] = (first ? 0 : u.clearedTasks[num]) + 1;
				u.startedTask = 0;
				JObject reward = new JObject { ["tsn"] = num, ["gld"] = 0, ["gem"] = 0, ["rpt"] = 0 };
				if (first)
				{
					int gold = (int?)t["gold"] ?? 0, gem = (int?)t["gem"] ?? 0, rp = (int?)t["rankPoint"] ?? 0;
					u.gold += gold;
					u.gem += gem;
					u.leaguePoint += rp;
					u.league = data.LeagueOf(u.leaguePoint);
					reward["gld"] = gold;
					reward["gem"] = gem;
					reward["rpt"] = rp;
				}
				return new JObject { ["taskReward"] = reward, ["serverCheck"] = store.Maintenance };
			});
			On("GET", "/notices/{type}/locale/{lang}", c => new JObject { ["notices"] = Views.Notices(data, c.Arg("type"), c.Arg("lang")) });
			On("GET", "/esoul/registration/issue", c =>
			{
				if (c.User.esoulKey == null)
				{
					c.User.esoulKey = Guid.NewGuid().ToString("N");
				}
				return new JObject { ["key"] = c.User.esoulKey };
			});
			AddQuestRoutes();
			AddMailRoutes();
			AddInvenRoutes();
			AddMiniLeagueRoutes();
			AddPresetRoutes();
			AddRankingRoutes();
		}

		private bool QuestsDone(UserState u, int renewalType)
		{
			List<QuestState> qs = u.quests.Where(q => q.renewalType == renewalType).ToList();
			return qs.Count > 0 && qs.All(q => q.rewarded);
		}

		private JArray Attendance(UserState u)
		{
			JArray records = new JArray();
			foreach (JObject ev in data.AttendanceEvents())
			{
				int id = (int)ev[data.AttendanceIdKey];
				AttendanceState a;
				if (!u.attendance.TryGetValue(id, out a))
				{
					a = new AttendanceState { eventId = id, startMicros = Micros.Of(DateTime.UtcNow.Date) };
					u.attendance[id] = a;
				}
				long today = Micros.Of(DateTime.UtcNow.Date);
				int days = data.AttendanceDays(ev);
				bool now = a.lastMicros < today && a.count < days;
				if (now)
				{
					a.count++;
					a.lastMicros = today;
					JObject goods = data.AttendanceReward(ev, a.count);
					JObject mail = (JObject)data.Server["attendanceMail"] ?? new JObject();
					if (goods != null)
					{
						u.AddMail(store, (int?)mail["type"] ?? 1, (string)mail["title"], string.Format((string)mail["content"] ?? "", a.count), goods);
					}
				}
				JObject record = Views.Attendance(u, a, now);
				record["ed"] = a.startMicros + Micros.Day * ((int?)ev["exp"] ?? 0);
				records.Add(record);
			}
			return records;
		}

		private void AddQuestRoutes()
		{
			On("GET", "/quest/all", c => new JObject { ["rewardBearpoint"] = 0, ["progressList"] = QuestList(c.User) });
			On("GET", "/quest/clear/{id}", c =>
			{
				UserState u = c.User;
				QuestState q = u.quests.FirstOrDefault(x => x.questProgressId == c.LongArg("id"));
				if (q == null || q.progress < q.goal)
				{
					throw new ApiError(ErrorType.UNKNOWN_ERROR, "quest not finished");
				}
				if (q.rewarded)
				{
					throw new ApiError(ErrorType.QUEST_ALREADY_REWARDED, "quest already rewarded");
				}
				q.rewarded = true;
				Give(u, q.reward);
				return new JObject { ["reward"] = q.reward, ["progress"] = Views.Quest(q) };
			});
			On("GET", "/quest/allClear/{renewalType}", c =>
			{
				UserState u = c.User;
				int bp = 0;
				foreach (QuestState q in u.quests.Where(x => x.renewalType == c.IntArg("renewalType") && !x.rewarded && x.progress >= x.goal))
				{
					q.rewarded = true;
					if (q.reward != null && GoodsType.Name(Views.GoodsTypeOf(q.reward)) == "ASSET" && Views.SubTypeOf(q.reward) == "BEARPOINT")
					{
						bp += Views.AmountOf(q.reward);
					}
					Give(u, q.reward);
				}
				return new JObject { ["rewardBearpoint"] = bp, ["progressList"] = QuestList(u) };
			});
		}

		private MailState FindMail(Call c)
		{
			MailState m = c.User.mails.FirstOrDefault(x => x.mailNum == c.LongArg("n"));
			if (m == null)
			{
				throw new ApiError(ErrorType.NO_ATTACHMENT_EXISTS, "no such mail");
			}
			return m;
		}

		private void AddMailRoutes()
		{
			On("GET", "/mails", c =>
			{
				long now = Micros.Now();
				c.User.mails.RemoveAll(m => m.expireMicros < now);
				return new JObject { ["mails"] = new JArray(c.User.mails.OrderByDescending(m => m.createMicros).Select(Views.Mail)) };
			});
			On("DELETE", "/mails/{n}", c =>
			{
				c.User.mails.Remove(FindMail(c));
				return null;
			});
			On("PUT", "/mails/{n}/read", c =>
			{
				MailState m = FindMail(c);
				m.status = MailStatus.READ;
				return null;
			});
			On("PUT", "/mails/{n}/received", c =>
			{
				MailState m = FindMail(c);
				if (m.received)
				{
					throw new ApiError(ErrorType.NO_ATTACHMENT_EXISTS, "no attachment exists");
				}
				m.received = true;
				m.status = MailStatus.READ;
				c.User.mails.Remove(m);
				return new JObject { ["provideResult"] = m.attachment == null ? null : Give(c.User, m.attachment) };
			});
		}

		private void AddInvenRoutes()
		{
			On("GET", "/inven", c => new JObject { ["invenGoodsList"] = new JArray(c.User.inven.Select(Views.Inven)) });
			On("GET", "/inven/{type}", c =>
			{
				int type = int.TryParse(c.Arg("type"), out int n) ? n : GoodsType.Number(c.Arg("type"));
				return new JObject { ["invenGoodsList"] = new JArray(c.User.inven.Where(g => g.goodsType == type).Select(Views.Inven)) };
			});
			On("POST", "/inven/updateActive", c =>
			{
				UserState u = c.User;
				foreach (JObject item in (c.Body as JArray ?? new JArray()).Cast<JObject>())
				{
					long num = (long?)item["n"] ?? 0;
					GoodsState g = u.inven.FirstOrDefault(x => x.num == num);
					if (g == null)
					{
						throw new ApiError(ErrorType.NOT_OWN_INVEN_GOODS, "not own goods");
					}
					bool active = (bool?)item["ia"] ?? false;
					if (active && GoodsType.Name(g.goodsType) == "BACKGROUND")
					{
						u.inven.Where(x => x.goodsType == g.goodsType).ToList().ForEach(x => x.isActivated = false);
					}
					g.isActivated = active;
				}
				return new JObject { ["invenGoodsList"] = new JArray(u.inven.Select(Views.Inven)) };
			});
			On("GET", "/membership", c =>
			{
				UserState u = c.User;
				long now = Micros.Now();
				bool member = u.inven.Any(g => GoodsType.Name(g.goodsType) == "MEMBERSHIP" && g.expireMicros > now);
				int daily = (int?)data.Server["membershipDailyGem"] ?? 0;
				long until = u.inven.Where(g => GoodsType.Name(g.goodsType) == "MEMBERSHIP").Select(g => g.expireMicros).DefaultIfEmpty(0).Max();
				int days = member ? (int)((until - now + Micros.Day - 1) / Micros.Day) : 0;
				return new JObject { ["ersAvailableGem"] = daily * days };
			});
		}

		private void AddPresetRoutes()
		{
			On("GET", "/navpreset", c => new JObject { ["navPresetGroups"] = new JArray(c.User.presetGroups.Select(g => Views.PresetGroup(c.User, g))) });
			On("POST", "/navpreset/preset", c =>
			{
				UserState u = c.User;
				long gid = (long?)c.Body?["gid"] ?? 0;
				PresetGroupState g = u.presetGroups.FirstOrDefault(x => x.groupId == gid);
				if (g == null)
				{
					throw new ApiError(ErrorType.NO_GOODS_EXIST, "no such preset group");
				}
				int slot = (int?)c.Body["sn"] ?? 0;
				int item = (int?)c.Body["itm"] ?? 0;
				g.presets.RemoveAll(p => (int)p["sn"] == slot);
				if (item != 0)
				{
					g.presets.Add(new JObject { ["pid"] = store.NextNum(), ["gid"] = gid, ["sn"] = slot, ["itm"] = item });
				}
				return new JObject { ["navPresetGroup"] = Views.PresetGroup(u, g) };
			});
			On("GET", "/navpreset/group/add/{name}", c =>
			{
				UserState u = c.User;
				int max = (int?)data.Server["maxPresetGroups"] ?? 5;
				if (u.presetGroups.Count >= max)
				{
					throw new ApiError(ErrorType.NOT_PURCHASABLE_GOODS, "too many preset groups");
				}
				JObject product = data.Product("NPE00" + u.presetGroups.Count);
				if (product != null)
				{
					Spend(u, data.PriceOf(product));
				}
				PresetGroupState g = new PresetGroupState { groupId = store.NextNum(), groupName = c.Arg("name") };
				u.presetGroups.Add(g);
				return new JObject { ["navPresetGroup"] = Views.PresetGroup(u, g) };
			});
			On("GET", "/navpreset/group/reset/{gid}", c =>
			{
				PresetGroupState g = c.User.presetGroups.FirstOrDefault(x => x.groupId == c.LongArg("gid"));
				if (g == null)
				{
					throw new ApiError(ErrorType.NO_GOODS_EXIST, "no such preset group");
				}
				g.presets.Clear();
				return new JObject { ["navPresetGroup"] = Views.PresetGroup(c.User, g) };
			});
			On("POST", "/navpreset/group", c =>
			{
				long gid = (long?)c.Body?["gid"] ?? 0;
				PresetGroupState g = c.User.presetGroups.FirstOrDefault(x => x.groupId == gid);
				if (g == null)
				{
					throw new ApiError(ErrorType.NO_GOODS_EXIST, "no such preset group");
				}
				g.groupName = c.BodyString("gnm") ?? g.groupName;
				return new JObject { ["navPresetGroup"] = Views.PresetGroup(c.User, g) };
			});
		}

		private List<UserState> Ranked()
		{
			return store.Users.Values.Where(u => !u.hideLeague && !string.IsNullOrEmpty(u.nickname)).OrderByDescending(u => u.leaguePoint).ThenBy(u => u.userNum).ToList();
		}

		private void AddRankingRoutes()
		{
			Handler rankings = c =>
			{
				List<UserState> ranked = Ranked();
				JArray list = new JArray(ranked.Take(100).Select((u, i) => Views.Ranking(data, u, i + 1)));
				int mine = ranked.IndexOf(c.User);
				return new JObject { ["myRanking"] = Views.Ranking(data, c.User, mine < 0 ? 0 : mine + 1), ["rankings"] = list };
			};
			On("GET", "/rankings/top", rankings);
			On("GET", "/rankings/league", c =>
			{
				int league = data.LeagueOf(c.User.leaguePoint);
				List<UserState> ranked = Ranked().Where(u => data.LeagueOf(u.leaguePoint) == league).ToList();
				JArray list = new JArray(ranked.Take(100).Select((u, i) => Views.Ranking(data, u, i + 1)));
				int mine = ranked.IndexOf(c.User);
				return new JObject { ["myRanking"] = Views.Ranking(data, c.User, mine < 0 ? 0 : mine + 1), ["rankings"] = list };
			});
		}
	}
}
