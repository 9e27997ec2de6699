/*
 * Builds HTTP requests for the user endpoints. Each static method only composes a path through
 * ApiConstants.Url, with {n} placeholders filled from its arguments, and returns a GET, POST, PUT
 * or DELETE request from HttpRequestFactory. Most POST bodies are small hashtables built from
 * KeyValueList. modify instead serializes its model through fieldSerializer, and the
 * authentication calls share AuthParams. The nested classes are plain public-field containers with
 * empty constructors, for result data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using BlackSurvival.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using Valvador.Http;

public static class UserApi
{
	/// <summary>
	/// Adds non-public instance members to the search flags, so private fields and properties of
	/// the model are serialized along with public ones.
	/// </summary>
	private static readonly JsonSerializer fieldSerializer = JsonSerializer.Create(new JsonSerializerSettings
	{
		ContractResolver = new DefaultContractResolver { DefaultMembersSearchFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic },
	});

	public class UserIdentity
	{
		public long userNum;
		public AuthProvider authProvider;
		public string playerId;

		public UserIdentity()
		{
		}
	}

	public class LoginResult
	{
		public string encryptedUserNum;
		public Session session;
		public bool serverCheck;
		public string serverCheckMessage;
		public string userStatus;
		/// <summary>
		/// Read through MicrosecondEpochConverter rather than the default date handling.
		/// </summary>
		[JsonConverter(typeof(MicrosecondEpochConverter))]
		public DateTime userRestrictionEndDtm;
		public User user;
		public UserIdentity userIdentity;

		public LoginResult()
		{
		}

		/// <summary>
		/// Returns serverCheckMessage unchanged.
		/// </summary>
		public string GetTimeMsg()
		{
			return serverCheckMessage;
		}
	}

	public class ModifyResult
	{
		public User user;
		public List<Notice> notices;

		public ModifyResult()
		{
		}
	}

	public class newPostResult
	{
		public bool newPostArrived;
		public User user;

		public newPostResult()
		{
		}
	}

	public class PotentialSkillListResult
	{
		public List<UserPotentialSkill> list;

		public PotentialSkillListResult()
		{
		}
	}

	public class ChangePotentialSkillResult
	{
		public int activatedPotentialSkillId;

		public ChangePotentialSkillResult()
		{
		}
	}

	public class RankBonusResult
	{
		public Goods goods;
		public User user;

		public RankBonusResult()
		{
		}
	}

	public class ExistNickNameResult
	{
		public string nickname;

		public ExistNickNameResult()
		{
		}
	}

	public class NicknameModifyResult
	{
		public string nickname;
		public User user;

		public NicknameModifyResult()
		{
		}
	}

	public class AdViewResult
	{
		public Character character;
		public User user;

		public AdViewResult()
		{
		}
	}

	public class CharacterPlayCountResult
	{
		public CharacterPlayCount characterPlayCount;
		public List<Character> characters;

		public CharacterPlayCountResult()
		{
		}
	}

	public class HistoriesResult
	{
		public List<BattleHistory> battleHistories;

		public HistoriesResult()
		{
		}
	}

	public class RecordResult
	{
		public List<Character> characters;
		public BattleRecord battleRecord;

		public RecordResult()
		{
		}
	}

	public class HonorResult
	{
		public List<Ranking> honor;

		public HonorResult()
		{
		}
	}

	public static HttpRequest login(string encryptedUserNum)
	{
		var url = ApiConstants.Url("/users/login");
		// The body has a single key, encryptedUserNum.
		return HttpRequestFactory.Post(url, new KeyValueList("encryptedUserNum", encryptedUserNum).ToHashtable());
	}

	public static HttpRequest checkUserNum(long userNum)
	{
		var url = ApiConstants.Url("/users/{0}/check", userNum);
		return HttpRequestFactory.Get(url);
	}

	public static HttpRequest authenticate(AuthProvider authProvider, AuthToken token, long userNum)
	{
		var url = ApiConstants.Url("/users/authenticate");
		// Same body as checkServerEmail, both built by AuthParams.
		return HttpRequestFactory.Post(url, AuthParams(authProvider, token, userNum));
	}

	public static HttpRequest usehack(long userNum, string processName)
	{
		var url = ApiConstants.Url("/users/{0}/usehack", userNum);
		// Sends the given process name under the key processName, with the user number in the
		// path.
		return HttpRequestFactory.Post(url, new KeyValueList("processName", processName).ToHashtable());
	}

	public static HttpRequest modify(long userNum, UserModifyModel model)
	{
		var url = ApiConstants.Url("/users/{0}/modify", userNum);
		// Serializes the model with fieldSerializer into a JObject body, so its non-public members
		// go too.
		return HttpRequestFactory.Post(url, JObject.FromObject(model, fieldSerializer));
	}

	public static HttpRequest createNickname(string nickname)
	{
		var url = ApiConstants.Url("/users/nickname");
		return HttpRequestFactory.Post(url, new KeyValueList("nickname", nickname).ToHashtable());
	}

	public static HttpRequest checkExistNickName(string nickname)
	{
		// The nickname sits in the path, so it is percent-escaped: "a b/c" becomes "a%20b%2Fc",
		// and a slash cannot add a path segment.
		var url = ApiConstants.Url("/users/nickname/exist/{0}", Uri.EscapeDataString(nickname));
		return HttpRequestFactory.Get(url);
	}

	public static HttpRequest modifyShopNickName(string nickname)
	{
		var url = ApiConstants.Url("/users/nickname/shop");
		return HttpRequestFactory.Post(url, new KeyValueList("nickname", nickname).ToHashtable());
	}

	public static HttpRequest checkServerEmail(AuthProvider authProvider, AuthToken token, long userNum)
	{
		var url = ApiConstants.Url("/users/checkEmail");
		return HttpRequestFactory.Post(url, AuthParams(authProvider, token, userNum));
	}

	public static HttpRequest newPostArrived(long userNum)
	{
		var url = ApiConstants.Url("/users/{0}/newPostArrived", userNum);
		return HttpRequestFactory.Get(url);
	}

	public static HttpRequest potentialSkillList(long userNum)
	{
		var url = ApiConstants.Url("/users/{0}/potentialSkills", userNum);
		return HttpRequestFactory.Get(url);
	}

	public static HttpRequest changePotentialSkill(long userNum, int skillId)
	{
		var url = ApiConstants.Url("/users/{0}/potentialSkills/{1}", userNum, skillId);
		// A PUT with no body: both the user and the skill id are in the path.
		return HttpRequestFactory.Put(url);
	}

	public static HttpRequest rankWaitingRoom(long userNum, int bonusCount)
	{
		// bonusCount is a path segment of this GET, not a query value.
		var url = ApiConstants.Url("/users/{0}/rankWaitingRoom/{1}", userNum, bonusCount);
		return HttpRequestFactory.Get(url);
	}

	public static HttpRequest AdView(int characterClass)
	{
		var url = ApiConstants.Url("/users/adView/{0}", characterClass);
		return HttpRequestFactory.Get(url);
	}

	public static HttpRequest characterPlayCount()
	{
		var url = ApiConstants.Url("/users/characterPlayCount");
		return HttpRequestFactory.Get(url);
	}

	public static HttpRequest histories(long userNum)
	{
		var url = ApiConstants.Url("/users/{0}/histories", userNum);
		return HttpRequestFactory.Get(url);
	}

	public static HttpRequest record(long userNum)
	{
		var url = ApiConstants.Url("/users/{0}/record", userNum);
		return HttpRequestFactory.Get(url);
	}

	public static HttpRequest honorInLastSeason(int season)
	{
		var url = ApiConstants.Url("/users/honor/{0}", season);
		return HttpRequestFactory.Get(url);
	}

	public static HttpRequest leave(long userNum)
	{
		var url = ApiConstants.Url("/users/{0}", userNum);
		// A DELETE on the user's base path, with no body.
		return HttpRequestFactory.Delete(url);
	}

	private static Hashtable AuthParams(AuthProvider authProvider, AuthToken token, long userNum)
	{
		// KeyValueList takes alternating keys and values. authProvider is sent as its int value,
		// and attributes as the token's attribute map.
		return new KeyValueList("authProvider", (int)authProvider, "playerId", token.GetPlayerId(), "attributes", token.GetAttributesMap(), "userNum", userNum).ToHashtable();
	}
}
