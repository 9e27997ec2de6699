// The game server's stand-in: turns the in-memory state into the JSON shapes the client's model classes read.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Server
{
	public static class Views
	{
		public const string G_TYPE = "gt";
		public const string G_SUB = "st";
		public const string G_AMOUNT = "amt";

		public static JToken Time(long micros)
		{
			return micros;
		}

		public static int GoodsTypeOf(JObject goods)
		{
			JToken t = goods[G_TYPE];
			return t.Type == JTokenType.String ? GoodsType.Number((string)t) : (int)t;
		}

		public static string SubTypeOf(JObject goods)
		{
			return (string)goods[G_SUB];
		}

		public static int AmountOf(JObject goods)
		{
			return (int?)goods[G_AMOUNT] ?? 0;
		}

		public static JObject Goods(int type, string sub, int amount)
		{
			return new JObject { [G_TYPE] = type, [G_SUB] = sub, [G_AMOUNT] = amount };
		}

		public static JObject Asset(UserState u)
		{
			JObject o = new JObject();
			o["gd"] = u.gold;
			o["gm"] = u.gem;
			o["bp"] = u.bearPoint;
			o["ac"] = u.accessCode;
			o["cr"] = u.credit;
			o["ml"] = u.mileage;
			return o;
		}

		public static JObject User(UserState u)
		{
			JObject o = Asset(u);
			o["un"] = u.userNum;
			o["nn"] = u.nickname;
			o["lg"] = u.league;
			o["lp"] = u.leaguePoint;
			o["rex"] = u.researcherExp;
			o["acn"] = u.activeCharacterNum;
			o["apsi"] = u.activatedPotentialSkillId;
			o["lw"] = u.lastword;
			o["ww"] = u.watchword;
			o["rpm"] = u.receivePushMsg;
			o["ta"] = u.termsAgree;
			o["bgm"] = u.bgm;
			o["sfx"] = u.soundEffect;
			o["alc"] = u.appLanguageCode;
			o["vlc"] = u.voiceLanguageCode;
			o["tw"] = u.todayWin;
			o["thr"] = u.todayHighRank;
			o["npa"] = u.NewPostArrived();
			o["mavc"] = u.maxAdViewCount;
			o["avc"] = u.adViewCount;
			o["ard"] = u.adRechargeMicros;
			return o;
		}

		public static JObject Identity(UserState u)
		{
			return new JObject { ["userNum"] = u.userNum, ["authProvider"] = u.authProvider, ["playerId"] = u.playerId };
		}

		public static JObject Character(CharacterState c)
		{
			JObject o = new JObject();
			o["cn"] = c.characterNum;
			o["un"] = c.userNum;
			o["unn"] = c.owner.nickname;
			o["cc"] = c.characterClass;
			o["cg"] = c.characterGrade;
			o["cpt"] = c.characterPurchaseType;
			o["cs"] = c.characterStatus;
			o["acst"] = c.activeCharacterSkinType;
			o["al2d"] = c.activeLive2D;
			o["eex"] = c.enhanceExp;
			o["lg"] = c.owner.league;
			o["psi"] = c.potentialSkillId;
			o["rpc"] = c.rankPlayCount;
			o["rwc"] = c.rankWinCount;
			o["dt"] = c.deadTimeMicros;
			o["tnrs"] = c.ToNormalRemainSeconds();
			o["clk"] = c.characterLike;
			o["ptn"] = c.pattern;
			o["wkn"] = c.weakness;
			o["itv"] = c.interview;
			return o;
		}

		public static JObject Skin(SkinState s)
		{
			return new JObject { ["cst"] = s.characterSkinType, ["cc"] = s.characterClass, ["ps"] = s.parentSkin, ["own"] = true, ["al2d"] = s.activeLive2D };
		}

		public static JObject Skin(JObject row, UserState u)
		{
			SkinState s = u.skins.FirstOrDefault(x => x.characterSkinType == (int)row["csc"]);
			return s != null ? Skin(s) : new JObject { ["cst"] = row["csc"], ["cc"] = row["cc"], ["ps"] = row["ps"], ["own"] = false, ["al2d"] = false };
		}

		public static JObject Inven(GoodsState g)
		{
			JObject o = Goods(g.goodsType, g.subType, g.amount);
			o["n"] = g.num;
			o["un"] = g.userNum;
			o["ia"] = g.isActivated;
			o["ed"] = g.expireMicros;
			return o;
		}

		public static JObject Mail(MailState m)
		{
			JObject o = new JObject();
			o["mn"] = m.mailNum;
			o["tp"] = m.type;
			o["stt"] = m.status;
			o["tt"] = m.title;
			o["stl"] = m.subTitle;
			o["ctt"] = m.content;
			o["pid"] = m.publishId;
			if (m.attachment != null && !m.received)
			{
				o["att"] = new JObject { ["man"] = m.mailNum, ["mnm"] = m.mailNum, ["gs"] = m.attachment };
			}
			o["cd"] = m.createMicros;
			o["ed"] = m.expireMicros;
			return o;
		}

		public static JObject Quest(QuestState q)
		{
			return new JObject
			{
				["qpi"] = q.questProgressId,
				["qi"] = q.questId,
				["rt"] = q.renewalType,
				["pg"] = q.progress,
				["clr"] = q.progress >= q.goal,
				["rwd"] = q.rewarded,
				["exp"] = q.expireMicros != 0 && q.expireMicros <= Micros.Now(),
				["ed"] = q.expireMicros,
			};
		}

		public static JObject History(BattleRecordState r)
		{
			return new JObject
			{
				["gm"] = r.playMode,
				["bd"] = r.endMicros,
				["pts"] = r.playSeconds,
				["rnk"] = r.rank,
				["pls"] = r.players,
				["cst"] = r.skinType,
				["clv"] = r.level,
				["cab"] = r.ability,
				["psk"] = 0,
				["inv"] = new JArray(),
				["knn"] = r.killer,
				["kut"] = 0,
				["pk"] = r.killCount,
				["mk"] = r.monsterKills,
				["phd"] = 0,
				["mhd"] = 0,
			};
		}

		public static JObject Record(UserState u)
		{
			return new JObject
			{
				["tb"] = u.records.Count,
				["cb"] = u.records.Count(r => r.playMode == PlayMode.RANK),
				["rw"] = u.records.Count(r => r.playMode == PlayMode.RANK && r.rank == 1),
				["hrb"] = u.records.Count(r => r.rank <= 3),
				["ck"] = u.records.Sum(r => r.killCount),
				["dth"] = u.records.Count(r => r.rank > 1),
				["hs"] = 0,
				["ar"] = u.records.Count == 0 ? 0 : u.records.Average(r => r.rank),
				["blp"] = u.bestLeaguePoint,
			};
		}

		public static JObject PresetGroup(UserState u, PresetGroupState g)
		{
			return new JObject { ["gid"] = g.groupId, ["un"] = u.userNum, ["gn"] = u.presetGroups.IndexOf(g), ["gnm"] = g.groupName, ["ps"] = new JArray(g.presets) };
		}

		public static JObject Attendance(UserState u, AttendanceState a, bool now)
		{
			return new JObject { ["eid"] = a.eventId, ["ac"] = a.count, ["ian"] = now };
		}

		public static JObject Ranking(GameData data, UserState u, int rank)
		{
			return new JObject { ["rank"] = rank, ["rankPoint"] = u.leaguePoint, ["nickname"] = u.nickname, ["league"] = data.LeagueOf(u.leaguePoint), ["battleRecord"] = Record(u) };
		}

		public static JArray BonusEvents(GameData data)
		{
			long now = Micros.Now();
			return new JArray(((JArray)data.Server["bonusRewardEvents"] ?? new JArray()).Select(e =>
			{
				JObject o = (JObject)e.DeepClone();
				int days = (int?)o["days"] ?? 7;
				o.Remove("days");
				o["ed"] = now + Micros.Day * days;
				return o;
			}));
		}

		public static JArray Notices(GameData data, string type, string locale)
		{
			return new JArray(((JArray)data.Server["notices"] ?? new JArray()).Where(n => (string)n["type"] == type).Select(n =>
			{
				JObject o = (JObject)n.DeepClone();
				o.Remove("type");
				return o;
			}));
		}
	}
}
