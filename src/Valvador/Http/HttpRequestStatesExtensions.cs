/*
 * Treats Done, Error, TimedOut and Aborted as final, based on enum order.
 */
namespace Valvador.Http
{
	public static class HttpRequestStatesExtensions
	{
		public static bool IsFinal(this HttpRequestStates state)
		{
			return state > HttpRequestStates.Sent;
		}
	}
}
