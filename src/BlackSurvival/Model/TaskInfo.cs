/*
 * A practice task definition with its rewards and clear count. Its title, description and goal
 * text come from localization keys built from taskNum.
 */
using Newtonsoft.Json;

namespace BlackSurvival.Model
{
	public class TaskInfo
	{
		[JsonProperty("tsn")]
		public int taskNum;

		[JsonProperty("gld")]
		public int gold;

		[JsonProperty("gem")]
		public int gem;

		[JsonProperty("obx")]
		public int offensiveSupplyBox;

		[JsonProperty("dbx")]
		public int deffensiveSupplyBox;

		[JsonProperty("ibx")]
		public int iceBox;

		[JsonProperty("lbx")]
		public int lightSupplyBox;

		[JsonProperty("rpt")]
		public int rankPoint;

		[JsonProperty("cct")]
		public int clearedCount;
		
		public string GetTitle()
		{
			// For taskNum 10101 the key is Game_Practice/10101/Title; the two methods below change
			// only the last segment.
			return LocalizationDB.Dynamic(string.Format("Game_Practice/{0}/Title", taskNum.ToString()));
		}

		public string GetDesc()
		{
			return LocalizationDB.Dynamic(string.Format("Game_Practice/{0}/Desc", taskNum.ToString()));
		}

		public string GetGoal()
		{
			return LocalizationDB.Dynamic(string.Format("Game_Practice/{0}/Goal", taskNum.ToString()));
		}
	}
}
