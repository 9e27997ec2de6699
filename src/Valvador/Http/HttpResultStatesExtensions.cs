/*
 * Reports success only for OK, so Redirected and every error count as failure.
 */
namespace Valvador.Http
{
	public static class HttpResultStatesExtensions
	{
		public static bool IsOK(this HttpResultStates state)
		{
			return state == HttpResultStates.OK;
		}
	}
}
