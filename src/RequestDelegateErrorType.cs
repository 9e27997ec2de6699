/// <summary>
/// RequestDelegate uses FAILED_REQUEST for transport or parse failures and FAILED_RESPONSE for
/// non-200 server codes.
/// </summary>
public enum RequestDelegateErrorType
{
	FAILED_REQUEST = 0,
	FAILED_RESPONSE,
}
