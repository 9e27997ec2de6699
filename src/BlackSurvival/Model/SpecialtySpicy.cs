/*
 * An action result carrying a stealthExpireAt time, laid out like SpecialtyStealth.
 */
namespace BlackSurvival.Model
{
	public class SpecialtySpicy : ActionResult
	{
		/// <summary>
		/// 은신 해제 시 시간
		/// </summary>
		public float stealthExpireAt;
	}
}
