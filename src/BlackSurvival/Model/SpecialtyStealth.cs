/*
 * An action result carrying the time at which stealth expires.
 */
namespace BlackSurvival.Model
{
	public class SpecialtyStealth : ActionResult
	{
		public float stealthExpireAt;
	}
}
