/*
 * A roulette reward as received in JSON: an amount, its reward type, and ctc.
 */
using Newtonsoft.Json;

namespace BlackSurvival.Model
{
	public class RouletteReward
	{
		[JsonProperty("amt")]
		public int amount;

		[JsonProperty("rrt")]
		public RouletteRewardType rouletteRewardType;

		[JsonProperty("ctc")]
		public int ctc;
	}
}
