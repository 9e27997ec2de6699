// The game server's stand-in: the /users paths (login, authentication, nickname, settings, potential skills, records).
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Server
{
	public partial class Api
	{
		private const int AUTH_NONE = 0;
		private const long VALIDATION_CODE_LIFETIME = 180 * Micros.Second;

		private JObject LoginResult(UserState u, SessionState s)
		{
			JObject rst = new JObject();
			rst["encryptedUserNum"] = u.encryptedUserNum;
			rst["session"] = new JObject { ["shardNum"] = s.ShardNum, ["sessionKey"] = s.SessionKey };
			rst["serverCheck"] = store.Maintenance;
			rst["userStatus"] = u.status;
			rst["userRestrictionEndDtm"] = Views.Time(u.restrictionEndMicros);
			rst["user"] = Views.User(u);
			rst["userIdentity"] = Views.Identity(u);
			return rst;
		}

		private UserState Self(Call c)
		{
			long userNum;
			if (c.Args.ContainsKey("u") && long.TryParse(c.Arg("u"), out userNum) && userNum != c.User.userNum)
			{
				throw new ApiError(ErrorType.ABNORMAL_ACCESS, "not your user number");
			}
			return c.User;
		}

		private bool NicknameTaken(string nickname)
		{
			return store.Users.Values.Any(x => string.Equals(x.nickname, nickname, StringComparison.OrdinalIgnoreCase));
		}

		private void CheckNickname(string nickname)
		{
			if (string.IsNullOrWhiteSpace(nickname) || nickname.Length > 16 || NicknameTaken(nickname))
			{
				throw new ApiError(ErrorType.UNAVAILABLE_NICKNAME, "unavailable nickname");
			}
		}

		private void AddUserRoutes()
		{
			Open("POST", "/users/login", c =>
			{
				long userNum = store.Decrypt(c.BodyString("encryptedUserNum") ?? "");
				UserState u = userNum == 0 ? null : store.FindUser(userNum);
				if (u == null)
				{
					throw new ApiError(ErrorType.USER_KEY_DECRYPT_FAILED, "user key decrypt failed");
				}
				return LoginResult(u, store.OpenSession(u));
			});
			Open("GET", "/users/{u}/check", c =>
			{
				UserState u = store.FindUser(c.LongArg("u"));
				if (u == null)
				{
					throw new ApiError(ErrorType.NO_USER_EXISTS, "no user exists");
				}
				JObject rst = new JObject();
				rst["session"] = new JObject { ["shardNum"] = 0 };
				rst["userIdentity"] = Views.Identity(u);
				return rst;
			});
			Open("POST", "/users/authenticate", c =>
			{
				int provider = (int?)c.Body?["authProvider"] ?? -1;
				string playerId = c.BodyString("playerId");
				if (provider != AUTH_NONE || string.IsNullOrEmpty(playerId))
				{
					throw new ApiError(ErrorType.USER_IDENTIFY_FAILED, "user identify failed");
				}
				long userNum = (long?)c.Body["userNum"] ?? 0;
				UserState u = store.Users.Values.FirstOrDefault(x => x.authProvider == provider && x.playerId == playerId);
				if (u == null && userNum != 0)
				{
					u = store.FindUser(userNum);
					if (u != null && u.authProvider != AUTH_NONE)
					{
						throw new ApiError(ErrorType.AUTH_ALREADY_EXIST, "auth already exists");
					}
					if (u != null)
					{
						u.playerId = playerId;
					}
				}
				if (u == null)
				{
					u = store.CreateUser(provider, playerId);
				}
				return LoginResult(u, store.OpenSession(u));
			});
			On("POST", "/users/checkEmail", c =>
			{
				int provider = (int?)c.Body?["authProvider"] ?? -1;
				string playerId = c.BodyString("playerId");
				if (store.Users.Values.Any(x => x.authProvider == provider && x.playerId == playerId && x.userNum != c.User.userNum))
				{
					throw new ApiError(ErrorType.AUTH_ALREADY_EXIST, "auth already exists");
				}
				return null;
			});
			On("POST", "/users/{u}/usehack", c =>
			{
				Self(c).hackReports.Add(c.BodyString("processName") ?? "");
				return null;
			});
			On("POST", "/users/{u}/modify", c =>
			{
				UserState u = Self(c);
				JObject body = c.Body as JObject ?? new JObject();
				JObject props = body["userProperties"] as JObject ?? body;
				foreach (JProperty p in props.Properties())
				{
					ApplySetting(u, p.Name, p.Value);
				}
				return new JObject { ["user"] = Views.User(u), ["notices"] = Views.Notices(data, "NORMAL", u.appLanguageCode) };
			});
			On("POST", "/users/nickname", c =>
			{
				string nickname = c.BodyString("nickname");
				CheckNickname(nickname);
				c.User.nickname = nickname;
				return new JObject { ["nickname"] = nickname, ["user"] = Views.User(c.User) };
			});
			On("GET", "/users/nickname/exist/{nickname}", c =>
			{
				CheckNickname(c.Arg("nickname"));
				return new JObject { ["nickname"] = c.Arg("nickname") };
			});
			On("POST", "/users/nickname/shop", c =>
			{
				string nickname = c.BodyString("nickname");
				CheckNickname(nickname);
				Price price = data.NicknamePrice();
				Spend(c.User, price);
				c.User.nickname = nickname;
				return new JObject { ["nickname"] = nickname, ["user"] = Views.User(c.User) };
			});
			On("GET", "/users/{u}/newPostArrived", c => new JObject { ["newPostArrived"] = Self(c).NewPostArrived(), ["user"] = Views.User(c.User) });
			On("GET", "/users/{u}/potentialSkills", c =>
			{
				UserState u = Self(c);
				long now = Micros.Now();
				return new JObject { ["list"] = new JArray(u.potentialSkills.Where(p => p.Value > now).Select(p => new JObject { ["si"] = p.Key, ["rt"] = (p.Value - now) / 1000, ["fi"] = false })) };
			});
			On("PUT", "/users/{u}/potentialSkills/{skillId}", c =>
			{
				UserState u = Self(c);
				int skillId = c.IntArg("skillId");
				long until;
				if (skillId != 0 && (!u.potentialSkills.TryGetValue(skillId, out until) || until <= Micros.Now()))
				{
					throw new ApiError(ErrorType.NOT_USABLE_POTENTIAL_SKILL, "not usable potential skill");
				}
				u.activatedPotentialSkillId = skillId;
				return new JObject { ["activatedPotentialSkillId"] = skillId };
			});
			On("GET", "/users/{u}/rankWaitingRoom/{bonusCount}", c =>
			{
				UserState u = Self(c);
				int count = c.IntArg("bonusCount");
				JArray bonus = (JArray)data.Server["rankWaitingBonus"] ?? new JArray();
				if (count < 0 || count >= bonus.Count || !store.Matching.PayRankBonus(u.userNum, count))
				{
					throw new ApiError(ErrorType.NOT_PURCHASABLE_GOODS, "no more bonus");
				}
				JObject goods = (JObject)bonus[count];
				Give(u, goods);
				return new JObject { ["goods"] = goods, ["user"] = Views.User(u) };
			});
			On("GET", "/users/adView/{characterClass}", c =>
			{
				UserState u = c.User;
				if (u.adRechargeMicros != 0 && u.adRechargeMicros <= Micros.Now())
				{
					u.adViewCount = 0;
					u.adRechargeMicros = 0;
				}
				if (u.adViewCount >= u.maxAdViewCount)
				{
					throw new ApiError(ErrorType.NOT_USABLE_GOODS, "no more ad views today");
				}
				CharacterState ch = u.FindCharacter(c.IntArg("characterClass"));
				if (ch == null)
				{
					throw new ApiError(ErrorType.NO_GOODS_EXIST, "no such character");
				}
				u.adViewCount++;
				if (u.adViewCount >= u.maxAdViewCount)
				{
					u.adRechargeMicros = Micros.Of(DateTime.UtcNow.Date.AddDays(1));
				}
				ch.characterStatus = 1;
				return new JObject { ["character"] = Views.Character(ch), ["user"] = Views.User(u) };
			});
			On("GET", "/users/characterPlayCount", c => new JObject
			{
				["characterPlayCount"] = PlayCount(c.User),
				["characters"] = new JArray(c.User.characters.Select(Views.Character)),
			});
			On("GET", "/users/{u}/histories", c => new JObject { ["battleHistories"] = new JArray(Self(c).records.OrderByDescending(r => r.endMicros).Take(20).Select(Views.History)) });
			On("GET", "/users/{u}/record", c => new JObject
			{
				["characters"] = new JArray(Self(c).characters.Select(Views.Character)),
				["battleRecord"] = Views.Record(c.User),
			});
			On("GET", "/users/honor/{season}", c =>
			{
				bool current = c.IntArg("season") == ((int?)data.Server["currentSeason"] ?? 0);
				return new JObject { ["honor"] = current ? new JArray(Ranked().Take(100).Select((x, i) => Views.Ranking(data, x, i + 1))) : new JArray() };
			});
			Admin("DELETE", "/users/assets", c =>
			{
				UserState u = c.User;
				u.gold = u.gem = u.bearPoint = u.credit = u.mileage = u.accessCode = 0;
				u.inven.Clear();
				return null;
			});
			On("DELETE", "/users/{u}", c =>
			{
				UserState u = Self(c);
				store.Users.Remove(u.userNum);
				store.Sessions.Remove(c.Session.SessionKey);
				return null;
			});
			On("GET", "/users/{u}/sendValidationCode", c =>
			{
				UserState u = Self(c);
				u.validationCode = Random.Shared.Next(10000000, 99999999).ToString();
				u.validationMicros = Micros.Now();
				return new JObject { ["validationCode"] = u.validationCode };
			});
			On("GET", "/users/{u}/receiveValidationCode/{code}", c =>
			{
				UserState from = store.Users.Values.FirstOrDefault(x => x.validationCode != null && x.validationCode == c.Arg("code") && x.userNum != c.User.userNum && Micros.Now() - x.validationMicros <= VALIDATION_CODE_LIFETIME);
				if (from == null)
				{
					return new JObject { ["success"] = false };
				}
				from.validationCode = null;
				from.authProvider = c.User.authProvider;
				from.playerId = c.User.playerId;
				c.User.playerId = null;
				return new JObject { ["success"] = true };
			});
			On("GET", "/users/{u}/selectDairyCharacter/{class}", c =>
			{
				CharacterState ch = Self(c).FindCharacter(c.IntArg("class"));
				if (ch == null)
				{
					throw new ApiError(ErrorType.NO_GOODS_EXIST, "no such character");
				}
				JObject record = Views.Character(ch);
				string[] counts = { null, "ptn", "wkn", "clk", "itv" };
				string[] completions = { null, "ptc", "wkc", "lkc", "itc" };
				JObject diary = data.Rows("character", "characterDiary").FirstOrDefault(d => (int)d["cod"] == ch.characterClass);
				foreach (JObject entry in diary == null ? Enumerable.Empty<JObject>() : ((JArray)diary["spc"]).OfType<JObject>().Where(e => (int)e["dia"] > 0))
				{
					record[completions[(int)entry["dia"]]] = (int)record[counts[(int)entry["dia"]]] >= (int)entry["fac"];
				}
				return new JObject { ["character"] = record };
			});
			Admin("GET", "/users/{u}/deadCharacter", c =>
			{
				CharacterState ch = Self(c).ActiveCharacter();
				ch.characterStatus = 3;
				ch.deadTimeMicros = Micros.Now();
				return Views.Character(ch).ToString(Newtonsoft.Json.Formatting.None);
			});
			On("GET", "/users/{u}/freeUpgradeCharacter", c =>
			{
				CharacterState ch = Self(c).ActiveCharacter();
				ch.characterGrade = Math.Min(5, ch.characterGrade + 1);
				return new JObject { ["character"] = Views.Character(ch) };
			});
			Admin("GET", "/users/{u}/edit/hideLeague", c =>
			{
				Self(c).hideLeague = !c.User.hideLeague;
				return new JObject { ["battleRecord"] = Views.Record(c.User) };
			});
			Admin("GET", "/users/{u}/edit/{rankPoint}", c =>
			{
				UserState u = Self(c);
				int rp = c.IntArg("rankPoint");
				if (rp == 0)
				{
					JObject grant = (JObject)data.Server["adminGrant"] ?? new JObject();
					u.gold += (int?)grant["gold"] ?? 0;
					u.gem += (int?)grant["gem"] ?? 0;
					u.bearPoint += (int?)grant["bearPoint"] ?? 0;
					u.credit += (int?)grant["credit"] ?? 0;
					u.mileage += (int?)grant["mileage"] ?? 0;
				}
				else
				{
					u.leaguePoint = rp;
					u.league = data.LeagueOf(rp);
				}
				return new JObject { ["user"] = Views.User(u), ["battleRecord"] = Views.Record(u) };
			});
		}

		private static JObject PlayCount(UserState u)
		{
			CharacterState most = u.characters.OrderByDescending(x => x.rankPlayCount + x.normalPlayCount).FirstOrDefault();
			return new JObject
			{
				["t"] = u.records.Count,
				["m"] = most == null ? 0 : most.rankPlayCount + most.normalPlayCount,
				["c"] = most == null ? 0 : most.characterClass,
				["w"] = u.records.Count(r => r.rank == 1),
			};
		}

		private static void ApplySetting(UserState u, string key, JToken value)
		{
			int number;
			if (int.TryParse(key, out number) && number >= 0 && number < SettingNames.Length)
			{
				key = SettingNames[number];
			}
			switch (key)
			{
				case "Push": u.receivePushMsg = value.ToObject<bool>(); break;
				case "TermArgee": u.termsAgree = value.ToObject<bool>(); break;
				case "Bgm": u.bgm = value.ToObject<bool>(); break;
				case "Fx": u.soundEffect = value.ToObject<bool>(); break;
				case "LastWord": u.lastword = value.ToString(); break;
				case "WatchWord": u.watchword = value.ToString(); break;
				case "AppLanguage": u.appLanguageCode = value.ToString(); break;
				case "VoiceLanguage": u.voiceLanguageCode = value.ToString(); break;
				case "TutorialProgress": u.tutorialProgress = value.ToObject<int>(); break;
				case "Live2D": u.live2D = value.ToObject<bool>(); break;
				case "MatchingVibration": u.matchingVibration = value.ToObject<bool>(); break;
				case "SkillEffect": u.skillEffect = value.ToObject<bool>(); break;
			}
		}

		private static readonly string[] SettingNames = { "None", "Push", "TermArgee", "Bgm", "Fx", "LastWord", "WatchWord", "AppLanguage", "VoiceLanguage", "TutorialProgress", "Local_Overlay", "Local_Social", "Local_Cache", "Live2D", "MatchingVibration", "SkillEffect" };
	}
}
