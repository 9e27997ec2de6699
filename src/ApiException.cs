/*
 * Exception that carries a failed API result's message, numeric code and ErrorAction.
 */
using System;

public class ApiException : Exception
{
	public int Code { get; private set; }

	public ErrorAction ErrorAction { get; private set; }

	public ApiException(ApiResultContainer res)
		: base(res.msg)
	{
		Code = res.code;
		ErrorAction = res.errorAction;
	}
}
