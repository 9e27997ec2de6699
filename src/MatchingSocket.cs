/*
 * Runs the lobby's matchmaking connection over a WebSocket. An HTTP request first obtains a server
 * address and a battle seat key, then Connect opens the socket and sends EnterMatching. Each
 * request gets an id and waits in the requests list until a response with the same id arrives. A
 * Ping coroutine keeps the link alive and watches the oldest pending request. A MatchingComplete
 * notification hands the room to a new in-game socket and destroys this object. matchingStatus
 * coordinates entering, exiting and matching so that a late notification or a late exit timer does
 * not undo the other.
 */
using BlackSurvival.Model;
using Valvador.WebSocket;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MatchingSocket : MonoBehaviour
{
    /// <summary>
    /// Callbacks receive a null result on failure, so every handler below treats null as the error
    /// path.
    /// </summary>
    protected delegate void Response<T>(MatchingRequest req, T result = null) where T : class;
    /// <summary>
    /// Seconds that _Connect waits for OnOpen before it gives up.
    /// </summary>
    float connectionTimeOut = 5;
    string battleSeatKey;
    WebSocket ws;
    MatchingSocketState state;
    Exception lastException;
    /// <summary>
    /// Requests that were sent and are still waiting, in send order. OnResponse removes them, and
    /// ReleaseWebSocket replaces the list.
    /// </summary>
    List<MatchingRequest> requests = new List<MatchingRequest>();

    public enum MatchingSocketState
    {
        Unconnected,
        Connecting,
        Connected,
        Closing,
        Closed
    }

    MatchingStatus _matchingStatus;
    /// <summary>
    /// Every change is logged, which makes the Matching, WaitingExit, Exited and Matched
    /// transitions traceable.
    /// </summary>
    MatchingStatus matchingStatus
    {
        get
        {
            return this._matchingStatus;
        }
        set
        {
            ArchLogger.Debug("Change Matching Status: {0}", value);
            this._matchingStatus = value;
        }
    }

    public void OnRequestTimeout()
    {
        // Closing also destroys this object, and the popup's callback reloads the title scene.
        ArchLogger.Debug("[MatchingSocket] Timeout");
        this.Close();
        PopUpControl.inst.Error(LocalizationDB.Dynamic("알림"), LocalizationDB.Dynamic("서버와 접속이 끊겨 게임을 재시작합니다."), GlobalData.LoadTitleScene);
    }


    const float PING_INTERVAL = 5f;
    IEnumerator Ping()
    {
        // The chain ends quietly once the socket is no longer Connected, and ReleaseWebSocket sets
        // that state on every close.
        if (this.state != MatchingSocketState.Connected)
        {
            yield break;
        }

        if (this.requests.Count > 0)
        {
            // Only the oldest pending request is checked. With PING_INTERVAL 5, a request still
            // unanswered after 5000 ms ends the connection.
            if (this.requests[0].Elasped.TotalMilliseconds > PING_INTERVAL * 1000f)
            {
                OnRequestTimeout();
                yield break;
            }
        }

        // The ping's reply needs no handling. It only keeps a request in flight for the check
        // above.
        Send<object>(Req("Ping"), (MatchingRequest req, object res) =>
        {

        });


        yield return new WaitForSeconds(PING_INTERVAL);
        // Each run starts a fresh coroutine rather than looping, so exactly one ping is sent about
        // every five seconds.
        StartCoroutine(Ping());
    }

    /// <summary>
    /// 일반 매칭에 입성 (일반모드)
    /// </summary>
    /// <param name="userNum"></param>
    /// <param name="battleOption"></param>
    public void EnterNormalMatching(long userNum, int rankPoint, BattleOptionParam battleOption, int difficulty)
    {
        var httpRequest = IngameApi.RequestMatchingNormal(battleOption);
        // Any HTTP failure turns off the loading cover, reports the server error and closes the
        // socket object.
        RequestDelegate.request<IngameApi.IngameRequestResult>(httpRequest, (err, res) =>
        {
            if (err != null)
            {
                ArchLogger.Debug("[EnterNormalMatching] failed");
                LobbyUIManager.inst.LoadingOff();
                ApiErrorHandler.OnServerError(err.errorType, err.errorAction, err.message);
                Close();
                return;
            }

            //Lobby Setting
            Lobby.inst.lobby.IsChatRestricted = res.isChatRestricted;
            // The seat key is kept because JoinMatchedRoom later passes it to the in-game socket.
            this.battleSeatKey = res.ingameServerInfo.battleSeatKey;

            // Sending waits for the connect callback, because Send fails immediately when the
            // socket is not Open.
            this.Connect(res.ingameServerInfo.address, () =>
            {
                var ms = new MatchingParam(userNum, rankPoint, PlayMode.NORMAL, difficulty, res.ingameServerInfo.battleSeatKey);
                Send<object>(Req("EnterMatching", "matchingParam", ms), (MatchingRequest request, object result) =>
                {
                    if (result == null)
                    {
                        // A null result arrives when the socket was not open, when the request
                        // never finished, or when the reply carried no result.
                        HandleError(request, "EnterNormalMatching");
                        return;
                    }

                    HandleEnter(PlayMode.NORMAL);
                });
            });
        });
    }

    /// <summary>
    /// 일반 매칭에 입성 (랭크모드)
    /// </summary>
    public void EnterRankMatching(long userNum, int rankPoint, BattleOptionParam battleOption)
    {
        var httpRequest = IngameApi.RequestMatchingRank(battleOption);
        RequestDelegate.request<IngameApi.IngameRequestResult>(httpRequest, (err, res) =>
        {
            if (err != null)
            {
                ArchLogger.Debug("[EnterRankMatching] failed");
                LobbyUIManager.inst.LoadingOff();
                ApiErrorHandler.OnServerError(err.errorType, err.errorAction, err.message);
                Close();
                return;
            }

            //Lobby Setting
            Lobby.inst.lobby.IsChatRestricted = res.isChatRestricted;
            this.battleSeatKey = res.ingameServerInfo.battleSeatKey;

            this.Connect(res.ingameServerInfo.address, () =>
            {
                // Rank matching always passes 0 as the difficulty.
                var ms = new MatchingParam(userNum, rankPoint, PlayMode.RANK, 0, res.ingameServerInfo.battleSeatKey);
                Send<object>(Req("EnterMatching", "matchingParam", ms), (MatchingRequest request, object result) =>
                {
                    if (result == null)
                    {
                        HandleError(request, "EnterMatching");
                        return;
                    }

                    HandleEnter(PlayMode.RANK);
                });
            });
        });
    }

    public void ExitMatching(Action callback)
    {
        ArchLogger.Debug("[MatchingSocket.ExitMatching]");

        // Exit is allowed only from the Matching state. Any other state returns at once without
        // touching the server.
        if (matchingStatus != MatchingStatus.Matching)
        {
            ArchLogger.Warning("[MatchingSocket.ExitMatching] MatchingStatus is 'Matching'");
            return;
        }

        // WaitingExit marks an exit in progress. A MatchingComplete notification that arrives now
        // still wins and moves the status to Matched.
        matchingStatus = MatchingStatus.WaitingExit;

        LobbyUIManager.inst.LoadingOn(); //로딩중 뚜껑
        Send<object>(Req("ExitMatching"), (MatchingRequest request, object result) =>
        {
            if (result == null)
            {
                LobbyUIManager.inst.LoadingOff(); //로딩중 뚜껑
                HandleError(request, "ExitMatching");
                return;
            }

            StartCoroutine(DelayExit(callback));
        });
    }

    IEnumerator DelayExit(Action callback)
    {
        // The one-second delay gives a match that is already completing time to arrive before the
        // exit is committed.
        yield return new WaitForSeconds(1);

        // For example, if MatchingComplete arrived during the delay, the status is Matched and the
        // exit stops here.
        if (matchingStatus != MatchingStatus.WaitingExit)
        {
            ArchLogger.Debug("ExitMatching - Blocked by {}", matchingStatus);

            yield break;
        }

        // 일정 딜레이 이후에 퇴장상태로 변경
        ArchLogger.Debug("ExitMatching - After 1 Sec");
        matchingStatus = MatchingStatus.Exited;
        // Close destroys this object, but the callback still runs afterwards through the HTTP
        // request started below.
        Close();

        //server에게 running battle check api 호출
        CheckServerExitStatus(callback);
    }

    void CheckServerExitStatus(Action callback)
    {
        LobbyUIManager.inst.LoadingOn(); //로딩중 뚜껑
        var httpRequest = LobbyApi.checkRunningBattle();
        // The callback runs only when the running-battle check succeeds. An error is logged, and
        // the caller is never notified.
        RequestDelegate.request<object>(httpRequest, (err, res) =>
        {
            LobbyUIManager.inst.LoadingOff(); //로딩중 뚜껑

            if (err != null)
            {
                ArchLogger.Error(err.message);
                return;
            }

            if (callback != null)
                callback();
        });
    }

    public void HandleEnter(PlayMode playMode)
    {
        // The status is set before the UI is opened, so an ExitMatching call from the waiting
        // screen passes its Matching check.
        this.matchingStatus = MatchingStatus.Matching;
        if (Lobby_Panel<Lobby_WaitingMatch>.Instance.IsWaiting())
        {
            ArchLogger.Error("[Lobby_WaitRoom] already waiting status in lobby");
        }

        ArchLogger.DebugHighlight("[MatchingSocket.HandleEnter] PLAY MODE  = {0}", playMode.ToString());


        Lobby_WaitingMatch.inst.open();
        Lobby_WaitingMatch.inst.OnStartWaiting(playMode);

        Lobby_WaitingBonus.inst.open();
        // The bonus timer counts from the local clock at the moment matching is entered.
        Lobby_WaitingBonus.inst.StartTimer(DateTime.Now, Lobby_WaitingMatch.inst.ShowRewardDesc);

        BigPopupControl.inst.close();
        LobbyUIManager.inst.LoadingOff(); //로딩중 뚜껑
    }

    public void HandleError(MatchingRequest req, string command)
    {
        LobbyUIManager.inst.LoadingOff(); //로딩중 뚜껑

        // The listed codes show a plain alert. Any other code shows the request's exception text,
        // or the raw code when there is none.
        switch ((MatchingError)req.getCode())
        {
            case MatchingError.InvalidMatchingMode:
            case MatchingError.AlreadyJoinedMatching:
            case MatchingError.EmptyMatchingToken:
            case MatchingError.InvalidCommand:
            case MatchingError.NotMatchingUser:
            case MatchingError.Unknown:
                PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("서버에 접속할 수 없습니다"));
                break;
            default:
                PopUpControl.inst.Error(req.Exception != null ? req.Exception.ToString() : req.getCode().ToString(), LocalizationDB.Dynamic("서버에 접속할 수 없습니다"), null);
                break;
        }
        // The code is logged and the socket object closed in both cases, so every error ends the
        // matching session.
        Singleton<EventLogger>.inst.LogMatchingSocketError(((MatchingError)req.getCode()).ToString());
        Close();
    }

    /// <summary>
    /// Awake, a successful _Connect, and ReleaseWebSocket are the only places that set this. A
    /// closed socket therefore reads as null through inst.
    /// </summary>
    static MatchingSocket Instance = null;
    public static MatchingSocket inst
    {
        get
        {
            return MatchingSocket.Instance;
        }
    }

    void Awake()
    {
        MatchingSocket.Instance = this;
        this.matchingStatus = MatchingStatus.Idle;
    }

    void OnNotification(WebSocketMessage msg)
    {
        ArchLogger.Debug("[MatchingSocket] Notification: {0}", msg.method);
        switch (msg.method)
        {
            case "MatchingComplete":
                // An exit that has already committed ignores a late match.
                if (this.matchingStatus == MatchingStatus.Exited)
                {
                    return;
                }

                // An exit still pending during its delay is overridden. Its loading cover is
                // removed because the match proceeds instead.
                if (this.matchingStatus == MatchingStatus.WaitingExit)
                {
                    LobbyUIManager.inst.LoadingOff();
                }

                this.matchingStatus = MatchingStatus.Matched;
                JoinMatchedRoom(ParseNotificationParam<MatchingResult>(msg));
                break;
            // The method returns without acting on this notification.
            case "NoBattleHost":
                //게임서버가 응답이 없을때
                //이미 체크중이므로 nop;
                return;
        }
    }

    //매칭이 완료되어 게임서버에 접속
    public void JoinMatchedRoom(MatchingResult result)
    {
        // The matched room is handed to a newly created in-game socket together with the saved
        // seat key, and this socket then closes.
        GlobalData.CreateSocket("Ingame_Socket_Matched").JoinMatchedRoom(false, Lobby.inst.user.PlayUser.userNum, result.roomKey, result.host, this.battleSeatKey);
        this.Close();
    }

    protected void Connect(String url, Action onConnect = null)
    {
        if (this.state == MatchingSocketState.Connected)
        {
            // An existing connection is released but not destroyed, so this object can reconnect
            // in place.
            ReleaseWebSocket(true);
        }

        StartCoroutine(_Connect(url, onConnect));
    }

    IEnumerator _Connect(String url, Action onConnect)
    {
        this.state = MatchingSocketState.Connecting;
        this.ws = new WebSocket();

        //콜백 연결
        ws.OnOpen += OnOpen;
        ws.OnMessage += OnMessage;
        ws.OnBinary += OnBinary;
        ws.OnError += OnError;
        // Only OnOpen moves the state forward to Connected, which is what ends the wait loop
        // below.
        ws.OnClose += OnClose;

        //개봉!
        ws.Open(url);

        yield return null;

        // Time is added up from frame deltas. With connectionTimeOut 5, the loop breaks on the
        // first frame that takes the total past 5 seconds.
        float connectingTime = 0;
        bool isTimedOut = false;

        while (state == MatchingSocketState.Connecting)
        {
            yield return null;
            connectingTime += Time.deltaTime;
            if (connectingTime > this.connectionTimeOut)
            {
                isTimedOut = true;
                break;
            }
        }

        if (isTimedOut)
        {
            this.Close();
            PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("서버에 접속할 수 없습니다"));
            yield break;
        }

        // 싱글톤 인스턴스 변수에 생성된 소켓 객체 대입
        MatchingSocket.Instance = this;
        // Ping starts only when a connect callback was supplied, so a connection made without one
        // is never pinged.
        if (onConnect != null)
        {
            onConnect();
            StartCoroutine(Ping());
        }
    }

    void OnOpen(WebSocket sender)
    {
        this.state = MatchingSocketState.Connected;
    }

    void OnMessage(WebSocket sender, String message)
    {
        WebSocketMessage res = JsonConvert.DeserializeObject<WebSocketMessage>(message);
        // The raw text is kept so that ParseNotificationParam can deserialize it again with a
        // typed param.
        res.json = message;
        // Notifications go to OnNotification, and everything else is treated as a reply matched by
        // id.
        if (res.IsNotification)
        {
            OnNotification(res);
        }
        else
        {
            OnResponse(res);
        }
    }

    void OnBinary(WebSocket sender, byte[] binary)
    {
        try
        {
            // Binary frames are gzip data that decompresses to the same JSON text that OnMessage
            // handles.
            using (System.IO.MemoryStream inputStream = new System.IO.MemoryStream(binary, false),
    outputStream = new System.IO.MemoryStream())
            {
                using (var gzip = new ICSharpCode.SharpZipLib.GZip.GZipInputStream(inputStream))
                {
                    // Decompression reads in 8 KB chunks until Read returns 0.
                    var buffer = new byte[8192];
                    int l;
                    while ((l = gzip.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        outputStream.Write(buffer, 0, l);
                    }
                }

                //압축해제성공하면, onMessage 처리한다.
                this.OnMessage(sender, System.Text.Encoding.UTF8.GetString(outputStream.GetBuffer(), 0, (int)outputStream.Length));
            }
        }
        catch (Exception e)
        {
            ArchLogger.Debug(e.ToString());
        }
    }

    void OnClose(WebSocket sender, Boolean wasClean, WebSocketStatusCodes code, String reason)
    {
        PopUpControl.inst.Error(LocalizationDB.Dynamic("알림"), LocalizationDB.Dynamic("서버와 접속이 끊겨 게임을 재시작합니다."), GlobalData.LoadTitleScene);
    }

    void OnError(WebSocket sender, Exception exception)
    {
        // The exception is kept, and the same restart popup as OnClose is shown.
        this.lastException = exception;
        if (exception != null)
        {
            ArchLogger.Exception(exception);
        }
        PopUpControl.inst.Error(LocalizationDB.Dynamic("알림"), LocalizationDB.Dynamic("서버와 접속이 끊겨 게임을 재시작합니다."), GlobalData.LoadTitleScene);
    }


    /// <summary>
    /// The counter is static, so ids keep increasing across socket instances. The first request
    /// after startup gets id 1.
    /// </summary>
    static long lastRequestId = 0;
    protected WebSocketRequest Req(String method, params object[] _params)
    {
        return new WebSocketRequest(method, ++lastRequestId, 0, _params);
    }

    protected void Send<T>(WebSocketRequest websocketRequest, Response<T> response) where T : class
    {
        MatchingRequest request = new MatchingRequest(websocketRequest, typeof(T));
        // With no open socket, the callback runs synchronously with null and nothing is queued or
        // sent.
        if (ws == null || ws.State != WebSocketStates.Open)
        {
            response(request, null);
            return;
        }
        // The send time is recorded before queueing, because Ping times the head of the queue from
        // it.
        request.RequestTime = DateTime.UtcNow;
        requests.Add(request);
        string req = JsonConvert.SerializeObject(websocketRequest);
        ws.Send(req);
        ArchLogger.Debug("<color=#86E57F>[Client]</color>" + req);
        StartCoroutine(WaitingResponse(request, response));
    }

    IEnumerator WaitingResponse<T>(MatchingRequest matchingRequest, Response<T> response) where T : class
    {
        // The MatchingRequest is itself run as a coroutine, and this waits until it ends.
        yield return StartCoroutine(matchingRequest);
        if (!matchingRequest.State.IsDone())
        {
            response(matchingRequest, null);
            yield break;
        }
        T result = matchingRequest.Result<T>();
        // An empty reply to an object-typed request becomes a plain object, so callers that test
        // for null still see success.
        if (result == null && typeof(T) == typeof(object))
        {
            result = new object() as T;
        }
        response(matchingRequest, result);
    }

    void OnResponse(WebSocketMessage res)
    {
        // Replies are matched on request id. A reply with no matching pending request is ignored.
        MatchingRequest matchingReq = requests.Find((MatchingRequest r) =>
        {
            return r.RequestId == res.id;
        });
        if (matchingReq != null)
        {
            requests.Remove(matchingReq);
            matchingReq.Response = res;
        }
    }

    protected T ParseNotificationParam<T>(WebSocketMessage webSocketMsg) where T : class
    {
        // Deserialization errors and a missing param both return null, and JoinMatchedRoom
        // receives that null as it is.
        WebSocketParam<T> param = null;
        try
        {
            param = JsonConvert.DeserializeObject<WebSocketParam<T>>(webSocketMsg.json);
        }
        catch (Exception e)
        {
            ArchLogger.Exception(e);
            return null;
        }
        if (param != null)
        {
            return param.param;
        }
        return null;
    }

    void CancelRequests(Exception ex)
    {
        requests.ForEach((MatchingRequest req) =>
        {
            // Each pending request is marked with the closing exception before the list is
            // discarded.
            req.Exception = ex;
        });
        requests = new List<MatchingRequest>();
    }

    public void Close()
    {
        ReleaseWebSocket(true);
        // Close always destroys the GameObject, so a closed MatchingSocket cannot be reused.
        GameObject.Destroy(this.gameObject);
    }

    void ReleaseWebSocket(bool close)
    {
        MatchingSocket.Instance = null;
        if (this.ws != null)
        {
            CancelRequests(new Exception("WebSocket is closed"));

            // Handlers are removed before ws.Close, so a deliberate close does not reach OnClose
            // and its restart popup.
            ws.OnMessage -= OnMessage;
            ws.OnBinary -= OnBinary;
            ws.OnOpen -= OnOpen;
            ws.OnClose -= OnClose;
            ws.OnError -= OnError;
            if (close)
            {
                ws.Close();
            }
            this.ws = null;
        }
        // The state becomes Closed even when no socket existed, which also stops any running Ping
        // chain.
        this.state = MatchingSocketState.Closed;
    }
}
