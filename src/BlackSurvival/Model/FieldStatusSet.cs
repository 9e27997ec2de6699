/*
 * Holds one area skill effect, read from JSON as a skill id and a duration. Its name, text and
 * icon come from looking up that id in GameDB.skill on every access.
 */
namespace BlackSurvival.Model
{
	using Newtonsoft.Json;
	
	public class FieldStatusSet
	{
		/// <summary>
		/// dummy variable for status client edit..
		/// this column don't used on server
		/// 
		/// This variable help indicate that this status of character is new something 
		/// </summary>
		public bool activeNow = false;

		[JsonProperty(PropertyName = "ski")]
		public int skillId;
		
		[JsonProperty(PropertyName = "tml")]
		public float duration;
		
		/// <summary>
		/// Neither serialized nor cached, so each of the Get methods below repeats the lookup.
		/// </summary>
		[JsonIgnore]
		public SkillData skillData
		{
			get{ return GameDB.skill.Find(this.skillId); }
		}
		
		public string GetIconSprite()
		{
			return this.skillData.GetIconSprite();
		}

		public string GetName()
		{
			return this.skillData.GetName();
		}

		public string GetDesc()
		{
			return this.skillData.GetDesc();
		}
		
		public string GetDesc_Add()
		{
			return this.skillData.GetDescAdd();
		}

		/// <summary>
		/// Returns false with an empty string when the skill has no action log, so callers can skip
		/// logging with a single test.
		/// </summary>
		public bool GetActionLog(out string actionLog)
		{
			string skillActionLog = this.skillData.GetActionLog();
			if(string.IsNullOrEmpty(skillActionLog) == false)
			{
				actionLog = skillActionLog;
				return true;
			}

			actionLog = string.Empty;
			return false;
		}
	}
}
