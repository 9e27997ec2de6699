/*
 * The rewards granted for one task: gold, gems and rank points.
 */
using Newtonsoft.Json;

namespace BlackSurvival.Model
{
	public class TaskReward
	{
		[JsonProperty("tsn")]
		public int taskNum;

		[JsonProperty("gld")]
		public int gold;

		[JsonProperty("gem")]
		public int gem;

		[JsonProperty("rpt")]
		public int rankPoint;
	}
}
