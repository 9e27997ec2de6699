/*
 * Outcome of a request, taken from its status code or its failure kind.
 */
namespace Valvador.Http
{
	public enum HttpResultStates
	{
		None = 0,
		OK,
		Redirected,
		ClientError,
		ServerError,
		TimedOut,
		Aborted,
		Exception,
	}
}
