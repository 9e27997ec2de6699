/*
 * Holds the mini league reward and status tables read from JSON under "reward" and "status" and
 * looks them up by tier and rank. Missing lists become empty, so lookups return null or NONE
 * instead of failing.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

public class MiniLeagueDB
{
    public readonly List<MiniLeagueReward> rewards;

    public readonly List<StatusRange> statusRanges;

    public MiniLeagueDB()
    {
        rewards = new List<MiniLeagueReward>();
        statusRanges = new List<StatusRange>();
    }

    public MiniLeagueDB(Model model)
    {
        rewards = model.rewards ?? new List<MiniLeagueReward>();
        statusRanges = model.statusRanges ?? new List<StatusRange>();
    }

    public MiniLeagueReward FindMiniLeagueReward(MiniLeagueTier tier, int rank)
    {
        // Returns the first reward of the tier whose rank range, as checked by IsInnerRank,
        // contains rank, or null when none does.
        return rewards.Find(data => data.tier == tier && data.IsInnerRank(rank));
    }

    public List<MiniLeagueReward> FindMiniLeagueRewards(MiniLeagueTier tier)
    {
        return rewards.FindAll(data => data.tier == tier);
    }

    public Goods FindTierTopReward(MiniLeagueTier tier)
    {
        // The top reward is the one covering rank 1; it is null when the tier has no such reward.
        MiniLeagueReward reward = FindMiniLeagueReward(tier, 1);
        return reward == null ? null : reward.rewardGoods;
    }

    public MiniLeagueStatus GetMiniLeagueStatus(MiniLeagueTier tier, int rank)
    {
        // Both ends are inclusive, e.g. a range of 1 to 10 covers both 1 and 10. If ranges
        // overlap, the first match wins; a rank outside every range of the tier gives NONE.
        StatusRange range = statusRanges.Find(data => data.tier == tier && data.startRank <= rank && rank <= data.endRank);
        return range == null ? MiniLeagueStatus.NONE : range.status;
    }

    /// <summary>
    /// One status band read from JSON keys "t", "sr", "er" and "s".
    /// </summary>
    public class StatusRange
    {
        [JsonProperty("t")]
        public MiniLeagueTier tier;

        [JsonProperty("sr")]
        public int startRank;

        [JsonProperty("er")]
        public int endRank;

        [JsonProperty("s")]
        public MiniLeagueStatus status;
    }

    public class Model
    {
        [JsonProperty("reward")]
        public List<MiniLeagueReward> rewards;

        [JsonProperty("status")]
        public List<StatusRange> statusRanges;
    }
}
