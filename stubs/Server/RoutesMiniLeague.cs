// The game server's stand-in: the mini-league (groups of players of one tier ranked by the points won in rank games).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Server
{
	public class MiniGroupState
	{
		public long groupId;
		public int tier;
		public long expireMicros;
		public List<long> members = new List<long>();
	}

	public partial class Store
	{
		public readonly List<MiniGroupState> MiniGroups = new List<MiniGroupState>();
	}

	public partial class Api
	{
		private List<UserState> MiniRanked(MiniGroupState g)
		{
			return g.members.Select(store.FindUser).Where(u => u != null).OrderByDescending(u => u.miniLeaguePoint).ThenByDescending(u => u.miniLeagueWin).ThenBy(u => u.userNum).ToList();
		}

		private JObject MiniLeague(UserState u)
		{
			// A user in no group has no mini-league: the client's views read the group of any league they get.
			MiniGroupState g = store.MiniGroups.FirstOrDefault(x => x.groupId == u.miniLeagueGroup);
			if (g == null)
			{
				return null;
			}
			JObject o = new JObject();
			o["u"] = new JObject { ["t"] = u.miniLeagueTier, ["gi"] = g.groupId };
			List<UserState> ranked = MiniRanked(g);
			o["g"] = new JObject { ["c"] = g.members.Count, ["t"] = g.tier, ["e"] = g.expireMicros };
			JArray entries = new JArray(ranked.Select((x, i) => new JObject { ["n"] = x.nickname, ["p"] = x.miniLeaguePoint, ["r"] = i + 1, ["w"] = x.miniLeagueWin }));
			o["e"] = entries;
			o["m"] = entries[ranked.IndexOf(u)].DeepClone();
			return o;
		}

		private void AddMiniLeagueRoutes()
		{
			On("GET", "/miniLeague/current", c => new JObject { ["miniLeague"] = MiniLeague(c.User) });
			On("GET", "/miniLeague/join", c =>
			{
				UserState u = c.User;
				MiniGroupState old = store.MiniGroups.FirstOrDefault(x => x.groupId == u.miniLeagueGroup);
				if (old != null)
				{
					if (old.expireMicros <= Micros.Now())
					{
						throw new ApiError(ErrorType.NOT_TAKE_REWARD_PREVIOUS_MINI_LEAGUE_YET, "take the last reward first");
					}
					return new JObject { ["miniLeague"] = MiniLeague(u) };
				}
				if (u.miniLeagueTier == 0)
				{
					u.miniLeagueTier = 1;
				}
				int size = (int?)data.Server["miniLeagueGroupSize"] ?? 10;
				int days = (int?)data.Server["miniLeagueDays"] ?? 7;
				long now = Micros.Now();
				MiniGroupState g = store.MiniGroups.FirstOrDefault(x => x.tier == u.miniLeagueTier && x.members.Count < size && x.expireMicros > now);
				if (g == null)
				{
					g = new MiniGroupState { groupId = store.NextNum(), tier = u.miniLeagueTier, expireMicros = now + Micros.Day * days };
					store.MiniGroups.Add(g);
				}
				g.members.Add(u.userNum);
				u.miniLeagueGroup = g.groupId;
				u.miniLeaguePoint = 0;
				u.miniLeagueWin = 0;
				return new JObject { ["miniLeague"] = MiniLeague(u) };
			});
			On("GET", "/miniLeague/reward", c =>
			{
				UserState u = c.User;
				MiniGroupState g = store.MiniGroups.FirstOrDefault(x => x.groupId == u.miniLeagueGroup);
				if (g == null)
				{
					throw new ApiError(ErrorType.USER_NOT_IN_MINI_LEAGUE, "not in a mini league");
				}
				if (g.expireMicros > Micros.Now())
				{
					throw new ApiError(ErrorType.MINI_LEAGUE_NOT_FINISHED_YET, "mini league not finished yet");
				}
				int rank = MiniRanked(g).IndexOf(u) + 1;
				JObject reward = data.MiniLeagueReward(g.tier, rank);
				if (reward != null)
				{
					Give(u, reward);
				}
				int status = data.MiniLeagueStatus(g.tier, rank);
				if (status == 100)
				{
					u.miniLeagueTier = Math.Min(data.MiniLeagueTopTier(), u.miniLeagueTier + 1);
				}
				else if (status == 300)
				{
					u.miniLeagueTier = Math.Max(1, u.miniLeagueTier - 1);
				}
				g.members.Remove(u.userNum);
				u.miniLeagueGroup = 0;
				JObject rst = new JObject { ["miniLeague"] = MiniLeague(u) };
				if (reward != null)
				{
					rst["reward"] = reward;
				}
				return rst;
			});
		}
	}
}
