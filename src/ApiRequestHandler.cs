/*
 * Sends every server reply through one funnel: Process hands an HttpRequest to the singleton,
 * which logs the body, unpacks the cod/msg/eac/rst envelope and returns the typed result, or null
 * once the failure has been handled. Transport failures go to HandleHttpError and server error
 * codes go to HandleErrorAction. Nearly every failure ends in a popup whose confirm returns to the
 * title scene. Session state lives in shared request headers. InitSessionHeader writes them, and a
 * successful login result rewrites them so later requests carry the new session.
 */
using Valvador.Http;
using System;
using UnityEngine;

public class ApiResultContainer
{
	[Newtonsoft.Json.JsonProperty("cod")]
	public int code;

	public string msg;

	[Newtonsoft.Json.JsonProperty("eac")]
	public ErrorAction errorAction;
}

public class ApiResultContainer<T> : ApiResultContainer
{
	[Newtonsoft.Json.JsonProperty("rst")]
	public T results;
}

public class ApiRequestHandler : SingletonMonoBehaviour<ApiRequestHandler>
{
	/// <summary>
	/// Runs once before the class is first used, so the Accept header is in place before any
	/// request goes through this handler.
	/// </summary>
	static ApiRequestHandler()
	{
		HttpRequestFactory.SetHeader("Accept", "*/*");
	}

	/// <summary>
	/// The defaults (shard 0, no key) give a pre-login session, and HandleLoginResult calls this
	/// again with the server's values. The session model becomes JSON, then UTF-8 bytes, then
	/// Base64, so it fits in a single header value.
	/// </summary>
	public static void InitSessionHeader(int shardNum = 0, string sessionKey = null)
	{
		Uri _uri = new Uri(ApiConstants.RootHttpsUrl);
		BlackSurvival.Model.Session _param = BlackSurvival.Model.Session.Create(shardNum, sessionKey);
		string json = Newtonsoft.Json.JsonConvert.SerializeObject(_param);
		ArchLogger.Log("Session => {0}", json);
		json = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(json));

