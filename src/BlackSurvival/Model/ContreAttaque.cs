/*
 * An action result holding the expiry and remaining seconds for ContreAttaque.
 */
namespace BlackSurvival.Model
{
	public class ContreAttaque : ActionResult
	{
		public float ContreAttaqueExpiredSec;

		public float ContreAttaqueRemainSec;
	}
}
