/*
 * Mini-league models read from the server under short JSON keys, plus extension methods that turn
 * tier and status enums into localized text, icon sprite names and colors. A MiniLeague bundles
 * the user's tier and group, the user's own entry and the group's entries. Each entry gets its
 * keep, promotion or relegation status from its rank through GameDB, and the group's expiry time,
 * read as a microsecond epoch, decides whether a reward is due.
 */
using BlackSurvival.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

public static class MiniLeagueTierExtension
{
	/// <summary>
	/// English puts the localized step word before the number and other languages put it after. The
	/// number is the tier value minus one, so tier 3 shows step 2, followed by the tier's localized
	/// name.
	/// </summary>
	public static string GetStepDesc(this MiniLeagueTier tier)
	{
		string format = string.Empty;
		if(LocalizationDB.language == SupportLanguage.English)
		{
	 		format = "{1}{0} : {2}";
		}
		else
		{
			format = "{0}{1} : {2}";
		}

		return string.Format(format, ((int)tier -1), LocalizationDB.Dynamic("단계"),  LocalizationDB.Dynamic(string.Format("MiniLeagueTier_{0}", (int)tier)));
	}

	public static string GetName(this MiniLeagueTier tier)
	{
		return LocalizationDB.Dynamic(string.Format("MiniLeagueTier_{0}", (int)tier));
	}

	public static string GetSpriteName(this MiniLeagueTier tier)
	{
		return string.Format("Common_MiniLeague_Icon_{0}", (int)tier);
	}

}


public static class MiniLeagueStatusExtension
{
	public static string GetName(this MiniLeagueStatus status)
	{
		return LocalizationDB.Dynamic(string.Format("MiniLeagueStatus_{0}", (int)status));
	}

	/// <summary>
	/// Statuses without a case get an empty string.
	/// </summary>
	public static string GetColor(this MiniLeagueStatus status)
	{
		string color = string.Empty;
		switch(status)
		{
			case MiniLeagueStatus.KEEP:
			color = "#213132";
			break;

			case MiniLeagueStatus.PROMOTION:
			color = "#293b55";
			break;

			case MiniLeagueStatus.RELEGATION:
			color = "#2c1c1e";
			break;
			
		}

		return color;
	}
}

public class MiniLeague {
    
    [JsonProperty("u")]
	public MiniLeagueUser leagueUser;

	[JsonProperty("g")]
	public MiniLeagueGroup group;

	[JsonProperty("m")]
	public MiniLeagueEntry myEntry;

	[JsonProperty("e")]
	public List<MiniLeagueEntry> entries;
}

public class MiniLeagueTierData
{
	[JsonProperty("c")]
	public readonly int code;

	[JsonProperty("p")]
	public readonly int promotionRank;

	[JsonProperty("r")]
	public readonly int relegationRank;
}

public class MiniLeagueEntry
{
	[JsonProperty("n")]
	public string nickname;
	
	[JsonProperty("p")]
	public int point;

	[JsonProperty("r")]
	public int rank;

	[JsonProperty("w")]
	public int winCount;

	public MiniLeagueStatus GetMiniLeagueStatus(MiniLeagueTier tier)
	{
		return GameDB.miniLeague.GetMiniLeagueStatus(tier, rank);
	}
}

public class MiniLeagueGroup
{
	[JsonProperty("c")]
	public int memberCount;

	[JsonProperty("t")]
	public MiniLeagueTier tier;

	[JsonProperty("e")]
	[JsonConverter(typeof(MicrosecondEpochConverter))]
	public DateTime expireDtm;

	/// <summary>
	/// True once the expiry time is earlier than the local clock, meaning the group's period is
	/// over.
	/// </summary>
	public bool IsExistReward()
	{
		if(expireDtm < DateTime.Now)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Adds the offset hours returned by ApiConstants to the stored expiry time.
	/// </summary>
	public DateTime getExpireDtmAsUTC()
	{
		return expireDtm.AddHours(ApiConstants.GetTimeZoneOffsetHour());
	}
}

public class MiniLeagueUser
{
	[JsonProperty("t")]
	public MiniLeagueTier tier;

	[JsonProperty("gi")]
	public long? groupId;
}

public class MiniLeagueReward
{
	[JsonProperty("t")]
	public MiniLeagueTier tier;

	[JsonProperty("sr")]
	public int startRank;

	[JsonProperty("er")]
	public int endRank;

	[JsonProperty("r")]
	public Goods rewardGoods;

	/// <summary>
	/// Both ends are inclusive, so a 1 to 3 range matches ranks 1, 2 and 3.
	/// </summary>
	public bool IsInnerRank(int rank)
	{
		if(startRank <= rank && endRank >= rank)
		{
			return true;
		}
		return false;
	}
}
