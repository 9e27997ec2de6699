/*
 * A wrapper that maps a statusEffect JSON key to one StatusEffect.
 */
using Newtonsoft.Json;

namespace BlackSurvival.Model
{
	public class StatusEffectStatus
	{
		[JsonProperty("statusEffect")]
		public StatusEffect statusEffect;
	}
}
