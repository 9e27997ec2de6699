/*
 * A status effect read from short JSON keys, whose display text, icon and atlas all come from the
 * SkillData found by skillId.
 */
using Newtonsoft.Json;

namespace BlackSurvival.Model
{
	public class StatusEffect
	{
		[JsonProperty("ski")]
		public int skillId;

		[JsonProperty("stk")]
		public int stack;

		[JsonProperty("stm")]
		public int maxStack;

		[JsonProperty("gdf")]
		public float duration;

		[JsonProperty("usd")]
		public bool isDuration;

		/// <summary>
		/// Unlike the other skill lookups here, this one has no zero check, and every getter below
		/// repeats the lookup on each call.
		/// </summary>
		public SkillData skillData
		{
			get
			{
				return GameDB.skill.Find(skillId);
			}
		}

		public string GetIconSprite()
		{
			return skillData.GetIconSprite();
		}

		public string GetAtlas()
		{
			return skillData.GetAtlas();
		}

		public string GetName()
		{
			return skillData.GetName();
		}

		public string GetDesc()
		{
			return skillData.GetDesc();
		}

		public string GetDesc_Add()
		{
			return skillData.GetDescAdd();
		}

		public string GetActionLog()
		{
			return skillData.GetActionLog();
		}
	}
}
