/*
 * A user's accumulated battle statistics, keyed by userNum and mapped from short JSON keys.
 */
using Newtonsoft.Json;

namespace BlackSurvival.Model
{
	public class UserRecord
	{
		[JsonProperty("unm")]
		public int userNum;

		[JsonProperty("btl")]
		public int battle;

		[JsonProperty("hrr")]
		public int highRankRate;

		[JsonProperty("avg")]
		public int averageRank;

		[JsonProperty("win")]
		public int win;

		[JsonProperty("hss")]
		public int hackingSuccess;

		[JsonProperty("ckl")]
		public int characterKill;

		[JsonProperty("dea")]
		public int death;

		/// <summary>
		/// Only fieldShift is a long; the other counters are all int.
		/// </summary>
		[JsonProperty("fst")]
		public long fieldShift;

		[JsonProperty("cps")]
		public int characterPurchase;
	}
}
