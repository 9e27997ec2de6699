/*
 * Carries a failed request's category, server error type, error action and message, as
 * RequestDelegate builds them for its callbacks.
 */
using BlackSurvival.Model;

public class RequestDelegateError
{
	public RequestDelegateErrorType type;
	public ErrorType errorType;
	public ErrorAction errorAction;
	public string message;

	public RequestDelegateError(RequestDelegateErrorType type, ErrorType errorType, ErrorAction errorAction, string message)
	{
		this.type = type;
		this.errorType = errorType;
		this.errorAction = errorAction;
		this.message = message;
	}
}
