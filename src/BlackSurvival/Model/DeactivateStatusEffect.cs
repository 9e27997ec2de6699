/*
 * Carries only a skillId, naming a status effect by its skill.
 */
namespace BlackSurvival.Model
{
	public class DeactivateStatusEffect
	{
		public int skillId;
	}
}
