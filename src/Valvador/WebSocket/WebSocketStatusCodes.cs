/*
 * Close status codes of a WebSocket connection, holding the protocol's numeric values from 1000 to
 * 1011.
 */
namespace Valvador.WebSocket
{
	public enum WebSocketStatusCodes
	{
		NormalClosure = 1000,
		EndpointUnavailable = 1001,
		ProtocolError = 1002,
		InvalidMessageType = 1003,
		Empty = 1005,
		AbnormalClosure = 1006,
		InvalidPayloadData = 1007,
		PolicyViolation = 1008,
		MessageTooBig = 1009,
		MandatoryExtension = 1010,
		InternalServerError = 1011,
	}
}
