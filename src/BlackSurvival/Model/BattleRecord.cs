/*
 * Lifetime battle statistics for a user, deserialized from short JSON keys; every count is an
 * integer, and averageRank is a float.
 */
using Newtonsoft.Json;

namespace BlackSurvival.Model
{
    public class BattleRecord
    {
        [JsonProperty("tb")]
        public int totalBattle;

        [JsonProperty("cb")]
        public int carnivBattle;

        [JsonProperty("rw")]
        public int rankWin;

        [JsonProperty("hrb")]
        public int highRankBattle;

        [JsonProperty("ck")]
        public int characterKill;

        [JsonProperty("dth")]
        public int death;

        [JsonProperty("hs")]
        public int hackingSuccess;

        [JsonProperty("ar")]
        public float averageRank;

        [JsonProperty("blp")]
        public int bestLeaguePoint;
    }
}
