/*
 * Request lifecycle states, where every value after Sent counts as final.
 */
namespace Valvador.Http
{
	public enum HttpRequestStates
	{
		Unsent = 0,
		Sent,
		Done,
		Error,
		TimedOut,
		Aborted,
	}
}
