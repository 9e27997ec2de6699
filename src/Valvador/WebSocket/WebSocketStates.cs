/*
 * Lifecycle states of a WebSocket connection, numbered upward from Unsent at 0 to Closed.
 */
namespace Valvador.WebSocket
{
	public enum WebSocketStates
	{
		Unsent = 0,
		Connecting,
		Open,
		Closing,
		Closed,
	}
}
