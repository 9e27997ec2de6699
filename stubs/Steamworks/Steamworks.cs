// Stand-in for Steamworks.NET: the transaction callback types; no Steam client runs, so no transaction is authorised.
namespace Steamworks
{
	public abstract class Callback
	{
	}

	public sealed class Callback<T> : Callback
	{
	}

	public struct MicroTxnAuthorizationResponse_t
	{
		public ulong m_ulOrderID;
		public byte m_bAuthorized;
	}
}