		HttpRequestFactory.SetHeader("User-Agent", "BlackSurvival/" + _param.appVersion);
		// Scoped to the API host taken from RootHttpsUrl, unlike the Accept and User-Agent
		// headers, which are set without a host.
		HttpRequestFactory.SetHeader(_uri.Host, "X-Bs-Session", json);
	}

	#region Process

	/// <summary>
	/// Needs the singleton instance to exist. Returns null on every failure, after the error has
	/// been shown, so callers must null-check the result.
	/// </summary>
	public static T Process<T>(HttpRequest req) where T : class
	{
		return Instance._Process<T>(req, null);
	}
	
	/// <summary>
	/// A non-null errorCallback replaces the default handling for server error codes only;
	/// transport and parse failures still show their own popups.
	/// </summary>
	public static T Process<T>(HttpRequest req, Action errorCallback) where T : class
	{
		return Instance._Process<T>(req, errorCallback);
	}

	#endregion

	#region Singleton

	protected override void OnAwakeSingleton()
	{
		
	}

	protected override void OnDestroySingleton()
	{
	}

	private static string LogColorful(string _Log)
	{
		return _Log;
	}

	#endregion

	#region Handle Result

	private T _Process<T>(HttpRequest req, Action errorCallback) where T : class
	{
		ArchLogger.Log("<color=#00FF7F>[API: RESULT]</color> " + req.ResponseText);

		if (req.ResultState.IsOK())
		{
			ApiResultContainer<T> _container;

			try
			{
				_container = req.ResponseJson<ApiResultContainer<T>>();
			}
			catch (Exception e)
			{
				ArchLogger.Warning("HttpRequest json exception : method={0}, url={1}, resultType={2}, responseText={3}", req.Method, req.Url, typeof(T).Name, req.ResponseText);
				ArchLogger.Exception(e);
				OnUnhandledException();
				return null;
			}

			// Only cod 200 counts as success. Any other code takes the error path, even when the
			// HTTP status itself was OK.
			if (_container.code == 200)
			{
				if (_container.results == null)
				{
					// An empty rst becomes a fresh T, so success never returns null. This needs a
					// public parameterless constructor on T, which is why the result classes
					// declare empty ones.
					_container.results = Activator.CreateInstance<T>();
				}

				// The session header is refreshed before returning, so the caller's next request
				// already carries the new shard and session key.
				if (typeof(T) == typeof(UserApi.LoginResult))
				{
					HandleLoginResult(_container.results as UserApi.LoginResult);
				}

				return _container.results;
			}

			ArchLogger.Warning("code={0}, msg={1}, errorAction={2}", _container.code, _container.msg, _container.errorAction);

			// Lets the caller read the failed envelope from the request after null comes back.
			req.Tag = new ApiException(_container);

			if (errorCallback != null)
			{
				errorCallback();
			}
			else
			{
				// The numeric cod value is reused as the ErrorType.
				HandleErrorAction((BlackSurvival.Model.ErrorType)_container.code, _container.errorAction, _container.msg);
			}
		}
		else
		{
			HandleHttpError(req);
		}

		return null;
	}
	private void HandleLoginResult(UserApi.LoginResult loginResult)
	{
		InitSessionHeader(loginResult.session.shardNum, loginResult.session.sessionKey);
	}
	private void HandleErrorAction(BlackSurvival.Model.ErrorType errorType, ErrorAction errorAction, string msg)
	{
		Debug.Log("[HandleErrorAction] :: " + errorAction + " || " + msg);
		// An ErrorAction value not listed here shows no popup and does nothing.
		switch (errorAction)
		{
			case ErrorAction.NONE:
				// In game, the tutorial and non-tutorial branches show the same popup and both
				// return to title.
				if (GlobalData.IsLoadedScene(SceneName.Ingame))
				{
					if (GlobalData.isTutorial == true)
					{
						PopUpControl.inst.Error(LocalizationDB.Dynamic("알림"), msg, delegate { GoToTitleScene(); });
					}
					else
					{
						PopUpControl.inst.Error(LocalizationDB.Dynamic("알림"), msg, delegate { GoToTitleScene(); });
					}
				}
				else
				{
					switch (errorType)
					{
						case BlackSurvival.Model.ErrorType.APACHE_ERROR:
							// This error quits the application instead of returning to title.
							PopUpControl.inst.Error(LocalizationDB.Dynamic("알림"), msg, () => GlobalData.Quit());
							break;
						case BlackSurvival.Model.ErrorType.UNKNOWN_ERROR:
							PopUpControl.inst.Error(LocalizationDB.Dynamic("알림"), msg, delegate { GoToTitleScene(); });
							break;
						case BlackSurvival.Model.ErrorType.INVALID_BATTLE_ROOM_KEY:
							{
								// The popup has no callback, so the player stays in the current
								// scene after the socket is closed.
								if (Ingame_Socket.Instance != null)
									Ingame_Socket.Instance.DestroySocket(0);
								PopUpControl.inst.Error(LocalizationDB.Dynamic("알림"), msg);
								break;
							}
						default:
							// Only while the waiting room panel is active is the error type name
							// used as the popup title and the confirm sent to the title scene.
							if (Lobby_Panel<LobbyWaitingRoom>.Instance != null && Lobby_Panel<LobbyWaitingRoom>.Instance.gameObject.activeSelf)
								PopUpControl.inst.Error(errorType.ToString(), msg, () => GlobalData.LoadTitleScene());
							else
								PopUpControl.inst.Error(LocalizationDB.Dynamic("알림"), msg);
							break;
					}
				}
				break;
			case ErrorAction.LOGIN:
				Login(errorType, msg);
				break;
			case ErrorAction.FORCEUPDATE:
				ForceUpdate(msg);
				break;
			case ErrorAction.BATTLE_RESUME:
				ApiErrorHandler.RejoinBattle();
				break;
		}
	}
	private void HandleHttpError(HttpRequest req)
	{
		// Redirect, client error and abort share OnUnhandledException with the status code in the
		// title. Server errors and timeouts get their own messages.
		switch (req.ResultState)
		{
			case HttpResultStates.Redirected:
				ArchLogger.Warning("HttpRequest redirected : method={0}, url={1}", req.Method, req.Url);
				OnUnhandledException(req.StatusCode.ToString());
				break;
			case HttpResultStates.ClientError:
				ArchLogger.Warning("HttpRequest client error : method={0}, url={1}, statusCode={2}, responseText={3}", req.Method, req.Url, req.StatusCode, req.ResponseText);
				OnUnhandledException(req.StatusCode.ToString());
				break;
			case HttpResultStates.ServerError:
				ArchLogger.Warning("HttpRequest server error : method={0}, url={1}, statusCode={2}, responseText={3}", req.Method, req.Url, req.StatusCode, req.ResponseText);
				OnServerError();
				break;
			case HttpResultStates.Aborted:
				ArchLogger.Warning("HttpRequest aborted : method={0}, url={1}", req.Method, req.Url);
				OnUnhandledException(req.StatusCode.ToString());
				break;
			case HttpResultStates.TimedOut:
				ArchLogger.Log("HttpRequest timed out : method={0}, url={1}", req.Method, req.Url);
				OnTimedOut();
				break;
			case HttpResultStates.Exception:
				ArchLogger.Warning("HttpRequest exception : method={0}, url={1}", req.Method, req.Url);
				// With no exception object the method returns after logging, and no popup appears.
				// Otherwise OnUnhandledException and OnExceptionError both run.
				if (req.Exception == null)
				{
					UnityEngine.Debug.Log("[Exception] = Null");
					return;
				}
				ArchLogger.Exception(req.Exception);
				OnUnhandledException(req.StatusCode.ToString());
				OnExceptionError();
				break;
			default:
				UnityEngine.Debug.Log("[CHECK DEBUG HANDLE HTTP ERROR]");
				break;
		}
	}
	private void Login(BlackSurvival.Model.ErrorType errorType, string msg)
	{
		// On the title scene the confirm retries start-up instead of reloading the scene.
		if (GlobalData.IsLoadedScene(SceneName.Title))
		{
			PopUpControl.inst.Error(LocalizationDB.Dynamic("알림"), LocalizationDB.Dynamic("로그인 실패"), delegate { ReTryLogin(); });
		}
		else if (errorType == BlackSurvival.Model.ErrorType.SESSION_EXPIRED)
		{
			PopUpControl.inst.Error(LocalizationDB.Dynamic("알림"), LocalizationDB.Dynamic("서버와 세션이 만료"), delegate { GoToTitleScene(); });
		}
		else
		{
			PopUpControl.inst.Error(LocalizationDB.Dynamic("알림"), LocalizationDB.Dynamic("로그인 실패"), delegate { GoToTitleScene(); });
		}
	}
	private void ForceUpdate(string msg)
	{
		// A null or empty server message falls back to the localized update text. The confirm
		// opens the store and does not change scene.
		if (string.IsNullOrEmpty(msg))
		{
			msg = LocalizationDB.Dynamic("새로운 버전으로 업데이트가 필요합니다.");
		}

		PopUpControl.inst.Error(LocalizationDB.Dynamic("알림"), msg,
			delegate
			{
				GameUtil.OpenStore();
			});
	}
	private void OnTimedOut()
	{
		PopUpControl.inst.Error(LocalizationDB.Dynamic("요청 시간 초과"), LocalizationDB.Dynamic("서버 요청이 실패했습니다.\\n네트워크 상태를 점검해주세요."), delegate { GoToTitleScene(); });
	}
	private void OnServerError()
	{
		PopUpControl.inst.Error(LocalizationDB.Dynamic("서버 에러"), LocalizationDB.Dynamic("서버 요청이 실패했습니다.\\n네트워크 상태를 점검해주세요."), delegate { GoToTitleScene(); });
	}
	private void OnExceptionError()
	{
		//에러코드 팝업 
		PopUpControl.inst.Error(LocalizationDB.Dynamic("네트워크 오류"), LocalizationDB.Dynamic("서버 요청이 실패했습니다.\\n네트워크 상태를 점검해주세요."), delegate { GoToTitleScene(); });
	}
	/// <summary>
	/// With no status code the title uses the fixed [404] prefix; otherwise the code is put in
	/// front, e.g. 403 gives "403 : OnUnhandledException".
	/// </summary>
	private void OnUnhandledException(string statusCode = "")
	{
		//에러코드 팝업 
		if (string.IsNullOrEmpty(statusCode))
			PopUpControl.inst.Error("[404]OnUnhandledException", LocalizationDB.Dynamic("통신 에러가 발생했습니다"), delegate { GoToTitleScene(); });
		else
			PopUpControl.inst.Error(statusCode + " : OnUnhandledException", LocalizationDB.Dynamic("통신 에러가 발생했습니다"), delegate { GoToTitleScene(); });
	}

	#region HandleErrorAction Helpers

	private void ReTryLogin()
	{
		// Does nothing once the scene has moved away from Title.
		if (GlobalData.IsLoadedScene(SceneName.Title))
			MonoBehaviourInstance<SceneTitle>.Instance.InitApp();
	}
	private void GoToTitleScene()
	{
		if (SoundManager.Instance != null)
			SoundManager.Instance.GetFx().StopSoundBGM();

		// When already on title, the app is re-initialized in place instead of the scene being
		// loaded again.
		if (GlobalData.IsLoadedScene(SceneName.Title))
			MonoBehaviourInstance<SceneTitle>.Instance.InitApp();
		else
			GlobalData.LoadScene(SceneName.Title);
	}

	#endregion
	#endregion
}
