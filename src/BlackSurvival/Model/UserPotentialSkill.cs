/*
 * A user's potential skill: its skill id, remaining time and a free-item flag.
 */
using Newtonsoft.Json;

namespace BlackSurvival.Model
{
	public class UserPotentialSkill
	{
		[JsonProperty("si")]
		public int skillId;

		[JsonProperty("rt")]
		public long remainTime;

		[JsonProperty("fi")]
		public bool freeItem;
	}
}
