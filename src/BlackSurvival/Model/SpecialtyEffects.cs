/*
 * Details of a triggered skill effect, formatted into one localized action-log line.
 */
using UnityEngine;

namespace BlackSurvival.Model
{
	public class SpecialtyEffects
	{
		public int skillId;

		public string enemyNickname;

		public float damage;

		public int fieldType;

		public int activateCount;

		public int percent;

		public string GetActionLog()
		{
			// The arguments fill {0} to {3} in order, and damage is floored, so 12.7 shows as 12.
			return string.Format(LocalizationDB.Dynamic(string.Format("외부스킬발동_{0}", skillId)), enemyNickname, Mathf.FloorToInt(damage), GameDB.fieldType.GetFieldName(fieldType), percent);
		}
	}
}
