// The game server's stand-in: one user's state kept in memory (account, currencies, characters, skins, goods, mails, quests, presets, records).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Server
{
	public class CharacterState
	{
		public UserState owner;
		public long characterNum;
		public long userNum;
		public int characterClass;
		public int characterGrade = 1;
		public int enhanceExp;
		public int characterStatus = 1;
		public int activeCharacterSkinType;
		public int characterPurchaseType = 2;
		public int rankPlayCount;
		public int rankWinCount;
		public int normalPlayCount;
		public long deadTimeMicros;
		public bool activeLive2D;
		public int potentialSkillId;
		public int characterLike;
		public int pattern;
		public int weakness;
		public int interview;
		public long recoverSeconds = 6 * 3600;

		public long ToNormalRemainSeconds()
		{
			if (characterStatus != 3 || recoverSeconds <= 0)
			{
				return 0;
			}
			return Math.Max(0, (deadTimeMicros + recoverSeconds * Micros.Second - Micros.Now()) / Micros.Second);
		}
	}

	public class SkinState
	{
		public long userNum;
		public int characterClass;
		public int characterSkinType;
		public int parentSkin;
		public bool activeLive2D;
	}

	public class GoodsState
	{
		public long num;
		public long userNum;
		public int goodsType;
		public string subType;
		public int amount;
		public bool isActivated;
		public long expireMicros;
	}

	public class MailState
	{
		public long mailNum;
		public int type;
		public int status;
		public string title;
		public string subTitle;
		public string publishId;
		public string content;
		public JObject attachment;
		public bool received;
		public long createMicros;
		public long expireMicros;
	}

	public class QuestState
	{
		public long questProgressId;
		public int questId;
		public int renewalType;
		public int progress;
		public int goal;
		public bool rewarded;
		public long expireMicros;
		public int questType;
		public JObject reward;
	}

	public class PresetGroupState
	{
		public long groupId;
		public string groupName;
		public List<JObject> presets = new List<JObject>();
	}

	public class AttendanceState
	{
		public int eventId;
		public int count;
		public long lastMicros;
		public long startMicros;
	}

	public static class MailStatus
	{
		public const int UNREAD = 1;
		public const int READ = 2;
	}

	public class BattleRecordState
	{
		public long battleNum;
		public int playMode;
		public int characterClass;
		public int rank;
		public int killCount;
		public int rankPoint;
		public long endMicros;
		public double playSeconds;
		public int players;
		public int skinType;
		public int level;
		public string killer;
		public int monsterKills;
		public JObject ability;
	}

	public class UserState
	{
		public long userNum;
		public string encryptedUserNum;
		public int authProvider;
		public string playerId;
		public string nickname = "";
		public int gold;
		public int gem;
		public int bearPoint;
		public int accessCode;
		public int credit;
		public int mileage;
		public int leaguePoint;
		public int bestLeaguePoint;
		public int researcherExp;
		public bool termsAgree;
		public bool receivePushMsg = true;
		public bool bgm = true;
		public bool soundEffect = true;
		public int league = 1;
		public long adRechargeMicros;
		public string lastword = "";
		public string watchword = "";
		public string appLanguageCode = "en";
		public string voiceLanguageCode = "en";
		public int tutorialProgress;
		public bool live2D = true;
		public bool matchingVibration = true;
		public bool skillEffect = true;
		public long activeCharacterNum;
		public int activatedPotentialSkillId;
		public int adViewCount;
		public int maxAdViewCount = 3;
		public bool todayWin;
		public bool todayHighRank;
		public string status = "NORMAL";
		public long restrictionEndMicros;
		public bool hideLeague;
		public string validationCode;
		public long validationMicros;
		public string iapToken;
		public long miniLeagueGroup;
		public int miniLeagueTier;
		public bool miniLeagueRewarded;
		public List<string> hackReports = new List<string>();
		public List<CharacterState> characters = new List<CharacterState>();
		public List<SkinState> skins = new List<SkinState>();
		public List<GoodsState> inven = new List<GoodsState>();
		public List<MailState> mails = new List<MailState>();
		public List<QuestState> quests = new List<QuestState>();
		public List<PresetGroupState> presetGroups = new List<PresetGroupState>();
		public List<BattleRecordState> records = new List<BattleRecordState>();
		public List<JObject> purchaseHistory = new List<JObject>();
		public Dictionary<int, int> clearedTasks = new Dictionary<int, int>();
		public Dictionary<int, long> potentialSkills = new Dictionary<int, long>();
		public JObject lastBattleResult;
		public List<JObject> promotionsBought = new List<JObject>();
		public int startedTask;
		public string esoulKey;
		public Dictionary<int, AttendanceState> attendance = new Dictionary<int, AttendanceState>();
		public long miniLeaguePoint;
		public int miniLeagueWin;

		public UserState(Store store, long userNum, int authProvider, string playerId)
		{
			this.userNum = userNum;
			this.authProvider = authProvider;
			this.playerId = playerId;
			encryptedUserNum = store.Encrypt(userNum);
			JObject start = (JObject)store.Data.Server["newUser"] ?? new JObject();
			gold = (int?)start["gold"] ?? 0;
			gem = (int?)start["gem"] ?? 0;
			bearPoint = (int?)start["bearPoint"] ?? 0;
			credit = (int?)start["credit"] ?? 0;
			foreach (JToken cls in (JArray)start["characters"] ?? new JArray())
			{
				AddCharacter(store, (int)cls, 2);
			}
			if (characters.Count > 0)
			{
				activeCharacterNum = characters[0].characterNum;
			}
			foreach (JObject mail in ((JArray)start["mails"] ?? new JArray()).Cast<JObject>())
			{
				AddMail(store, (int?)mail["type"] ?? 1, (string)mail["title"], (string)mail["content"], (JObject)mail["attachment"]);
			}
			foreach (JObject quest in store.Data.QuestRows())
			{
				quests.Add(new QuestState { questProgressId = store.NextNum(), questId = store.Data.QuestId(quest), renewalType = store.Data.QuestRenewal(quest), goal = store.Data.QuestGoal(quest), questType = store.Data.QuestType(quest), reward = store.Data.QuestReward(quest), expireMicros = QuestExpiry(store.Data.QuestRenewal(quest)) });
			}
			presetGroups.Add(new PresetGroupState { groupId = store.NextNum(), groupName = "1" });
		}

		public static long QuestExpiry(int renewalType)
		{
			DateTime tomorrow = DateTime.UtcNow.Date.AddDays(1);
			switch (renewalType)
			{
				case 1: return Micros.Of(tomorrow);
				case 2: return Micros.Of(tomorrow.AddDays((7 - (int)tomorrow.DayOfWeek + 1) % 7));
			}
			return 0;
		}

		public CharacterState AddCharacter(Store store, int characterClass, int purchaseType)
		{
			CharacterState c = new CharacterState { owner = this, characterNum = store.NextNum(), userNum = userNum, characterClass = characterClass, activeCharacterSkinType = store.Data.DefaultSkin(characterClass), characterPurchaseType = purchaseType };
			characters.Add(c);
			if (!skins.Any(s => s.characterSkinType == c.activeCharacterSkinType))
			{
				skins.Add(new SkinState { userNum = userNum, characterClass = characterClass, characterSkinType = c.activeCharacterSkinType });
			}
			return c;
		}

		public MailState AddMail(Store store, int type, string title, string content, JObject attachment)
		{
			long now = Micros.Now();
			MailState mail = new MailState { mailNum = store.NextNum(), type = type, status = MailStatus.UNREAD, title = title ?? "", subTitle = "", content = content ?? "", attachment = attachment, createMicros = now, expireMicros = now + Micros.Day * 30 };
			mails.Add(mail);
			return mail;
		}

		public CharacterState FindCharacter(int characterClass)
		{
			return characters.FirstOrDefault(c => c.characterClass == characterClass);
		}

		public CharacterState ActiveCharacter()
		{
			return characters.FirstOrDefault(c => c.characterNum == activeCharacterNum) ?? characters.FirstOrDefault();
		}

		public bool NewPostArrived()
		{
			return mails.Any(m => m.status == MailStatus.UNREAD);
		}
	}

	public static class Micros
	{
		public const long Second = 1000000;
		public const long Day = 86400 * Second;

		public static long Shift;

		public static long Now()
		{
			return (DateTime.UtcNow - DateTime.UnixEpoch).Ticks / 10 + Shift;
		}

		public static long Of(DateTime utc)
		{
			return (utc - DateTime.UnixEpoch).Ticks / 10;
		}
	}
}
