/*
 * Runs an HTTP request as a coroutine on FrameDispatcher, optionally with a lobby loading
 * indicator, and turns the outcome into a typed result or a RequestDelegateError for the callback.
 * Transport failures and unparseable bodies become FAILED_REQUEST; a parsed body with a code other
 * than 200 becomes FAILED_RESPONSE, carrying the server's error type and action.
 */
using System;
using System.Collections;
using BlackSurvival.Model;
using UnityEngine;
using Valvador.Http;

public static class RequestDelegate
{
	public static void request(HttpRequest req)
	{
		// Fire-and-forget: no loading indicator and no callback.
		request<object>(req, false, null);
	}

	public static void request<T>(HttpRequest req, Action<RequestDelegateError, T> callback)
	{
		request<T>(req, true, callback);
	}

	public static void request<T>(HttpRequest req, bool showLoading, Action<RequestDelegateError, T> callback)
	{
		FrameDispatcher.Instance.StartCoroutine(Process<T>(req, showLoading, callback));
	}

	public static Coroutine requestCoroutine<T>(HttpRequest req, Action<RequestDelegateError, T> callback)
	{
		// No loading indicator; the returned Coroutine lets a caller yield until the callback has
		// run.
		return FrameDispatcher.Instance.StartCoroutine(Process<T>(req, false, callback));
	}

	private static IEnumerator Process<T>(HttpRequest req, bool showLoading, Action<RequestDelegateError, T> callback)
	{
		if (showLoading && LobbyUIManager.inst != null)
		{
			LobbyUIManager.inst.LoadingOn(req, 0.5f);
		}

		// Each MoveNext advances the request one step, with one frame yielded between steps until
		// it reports completion.
		while (req.MoveNext())
		{
			yield return null;
		}

		if (showLoading && LobbyUIManager.inst != null)
		{
			LobbyUIManager.inst.LoadingOff(req);
		}

		ArchLogger.Log("[API: RESULT] {0} {1} => {2} {3}", req.Method, req.Url, req.StatusCode, req.ResultState);

		RequestDelegateError err = null;
		T res = default(T);
		if (!req.ResultState.IsOK())
		{
			// Uses the exception message if there is one, otherwise the result state with the HTTP
			// status code.
			string message = req.Exception != null ? req.Exception.Message : string.Format("{0} ({1})", req.ResultState, req.StatusCode);
			err = new RequestDelegateError(RequestDelegateErrorType.FAILED_REQUEST, ErrorType.UNKNOWN_ERROR, ErrorAction.NONE, message);
		}
		else
		{
			ApiResultContainer<T> container = null;
			try
			{
				container = req.ResponseJson<ApiResultContainer<T>>();
			}
			catch (Exception e)
			{
				ArchLogger.Exception(e);
				err = new RequestDelegateError(RequestDelegateErrorType.FAILED_REQUEST, ErrorType.UNKNOWN_ERROR, ErrorAction.NONE, e.Message);
			}

			if (container != null)
			{
				CurrencyApi.CheckChangeCurrency(req.ResponseHeaders);

				if (container.code == 200)
				{
					// A successful response with null results still hands the callback a newly
					// created T, which needs a parameterless constructor.
					res = container.results != null ? container.results : (T)Activator.CreateInstance(typeof(T));
				}
				else
				{
					req.Tag = new ApiException(container);
					err = new RequestDelegateError(RequestDelegateErrorType.FAILED_RESPONSE, (ErrorType)container.code, container.errorAction, container.msg);
				}
			}
		}

		// Only errors with an action go to ApiErrorHandler; when it handles one, the coroutine
		// ends here and the callback never runs.
		if (err != null && err.errorAction != ErrorAction.NONE && ApiErrorHandler.OnServerError(err.errorType, err.errorAction, err.message))
		{
			yield break;
		}

		if (callback != null)
		{
			callback(err, res);
		}
	}
}
