/*
 * Result values that a skill effect produced, read from short JSON keys: damage, stamina and
 * health changes, granted items and stat bonuses.
 */
using Newtonsoft.Json;

namespace BlackSurvival.Model
{
	public class SkillEffectResult
	{
		[JsonProperty("csp")]
		public readonly int specialty;


		[JsonProperty("isp")]
		public readonly int itemSpecialty;

		[JsonProperty("pdv")]
		public readonly float plusDamageValue;

		[JsonProperty("mdv")]
		public readonly float minusDamageValue;

		[JsonProperty("msv")]
		public readonly float minusStaminaValue;

		[JsonProperty("phv")]
		public float plusHealthValue;

		[JsonProperty("pit")]
		public int plusItemType;

		[JsonProperty("piq")]
		public int plusItemQuantity;

		[JsonProperty("psa")]
		public float plusStatAttackValue;

		[JsonProperty("psd")]
		public float plusStatDefenseValue;

		/// <summary>
		/// A specialty of 0 means no skill, so null is returned without a database lookup.
		/// </summary>
		public SkillData skillData
		{
			get
			{
				if (specialty == 0)
				{
					return null;
				}
				return GameDB.skill.Find(specialty);
			}
		}
	}
}
