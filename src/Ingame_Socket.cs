/*
 * Acts as the client-side bridge between the game UI and a battle server connection held by an
 * IngameClient component on the same GameObject. Outgoing requests (room setup, moves, attacks,
 * item use, rests, field skills, admin commands) go through IngameClient with a callback whose
 * result is null on failure, and every null result goes to DebugIngameRequestFailed, which maps
 * error codes to popups, action logs and scene changes. Server-pushed notifications are pulled by
 * the Notification coroutine, typed by DeserializeParam and delivered through Unity SendMessage to
 * the handler whose name is the method name with its first letter upper-cased, either at once or
 * through NotificationsQueueMananger. Shared state includes the static instance, the restriction
 * countdown driven by TimeProcess, the search-result queue, the map-move flag and the ping
 * coroutine handle. Awake must run before other calls, and Start begins the countdown and creates
 * the search queue.
 */
using Valvador.Http;
using Valvador.Http.Https;
using System.Collections;
using System.Collections.Generic;
using System;
using BlackSurvival.Model;
using System.Text;
using UnityEngine;

/// <summary>
/// One persistent MonoBehaviour that must share its GameObject with an IngameClient. Awake
/// publishes it through the static Instance, Start marks it DontDestroyOnLoad so it outlives scene
/// loads, and DestroySocket or CloseSocket end its life or its connection. Notification handlers
/// are methods whose names match server method names with an upper-cased first letter, because they
/// are reached through SendMessage rather than direct calls, so renaming one silently stops its
/// notification from arriving.
/// </summary>
public class Ingame_Socket : MonoBehaviour
{
    // 라운드가 시작되었는지 체크
    private bool fStartGame = false;
    // 금지구역까지 남은 시간
    private int m_fieldRestrictRemainSec = 0;
    // 시간 제어
    private float m_TimeProcessTick = 0.0f;
    // 마지막에 유언을 몇개 입력 가능한지 (3개만 입력 가능)
    private int nLastWordCount = 3;
    // 결과 창을 여러번 요청하지 않도록 신호를 받으면 다른 결과 요청 안받도록...
    private bool BanExitResult = false;

    /// <summary>
    /// Seconds between keep-alive pings, used by both SendPing and RestartPing.
    /// </summary>
    public const float PING_INTERVAL = 30f;
    // 서버와 통신이 끊기는걸 방지하기 위해 일정주기로 핑을 보내준다.
    private Coroutine pingSequence = null;

    /// <summary>
    /// Collects detection and field-skill log lines. EnemyDetection and UseFieldSkill build entries
    /// and then call FlushAll to emit them in one go.
    /// </summary>
    private PassiveAndFieldSkillActionLogger skillActionLogger = new PassiveAndFieldSkillActionLogger();

    /// <summary>
    /// Static reference returned by Instance. Awake overwrites it, so with two objects the last one
    /// awakened wins, and TimeProcess stops once the reference no longer points at its own object.
    /// </summary>
    private static Ingame_Socket instance = null;
    /// <summary>
    /// Connection component fetched in Awake. CloseSocket destroys it and sets this field to null.
    /// After that, request methods that dereference it directly must not be called; only
    /// GetLatency, isReconnecting and Ready check it for null.
    /// </summary>
    private IngameClient ingameClientComp = null;
    /// <summary>
    /// Pending search results, created in Start, so searching needs Start to have run.
    /// EnqueueSearchResult leaves exactly one entry after every call, and GetSearchResult or
    /// RemoveSearchResult drain it.
    /// </summary>
    private Queue<SearchResult> SearchResultList;

    // 연속으로 맵을 이동하지 못하도록 하는 변수
    private bool isMovingMap = false;

    // 해킹중 치트를 체크하기 위한 컴포넌트
    private CheckHackStatus checkHackStatus = null;

    /// <summary>
    /// Formats observer-mode action logs. It is created on an observer rejoin, in StartObserve and
    /// lazily in ObserverAction; ObserveSearchEnd expects it to exist already.
    /// </summary>
    private ObserverLogProcess observerLogProcess = null;

    /// <summary>
    /// Accessors for fStartGame; only this class writes the flag.
    /// </summary>
    void SetStartAtLobby(bool flag) { fStartGame = flag; }
    public bool IsStartedFromLobby() { return fStartGame; }

    /// <summary>
    /// Runs from Start until the mode becomes PLAYEND or another object replaces instance; once it
    /// exits it is not restarted here. Outside the lobby it turns elapsed realtime into whole
    /// seconds, subtracts them from the restriction countdown and refreshes the clock when a match
    /// state exists.
    /// </summary>
    IEnumerator TimeProcess()
    {
        while (GlobalData.ModeStatus != GameMode.PLAYEND && instance == this)
        {
            yield return null;
            if (GlobalData.ModeStatus != GameMode.LOBBY)
            {
                float deltaSeconds = Time.realtimeSinceStartup - m_TimeProcessTick;
                // Below one full second nothing changes, so the clock updates at most once per
                // elapsed second even though the loop runs every frame.
                if (deltaSeconds >= 1)
                {
                    int secondN2 = Mathf.FloorToInt(deltaSeconds);
                    // Moving the tick only by whole seconds keeps the remainder. With the tick at
                    // 10.0 and realtime at 12.7, deltaSeconds is 2.7 and secondN2 is 2. The tick
                    // becomes 12.0 and the countdown drops by 2, leaving 0.7 for the next round.
                    m_TimeProcessTick = Time.realtimeSinceStartup - (deltaSeconds - secondN2);
                    m_fieldRestrictRemainSec = m_fieldRestrictRemainSec - secondN2;
                    // Clamped so an expired countdown stays at zero until SetLeftTime supplies a
                    // new value.
                    if (m_fieldRestrictRemainSec < 0)
                    {
                        m_fieldRestrictRemainSec = 0;
                    }

                    // Ingame.inst is null outside a match, so the countdown still runs but nothing
                    // is displayed.
                    if (Ingame.inst != null)
                    {
                        Ingame.inst.state.ShowTime(m_fieldRestrictRemainSec);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 서버에서 온 남은시간을 갱신
    /// </summary>
    /// <param name="_LeftTime"></param>
    public void SetLeftTime(int _LeftTime)
    {
        // Negative values are ignored and the local countdown keeps running; zero is accepted and
        // shows an expired timer.
        if (_LeftTime >= 0)
        {
            m_fieldRestrictRemainSec = _LeftTime;
        }
    }

    // 접속
    void ConnectBattle(string address, Action onConnect)
    {
        // onConnect runs only once the IngameClient reports the connection, which is why every
        // room request below is issued inside that callback.
        this.ingameClientComp.Connect(address, onConnect);
    }

    /// <summary>
    /// Creates a room in three stages. An HTTP request asks for a room and returns the battle
    /// server address and seat key, the socket then connects to that address, and only then is the
    /// room created over the socket. Success hands off to HandlePrivateRoom with the
    /// server-assigned room key; failure at any stage turns off the lobby loading indicator.
    /// </summary>
    public void CreatePrivateRoom(BattleOptionParam battleOption, PlayMode playMode)
    {
        RequestDelegate.request(IngameApi.RequestCreatePrivateRoom(battleOption, playMode), (RequestDelegateError err, IngameApi.IngameRequestResult res) =>
        {
            // An HTTP failure stops before any connection is opened, so there is no socket to
            // close here.
            if (err != null)
            {
                MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOff();
                ArchLogger.Error(err.message);
                PopUpControl.inst.Error(LocalizationDB.Dynamic("실패"), err.message);
                return;
            }

            // Copied out before connecting, so the nested callbacks use this response's seat key.
            var battleSeatKey = res.ingameServerInfo.battleSeatKey;
            // Stored on the waiting room panel; StartGame later copies it into the match data.
            Lobby_Panel<LobbyWaitingRoom>.inst.SetChatRestricted(res.isChatRestricted);
            this.ConnectBattle(res.ingameServerInfo.address, () =>
            {
                ArchLogger.Debug("Connected");
                this.ingameClientComp.CreatePrivateRoom(battleSeatKey, playMode, (req, result) =>
                {
                    MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOff();
                    // A null result means the socket request failed. The error is reported first,
                    // then the connection opened just above is closed.
                    if (result == null)
                    {
                        this.DebugIngameRequestFailed(req, "CreatePrivateRoom");
                        this.ingameClientComp.Close();
                    }
                    else
                    {
                        // The observer slot counts as filled only when a non-empty nickname and a
                        // non-zero user number both come back; otherwise it is explicitly cleared.
                        if (!string.IsNullOrEmpty(result.observerNickName) && result.observerUserNum != 0)
                        {
                            Lobby_Panel<LobbyWaitingRoom>.inst.SetObserver(true, result.observerNickName, result.observerUserNum);
                        }
                        else
                        {
                            Lobby_Panel<LobbyWaitingRoom>.inst.SetObserver(false, string.Empty, 0L);
                        }
                        this.HandlePrivateRoom(result.characters, result.roomKey);
                    }
                });
            });
        });
    }

    /// <summary>
    /// Same HTTP, connect, request flow as CreatePrivateRoom, but joins an existing room. On
    /// success the caller's roomKey is used, since the room already has that key.
    /// </summary>
    public void JoinPrivateRoom(BattleOptionParam battleOption, string roomKey)
    {
        RequestDelegate.request(IngameApi.RequestJoinPrivateRoom(battleOption, roomKey), (RequestDelegateError err, IngameApi.IngameRequestResult res) =>
        {
            if (err != null)
            {
                MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOff();
                ArchLogger.Error(err.message);
                PopUpControl.inst.Error(LocalizationDB.Dynamic("실패"), err.message);
                return;
            }

            var battleSeatKey = res.ingameServerInfo.battleSeatKey;
            Lobby_Panel<LobbyWaitingRoom>.inst.SetChatRestricted(res.isChatRestricted);
            this.ConnectBattle(res.ingameServerInfo.address, () =>
            {
                ArchLogger.Debug("Connected");
                this.ingameClientComp.JoinPrivateRoom(roomKey, battleSeatKey, (req, result) =>
                {
                    MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOff();
                    if (result == null)
                    {
                        this.DebugIngameRequestFailed(req, "JoinPrivateRoom");
                        this.ingameClientComp.Close();
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(result.observerNickName) && result.observerUserNum != 0)
                        {
                            Lobby_Panel<LobbyWaitingRoom>.inst.SetObserver(true, result.observerNickName, result.observerUserNum);
                        }
                        else
                        {
                            Lobby_Panel<LobbyWaitingRoom>.inst.SetObserver(false, string.Empty, 0L);
                        }
                        this.HandlePrivateRoom(result.characters, roomKey);
                    }
                });
            });
        });
    }

    /// <summary>
    /// Puts the lobby into the waiting-room state after a room is created or joined. Order matters:
    /// other panels close before the waiting room opens, and the user list is cleared before it is
    /// filled. The ping chain and notification pump start last, when the connection is already up,
    /// because Notification checks for Connected on its first frame.
    /// </summary>
    void HandlePrivateRoom(List<Character> characters, string roomKey)
    {
        // A new room allows a fresh battle-result request.
        BanExitResult = false;
        Lobby_Panel<BigPopupControl>.inst.close();
        Singleton<LobbyPanelManager>.inst.closeAll();
        Lobby_Panel<Lobby_MainMenu>.inst.CloseContainers();
        Lobby_Panel<LobbyWaitingRoom>.inst.open();
        Lobby_Panel<LobbyWaitingRoom>.inst.ClearUserList();
        SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.WAITROOM_READY);
        Lobby_Panel<LobbyWaitingRoom>.inst.InitUserList(characters);
        Lobby_Panel<LobbyWaitingRoom>.inst.InitWaitRoomStatus();
        Lobby_Panel<LobbyWaitingRoom>.inst.Status = Wait_Room_Status.WAIT;
        MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOff();
        // The key is kept globally as well as on the panel.
        GlobalData.secretRoomKey = roomKey;
        Lobby_Panel<LobbyWaitingRoom>.inst.SetRoomCode(roomKey);
        SetStartAtLobby(true);
        StartPing();
        StartCoroutine(Notification());
    }

    /// <summary>
    /// For matchmaking the address, room key and seat key are already known, so this connects
    /// directly without the HTTP step. fromTitle true means the match is resumed from the title,
    /// which leaves the lobby-start flag false.
    /// </summary>
    public void JoinMatchedRoom(bool fromTitle, long userNum, string roomKey, string host, string battleSeatKey)
    {
          this.ingameClientComp.Connect(host, () =>
         {
             this.ingameClientComp.JoinMatchedRoom(userNum, roomKey, battleSeatKey, (req, result) =>
             {
                 // On failure the connection is not closed here; the scenario loader is cleared
                 // and the error handler decides what happens next.
                 if (result == null)
                 {
                     if (Lobby_Panel<LobbyWaitingRoom>.Instance != null)
                     {
                         MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOff();
                     }
                     Scenario.ScenarioLoader.Instance.Clear();
                     this.DebugIngameRequestFailed(req, "JoinMatchedRoom");
                 }
                 else
                 {
                     Singleton<EventLogger>.inst.NewUserEvent(EventLogger.NewUserEventType.BattleJoin);
                     ArchLogger.Debug("[JoinMatchedRoom]");
                     BanExitResult = false;
                     // fStartGame becomes the opposite of fromTitle.
                     SetStartAtLobby(fromTitle != true);
                     StartPing();

                     ArchLogger.Debug("[Characters] Noti");
                     // The user list is filled only when a waiting room panel exists, which is not
                     // the case when joining from the title.
                     if (result.characters != null && Lobby_Panel<LobbyWaitingRoom>.inst != null) {
                         Lobby_Panel<LobbyWaitingRoom>.inst.InitUserList(result.characters);
                     }

                     StartCoroutine(Notification());
                 }
             });
         });
    }

    /// <summary>
    /// Asks the server to start the waiting room. On failure the start button returns to its
    /// inactive state. The loading indicator is turned off on both paths when the lobby UI exists.
    /// </summary>
    public void StartRoom(string roomKey)
    {
        this.ingameClientComp.StartRoom(roomKey, (req, result) =>
        {
            if (result == null)
            {
                if (MonoBehaviourInstance<LobbyUIManager>.inst != null)
                {
                    MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOff();
                }
                Lobby_Panel<LobbyWaitingRoom>.Instance.ChangeStartBtn_Status(false);
                this.DebugIngameRequestFailed(req, "StartRoom");
            }
            else
            {
                if (MonoBehaviourInstance<LobbyUIManager>.inst != null)
                {
                    MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOff();
                }
                ArchLogger.Debug("[StartRoom] Success");
            }
        });
    }

    /// <summary>
    /// Like CreatePrivateRoom, but the seat comes from a scenario start request for taskNum, and
    /// neither chat restriction nor observer data is applied.
    /// </summary>
    public void JoinScenario(int taskNum, PlayMode playMode)
    {
        RequestDelegate.request(ScenarioApi.ScenarioStart(taskNum), (RequestDelegateError err, IngameApi.IngameRequestResult res) =>
        {
            if (err != null)
            {
                MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOff();
                ArchLogger.Error(err.message);
                PopUpControl.inst.Error(LocalizationDB.Dynamic("실패"), err.message);
                return;
            }
            var battleSeatKey = res.ingameServerInfo.battleSeatKey;
            this.ConnectBattle(res.ingameServerInfo.address, () =>
            {
                ArchLogger.Debug("Connected");
                this.ingameClientComp.CreatePrivateRoom(battleSeatKey, playMode, (req, result) =>
                {
                    MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOff();
                    if (result == null)
                    {
                        this.DebugIngameRequestFailed(req, "JoinScenario");
                        this.ingameClientComp.Close();
                    }
                    else
                    {
                        this.HandlePrivateRoom(result.characters, result.roomKey);
                    }
                });
            });
        });
    }

    /// <summary>
    /// 타이틀에서 게임시작
    /// </summary>
    /// <param name="host"></param>
    /// <param name="isfromTitle"></param>
    /// <param name="isChatRestricted"></param>
    public void StartRejoinRoom(string host, bool isfromTitle, bool isChatRestricted)
    {
        // Connects to the given host first, then rejoins through ReJoinRoom with the same flags.
        ingameClientComp.Connect(host, () => {
            this.ReJoinRoom(isfromTitle, isChatRestricted);
        });
    }

    // 타이틀을 통해서 들어왔을 경우 isfromTitle_True
    // 게임중에 들어왔을 경우 = IF문으로 분리 됩니다. 
    private void ReJoinRoom(bool isfromTitle, bool isChatRestricted)
    {
        // Rejoins the local user's running room. On success the match state is created or
        // refreshed and the countdown and ping are reset. The next step depends on where the
        // player is: from the title the right scene loads; in the Ingame scene Ready reports
        // whether the round already started; in any other scene except the title, a popup sends
        // the player to the title without starting the notification pump.
        ingameClientComp.ReJoinRoom(Lobby.inst.user.PlayUser.userNum, (req, result) =>
        {
            if (result == null)
            {
                // The connection is closed before the error is reported, so any popup the error
                // handler opens appears with the socket already shut.
                this.ingameClientComp.Close();
                this.DebugIngameRequestFailed(req, "RejoinRoom");
            }
            else
            {
                result.SetChatRestricted(isChatRestricted);
                // Ingame.Init builds the match state when none exists; otherwise the existing
                // state is updated in place.
                if (Ingame.inst == null)
                {
                    Ingame.Init(result);
                }
                else
                {
                    // The map move runs first when the server places the player in a different
                    // field than the client shows; StartMoveMap itself ignores field type 0.
                    if (Ingame.inst.player.currentFieldType != result.fieldType)
                    {
                        this.StartMoveMap(result.fieldType);
                    }

                    Ingame.inst.Update(result);
                }
                // Scenario mode re-registers scenario 20001 on every rejoin.
                if(Ingame.inst.game.PlayMode == PlayMode.SCENARIO)
                {
                    Scenario.ScenarioLoader.Instance.AddScenario(20001);
                }

                // The server value is cast to int, dropping any fraction.
                this.m_fieldRestrictRemainSec = (int)result.fieldRestrictRemainSec;
                // Restarts the ping chain so the next ping comes a full interval after
                // reconnecting.
                this.ResetPing();

                // From the title no match scene is loaded yet, so the scene is chosen from the
                // result: Observer for observer mode, otherwise Ingame.
                if (isfromTitle)
                {
                    SetStartAtLobby(false);
                    GlobalData.isTutorial = false;
                    if (result.isObserverMode)
                    {
                        observerLogProcess = new ObserverLogProcess();
                        GlobalData.LoadScene(SceneName.Observer);
                    }
                    else
                    {
                        GlobalData.LoadScene(SceneName.Ingame);
                    }
                }
                else
                {
                    // 인게임 씬
                    if (GlobalData.IsLoadedScene(SceneName.Ingame))
                    {
                        // wasStated true means the round had already begun, so the UI resumes in
                        // Idle and any running intro is cleared. False means the player joined
                        // before the start, so the intro waits for the other players.
                        this.Ready((wasStated) =>
                        {
                            ArchLogger.Debug("Was Started");
                            this.ingameClientComp.IsReconnecting = false;
                            if (wasStated)
                            {
                                // 인게임을 진행하던 플레이어인 경우
                                Ingame.inst.game.gameStatus = GameContext.IngameStatus.Idle;
                                Ingame.inst.state.RestartUI();
                                if (MonoBehaviourInstance<IntroEffect>.inst != null && !MonoBehaviourInstance<IntroEffect>.inst.IsEnd)
                                {
                                    MonoBehaviourInstance<IntroEffect>.inst.Clear();
                                }
                            }
                            else
                            {
                                // 중간 접속한 플레이어는
                                if (MonoBehaviourInstance<IntroEffect>.inst != null)
                                {
                                    MonoBehaviourInstance<IntroEffect>.inst.WaitOtherPlayers();
                                }
                                else
                                {
                                    ArchLogger.DebugHighlight("[rejoi] was not started : introEffect is null");
                                }
                            }
                        });
                    }
                    else if (!GlobalData.IsLoadedScene(SceneName.Title))
                    {
                        // 로비씬이거나 다른씬인 경우는 일단 어쩔수 없다.
                        PopUpControl.inst.Error(LocalizationDB.Dynamic("알림"), LocalizationDB.Dynamic("이미 방이 시작되었습니다.\\n접속을 위해 타이틀로 돌아갑니다."), () =>
                        {
                            // Only the title scene can redo the join, so every other scene is sent
                            // there.
                            GlobalData.LoadTitleScene();
                        });
                        // Returning here skips the notification pump, since the title will connect
                        // again.
                        return;
                    }
                }

                // Reached from the title path, the Ingame-scene path, and when the title scene
                // itself is loaded.
                StartCoroutine(Notification());
            }
        });
    }

    /// <summary>
    /// Disables the search collider before telling the server the player leaves the match. Only
    /// after success does it show the exit result, clear the lobby flag, set the mode to PLAYEND
    /// and invoke the optional callback; on failure the callback never runs.
    /// </summary>
    public void ExitGame(DeadReasonResult deadReasonResult, Action callback = null)
    {
        if (Ingame_Panel<Ingame_Basic>.inst != null)
        {
            Ingame_Panel<Ingame_Basic>.inst.ActiveSearchCollider(false);
        }
        this.ingameClientComp.GameExit((req, result) =>
        {
            if (result == null)
            {
                this.DebugIngameRequestFailed(req, "ExitGame");
            }
            else
            {
                Ingame.inst.state.Exit(deadReasonResult);
                SetStartAtLobby(false);
                GlobalData.ModeStatus = GameMode.PLAYEND;
                if (callback != null)
                {
                    callback();
                }
            }
        });
    }

    /// <summary>
    /// Requests AI players for the room and reports the outcome both to the event log and to the
    /// callback. A failure logs the response code as text when a response exists.
    /// </summary>
    public void JoinAi(Action<bool> callback)
    {
        this.ingameClientComp.JoinAI((req, result) =>
        {
            if (result == null)
            {
                Singleton<EventLogger>.inst.LogInviteAI(false, req != null && req.Response != null ? req.Response.code.ToString() : "InviteAI Invalid");
                this.DebugIngameRequestFailed(req, "JoinAi");
                // 시작 실패
                ArchLogger.Error("[Ingame_Socket.JoinAI] result is null");
                if (callback != null)
                {
                    callback(false);
                }
            }
            else
            {
                Singleton<EventLogger>.inst.LogInviteAI(true, string.Empty);
                // 시작 성공
                if (callback != null)
                {
                    callback(true);
                }
            }
        });
    }

    /// <summary>
    /// Does nothing unless connected and nick is non-empty. The server's answer is not used.
    /// </summary>
    public void UserBan(string nick)
    {
        if (this.ingameClientComp.State != IngameClientStates.Connected)
        {
            return;
        }

        if (string.IsNullOrEmpty(nick))
        {
            return;
        }

        this.ingameClientComp.UserBan((req, result) =>
        {
        }, nick);
    }

    /// <summary>
    /// Leaves the room or the waiting room. When not connected there is nothing to send: a closed
    /// client has its object destroyed and the lobby loaded if needed, and any other state just
    /// loads the lobby. When connected, the server request runs first and teardown happens only on
    /// success.
    /// </summary>
    public void LeftRoom(bool isWaitRoom)
    {
        if (this.ingameClientComp.State != IngameClientStates.Connected)
        {
            if (this.ingameClientComp.State == IngameClientStates.Closed)
            {
                this.DestroySocket();
                if (!GlobalData.IsLoadedScene(SceneName.Lobby))
                {
                    GlobalData.LoadLobbyScene();
                }
            }
            else
            {
                GlobalData.LoadLobbyScene();
            }

            return;
        }

        this.ingameClientComp.LeftRoom((req, result) =>
         {
             if (result == null)
             {
                 if (MonoBehaviourInstance<IngameUIManager>.inst != null)
                 {
                     MonoBehaviourInstance<IngameUIManager>.inst.CloseLoading();
                 }
                 // A failed leave ends at the title scene once the popup is dismissed.
                 PopUpControl.inst.Error(LocalizationDB.Dynamic("나가기 실패"), LocalizationDB.Dynamic("방을 나가던중 에러가 발생했습니다"), GlobalData.LoadTitleScene); //방 나가다가 에러    
                 this.DebugIngameRequestFailed(req, "SendLeftRoom");
             }
             else
             {
                 // DestroySocket schedules the whole object for destruction after its default
                 // one-second delay, while CloseSocket removes the IngameClient at once so no
                 // further requests reach it.
                 this.DestroySocket();
                 CloseSocket();
                 if (GlobalData.IsLoadedScene(SceneName.Lobby))
                 {
                     // Only a waiting-room exit rebuilds the lobby main view. An exit already in
                     // the lobby scene for any other reason just resets the waiting room status
                     // and the loading indicator.
                     if (isWaitRoom)
                     {
                         Singleton<LobbyPanelManager>.inst.returnLobby();
                         Lobby_Panel<Lobby_MainMenu>.inst.ShowBackContainer();
                         Scenario.ScenarioLoader.Instance.Clear();
                         Lobby_Panel<LobbyWaitingRoom>.inst.close();
                         if (Lobby_Panel<Lobby_Chatting>.inst != null)
                         {
                             Lobby_Panel<Lobby_Chatting>.inst.Clear();
                         }
                         MonoBehaviourInstance<Lobby_Initializer>.inst.CheckingUserStatus();
                     }
                     if (Lobby_Panel<LobbyWaitingRoom>.inst != null)
                     {
                         Lobby_Panel<LobbyWaitingRoom>.inst.Status = Wait_Room_Status.NONE;
                     }
                     MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOff();
                 }
                 else
                 {
                     // Outside the lobby, the result panel's server-close flag (set from the
                     // battle reward) sends the player to the title instead of the lobby.
                     if (Ingame_Panel<Ingame_Result>.inst != null && Ingame_Panel<Ingame_Result>.inst.GetServerClose())
                     {
                         GlobalData.LoadScene(SceneName.Title);
                     }
                     else
                     {
                         GlobalData.LoadScene(SceneName.Lobby);
                     }
                 }
             }
         }, isWaitRoom);
    }

    /// <summary>
    /// Exits the scenario match and, only after that succeeds, leaves its room, so the two requests
    /// always run in this order.
    /// </summary>
    public void ExitScenarioGame()
    {
        this.ingameClientComp.GameExit((req, result) =>
        {
            if (result == null)
            {
                this.DebugIngameRequestFailed(req, "ExitScenarioGame");
            }
            else
            {
                this.LeftScenarioRoom();
            }
        });
    }

    /// <summary>
    /// Leaves the room as a non-waiting-room exit, drops the IngameClient and plays the lose
    /// effect. The GameObject itself stays alive.
    /// </summary>
    public void LeftScenarioRoom()
    {
        this.ingameClientComp.LeftRoom((req, result) =>
        {
            if (result == null)
            {
                this.DebugIngameRequestFailed(req, "LeftScenarioRoom");
            }
            else
            {
                this.CloseSocket();

                Ingame_Panel<GameOverEffect>.inst.GameLose();
            }
        }, false);
    }

    /// <summary>
    /// Reached through the userBaned notification, which carries no payload. LeftRoom is
    /// asynchronous, so the popup opens before the leave request completes.
    /// </summary>
    public void UserBaned()
    {
        this.LeftRoom(true);
        PopUpControl.inst.Error(LocalizationDB.Dynamic("알림"), LocalizationDB.Dynamic("방장이 강퇴했거나 방장이 방에서 나갔습니다."), null);
    }

    /// <summary>
    /// Parses the message JSON as a WebSocketParam envelope and returns its param typed as T. A
    /// parse exception is logged and, like a null envelope, yields null, so every handler can
    /// receive null.
    /// </summary>
    T GetNotificationParam<T>(WebSocketMessage webSocketMsg) where T : class
    {
        WebSocketParam<T> result = null;

        try
        {
            result = Newtonsoft.Json.JsonConvert.DeserializeObject<WebSocketParam<T>>(webSocketMsg.json);
        }
        catch (Exception e)
        {
            ArchLogger.Exception(e);
            return null;
        }

        if (result == null)
        {
            return null;
        }

        return result.param;
    }

    /// <summary>
    /// Chooses the payload type from the server method name, and several methods share a type.
    /// readyGame, userBaned and clearMemoryFieldItems carry no payload and return null. Unknown
    /// names are logged and return null, but the callers still dispatch them.
    /// </summary>
    object DeserializeParam(WebSocketMessage webSocketMsg)
    {
        switch (webSocketMsg.method)
        {
            case "userJoin":
                return this.GetNotificationParam<ChangeCharacter>(webSocketMsg);
            case "userLeft":
                return this.GetNotificationParam<ChangeCharacter>(webSocketMsg);
            case "startGame":
                return this.GetNotificationParam<MyInfoData>(webSocketMsg);
            case "readyGame":
                return null;
            case "specialtyActivated":
                return this.GetNotificationParam<SkillStatusNoti>(webSocketMsg);
            case "specialtyUpdated":
                return this.GetNotificationParam<SkillStatusNoti>(webSocketMsg);
            case "specialtyDeactivated":
                return this.GetNotificationParam<DeactivatedSkillResult>(webSocketMsg);
            case "userChat":
                return this.GetNotificationParam<ChatModel>(webSocketMsg);
            case "fight":
                return GetNotificationParam<DamagedByUserAttack>(webSocketMsg);
            case "noisySound":
                return this.GetNotificationParam<NoticeSound>(webSocketMsg);
            case "screamSound":
                return this.GetNotificationParam<NoticeSound>(webSocketMsg);
            case "gunSound":
                return this.GetNotificationParam<NoticeSound>(webSocketMsg);
            case "dead":
                return this.GetNotificationParam<DeathInfoClass>(webSocketMsg);
            case "characterAbilityUpdated":
                return this.GetNotificationParam<CharacterAbilityUpdated>(webSocketMsg);
            case "restrictField":
                return GetNotificationParam<RestrictFieldInfo>(webSocketMsg);
            case "monsterLocation":
                return GetNotificationParam<ScenarioMonsterLocation>(webSocketMsg);
            case "win":
                return this.GetNotificationParam<GameEndNotice>(webSocketMsg);
            case "systemShutdown":
                return this.GetNotificationParam<SystemShutDownInfo>(webSocketMsg);
            case "enemyDetection":
                return this.GetNotificationParam<EnemyInformationNoti>(webSocketMsg);
            case "veteranUpdated":
                return this.GetNotificationParam<VeteranNoti>(webSocketMsg);
            case "enemyMoved":
                return this.GetNotificationParam<EnemyMovedNoti>(webSocketMsg);
            case "statusEffectActivated":
                return this.GetNotificationParam<StatusEffectStatus>(webSocketMsg);
            case "statusEffectUpdated":
                return this.GetNotificationParam<StatusEffectStatus>(webSocketMsg);
            case "statusEffectDeactivated":
                return this.GetNotificationParam<DeactivateStatusEffect>(webSocketMsg);
            case "fieldControlActivated":
                return this.GetNotificationParam<FieldStatusNoti>(webSocketMsg);
            case "fieldControlDeactivated":
                return this.GetNotificationParam<FieldStatusNoti>(webSocketMsg);
            case "specialtyLogActivated":
                return this.GetNotificationParam<SpecialtyEffects>(webSocketMsg);
            case "statUpdated":
                return this.GetNotificationParam<BuffStatNoti>(webSocketMsg);
            case "forceChangeStance":
                return this.GetNotificationParam<ChangeStanceNoti>(webSocketMsg);
            case "trapBomb":
                return this.GetNotificationParam<TrapBombNoti>(webSocketMsg);
            case "userBaned":
                return null;
            case "disappearedSupplyItem":
                return this.GetNotificationParam<DisappearedSupplyItemResult>(webSocketMsg);
            case "timeTrailExp":
                return this.GetNotificationParam<TimeTrailResult>(webSocketMsg);
            case "enemyInfomationList":
                return this.GetNotificationParam<EnemyInfoResult>(webSocketMsg);

            // 옵져버
            case "startObserve":
                return this.GetNotificationParam<MyInfoData>(webSocketMsg);
            case "observerUseFieldSkill":
                return this.GetNotificationParam<UseFieldSkillResult>(webSocketMsg);
            case "observerSearch":
                return this.GetNotificationParam<SearchResult>(webSocketMsg);
            case "observerAttack":
                return this.GetNotificationParam<ActionResult>(webSocketMsg);
            case "observerStatusActivated":
                return this.GetNotificationParam<StatusActivatedResult>(webSocketMsg);
            case "observerStatusUpdated":
                return this.GetNotificationParam<StatusActivatedResult>(webSocketMsg);
            case "observerStatusDeactivated":
                return this.GetNotificationParam<StatusDeactivatedResult>(webSocketMsg);
            case "observerFieldStatusActivated":
                return this.GetNotificationParam<FieldStatusNoti>(webSocketMsg);
            case "observerBiginRest":
                return this.GetNotificationParam<RestResult>(webSocketMsg);
            case "observerAction":
                return this.GetNotificationParam<ObserverActionResult>(webSocketMsg);
            case "obMobLocation":
                return this.GetNotificationParam<MonsterLocations>(webSocketMsg);
            case "clearMemoryFieldItems":
                return null;
            // The hacked notice uses the same payload shape as restrictField, which lets Hacked
            // reuse the restriction update.
            case "hacked":
                return GetNotificationParam<RestrictFieldInfo>(webSocketMsg);
            case "fishingSuccess":
                return GetNotificationParam<FishingResult>(webSocketMsg);
            case "exception":
                return GetNotificationParam<ExceptionResult>(webSocketMsg);
            case "hotComboUse":
                return GetNotificationParam<HotComboResult>(webSocketMsg);
            case "gameInfo":
                return GetNotificationParam<GameInfoResult>(webSocketMsg);
            default:
                ArchLogger.Error("Unknown Notification method = {0}", webSocketMsg.method);
                return null;
        }
    }

    /// <summary>
    /// Handles the exception notification. Missing data falls back to "Unknown" for both nickname
    /// and message. The popup returns to the title scene, and the same pair is sent as a custom
    /// exception log. Lobby.inst must exist, since its user is read without a check.
    /// </summary>
    void Exception(ExceptionResult result)
    {
        if (result == null)
        {
            ArchLogger.Error("[Ingame_Soceket.Notification.Exception] result is null");
        }

        string nickName = "Unknown";
        string msg = "Unknown";

        if (Lobby.inst.user.PlayUser != null)
        {
            nickName = Lobby.inst.user.PlayUser.nickname;
        }

        if (result != null)
        {
            msg = result.msg;
        }

        PopUpControl.inst.Error(string.Format("[Noti] {0}", msg), LocalizationDB.Dynamic("게임 서버와 접속이 끊겼습니다."), GlobalData.LoadTitleScene);
        Singleton<ArchFabric>.inst.logCustomException("SocketException", string.Format("nickName = {0}, msg = {1}", nickName, msg));
    }

    /// <summary>
    /// Dispatches one message at once, bypassing the queue used by Notification. A name longer than
    /// one character gets its first letter upper-cased, so "win" becomes "Win". SendMessage with
    /// DontRequireReceiver silently skips names that no component on this GameObject handles.
    /// </summary>
    public void EndSocketMessage(WebSocketMessage webSocketMsg)
    {
        string method = webSocketMsg.method;
        if(method.Length > 1)
        {
            method = char.ToUpper(method[0]) + method.Substring(1);
        }

        base.SendMessage(method, DeserializeParam(webSocketMsg), SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Starts a ping chain. The first SendPing step sees the handle already stored, so an existing
    /// chain is stopped by the new one rather than doubling the pings.
    /// </summary>
    public void StartPing()
    {
        pingSequence = StartCoroutine(SendPing());
    }

    /// <summary>
    /// Stops the waiting link directly and starts RestartPing, which waits one interval and then
    /// resumes the chain. Its first SendPing sees RestartPing's handle and pings right away.
    /// </summary>
    public void ResetPing()
    {
        if(pingSequence != null)
        {
            StopCoroutine(pingSequence);
            pingSequence = null;
        }

        pingSequence = StartCoroutine(RestartPing());
    }

    /// <summary>
    /// One link of the ping chain. StartCoroutine runs this body up to its first yield before it
    /// returns a handle, so here pingSequence still holds the caller's handle: null on the very
    /// first run, which skips the ping, and the previous link afterwards, which is stopped once the
    /// ping is sent. The link then waits PING_INTERVAL and starts the next, giving one ping every
    /// thirty seconds after an initial wait. While not connected the chain keeps running but sends
    /// nothing.
    /// </summary>
    IEnumerator SendPing()
    {
        if(ingameClientComp != null && ingameClientComp.State == IngameClientStates.Connected && pingSequence != null)
        {
            ingameClientComp.Send("ping");

            StopCoroutine(pingSequence);
            pingSequence = null;
        }

        yield return new WaitForSeconds(PING_INTERVAL);

        // The handle is stored only after the new link has run its first step; the next link stops
        // this one.
        pingSequence = StartCoroutine(SendPing());
    }

    /// <summary>
    /// Delay-only entry into the chain, used by ResetPing.
    /// </summary>
    IEnumerator RestartPing()
    {
        yield return new WaitForSeconds(PING_INTERVAL);
        pingSequence = StartCoroutine(SendPing());
    }

    /// <summary>
    /// Notification pump, started after each successful join. It runs only if the client is
    /// connected when it starts, then each frame drains every pending notification until the client
    /// is closed or removed. Each method name is upper-cased into a handler name and either queued
    /// through NotificationsQueueMananger or sent at once, depending on the client's execute type
    /// for that name.
    /// </summary>
    IEnumerator Notification()
    {
        if (this.ingameClientComp.State == IngameClientStates.Connected)
        {
            while (this.ingameClientComp != null && !this.ingameClientComp.State.IsClosed())
            {
                WebSocketMessage webSocketMsg = null;
                // The inner loop handles a burst of notifications in a single frame; the outer
                // loop yields once per frame.
                while (this.ingameClientComp != null && this.ingameClientComp.TryGetNextNotification(out webSocketMsg))
                {
                    var method = webSocketMsg.method;
                    // Same capitalisation as EndSocketMessage: "startGame" becomes "StartGame".
                    method = char.ToUpper(method[0]) + method.Substring(1);

                    // 씬 전환 노티는 지나가도록 함..
                    GlobalData.DelNotiMessage();
                    // An exception from deserialisation or from a handler is logged per message,
                    // so one bad notification does not stop the pump.
                    try
                    {
                        // Queue에 넣어줘야 하는 Notification 처리
                        if(ingameClientComp.GetExecuteType(method).Equals("Que"))
                        {
                            // The payload is deserialised now and stored with this GameObject and
                            // the handler name, so the queue manager later delivers it to the same
                            // handler.
                            NotificationsQueueMananger.Model queueNoti = new NotificationsQueueMananger.Model(gameObject, method, DeserializeParam(webSocketMsg));
                            SingletonMonoBehaviour<NotificationsQueueMananger>.Instance.EnqueueNoti(queueNoti);
                        }
                        else
                        {
                            base.SendMessage(method, DeserializeParam(webSocketMsg), SendMessageOptions.DontRequireReceiver);
                        }
                    }
                    catch (Exception e)
                    {
                        ArchLogger.Debug(e.ToString());
                    }
                }

                yield return null;
            }
        }
        else
        {
            // If the client is not connected at start the pump never runs; the next successful
            // join starts a new one.
            ArchLogger.Log("[Notification] Invalid statement :" + this.ingameClientComp.State);
        }
    }

    /// <summary>
    /// Handles startGame. It logs the battle start with the lobby's play mode, or the match's when
    /// there is no lobby, copies chat restriction and average league from the waiting room into the
    /// data, and builds the match state. The lobby then either completes matchmaking or moves its
    /// waiting room into countdown. Without a matchmaking panel, as when coming from the title, the
    /// Ingame scene is loaded.
    /// </summary>
    void StartGame(MyInfoData _Data)
    {
        if (_Data == null)
        {
            ArchLogger.Error("[StartGame] _Data is null");
            return;
        }
        if (Lobby.inst != null)
        {
            Singleton<EventLogger>.inst.LogBattleStart(Lobby.inst.lobby.PlayMode);
        }
        else if (Ingame.inst != null)
        {
            Singleton<EventLogger>.inst.LogBattleStart(Ingame.inst.game.PlayMode);
        }
        Singleton<EventLogger>.inst.LogScreen("VERSUS_ING");

        if (Lobby_Panel<LobbyWaitingRoom>.inst != null)
        {
            _Data.SetChatRestricted(Lobby_Panel<LobbyWaitingRoom>.inst.GetChatRestricted());
            Lobby_Panel<LobbyWaitingRoom>.inst.SetAvgLeague(_Data.avgLeague);
        }
        Ingame.Init(_Data);
        // 이벤트 로그
        Singleton<EventLogger>.inst.NewUserEvent(EventLogger.NewUserEventType.BattleStart);

        if (Lobby_Panel<Lobby_WaitingMatch>.inst != null)
        {
            // 히스토리 탭
            // 매칭 중일 경우
            if (Lobby_Panel<Lobby_WaitingMatch>.inst.IsWaiting())
            {
                Lobby_Panel<Lobby_WaitingMatch>.inst.OnSuccessMatching();
            }
            else
            // 매칭이 아닌 일반 방, 커스텀, 팀전, 시나리오
            {
                // This branch expects the waiting room panel to exist. Modes that need a room key
                // also re-enable the start button.
                Lobby_Panel<LobbyWaitingRoom>.inst.Status = Wait_Room_Status.COUNT_DOWN;
                if (PlayModeExtension.IsNecessaryRoomKey(Lobby.inst.lobby.PlayMode))
                {
                    Lobby_Panel<LobbyWaitingRoom>.inst.ChangeStartBtn_Status(true);
                }
            }
        }
        //타이틀에서 게임시작 처리
        else if (GlobalData.IsLoadedScene(SceneName.Ingame) == false)
        {
            GlobalData.isTutorial = false;
            GlobalData.LoadScene(SceneName.Ingame);
        }
    }

    // "이제 진짜 시작이야~ 취득완료까지 움직이지마~"
    void ReadyGame()
    {
        // Handles readyGame, which has no payload; the match state must already exist.
        Ingame.inst.state.ReadyGame();
    }

    /// <summary>
    /// Routes an activated skill. Item-held skills get an item skill context, and EFFECT-type
    /// skills only produce a passive log. All other skills update the player's matching context:
    /// enemy info is refreshed, the log written, an effect shown for the Activated notify type, the
    /// context updated then activated, and a passive voice played.
    /// </summary>
    void SpecialtyActivated(SkillStatusNoti skillStatusNoti)
    {
        SkillStatus skillStatus = skillStatusNoti.skillStatus;

        // 특성 공격이 기록되는 스킬들 : 다이나모, 카이사, 로라(권총만 기록)
        if (skillStatus.skillData.holder == SkillHolder.ITEM)
        {
            Ingame.inst.player.AddItemSkillContext(skillStatus);
        }
        else if(skillStatus.skillData.skillType == SkillType.EFFECT)
        {
            MakePassiveLog(skillStatusNoti);
        }
        else
        {
            // The callback runs only for a skill the player has a context for.
            Ingame.inst.player.FindSkillContext(skillStatus.skillId, (ctx) =>
            {
                // 로라 패시브시 출력되는 PASSIVE_N5 생성
                if (skillStatusNoti.enemyInformation != null)
                {
                    Ingame.inst.game.EnemyFindUpdated(skillStatusNoti.enemyInformation);
                }
                MakePassiveLog(skillStatusNoti);


                // Only the Activated notify type shows its effect here; UseFieldSkill shows it for
                // Activated_UseUI.
                if (ctx.skillData.skillActiveNotiType == SkillActiveNotiType.Activated)
                {
                    ShowSkillEffect(ctx.GetEffectSkillName());
                }

                ArchLogger.Debug("SpecialtyActivated: {0}, stack {1}, duration {2}", ctx.skillData.GetName(), skillStatus.stackCount, skillStatus.remainDuration);
                // Update runs before Activate so the activation sees the new stack count and
                // duration.
                ctx.Update(skillStatus);
                ctx.Activate(skillStatus);

                // The special-sound variant picks its voice by character class; the normal one
                // picks it by skin.
                if (SoundManager.Instance != null && ctx.GetActivateType() == SkillActivateType.Passive)
                {
                    if (ctx.IsSpecialSound())
                    {
                        // 특정 캐릭터 BGM 에서만 패시브사용시 Sound 출력이 되는 상태
                        SoundManager.Instance.GetVoice().PlaySoundVoice_Character_ChangeBGM(Ingame.inst.player.fieldCharacter.characterClass, SoundTotalSituation.SKILL_PASSIVE);
                    }
                    else
                    {
                        // 캐릭터별 패시브시 목소리 출력
                        SoundManager.Instance.GetVoice().PlaySoundVoice_Character_Skill(Ingame.inst.player.SkinType, SoundTotalSituation.SKILL_PASSIVE);
                    }
                }
            });
        }
    }

    /// <summary>
    /// Builds the passive-skill line from the skill name (only for non-EFFECT skills), the
    /// resulting item's colored name (from an item code or a result item) and the current field's
    /// name. itemColorName is always passed empty. An empty localized line logs nothing; otherwise
    /// the line is wrapped in the [C9C9C9]...[-] color tags.
    /// </summary>
    void MakePassiveLog(SkillStatusNoti skillStatusNoti)
    {
        string itemName = string.Empty;
        string itemColorName = string.Empty;
        string resultItemColorName = string.Empty;
        string attackColorName = Ingame.inst.player.CurrentfieldData.Name;
        int resultItemAddCount = skillStatusNoti.resultItemAddCount;

        if (skillStatusNoti.skillStatus.skillData.skillType != SkillType.EFFECT)
        {
            itemName = skillStatusNoti.skillStatus.skillData.GetName();
        }

        // The numeric item code takes precedence over resultItem when both are present.
        if (skillStatusNoti.item != null)
        {
            resultItemColorName = GameDB.item.Find((int)skillStatusNoti.item).GetItemColorName();
        }
        else if (skillStatusNoti.resultItem != null)
        {
            resultItemColorName = skillStatusNoti.resultItem.ItemData.GetItemColorName();
        }

        string result = LocalizationDB.BattleActionLogger(FlushActionLogSequence.UsePassive, skillStatusNoti.skillStatus.skillId
            , itemName, itemColorName, resultItemColorName, attackColorName, resultItemAddCount);

        if (string.IsNullOrEmpty(result))
        {
            return; // 발동조건이 아닐시는 출력하지 않는다.
        }

        MakeActionLog(string.Format("[C9C9C9]{0}[-]", result));
    }

    /// <summary>
    /// Same routing as SpecialtyActivated without the EFFECT case. Item-held skills update their
    /// context and add the skill's action log when it is non-empty.
    /// </summary>
    void SpecialtyUpdated(SkillStatusNoti skillStatusNoti)
    {
        if (skillStatusNoti == null)
        {
            ArchLogger.Error("[Ingame_Socket.Notifications.SpecialtyUpdated] skillStatusNoti is null");
            return;
        }
        if (skillStatusNoti.skillStatus == null)
        {
            ArchLogger.Error("[Ingame_Socket.Notifications.SpecialtyUpdated] skillStatusNoti.skillStatus is null");
            return;
        }

        SkillStatus skillStatus = skillStatusNoti.skillStatus;

        // 특성 공격이 기록되는 스킬들 : 다이나모, 카이사, 로라(권총만 기록)
        if (skillStatus.skillData.holder == SkillHolder.ITEM)
        {
            Ingame.inst.player.UpdateItemSkillContext(skillStatus);

            if (skillStatus.skillData == null)
            {
                ArchLogger.Error("[Ingame_Socket.Notifications.SpecialtyUpdated] skillStatus.skillData is null");
                return;
            }
            var log = skillStatus.skillData.GetActionLog();
            if (!string.IsNullOrEmpty(log))
            {
                MakeActionLog(log);
            }
        }
        else
        {
            // Non-item skills refresh and then reactivate their context with the new stack count
            // and cooldown.
            Ingame.inst.player.FindSkillContext(skillStatus.skillId, (ctx) =>
            {
                ArchLogger.Debug("SpecialtyUpdated: {0}, stack {1}, cooltime {2}", ctx.skillData.GetName(), skillStatus.stackCount, skillStatus.remainCooltime);
                ctx.Update(skillStatus);
                ctx.Activate(skillStatus);
            });
        }
    }

    /// <summary>
    /// The deactivation payload lacks skill data, so the holder is looked up by skill id to choose
    /// between removing the item context and deactivating the character context.
    /// </summary>
    void SpecialtyDeactivated(DeactivatedSkillResult result)
    {
        SkillData data = GameDB.skill.Find(result.skillId);

        if (data.holder == SkillHolder.ITEM)
        {
            Ingame.inst.player.RemoveItemSkillContext(result.skillId);
        }
        else
        {
            Ingame.inst.player.FindSkillContext(result.skillId, (ctx) =>
            {
                ArchLogger.Debug("SpecialtyDeactivated");
                ctx.Deactivate(result.skillStatus); 
            });
        }
    }

    /// <summary>
    /// Passes an activated status effect to the event manager and logs its action text, if any. A
    /// match state must exist.
    /// </summary>
    void StatusEffectActivated(StatusEffectStatus statusEffectStatus)
    {
        if (Ingame.inst == null)
        {
            ArchLogger.Warning("StatusEffectActivated:: Ingame is null");
            return;
        }
        // Skill id 5999 is skipped by this handler and both of its siblings, so no icon is added,
        // updated or removed for it.
        if(statusEffectStatus.statusEffect.skillId == 5999)
        {
            ArchLogger.Warning($"[StatusEffectActivated] can't show icon");
            return;
        }
        Ingame.inst.eventManager.StatusEffectActivated(statusEffectStatus.statusEffect);
        if (!string.IsNullOrEmpty(statusEffectStatus.statusEffect.GetActionLog()))
        {
            MakeActionLog(statusEffectStatus.statusEffect.GetActionLog());
        }
    }

    /// <summary>
    /// Updates an existing status effect, with the same 5999 skip but no match-state check.
    /// </summary>
    void StatusEffectUpdated(StatusEffectStatus statusEffectStatus)
    {
        if (statusEffectStatus.statusEffect.skillId == 5999)
        {
            ArchLogger.Warning($"[StatusEffectUpdated] can't show icon");
            return;
        }
        Ingame.inst.eventManager.StatusEffectUpdated(statusEffectStatus.statusEffect);
    }

    void StatusEffectDeactivated(DeactivateStatusEffect statusEffectStatus)
    {
        if (statusEffectStatus.skillId == 5999)
        {
            ArchLogger.Warning($"[StatusEffectDeactivated] can't show icon");
            return;
        }
        Ingame.inst.eventManager.StatusEffectDeactivated(statusEffectStatus.skillId);
    }

    /// <summary>
    /// Applies a field effect through the event manager and logs its action text. When the player's
    /// current field type is 23 or 0, nothing is shown.
    /// </summary>
    void FieldControlActivated(FieldStatusNoti fieldStatusNoti)
    {
        // 야생에서는 이벤트 필드효과를 보여주지 않는다.
        if(Ingame.inst.player.currentFieldType == 23 || Ingame.inst.player.currentFieldType == 0)
        {
            return;
        }
        Ingame.inst.eventManager.FieldStatusActivated(fieldStatusNoti);

        string actionLog = string.Empty;
        // GetActionLog returns false when there is no text to log.
        if (fieldStatusNoti.fieldStatusSet.GetActionLog(out actionLog))
        {
            MakeActionLog(actionLog);
        }
        // For skill 2018, an active rest cast is ended through EndCast, which only acts on
        // cancelable casts.
        if (fieldStatusNoti.fieldStatusSet.skillData != null &&
            fieldStatusNoti.fieldStatusSet.skillId == 2018)
        {
            if (MonoBehaviourInstance<CastingUI>.inst == null)
            {
                return;
            }
            if (MonoBehaviourInstance<CastingUI>.inst.GetRestStatus())
            {
                EndCast();
            }
        }
    }

    void FieldControlDeactivated(FieldStatusNoti fieldStatusEffect)
    {
        Ingame.inst.eventManager.FieldStatusDeactivated(fieldStatusEffect);
    }

    void SpecialtyLogActivated(SpecialtyEffects effects)
    {
        MakeActionLog(effects.GetActionLog());
    }

    /// <summary>
    /// Builds a two-line log: a localized title, then the positive stat gains in parentheses joined
    /// by ", ". For example, attack 5 and max health 10 give "(attack +5, health +10)" with
    /// localized labels, and with no positive gains the second line is "()". Skill 2014's effect
    /// name is shown afterwards.
    /// </summary>
    void StatUpdated(BuffStatNoti buffStat)
    {
        StringBuilder sb = new StringBuilder();
        sb.Append(LocalizationDB.Dynamic("두엔테발동"));
        sb.Append(Environment.NewLine);
        sb.Append("(");
        List<string> statLogList = new List<string>();

        if (buffStat.totalAttackPoint > 0)
        {
            statLogList.Add(string.Format("{0} +{1}", LocalizationDB.Dynamic("공격력"), buffStat.totalAttackPoint));
        }
        if (buffStat.totalDefencePoint > 0)
        {
            statLogList.Add(string.Format("{0} +{1}", LocalizationDB.Dynamic("방어력"), buffStat.totalDefencePoint));
        }
        if (buffStat.maxHealth > 0)
        {
            statLogList.Add(string.Format("{0} +{1}", LocalizationDB.Dynamic("체력"), buffStat.maxHealth));
        }
        if (buffStat.maxStamina > 0)
        {
            statLogList.Add(string.Format("{0} +{1}", LocalizationDB.Dynamic("스테미너"), buffStat.maxStamina));
        }

        // The separator goes only between entries, never after the last one.
        for (int i = 0; i < statLogList.Count; i++)
        {
            sb.Append(statLogList[i]);
            if (i < statLogList.Count - 1)
            {
                sb.Append(", ");
            }
        }
        sb.Append(")");

        this.MakeActionLog(sb.ToString());
        ShowSkillEffect(GameDB.skill.Find(2014).GetCaseByCaseName());
    }

    /// <summary>
    /// Adds the joining character to the waiting room list when that panel exists; otherwise
    /// nothing happens.
    /// </summary>
    void UserJoin(ChangeCharacter result)
    {
        if (result == null)
        {
            ArchLogger.Error("[Ingame_Socket.Notification.UserJoin] result is null");
            return;
        }

        if (Lobby_Panel<LobbyWaitingRoom>.inst != null)
        {
            Lobby_Panel<LobbyWaitingRoom>.inst.UserJoin(result.character);
        }
    }

    /// <summary>
    /// In the lobby the character is removed from the waiting room. In a match the departure is
    /// logged and passed to the result player list.
    /// </summary>
    void UserLeft(ChangeCharacter result)
    {
        if (result == null)
        {
            ArchLogger.Error("[Ingame_Socket.Notification.UserLeft] result is null");
            return;
        }

        string nickname = result.character.userNickname;
        if (GlobalData.IsLoadedScene(SceneName.Lobby))
        {
            if (Lobby_Panel<LobbyWaitingRoom>.inst != null)
            {
                Lobby_Panel<LobbyWaitingRoom>.inst.DeleteLastLeftUser(result.character);
            }
        }
        else
        {
            if (Ingame.inst != null && Ingame.inst.state != null)
            {
                Ingame.inst.state.MakeActionLog(AllLogType.LOG, LocalizationDB.StringFormat("{0}님이 방에서 나갔습니다.", nickname), string.Empty);
            }
            if (Ingame_Panel<Ingame_Result_Players>.inst != null)
            {
                Ingame_Panel<Ingame_Result_Players>.inst.UserLeft(nickname);
            }
        }
    }

    /// <summary>
    /// Plays the chat sound, runs the message through the swear-word filter when it is available,
    /// then shows it in the lobby chat or the match chat depending on the loaded scene.
    /// </summary>
    void UserChat(ChatModel _Chat)
    {
        if (_Chat == null)
        {
            return;
        }
        SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_CHAT);

        if (SingletonMonoBehaviour<SwearWordManager>.Instance != null)
        {
            _Chat.message = SingletonMonoBehaviour<SwearWordManager>.Instance.CheckAndReplaceChat(_Chat.message);
        }

        if (GlobalData.IsLoadedScene(SceneName.Lobby))
        {
            if (Lobby_Panel<Lobby_Chatting>.Instance != null)
            {
                Lobby_Panel<Lobby_Chatting>.Instance.UpdateChat(_Chat.userNick, _Chat.message);
            }
        }
        else if (Ingame.inst != null)
        {
            // Messages from a muted enemy are dropped only for the NORMAL and TRADE types; other
            // types still appear.
            if (Ingame.inst.game.IsEnemyMute(_Chat.userNick))
            {
                // 트래쉬톡인 경우
                if ((int)_Chat.chatType == (int)ChatType.NORMAL || (int)_Chat.chatType == (int)ChatType.TRADE)
                {
                    return;
                }
            }

            if (Ingame_Panel<ChattingManager>.inst != null)
            {
                Ingame_Panel<ChattingManager>.inst.ChatTextAdd(_Chat.userNick, _Chat.message, (ChatType)_Chat.chatType, _Chat.chatSubType);
            }
        }
    }

    /// <summary>
    /// Sets the waiting room to EXIT_BAN when the panel exists.
    /// </summary>
    void ExitBan()
    {
        if (Lobby_Panel<LobbyWaitingRoom>.Instance != null)
        {
            Lobby_Panel<LobbyWaitingRoom>.Instance.Status = Wait_Room_Status.EXIT_BAN;
        }
    }

    IEnumerator TestLeftRoom()
    {
        yield return new WaitForSeconds(9.99f);
    }

    #region Notifications
    void RestrictField(RestrictFieldInfo _Data)
    {
        Ingame.inst.state.RestrictField(_Data);
    }
    /// <summary>
    /// step is 1-based and the announce value is step - 1, so step 1 selects the first value.
    /// </summary>
    public void PlayAnnounceBan(int step)
    {
        SoundManager.Instance.GetAnnounce().PlayAnnounceBanSound(AnnounceBanType.MEGAPHONE, (AnnounceKeyValueBan)(step - 1));
    }

    /// <summary>
    /// Handles the hacked notice. Its payload has the restrict-field shape, so the restriction
    /// update reuses RestrictField. It also logs the event, marks the lab open and plays a surprise
    /// animation.
    /// </summary>
    void Hacked(RestrictFieldInfo result)
    {
        if (result == null)
        {
            ArchLogger.Error("[Ingame_Socket.Notifications.Hacked] result is null");
            return;
        }
        Ingame.inst.state.MakeActionLog(AllLogType.LOG, LocalizationDB.Dynamic("누군가 해킹에 성공했습니다. 일정시간동안 모든 금지구역이 해제됩니다."), string.Empty);
        // The restriction is applied before the lab flag is set.
        Ingame.inst.state.RestrictField(result);
        Ingame.inst.game.SetIsOpenLab(true);
        Ingame.inst.eventManager.AnimationUpdate("E_surprise");
    }

    /// <summary>
    /// A detection result may carry one enemy, a list of enemies, or both, and each one updates
    /// enemy tracking. Skill 2009's current data from the basic panel is used to build the
    /// detection log, which is flushed at the end.
    /// </summary>
    void EnemyDetection(EnemyInformationNoti enemyInformationNoti)
    {
        ArchLogger.Debug("[Notification.EnemyDetection]");

        EnemyInfomation result = enemyInformationNoti.enemyInformation;

        // The basic panel and the payload must both be present here.
        SkillData useSkillData = Ingame_Panel<Ingame_Basic>.inst.GetCurrentSkillData(2009);
        skillActionLogger.MakeDetectionLog(enemyInformationNoti, useSkillData);

        if(result != null)
        {
            Ingame.inst.game.EnemyFindUpdated(result);
        }
        if(enemyInformationNoti.enemyInformations != null &&
            enemyInformationNoti.enemyInformations.Count > 0)
        {
            for(int i = 0; i<enemyInformationNoti.enemyInformations.Count; i++)
            {
                Ingame.inst.game.EnemyFindUpdated(enemyInformationNoti.enemyInformations[i]);
            }
        }
        skillActionLogger.FlushAll();
    }

    /// <summary>
    /// Passes the hack-status component into the fight handling; it is null when no hacking scene
    /// is open.
    /// </summary>
    public void Fight(DamagedByUserAttack _Data)
    {
        Ingame.inst.state.Fight(_Data, checkHackStatus);
    }

    /// <summary>
    /// 전체 AI 추적성공
    /// </summary>
    /// <param name="enemies"></param>
    public void EnemyInfomationList(EnemyInfoResult enemies)
    {
        // An empty or missing list is only warned about; otherwise each entry refreshes enemy
        // tracking.
        if (enemies == null || enemies.enemyInformations == null || enemies.enemyInformations.Count <= 0)
        {
            ArchLogger.Warning("EnemyInfomationList:: enemies is Empty!!");
            return;
        }
        for (int i = 0; i < enemies.enemyInformations.Count; i++)
        {
            Ingame.inst.game.EnemyFindUpdated(enemies.enemyInformations[i]);
        }
    }

    /// <summary>
    /// Shows the hit banner for an attack on the player, only when the effect panel exists and the
    /// payload has enemy info and at least one fight entry. A fight result takes precedence over a
    /// cast. A critical banner needs the CRITICAL effect together with a DAMAGED or DEAD outcome,
    /// and a cast from an item-held skill gets the item-skill banner.
    /// </summary>
    public void ShowEventEffect(DamagedByUserAttack _Data)
    {
        if (Ingame_Panel<EventEffect>.inst != null && _Data.enemyInformation != null && _Data.fightInfoList != null && _Data.fightInfoList.Count > 0)
        {
            EventEffectType eventEffectType = EventEffectType.NONE;
            int skinType = 0;
            string colorName = string.Empty;
            int totalDamage = 0;
            int skillId = 0;
            HealthStatus healthStatus = HealthStatus.NONE;

            // Set true once either source has filled the banner values; without one, nothing is
            // shown.
            bool isNotActivated = false;
            if(_Data.enemyFightResult != null && _Data.enemyFightResult.attackerInfo != null)
            {
                if (_Data.enemyFightResult.attackerInfo.fightAddtionalEffectList != null 
                    && _Data.enemyFightResult.attackerInfo.fightAddtionalEffectList.Contains(FightAddtionalEffect.CRITICAL)
                    && (_Data.enemyFightResult.fightResultType == FightResultType.DAMAGED || _Data.enemyFightResult.fightResultType == FightResultType.DEAD))
                {
                    eventEffectType = EventEffectType.ATTACKED_CRITICAL;
                }
                else
                {
                    eventEffectType = EventEffectType.ATTACKED;
                }

                skinType = _Data.enemyFightResult.attackerInfo.charSkinType;
                colorName = _Data.enemyFightResult.GetColorAttackName();
                totalDamage = (int)_Data.enemyFightResult.totalDamage;
                skillId = _Data.enemyFightResult.CombatSkillCode;
                healthStatus = _Data.enemyFightResult.defenderInfo.healthStatus;
                isNotActivated = true;
            }
            else if(_Data.enemyCast != null)
            {
                if (_Data.enemyCast.CastSkillData.holder == SkillHolder.ITEM)
                {
                    eventEffectType = EventEffectType.ATTACKED_ITEMSKILL;
                }
                else
                {
                    eventEffectType = EventEffectType.ATTACKED;
                }
                skillId = _Data.enemyCast.CastSkillCode;
                skinType = _Data.enemyCast.attackerInfo.charSkinType;
                colorName = _Data.enemyCast.GetColorAttackName();
                totalDamage = (int)_Data.enemyCast.totalDamage;
                healthStatus = _Data.enemyCast.defenderInfo.healthStatus;

                isNotActivated = true;
            }

            // The banner, health status, hit voice, hit effect and background shake are all
            // applied together.
            if (isNotActivated)
            {
                Ingame_Panel<EventEffect>.inst.AddNewEventEffect(eventEffectType, skinType, colorName, totalDamage, skillId);

                Ingame.inst.player.UpdateHealthStatus(healthStatus);
                SoundManager.Instance.GetVoice().PlaySoundVoice_Character_InGame(Ingame.inst.player.SkinType, SoundTotalSituation.HIT, false);
                Ingame_Panel<EffectManager>.inst.OnStartHitEffect(true);
                MonoBehaviourInstance<BackGroundMapEffect>.Instance.MoveLeftRight(false);
            }
        }
    }

    public void ShoutDeadMessage()
    {
        StartCoroutine(DelayDeadShout());
    }

    /// <summary>
    /// Waits two seconds after death, then sends the player's last word, if any, as a DEADWORD
    /// chat, which SendChatMessage counts against its last-word budget.
    /// </summary>
    private IEnumerator DelayDeadShout()
    {
        yield return new WaitForSeconds(2f);
        string lastWord = Ingame.inst.player.GetLastWord();
        if (!string.IsNullOrEmpty(lastWord))
        {
            SendChatMessage(lastWord, ChatType.DEADWORD);
        }
    }

    /// <summary>
    /// Noise notice. It is ignored for a null payload, field type 0 or a finished game; otherwise
    /// it logs the field's name and plays the noise effect. ScreamSound and GunSound follow the
    /// same steps with their own log key and effect.
    /// </summary>
    void NoisySound(NoticeSound _Type)
    {
        if (_Type == null)
        {
            ArchLogger.Warning("[Notification.NoisySound] null parameter");
            return;
        }
        ArchLogger.Log("[Notification.NoisySound] {0} ", _Type);

        if (_Type.fieldType == 0)
        {
            return;
        }

        if (GlobalData.ModeStatus == GameMode.PLAYEND)
        {
            return;
        }

        // Field type 0 was already excluded above, so the lookup only sees real fields.
        FieldTypeData fieldData = GameDB.fieldType.Find(_Type.fieldType);
        MakeActionLog(LocalizationDB.StringFormat("actionlog/notice/fuss", fieldData.Name));
        if (Ingame.inst != null)
        {
            Ingame.inst.state.PlayEffectSound(EventEffectType.NOISY, fieldData);
        }
    }

    /// <summary>
    /// Same steps as NoisySound with the scream log key and effect.
    /// </summary>
    void ScreamSound(NoticeSound _Type)
    {
        if (_Type == null)
        {
            ArchLogger.Warning("[Notification.ScreamSound] null parameter");
            return;
        }
        ArchLogger.Log("[Notification.ScreamSound] {0} ", _Type);

        if (_Type.fieldType == 0)
        {
            return;
        }

        if (GlobalData.ModeStatus == GameMode.PLAYEND)
        {
            return;
        }

        FieldTypeData fieldData = GameDB.fieldType.Find(_Type.fieldType);
        MakeActionLog(LocalizationDB.StringFormat("actionlog/notice/scream", fieldData.Name));
        if (Ingame.inst != null)
        {
            Ingame.inst.state.PlayEffectSound(EventEffectType.SCREAM, fieldData);
        }
    }

    /// <summary>
    /// Same steps as NoisySound with the gunshot log key and effect, except that a null payload is
    /// logged as an error rather than a warning.
    /// </summary>
    public void GunSound(NoticeSound noticeSound)
    {
        if (noticeSound == null)
        {
            ArchLogger.Error("[Notification.GunSound] null parameter");
            return;
        }

        ArchLogger.Log("[Notification.GunSound] {0} ", noticeSound.ToString());

        if (noticeSound.fieldType == 0)
        {
            return;
        }

        if (GlobalData.ModeStatus == GameMode.PLAYEND)
        {
            return;
        }

        FieldTypeData fieldData = GameDB.fieldType.Find(noticeSound.fieldType);
        MakeActionLog(LocalizationDB.StringFormat("actionlog/notice/gunshot", fieldData.Name));
        if (Ingame.inst != null)
        {
            Ingame.inst.state.PlayEffectSound(EventEffectType.GUN_SHOT_SOUND, fieldData);
        }
    }

    /// <summary>
    /// Death handler with three outcomes. In the lobby scene it means the room failed to start:
    /// queue matches return to the lobby only for NoAction and otherwise just log, while other
    /// modes always tear down the connection and report a timeout. In a running match, a death
    /// reason means the local player died, and no reason means a list of other players' deaths.
    /// </summary>
    public void Dead(DeathInfoClass _DeadInfo)
    {
        if (_DeadInfo == null)
        {
            ArchLogger.Warning("[Notification.Dead] null parameter");
            return;
        }

        // 로비에서 받는 Dead
        if (GlobalData.IsLoadedScene(SceneName.Lobby))
        {
            if (PlayModeExtension.IsQueueMatch(Lobby.inst.lobby.PlayMode))
            {
                // A queue-match notice without a reason only reports other deaths, so nothing is
                // torn down.
                if (_DeadInfo.deadReasonResult == null)
                {
                    ArchLogger.Warning("[Notification.Dead] deadReasonResult is null");
                    if (_DeadInfo.deathInformations != null && _DeadInfo.deathInformations.Count > 0)
                    {
                        ArchLogger.Warning("[Notification.Dead] other player is dead / count = {0}", _DeadInfo.deathInformations.Count);
                    }
                    return;
                }
                else if (_DeadInfo.deadReasonResult.type == DeadReasonResult.Type.NoAction)
                {
                    if (Lobby_Panel<LobbyWaitingRoom>.inst != null)
                    {
                        Lobby_Panel<LobbyWaitingRoom>.inst.Status = Wait_Room_Status.NONE;
                    }
                    ArchLogger.Warning("[Notification.Dead] deadReason is NoAction");
                    // Teardown order: close the connection, destroy the object at the end of the
                    // frame, then drop the IngameClient at once.
                    ingameClientComp.Close();
                    DestroySocket(0f);
                    CloseSocket();
                    Singleton<LobbyPanelManager>.inst.returnLobby();
					                    
                    ArchLogger.Debug("랭크대전 재접속 시도1_8명 이상일때 DEAD");
                    PopUpControl.inst.Error(LocalizationDB.Dynamic("알림"), LocalizationDB.Dynamic("시작조건을 만족하지 못해\\n"+"로비로 돌아왔습니다."));
                }// 디버그용
                else
                {
                    ArchLogger.Debug("랭크대전 재접속 시도2_X / "+ _DeadInfo.deadReasonResult.type);
                }

                // Reached for NoAction and for any other queue-match reason.
                if (Lobby_Panel<Lobby_WaitingBonus>.inst != null)
                {
                    Lobby_Panel<Lobby_WaitingBonus>.inst.StopTimer();
                }

                SoundManager.Instance.GetFx().PlaySoundBGM(SoundBGMType.Lobby);
            }
            else
            {
                if (Lobby_Panel<LobbyWaitingRoom>.inst != null)
                {
                    Lobby_Panel<LobbyWaitingRoom>.inst.Status = Wait_Room_Status.NONE;
                }
                ingameClientComp.Close();
                DestroySocket(0f);
                CloseSocket();
                Singleton<LobbyPanelManager>.inst.returnLobby();
                string time = string.Empty;
                // Modes that need a room key report 30 minutes, all others 3 minutes.
                if (PlayModeExtension.IsNecessaryRoomKey(Lobby.inst.lobby.PlayMode))
                {
                    time = "30";
                }
                else
                {
                    time = "3";
                }
                time = LocalizationDB.StringFormat("{0}분동안 게임 시작조건을 만족하지 못해\\n로비로 돌아왔습니다.", time);
                PopUpControl.inst.Error(LocalizationDB.Dynamic("알림"), time);
            }
        }
        else if (GlobalData.ModeStatus != GameMode.PLAYEND)
        {
            // 인게임에 들어온 상태에서 카운트 다운이 시작되기 전에 호출됨
            if (_DeadInfo.deadReasonResult != null)
            {
                SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.EFFECT_DEAD);
                // Scenario deaths revive the player instead of ending the round.
                if (Ingame.inst.game.PlayMode == PlayMode.SCENARIO)
                {
                    ReviveForPractice();
                }
                else
                {
                    // Setting PLAYEND ends TimeProcess and makes the sound notices return early.
                    GlobalData.ModeStatus = GameMode.PLAYEND;
                    if (checkHackStatus != null)
                    {
                        checkHackStatus.SetDeadStatus(true);
                    }

                    // NoAction deaths get a dedicated result status; every other reason gets the
                    // normal one.
                    if (_DeadInfo.deadReasonResult.type == DeadReasonResult.Type.NoAction)
                    {
                        Ingame_Panel<Ingame_Result>.inst.ResultStatus = Result_Status.NO_ACTION;
                    }
                    else
                    {
                        Ingame_Panel<Ingame_Result>.inst.ResultStatus = Result_Status.NORMAL;
                    }
                    ArchLogger.DebugHighlight("일반 사망");
                    if (MonoBehaviourInstance<Ingame_MainCollider>.Instance != null)
                    {
                        MonoBehaviourInstance<Ingame_MainCollider>.Instance.Close();
                    }

                    Ingame_Panel<GameOverEffect>.inst.SetupDeadResult(_DeadInfo.deadReasonResult);
                    Ingame_Panel<GameOverEffect>.inst.GameLose();
                    SetStartAtLobby(false);
                }
            }
            else // 사망한 유저 알림들
            {
                if (_DeadInfo.deathInformations != null && _DeadInfo.deathInformations.Count > 0)
                {
                    for (int i = 0; i < _DeadInfo.deathInformations.Count; i++)
                    {
                        var deathInfo = _DeadInfo.deathInformations[i];

                        // 옵저버 사망시 리턴
                        if (deathInfo.deadReasonResult.type == DeadReasonResult.Type.Observer)
                        {
                            // An observer-type entry is only logged, and the return also skips any
                            // remaining entries and the alive check below.
                            Ingame.inst.state.MakeActionLog(AllLogType.LOG, string.Format(LocalizationDB.DeadReason("enemy_dead", "observer"), deathInfo.nickname), string.Empty);
                            return;
                        }

                        // SendDeadNotice updates the enemy list and the alive count before any
                        // effect is shown.
                        SendDeadNotice(deathInfo.nickname, deathInfo.deadReasonResult.GetDeadReasonString(DeadReasonResult.MsgType.EnemyDied, deathInfo.nickname));

                        // 자기 자신은 이펙트 출력 스킵
                        if (deathInfo.nickname.Equals(Ingame.inst.player.GetMyNickname()))
                        {
                            // The player's own entry gets the log line but no banner.
                            continue;
                        }
                        // 유저 리스트 출력
                        if (Ingame_Panel<EventEffect>.inst != null)
                        {
                            Ingame_Panel<EventEffect>.inst.AddNewEventEffect(EventEffectType.ANYONE_DIE, deathInfo.characterSkinType, deathInfo.nickname, 0,0);
                            SoundManager.Instance.GetAnnounce().PlayAnnounceSomeoneDieSound();
                        }

                        // 옵져버 이펙트 출력
                        if(MonoBehaviourInstance<Observer_EffectUI>.Instance != null && deathInfo != null)
                        {
                            MonoBehaviourInstance<Observer_EffectUI>.Instance.Show(Observer_EffectUI.ObserverEffectType.DEAD, deathInfo.characterSkinType, deathInfo.nickname);
                            Ingame.inst.observer.PlayerIsDead(deathInfo.nickname, deathInfo.deadReasonResult);
                        }
                    }
                }

                // When an observer sees no one left alive, the round ends with an empty winner
                // name.
                if(Ingame.inst.observer != null && Ingame.inst.game.GetAliveCount() <= 0)
                {
                    Ingame.inst.state.WinEnd(string.Empty);
                }
            }
        }
    }

    /// <summary>
    /// Handles win. The first accepted notice sets isGameWin, and any notice arriving after that is
    /// dropped. An empty winner name ends the round at once. Otherwise the mode becomes PLAYEND for
    /// a local win, or NONE with isGameWin set for another winner, before WinEnd runs.
    /// </summary>
    public void Win(GameEndNotice _EndNotice)
    {
        // 이미 승리 노티를 받은 상태에서는 추가적인 승리 노티를 거른다.
        if (GlobalData.isGameWin)
        {
            ArchLogger.Log("[WIN] GlobalData.isGameWin =" + GlobalData.isGameWin);
            return;
        }
        if (_EndNotice == null)
        {
            ArchLogger.Warning("[Notification.Win] null parameter");
            return;
        }
        if (string.IsNullOrEmpty(_EndNotice.userNick))
        {
            Ingame.inst.state.WinEnd(_EndNotice.userNick);
            return;
        }

        ArchLogger.Log("[Notification.Win] {0} ", _EndNotice.userNick);

        if (MonoBehaviourInstance<Ingame_MainCollider>.Instance != null)
        {
            MonoBehaviourInstance<Ingame_MainCollider>.Instance.Close();
        }

        if (_EndNotice.userNick == Ingame.inst.player.GetMyNickname())
        {
            ArchLogger.Log("[WIN] my win : _EndNotice.userNick  = " + _EndNotice.userNick);
			// A local win during PASSCODE mode returns without WinEnd; DestroyHackScene starts
			// WinStart for the local player when the hacking scene closes.
			if(GlobalData.ModeStatus == GameMode.PASSCODE)
			{
                ArchLogger.Log("[WIN] GlobalData.ModeStatus  = " + GlobalData.ModeStatus.ToString());
                return;
			}
            GlobalData.ModeStatus = GameMode.PLAYEND;

        }
        else
        {
            ArchLogger.Log("[WIN] enemy win : _EndNotice.userNick  = " + _EndNotice.userNick);
            GlobalData.isGameWin = true;
            GlobalData.ModeStatus = GameMode.NONE;
        }
        Ingame.inst.state.WinEnd(_EndNotice.userNick);
    }
    /// <summary>
    /// Public entry into WinStart with the default delay.
    /// </summary>
    public void StartWin(string userNick)
    {
        StartCoroutine(WinStart(userNick));
    }
    /// <summary>
    /// Sets isGameWin before waiting, so Win and DestroyHackScene ignore further win triggers.
    /// After _Time seconds (1.5 by default, 0.05 from DestroyHackScene) it logs the winner and, if
    /// the win panel exists, shows it and requests the battle result.
    /// </summary>
    IEnumerator WinStart(string _UserNick, float _Time = 1.5f)
    {
        ArchLogger.Log("[WIN] WinStart : _UserNick = " + _UserNick);
        GlobalData.isGameWin = true;
        yield return new WaitForSeconds(_Time);
        Ingame.inst.state.MakeActionLog(AllLogType.LOG, LocalizationDB.StringFormat("{0}(이)가 승리했습니다", _UserNick), string.Empty);
        if (Ingame_Panel<GameWinEffect>.inst != null)
        {
            Ingame_Panel<GameWinEffect>.inst.GameWin();
            GetGameResult();
        }
    }

    /// <summary>
    /// Ends the match for a server shutdown. It does nothing in observer mode or when a game-over
    /// effect is already running; otherwise it shows a SystemShutdown reason with the enemy's
    /// nickname and skin.
    /// </summary>
    void SystemShutdown(SystemShutDownInfo _Info)
    {
        if(Ingame.inst.observer != null)
        {
            return;
        }
        if (MonoBehaviourInstance<Ingame_MainCollider>.Instance != null)
        {
            MonoBehaviourInstance<Ingame_MainCollider>.Instance.Close();
        }

        if (Ingame_Panel<GameOverEffect>.inst.IsDoingEffect)
        {
            return;
        }

        Ingame_Panel<GameOverEffect>.inst.SetupDeadResult(new DeadReasonResult(DeadReasonResult.Type.SystemShutdown, _Info.enemyNickname));
        Ingame_Panel<GameOverEffect>.inst.SetDeadImage(_Info.enemySkinType);
        Ingame_Panel<GameOverEffect>.inst.GameLose();
        this.SetStartAtLobby(false);
    }

    /// <summary>
    /// Posts a death line. For the local player it is only logged. For anyone else the enemy is
    /// marked dead and refreshed, the alive count is appended when someone remains, and the
    /// survivor announcement is checked.
    /// </summary>
    public void SendDeadNotice(string nickName, string result)
    {
        if (nickName.Equals(Ingame.inst.player.GetMyNickname()))
        {
            Ingame.inst.state.MakeActionLog(AllLogType.LOG, result, string.Empty);
            return;
        }

        Ingame.inst.game.allEnemyInfomation.SetEnemyDie(nickName);
        EnemyInfomation deathEnemyInfo = Ingame.inst.game.allEnemyInfomation.GetEnemyInfomation(nickName);
        Ingame.inst.game.EnemyFindUpdated(deathEnemyInfo);

        int aliveCount = Ingame.inst.game.GetAliveCount();
        // The alive-count line is added only while at least one enemy remains.
        if (aliveCount > 0)
        {
            result += "\n";
            result += Ingame.inst.state.AliveCount();
        }

        if (Ingame_Panel<Ingame_Basic>.inst != null)
        {
            // aliveCount counts enemies only, and + 1 adds the local player, so three enemies left
            // shows 4.
            Ingame_Panel<Ingame_Basic>.inst.SetAliveCount(aliveCount + 1);
        }
        Ingame.inst.state.MakeActionLog(AllLogType.LOG, result, string.Empty);

        // 이벤트 폰 5 
        if (!nickName.Equals(Ingame.inst.player.GetMyNickname()))
        {
            PlaySurvivorCheckSound(aliveCount);
        }
    }

    /// <summary>
    /// Announces two survivors, three survivors or half remaining. For a player, both counts
    /// include the local player and the alive parameter is recomputed from the game state. For an
    /// observer, the passed count and the enemy list are used as they are.
    /// </summary>
    private void PlaySurvivorCheckSound(int alive)
    {
        int checkSurvivorCount = Ingame.inst.game.GetAliveCount() + 1;   //적 3명 + 나 1명 = 4명을 확인하기 위함
        int checkMaxUserCount = Ingame.inst.game.allEnemyInfomation.enemyInfos.Count + 1;
        if(Ingame.inst.observer != null)
        {
            checkSurvivorCount = alive;
            checkMaxUserCount = Ingame.inst.game.allEnemyInfomation.enemyInfos.Count;
        }
        if (checkSurvivorCount == 2)
        {
            SoundManager.Instance.GetAnnounce().PlayAnnounceSuvivorSound(AnnouceKeyValueSurvivor.Two);
        }
        else if (checkSurvivorCount == 3)
        {
            SoundManager.Instance.GetAnnounce().PlayAnnounceSuvivorSound(AnnouceKeyValueSurvivor.Three);
        }
        else if (checkSurvivorCount > 3)
        {
            // Half is announced only when the total is even and exactly half remain. With 8
            // players and 4 left it plays; with 9 players it never plays, since 4.5 is not whole.
            // Together with the >3 guard, the total must be at least 8.
            if (Mathf.FloorToInt(checkMaxUserCount * 0.5f) == checkMaxUserCount * 0.5f) // 8명이면 4명일때
            {
                if ((checkMaxUserCount * 0.5f) == checkSurvivorCount)
                {
                    SoundManager.Instance.GetAnnounce().PlayAnnounceSuvivorSound(AnnouceKeyValueSurvivor.Half);
                }
            }
        }
    }

    /// <summary>
    /// Acts only during a battle. A target that moved or died ends the battle with a matching log
    /// line; other values are ignored.
    /// </summary>
    public void EnemyMoved(EnemyMovedNoti enemyMovedNoti)
    {
        if (Ingame.inst.game.gameStatus == GameContext.IngameStatus.Battle)
        {
            switch (enemyMovedNoti.targetDisappearType)
            {
                case EnemyMovedNoti.TargetDiappearType.MOVED:
                    SingletonMonoBehaviour<BattleManager>.Instance.ForceEndBattle();
                    MakeActionLog(LocalizationDB.Dynamic("쳇.. 놓쳐버렸다...")); //enemymoved 1
                    break;
                case EnemyMovedNoti.TargetDiappearType.DEAD:
                    SingletonMonoBehaviour<BattleManager>.Instance.ForceEndBattle();
                    MakeActionLog(LocalizationDB.Dynamic("이미 죽어있군.")); //enemymoved 2
                    break;
            }
        }
    }

    public void VeteranUpdated(VeteranNoti veteranNoti)
    {
        WeaponType weaponType = (WeaponType)veteranNoti.weaponType;
        string log = string.Empty;

        VeteranGrade grade = (VeteranGrade)veteranNoti.veteranGrade;
        // The localization key veteran/<grade> is filled with the weapon and grade names.
        log = LocalizationDB.StringFormat(string.Format("veteran/{0}", grade), weaponType.GetName(), grade.GetName());

        // The text is formatted once more with the weapon name, then wrapped in gray color tags.
        MakeActionLog(string.Format("[C9C9C9]{0}[-]", string.Format(log, weaponType.GetName())));
    }

    /// <summary>
    /// Applies a trap hit. The log shows field, trap and damage rounded up (12.2 shows as 13),
    /// health drops by the exact damage, and hit feedback plays.
    /// </summary>
    public void TrapBomb(TrapBombNoti trapNoti)
    {
        if (trapNoti == null)
        {
            ArchLogger.Warning("[Notification.TrapBomb] null parameter");
            return;
        }

        MakeActionLog(LocalizationDB.StringFormat("{0}에서 {1}가 폭발했다! [FF4500]{2}[-]의 피해를 입었다.", LocalizationDB.FieldName(trapNoti.fieldType), LocalizationDB.ItemName(trapNoti.trap), Mathf.CeilToInt(trapNoti.damage)));
        Ingame.inst.player.AddHealth(trapNoti.damage * -1);
        Ingame.inst.player.UpdateHealthStatus(trapNoti.healthStatus);
        SoundManager.Instance.GetVoice().PlaySoundVoice_Character_InGame(Ingame.inst.player.SkinType, SoundTotalSituation.HIT, false);
        Ingame_Panel<EffectManager>.inst.OnStartHitEffect(true);
        MonoBehaviourInstance<BackGroundMapEffect>.Instance.MoveUpDown(true);
    }

    /// <summary>
    /// The payload is only checked for null, and every random-box icon is removed from the minimap.
    /// </summary>
    public void DisappearedSupplyItem(DisappearedSupplyItemResult result)
    {
        if (result == null)
        {
            ArchLogger.Error("[Notification.DisappearedSupplyItem] result is null");
            return;
        }

        Ingame_Panel<Ingame_MiniMap>.inst.RemoveSkillIconAll(MinimapSkillType.RandomBox);
    }

    /// <summary>
    /// Ability and stat updates are applied independently; a missing part is logged without
    /// blocking the other.
    /// </summary>
    public void CharacterAbilityUpdated(CharacterAbilityUpdated data)
    {
        if (data == null)
        {
            ArchLogger.Error("[Notification.CharacterAbilityUpdated] result is null");
            return;
        }

        if (data.characterAbility != null)
        {
            Ingame.inst.player.fieldCharacter.characterAbility = data.characterAbility;
            Ingame.inst.player.UpdateLevelAndExp(data.characterAbility.level, data.characterAbility.exp);
            Ingame.inst.player.UpdateOffenceAndDeffence(data.characterAbility.offence, data.characterAbility.defence);
        }
        else
        {
            ArchLogger.Error("[Notification.CharacterAbilityUpdated] characterAbility is null");
        }

        if (data.characterStatUpdate != null)
        {
            Ingame.inst.player.AddHealth(data.characterStatUpdate.health, data.characterStatUpdate.maxHealth);
            Ingame.inst.player.AddStamina(data.characterStatUpdate.stamina, data.characterStatUpdate.maxStamina);
        }
        else
        {
            ArchLogger.Error("[Notification.CharacterAbilityUpdated] characterStatUpdate is null");
        }
    }

    /// <summary>
    /// Maps exp to a grade: up to 4.5 gives 4, up to 6 gives 3, up to 8 gives 2, and above 8 gives
    /// 1. The grade goes into the localization key and the exp, truncated to int, into the message;
    /// for example, exp 5.0 picks grade 3 and shows 5.
    /// </summary>
    public void TimeTrailExp(TimeTrailResult result)
    {
        var msg = "나타폰{0}등급획득";
        if (result.exp <= 4.5)
        {
            msg = string.Format(msg, 4);
        }
        else if (result.exp <= 6f)
        {
            msg = string.Format(msg, 3);
        }
        else if (result.exp <= 8)
        {
            msg = string.Format(msg, 2);
        }
        else
        {
            msg = string.Format(msg, 1);
        }

        MakeActionLog(LocalizationDB.StringFormat(msg, (int)result.exp));
        SoundManager.Instance.GetVoice().PlaySoundVoice_Character_Skill(Ingame.inst.player.SkinType, SoundTotalSituation.SKILL_FIELD_2);
    }

    /// <summary>
    /// Handles clearMemoryFieldItems, which carries no payload.
    /// </summary>
    public void ClearMemoryFieldItems()
    {
        MakeActionLog(LocalizationDB.Dynamic("아이템이 흩어져버렷"));
        if(Ingame_Panel<Ingame_RememberBox>.inst != null)
        {
            Ingame_Panel<Ingame_RememberBox>.inst.ClearRememberBox();
        }
    }

    public void FishingSuccess(FishingResult result)
    {
        // Item code 0 means nothing was caught, so no log is written.
        if(result == null || result.item == 0)
        {
            return;
        }

        ItemData itemData = GameDB.item.Find(result.item);
        MakeActionLog(Korean.ReplaceJosa (LocalizationDB.StringFormat("낚시성공", itemData.GetItemColorName())));
    }

    public void HotComboUse(HotComboResult result)
    {
        if (result == null)
        {
            return;
        }

        // Only stacks 1 to 3 produce a log line.
        if (result.stack <= 0 || result.stack > 3)
        {
            return;
        }
        MakeActionLog(LocalizationDB.GetHotComboActionLog(result.stack));
    }

    /// <summary>
    /// Passes the result's label text to the event manager.
    /// </summary>
    public void GameInfo(GameInfoResult result)
    {
        Ingame.inst.eventManager.SendNotiMsg(result.GetLabel());
    }
    #endregion Notifications
    /// <summary>
    /// The object set by the most recent Awake.
    /// </summary>
    public static Ingame_Socket Instance
    {
        get
        {
            return instance;
        }
    }

    public bool isReconnecting()
    {
        // Unity's bool conversion on the component is false once it is destroyed or removed by
        // CloseSocket, so this returns false without a client.
        if (ingameClientComp)
        {
            return ingameClientComp.IsReconnecting;
        }
        return false;
    }

    /// <summary>
    /// Sets the static reference and the client as soon as the object is created, before Start.
    /// </summary>
    private void Awake()
    {
        instance = this;
        ingameClientComp = GetComponent<IngameClient>();
    }

    // Use this for initialization
    void Start ()
    {
        // Persists across scene loads; DestroySocket is how the object goes away.
        DontDestroyOnLoad(this);

        SearchResultList = new Queue<SearchResult>();

        // The coroutine yields before it reads the tick, so setting the tick right after starting
        // it still happens first.
        StartCoroutine(TimeProcess());
        m_TimeProcessTick = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Removes only the IngameClient component and clears the reference; this object stays alive.
    /// </summary>
    public void CloseSocket()
    {
        ArchLogger.DebugHighlight("[Ingame_Socket.CloseSocket]{0}", gameObject.name);
        if (ingameClientComp == null)
        {
            return;
        }
        Destroy(ingameClientComp);
        ingameClientComp = null;
    }

    public void DestroySocket(float fTime = 1f)
    {
        ArchLogger.DebugHighlight("[Ingame_Socket.DestroySocket]-------Socket({0}) Destroy-------time({1}) ", gameObject.name, fTime);
        // Destroys the whole GameObject, this component and the client included, after fTime
        // seconds (one second by default).
        Destroy(gameObject, fTime);
    }

    /// <summary>
    /// Reports 0 once the client is gone.
    /// </summary>
    public float GetLatency()
    {
        if (ingameClientComp == null)
        {
            return 0f;
        }
        return ingameClientComp.getLatency();
    }

    /// <summary>
    /// Tutorials end locally with an empty scenario-style result; other modes log the battle end
    /// and fetch the reward.
    /// </summary>
    public void GetGameResult()
    {
        ArchLogger.Log("[GetGameResult]");
        if (GlobalData.isTutorial)
        {
            GlobalData.ModeStatus = GameMode.PLAYEND;
            Ingame_Panel<Ingame_Result>.inst.SetResultSenario(false, false, null);
        }
        else
        {
            Singleton<EventLogger>.inst.LogBattleEnd(Ingame.inst.game.PlayMode);
            StartCoroutine(BattleResult());
        }
    }

    IEnumerator BattleResult()
    {
        // Only the first call proceeds until the flag is cleared again.
        if (this.BanExitResult) { yield break; }
        this.BanExitResult = true;

        GlobalData.ModeStatus = GameMode.PLAYEND;
        // 이벤트 로그
        Singleton<EventLogger>.inst.NewUserEvent(EventLogger.NewUserEventType.BattleEnd);

        using (var req = BattleApi.BattleReward())
        {
            // The request is run as a nested coroutine and disposed when the using block ends.
            yield return StartCoroutine(req);

            // A null result means the reward request failed; the flag is then cleared so the
            // result can be requested again.
            var result = ApiRequestHandler.Process<BattleApi.BattleRewardResult>(req);

            if (result != null)
            {
                if (Ingame.inst.game.PlayMode == PlayMode.SCENARIO)
                {
                    // showRank 1 selects the first variant of the scenario result.
                    if (result.battleResult.showRank == 1)
                    {
                        Ingame_Panel<Ingame_Result>.inst.SetResultSenario(true, true, result.battleResult);
                    }
                    else
                    {
                        Ingame_Panel<Ingame_Result>.inst.SetResultSenario(false, true, result.battleResult);
                    }
                }
                else
                {
                    // Regular modes store the count from the reward on the lobby model before
                    // showing the result.
                    Lobby.inst.lobby.CarnivorousTenPlay = result.battleResult.carnivBattleTenCount;
                    Ingame_Panel<Ingame_Result>.inst.SetResult(result.battleResult);
                }

                // serverCheckTime is a nullable bool, and null counts as false. LeftRoom later
                // reads this flag to choose the title scene.
                if (result.battleResult.serverCheckTime != null)
                {
                    Ingame_Panel<Ingame_Result>.inst.SetServerClose((bool)result.battleResult.serverCheckTime);
                }
                else
                {
                    Ingame_Panel<Ingame_Result>.inst.SetServerClose(false);
                }
            }
            else
            {
                BanExitResult = false;
                PopUpControl.inst.Error(string.Empty, "NULL RESULT");
            }
        }
    }

    /// <summary>
    /// Sends a chat message after local checks. Empty text is dropped, the swear filter runs when
    /// present, the chat type can be rewritten, and restricted users cannot send normal or emoji
    /// messages. On success the filtered text is echoed locally under the player's own name.
    /// </summary>
    public void SendChatMessage(string msg, ChatType chatType, int chatSubType = 0)
    {
        if (string.IsNullOrEmpty(msg))
        {
            return;
        }

        ArchLogger.Debug("[SendChatMessage]" + msg);

        if (SingletonMonoBehaviour<SwearWordManager>.Instance != null)
        {
            msg = SingletonMonoBehaviour<SwearWordManager>.Instance.CheckAndReplaceChat(msg);
        }

        // 승리 후 채팅, 이모지 입력은 발신자 이름만 숨긴채로 전송
        if (GlobalData.isGameWin)
        {
            // After a win, every message goes out as NONE.
            chatType = ChatType.NONE;
        }
        // 다른 채팅은 모두 숨겨진채로 전송 (사망시 유언남기는건 제외됨)
        else if (chatType == ChatType.DEADWORD || (GlobalData.ModeStatus == GameMode.PLAYEND && chatType != ChatType.Hacking))
        {
            // Last words, and any non-hacking chat after the player's game has ended, count
            // against the budget and are refused at zero. The count drops before the request, so a
            // failed send still uses one.
            if (nLastWordCount == 0 && Ingame_Panel<ChattingManager>.inst != null)
            {
                Ingame_Panel<ChattingManager>.inst.MakeChatLog(AllLogType.LOG, LocalizationDB.Dynamic("유언은 2번까지만 입력할 수 있습니다."), string.Empty);
                return;
            }
            --nLastWordCount;
            chatType = ChatType.DEADWORD;
        }

        /// 채팅 제한 확인...
        if (Ingame.inst != null && Ingame.inst.game.IsChatRestricted)
        {
            // 이모지, 일반 채팅인 경우 자신에게 "밝고 아름다운 채팅창을 만들어 보아요." NOTICE 메세지 출력
            // 나머지 채팅은 보낼 수 없다.
            if ((int)chatType == (int)ChatType.NORMAL || chatType == ChatType.Emoji)
            {
                // The rewrites above run first, so post-win (NONE) and last-word (DEADWORD)
                // messages pass this restriction; only NORMAL and Emoji are replaced by a local
                // notice.
                if (Ingame_Panel<ChattingManager>.inst != null)
                {
                    Ingame_Panel<ChattingManager>.inst.ChatTextAdd(Ingame.inst.player.GetMyNickname(), LocalizationDB.Dynamic("밝고 아름다운 채팅창을 만들어 보아요."), ChatType.NOTICE, 0);
                }
                return;
            }
        }

        this.ingameClientComp.SendChatMessage(msg, chatType, chatSubType, (req, result) =>
        {
            if (result == null)
            {
                this.DebugIngameRequestFailed(req, "SendChatMessage");
            }
            else
            {
                // In the lobby the echo uses the lobby user's nickname.
                if (GlobalData.IsLoadedScene(SceneName.Lobby) == true)
                {
                    if (Lobby_Panel<Lobby_Chatting>.Instance != null)
                    {
                        // 로비 내에서 자신의 닉네임으로 업데이트
                        Lobby_Panel<Lobby_Chatting>.Instance.UpdateChat(Lobby.inst.user.PlayUser.nickname, msg);
                    }
                }
                else
                {
                    if (Ingame_Panel<ChattingManager>.inst != null)
                    {
                        Ingame_Panel<ChattingManager>.inst.ChatTextAdd(Ingame.inst.player.GetMyNickname(), msg, chatType, chatSubType);
                        // 어드민 채팅 (운영툴모니터링)
                        Ingame_Panel<ChattingManager>.inst.OnAdminChat(msg);
                    }
                }
            }
        });
    }

    /// <summary>
    /// Starts a search. A failure cancels the search UI and logs the battle error code when a
    /// response exists; a success queues the result.
    /// </summary>
    public void StartSearch()
    {
        this.ingameClientComp.StartSearch((req, res) =>
        {
            if (res == null)
            {
                this.DebugIngameRequestFailed(req, "StartSearch");
                MonoBehaviourInstance<SearchManager>.inst.CancelSearch();

                if (req != null && req.Response != null)
                {
                    var code = (BattleActionErrorType)req.Response.code;
                    Singleton<ArchFabric>.inst.logCustom(ArchFabric.CustomLog.BattleError, "ErrorType", (int)code, code.ToString(), "SearchError112");
                }
                else
                {
                    ArchLogger.Error("[Error] StartSearch :  response is null");
                }
            }
            else
            {
                // The result is handled by EnqueueSearchResult.
                this.EnqueueSearchResult(res);
            }
        });
    }

    /// <summary>
    /// Searches a specific field item. A failure only reports the error, under the StartSearch
    /// label.
    /// </summary>
    public void StartItemSearch(FieldItem fieldItem)
    {
        this.ingameClientComp.StartItemSearch(fieldItem, (req, res) =>
        {
            if (res == null)
            {
                this.DebugIngameRequestFailed(req, "StartSearch");
            }
            else
            {
                this.EnqueueSearchResult(res);
            }
        });
    }

    public void SetMovingMap(bool flag) { isMovingMap = flag; }
    public bool GetMovingMap() { return isMovingMap; }
    /// <summary>
    /// Moves the player to another field after guards that run in this order. Field 0 is ignored,
    /// the current field just closes the popup, an active rest is ended, an overlapping move
    /// returns, and an open hacking panel is cancelled. Then the search collider is disabled, the
    /// move flag set and field effects forced off before the request.
    /// </summary>
    public void StartMoveMap(int fieldType)
    {
        if (fieldType == 0)
        {
            return;
        }
        if (Ingame.inst.player.currentFieldType == fieldType)
        {
            // 맵 이동이 불가능할 경우 팝업 닫기
            MonoBehaviourInstance<Ingame_MainCollider>.Instance.Close();
            return;
        }
        // 휴식중이라면 취소한다
        if (MonoBehaviourInstance<CastingUI>.inst.GetRestStatus())
        {
            // The rest is ended even when isMovingMap then refuses the move.
            EndRest();
        }

        // 연속으로 맵을 이동하는 현상 방지
        if (isMovingMap)
        {
            return;
        }

        // 현재 해킹 중이었다면, 해킹 취소 요청
        if (MonoBehaviourInstance<IngameUIManager>.inst.panelHacking.IsOpened())
        {
            Instance.CancelHackingProgress();
            MonoBehaviourInstance<IngameUIManager>.inst.HideHackingUI(true);
        }

        // 찾기 콜라이더 비활성화
        if (Ingame_Panel<Ingame_Basic>.inst != null)
        {
            Ingame_Panel<Ingame_Basic>.inst.ActiveSearchCollider(false);
        }

        this.isMovingMap = true;

        // 필드효과 강제 종료
        Ingame.inst.eventManager.FieldEffectForceDeactivated();

        this.ingameClientComp.MoveMap(fieldType, (req, result) =>
        {
            if (result == null)
            {
                // Failure restores the flag and the search collider so the player can act again.
                this.isMovingMap = false;
                // 찾기 콜라이더 활성화
                if (Ingame_Panel<Ingame_Basic>.inst != null)
                {
                    Ingame_Panel<Ingame_Basic>.inst.ActiveSearchCollider(true);
                }
                this.DebugIngameRequestFailed(req, "StartMoveMap");
            }
            else
            {
                // The new countdown and field are applied before ProcessActionResult, so
                // UpdateMyPlace inside it uses the new field.
                this.SetLeftTime((int)result.restrictRemainSec);
                Ingame.inst.player.SetCurrentFieldType(fieldType);
                Ingame_Panel<MoveMapEffect>.inst.OnStartMoveEffect(fieldType);
                if (Ingame_Panel<Ingame_RememberBox>.inst != null)
                {
                    Ingame_Panel<Ingame_RememberBox>.inst.ClearRememberBox();
                }
                this.ProcessActionResult(result);
                if (MonoBehaviourInstance<Ingame_TreeNavigator>.inst != null)
                {
                    MonoBehaviourInstance<Ingame_TreeNavigator>.inst.UpdateCurrentMap();
                }

                Singleton<EventLogger>.inst.LogMoveEvent(fieldType, Ingame.inst.player.SkinType);
                // A positive cooldown starts the move-button timer.
                if (result.shiftFieldCoolTime > 0)
                {
                    ArchLogger.DebugHighlight("[StartMoveMap] shiftFieldDuration = {0}", result.shiftFieldCoolTime);
                    Ingame_Panel<Ingame_Basic>.inst.StartMoveCoolDown(result.shiftFieldCoolTime);
                }
            }
        });
    }

    /// <summary>
    /// callback is invoked without a null check, so callers must pass one. It receives true only
    /// after the stance result has been applied.
    /// </summary>
    public void StartChangeStance(CharacterStance stance, Action<bool> callback)
    {
        // 휴식중이라면 취소한다
        if (MonoBehaviourInstance<CastingUI>.inst.GetRestStatus())
        {
            EndRest();
        }
        this.ingameClientComp.ChangeStance(stance, (req, result) =>
        {
            if (result == null)
            {
                callback(false);
                this.DebugIngameRequestFailed(req, "StartChangeStance");
            }
            else
            {
                this.ProcessActionResult(result, false);
                Ingame_Panel<EffectManager>.inst.OnStartStanceEffect(result.me.CharacterOffence, result.me.CharacterDefence);
                callback(true);
            }
        });
    }

    /// <summary>
    /// Attacks a player. After the fight is processed, the status from result.me is applied to the
    /// player's context for skillId, if both exist; plain attacks pass skillId 0.
    /// </summary>
    void SendAttackEnemy(string enemyUserNick, WeaponType weaponType, int skillId = 0)
    {
        this.ingameClientComp.Attack(enemyUserNick, weaponType, skillId, (req, result) =>
        {
            if (result == null)
            {
                this.DebugIngameRequestFailed(req, "SendAttackEnemy");
            }
            else
            {
                this.ProcessAttackResult(result, weaponType);
                // This step runs only when both the context and the status for the skill exist.
                Ingame.inst.player.FindSkillContext(skillId, (ctx) =>
                {
                    result.me.FindSkillStatus(skillId, (skillStatus) =>
                    {
                        ctx.Update(skillStatus);
                        ctx.Activate(skillStatus);
                    });
                });
            }
        });
    }

    /// <summary>
    /// Monster version of SendAttackEnemy, using monsterClass to pick the target.
    /// </summary>
    void SendAttackMonster(int monsterClass, WeaponType weaponType, int skillId = 0)
    {
        this.ingameClientComp.AttackMonster(weaponType, skillId, monsterClass, (req, result) =>
        {
            if (result == null)
            {
                this.DebugIngameRequestFailed(req, "SendAttackMonster");
            }
            else
            {
                this.ProcessAttackResult(result, weaponType);
                Ingame.inst.player.FindSkillContext(skillId, (ctx) =>
                {
                    result.me.FindSkillStatus(skillId, (skillStatus) =>
                    {
                        ctx.Update(skillStatus);
                        ctx.Activate(skillStatus);
                    });
                });
            }
        });
    }

    /// <summary>
    /// A non-zero monsterClass means a monster target; otherwise the enemy nickname is used. No
    /// skill is sent.
    /// </summary>
    public void StartAttack(int monsterClass, string enemyUserNick, WeaponType weaponType)
    {
        if (monsterClass != 0)
        {
            this.SendAttackMonster(monsterClass, weaponType);
        }
        else
        {
            this.SendAttackEnemy(enemyUserNick, weaponType);
        }
    }

    /// <summary>
    /// Same target choice as StartAttack, but passes the combat skill id.
    /// </summary>
    public void UseCombatAbility(int monsterClass, string enemyUserNick, WeaponType weaponType, int skillId)
    {
        if (monsterClass != 0)
        {
            this.SendAttackMonster(monsterClass, weaponType, skillId);
        }
        else
        {
            this.SendAttackEnemy(enemyUserNick, weaponType, skillId);
        }
    }

    /// <summary>
    /// Picks an item from the found-items popup. On success the result is applied, the inventory
    /// scrolls to the item, the memory box updates and the item leaves the hand list. The popup
    /// closes when the list is empty and stays open otherwise.
    /// </summary>
    public void GetItemInFoundItems(FieldItem targetItem)
    {
        if (targetItem == null)
        {
            ArchLogger.Error("[Ingame_Socket.GetFindItem] targetItem is null");
            return;
        }
        ingameClientComp.TakeFindItem(targetItem.fieldItemCode, (req, result) =>
        {
            if (result == null)
            {
                Ingame_Panel<Ingame_ItemPopup>.inst.SetItemPopUpStatus(ItemPopupStatus.FAILED);
                this.DebugIngameRequestFailed(req, "[TakeFindItem ERROR]");
            }
            else
            {
                Singleton<EventLogger>.inst.LogItemEvent(EventLogger.ItemActionType.GOT, targetItem.fieldItemCode);

                this.ProcessActionResult(result, true);
                MonoBehaviourInstance<InventoryRotate>.Instance.SetInventoryPosition(Ingame_Panel<Ingame_Basic>.inst.GetSelectItemNumber(targetItem.item));
                Ingame_Panel<Ingame_RememberBox>.inst.SetRememberBox(result.me.memoryFieldItem);

                Ingame_Panel<Ingame_ItemPopup>.inst.ClearHandItem(targetItem.fieldItemCode);
                Ingame_Panel<Ingame_ItemPopup>.inst.SetItemPopUpStatus(ItemPopupStatus.SUCCESS);
                if (Ingame_Panel<Ingame_ItemPopup>.inst.IsEmptyHandItems())
                {
                    MonoBehaviourInstance<Ingame_MainCollider>.Instance.Close();
                }
                else
                {
                    Ingame_Panel<Ingame_ItemPopup>.inst.SetItemPopUpStatus(ItemPopupStatus.OPENED);
                }
            }
        });
    }

    // 자동으로 습득
    public void GetFindItem(FieldItem targetItem)
    {
        // Automatic-pickup variant. It marks success before applying the result and neither
        // touches the hand list nor closes the popup.
        if (targetItem == null)
        {
            ArchLogger.Error("[Ingame_Socket.GetFindItem] targetItem is null");
            return;
        }
        ingameClientComp.TakeFindItem(targetItem.fieldItemCode, (req, result) =>
        {
            if (result == null)
            {
                Ingame_Panel<Ingame_ItemPopup>.inst.SetItemPopUpStatus(ItemPopupStatus.FAILED);
                this.DebugIngameRequestFailed(req, "[TakeFindItem ERROR]");
            }
            else
            {
                Singleton<EventLogger>.inst.LogItemEvent(EventLogger.ItemActionType.GOT, targetItem.fieldItemCode);

                Ingame_Panel<Ingame_ItemPopup>.inst.SetItemPopUpStatus(ItemPopupStatus.SUCCESS);

                this.ProcessActionResult(result, true);
                MonoBehaviourInstance<InventoryRotate>.Instance.SetInventoryPosition(Ingame_Panel<Ingame_Basic>.inst.GetSelectItemNumber(targetItem.item));
                Ingame_Panel<Ingame_RememberBox>.inst.SetRememberBox(result.me.memoryFieldItem);
            }
        });
    }

    /// <summary>
    /// Supply-box pickup with the same success steps as GetFindItem, minus the popup status; a
    /// failure only reports the error.
    /// </summary>
    public void GetSupplyItem(FieldItem supplyItem)
    {
        if (supplyItem == null)
        {
            ArchLogger.Error("[Ingame_Socket.GetSupplyItem] supplyItem is null");
            return;
        }

        ingameClientComp.TakeSupplyItem(supplyItem.fieldItemCode, (req, result) =>
        {
            if (result == null)
            {
                this.DebugIngameRequestFailed(req, "[TakeSupplyItem ERROR]");
            }
            else
            {
                Singleton<EventLogger>.inst.LogItemEvent(EventLogger.ItemActionType.GOT, supplyItem.fieldItemCode);

                this.ProcessActionResult(result, true);
                MonoBehaviourInstance<InventoryRotate>.Instance.SetInventoryPosition(Ingame_Panel<Ingame_Basic>.inst.GetSelectItemNumber(supplyItem.item));
                Ingame_Panel<Ingame_RememberBox>.inst.SetRememberBox(result.me.memoryFieldItem);
            }
        });
    }

    public void DumpFindItem(string fieldItemCode)
    {
        // The popup closes before the dump is sent.
        MonoBehaviourInstance<Ingame_MainCollider>.Instance.Close();
        ingameClientComp.DumpFindItem(fieldItemCode, (req, result) =>
        {
            if (result == null)
            {
                Ingame_Panel<Ingame_ItemPopup>.inst.SetItemPopUpStatus(ItemPopupStatus.FAILED);
                this.DebugIngameRequestFailed(req, "DumpFindItem");
            }
            else
            {
                FieldItem targetItem = Ingame_Panel<Ingame_ItemPopup>.inst.GetHandItem();
                // The NO_GOT log is written only while the popup still holds a hand item.
                if (targetItem != null)
                {
                    Singleton<EventLogger>.inst.LogItemEvent(EventLogger.ItemActionType.NO_GOT, fieldItemCode);
                }

                Ingame_Panel<Ingame_ItemPopup>.inst.SetItemPopUpStatus(ItemPopupStatus.SUCCESS);
                this.ProcessActionResult(result);
                SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.ITEM_DUMP);
            }
        });
    }

    /// <summary>
    /// Uses an inventory item after local checks. Null data fails with a communication message, an
    /// active rest is ended, and food needs the recovery cooldown to allow it. Item 53009 has its
    /// own path through a hacking-status check. All other items are routed by type: ammo, traps and
    /// special items go through a casting bar, and everything else is requested at once.
    /// </summary>
    public void UseMyItem(ItemData itemData, string fieldItemCode)
    {
        if (itemData == null)
        {
            Ingame_Panel<Ingame_ItemPopup>.inst.SetItemPopUpStatus(ItemPopupStatus.FAILED);
            Ingame_Panel<Ingame_ItemPopup>.inst.Vibration(LocalizationDB.Dynamic("통신에러발생"));
            return;
        }
        // 휴식중이라면 취소한다
        if (MonoBehaviourInstance<CastingUI>.inst.GetRestStatus())
        {
            EndRest();
        }

        if (itemData.itemType == ItemType.HEALTH_FOOD || itemData.itemType == ItemType.STAMINA_FOOD)
        {
            if (!MonoBehaviourInstance<PanelStatusIcon>.inst.IsRecoveryItemUsable(itemData))
            {
                SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_CHAT);
                Ingame_Panel<Ingame_ItemPopup>.inst.SetItemPopUpStatus(ItemPopupStatus.FAILED);
                Ingame_Panel<Ingame_ItemPopup>.inst.Vibration(LocalizationDB.Dynamic("아직 사용할 수 없어"));
                return;
            }
        }

        if (itemData.code == 53009)
        {
            // With the hacking panel open the popup is marked failed. Only when hacking is enabled
            // does it warn and stop; otherwise execution continues to the type switch.
            if (MonoBehaviourInstance<IngameUIManager>.inst.panelHacking.IsOpened())
            {
                Ingame_Panel<Ingame_ItemPopup>.inst.SetItemPopUpStatus(ItemPopupStatus.FAILED);
                if (MonoBehaviourInstance<IngameUIManager>.inst.panelHacking.isEnable)
                {
                    Ingame_Panel<Ingame_ItemPopup>.inst.Vibration(LocalizationDB.Dynamic("현재 해킹을 진행중입니다."));
                    return;
                }
            }
            else
            {
                if (!MonoBehaviourInstance<CastingUI>.inst.IsOpened())
                {
                    // With no casting bar open, at least 31 stamina is required locally before the
                    // server check.
                    if (Ingame.inst.player.ability.stamina < 31f)
                    {
                        Ingame_Panel<Ingame_ItemPopup>.inst.SetItemPopUpStatus(ItemPopupStatus.FAILED);
                        MakeActionLog(LocalizationDB.Dynamic("스테미너가 부족합니다."));
                        return;
                    }
                    // The server hacking check runs first. Only on success does a two-second
                    // casting bar start, and its completion returns to Idle and sends the use
                    // request.
                    this.ingameClientComp.CheckHackStatus((req, result) =>
                    {
                        if (result == null)
                        {
                            Ingame_Panel<Ingame_ItemPopup>.inst.SetItemPopUpStatus(ItemPopupStatus.FAILED);
                            this.DebugIngameRequestFailed(req, "[CheckHackingStatus ERROR]");
                        }
                        else
                        {
                            Ingame_Panel<Ingame_ItemPopup>.inst.SetItemPopUpStatus(ItemPopupStatus.SUCCESS);
                            MonoBehaviourInstance<Ingame_MainCollider>.Instance.Close();

                            // FieldCasting is set only outside battle, and the completion callback
                            // restores Idle only from FieldCasting.
                            if (Ingame.inst.game.gameStatus != GameContext.IngameStatus.Battle)
                            {
                                Ingame.inst.game.gameStatus = GameContext.IngameStatus.FieldCasting;
                            }
                            MonoBehaviourInstance<CastingUI>.inst.ShowUI(CastingType.USE_ITEM_SKILL, 2, () =>
                            {
                                if (Ingame.inst.game.gameStatus == GameContext.IngameStatus.FieldCasting)
                                {
                                    Ingame.inst.game.gameStatus = GameContext.IngameStatus.Idle;
                                }
                                this.RequestUseItem(itemData, fieldItemCode);
                            }, itemData.GetIconTexture());
                        }
                    });
                    // This path ends here and never reaches the type switch.
                    return;
                }
                else
                {
                    // With a casting bar already open this only logs and continues to the type
                    // switch.
                    ArchLogger.Error("[UseMyItem] Already opened the skill casting popup");
                }
            }
        }

        switch (itemData.itemType)
        {
            case ItemType.AMMO:
                // Reload duration starts at 1 and adds the equipped trinket's reload-rate option
                // for the matching ammo. For example, a gun with bullets and a trinket option of
                // 0.5 gives a 1.5 casting bar. Ammo that does not match the weapon fails.
                float reloadSpeed = 1f;
                FieldItem trinket = Ingame.inst.player.GetEquipedFieldItem(ItemType.TRINKET);
                ItemBaseStat stat = null;
                if (Ingame.inst.player.GetEquipedWeaponType() == WeaponType.GUN && itemData.loadableType == LoadableType.BULLET)
                {
                    if (trinket != null)
                        stat = trinket.ItemData.GetItemOption(ItemBaseAbility.RELOAD_SPEED_RATE_BULLET);
                    if (stat != null)
                        reloadSpeed += stat.value;
                    this.ShowCastingUI(CastingType.BULLET_LOAD, reloadSpeed, itemData, fieldItemCode);
                }
                else if (Ingame.inst.player.GetEquipedWeaponType() == WeaponType.BOW && itemData.loadableType == LoadableType.ARROW)
                {
                    if (trinket != null)
                        stat = trinket.ItemData.GetItemOption(ItemBaseAbility.RELOAD_SPEED_RATE_ARROW);
                    if (stat != null)
                        reloadSpeed += stat.value;
                    this.ShowCastingUI(CastingType.ARROW_LOAD, reloadSpeed, itemData, fieldItemCode);
                }
                else
                {
                    Ingame_Panel<Ingame_ItemPopup>.inst.SetItemPopUpStatus(ItemPopupStatus.FAILED);
                    Ingame_Panel<Ingame_ItemPopup>.inst.Vibration(LocalizationDB.Dynamic("아직 사용할 수 없어"));
                }
                break;
            case ItemType.TRAP:
                // Traps use a 1-second cast.
                this.ShowCastingUI(CastingType.TRAP, 1, itemData, fieldItemCode);
                break;
            case ItemType.SPECIAL:
                // A special item with skill 5072 casts for 3; other special items cast for 2.
                if (itemData.skillId == 5072)
                {
                    this.ShowCastingUI(CastingType.USE_ITEM_SKILL, 3, itemData, fieldItemCode);
                    return;
                }
                this.ShowCastingUI(CastingType.USE_ITEM_SKILL, 2, itemData, fieldItemCode);
                break;
            default:
                // All other item types are requested immediately.
                this.RequestUseItem(itemData, fieldItemCode);
                break;
        }
    }

    /// <summary>
    /// Closes the item popup and runs a casting bar for duration. On completion it returns
    /// FieldCasting to Idle and sends the use request.
    /// </summary>
    private void ShowCastingUI(CastingType type, float duration, ItemData itemData, string fieldItemCode)
    {
        Ingame_Panel<Ingame_ItemPopup>.inst.close();
        MonoBehaviourInstance<CastingUI>.inst.ShowUI(type, duration, () =>
        {
            if (Ingame.inst.game.gameStatus == GameContext.IngameStatus.FieldCasting)
            {
                Ingame.inst.game.gameStatus = GameContext.IngameStatus.Idle;
            }
            this.RequestUseItem(itemData, fieldItemCode);
        }, itemData.GetIconTexture());
    }

    /// <summary>
    /// Sends the use request and interprets the result. On success the result is applied, the popup
    /// closed and marked successful, and one hand item consumed. Hack results, weapon enhancement,
    /// trap usage and item-skill logs follow, and finally the event manager receives the health and
    /// stamina gains. A successful hack instead opens the hacking UI and stops.
    /// </summary>
    private void RequestUseItem(ItemData itemData, string fieldItemCode)
    {
        ingameClientComp.UseMyItem(fieldItemCode, (req, result) =>
        {
            if (result == null)
            {
                Ingame_Panel<Ingame_ItemPopup>.inst.SetItemPopUpStatus(ItemPopupStatus.FAILED);
                this.DebugIngameRequestFailed(req, "[UseMyItem ERROR]");
                return;
            }

            this.ProcessActionResult(result, true);
            // 팝업닫기
            MonoBehaviourInstance<Ingame_MainCollider>.Instance.Close();

            Ingame_Panel<Ingame_ItemPopup>.inst.SetItemPopUpStatus(ItemPopupStatus.SUCCESS);

            // 체력/스태미너 회복시키는 것들 사용하면 아이템 소비
            Ingame_Panel<Ingame_ItemPopup>.inst.ClearOneHandItem();

            FieldTypeData currentField = GameDB.fieldType.Find(Ingame.inst.player.currentFieldType);
            HackResult hackResult = HackResult.NONE;
            WeaponEnhanceResult weaponEnhanceResult = WeaponEnhanceResult.NONE;

            // 노트북 사용
            if (result.hackResult != null)
            {
                switch ((HackResult)result.hackResult)
                {
                    case HackResult.SUCCESS:
                        // UnLockMap runs only when the hacking UI finishes, and the return skips
                        // every later log and UseItem.
                        MonoBehaviourInstance<IngameUIManager>.inst.ShowHackingUI(() =>
                        {
                            UnLockMap();
                        });
                        return;
                    case HackResult.DEAD:
                        this.MakeActionLog(LocalizationDB.Dynamic("useitem/hacking_killed")); //hak1
                        break;
                    case HackResult.FAIL:
                        this.MakeActionLog(LocalizationDB.Dynamic("useitem/hacking_failed")); // hak2
                        break;
                    case HackResult.PC_BROKEN:
                        this.MakeActionLog(LocalizationDB.Dynamic("useitem/hacking_broken")); // hak3
                        break;
                    case HackResult.COOL_TIME:
                        this.MakeActionLog(LocalizationDB.StringFormat("useitem/hacking_coolTime", result.hackCoolTime));  //hak4
                        break;
                }

                hackResult = (HackResult)result.hackResult;
                // Every outcome other than SUCCESS and NONE plays the laptop-fail sound.
                if (hackResult != HackResult.SUCCESS && hackResult != HackResult.NONE)
                {
                    SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.USE_LAPTOP_FAIL);
                }
            }

            // 무기 강화제 사용
            if (result.weaponEnhanceResult != null)
            {
                weaponEnhanceResult = (WeaponEnhanceResult)result.weaponEnhanceResult;
                // A destroyed weapon shows the broken banner and logs only the used item. Other
                // outcomes also name the equipped weapon, which must exist.
                if (weaponEnhanceResult == WeaponEnhanceResult.DESTROYED)
                {
                    Ingame_Panel<EventEffect>.inst.AddNewEventEffect(EventEffectType.BROKEN_WEAPON);
                    this.MakeActionLog(LocalizationDB.StringFormat(string.Format("useitem/strengthen_{0}", weaponEnhanceResult), itemData.GetItemColorName()));//wep1
                }
                else
                {
                    this.MakeActionLog(LocalizationDB.StringFormat(string.Format("useitem/strengthen_{0}", weaponEnhanceResult), itemData.GetItemColorName(), Ingame.inst.player.equipments.GetEquipItem(ItemType.WEAPON).ItemData.GetItemColorName()));//wep
                }
            }

            // 타르
            float increaseHealth = result.increaseHealth;
            float increaseStamina = result.increaseStamina;

            /// 아이템 사용 시 로그 정리
            List<SkillData> itemSkillList = result.me.CharData.FindSkillData();
            // A skill with the UseItem log type combined with a trap item plays the trap sound and
            // returns, skipping the item-skill log and UseItem.
            int findSkill = itemSkillList.FindIndex(( data)=> 
                {
                    return data.skillLogNotiType == SkillLogNotiType.UseItem;
                });

            if (findSkill > -1 && itemData.itemType == ItemType.TRAP)
            {
                SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.USE_TRAP);
                return;
            }
            if (itemData.skillId != 0)
            {
                // IgnoreDynamic gives an empty string for a missing key, which skips the log.
                string itemLogMsg = LocalizationDB.IgnoreDynamic(string.Format("use_item_skill/{0}", itemData.skillId));
                if (!string.IsNullOrEmpty(itemLogMsg))
                {
                    MakeActionLog(itemLogMsg);
                }
            }
            Ingame.inst.eventManager.UseItem(itemData, increaseHealth, increaseStamina);
        });
    }

    public void UnEquipMyItem(string fieldItemCode)
    {
        // 휴식중이라면 취소한다
        if (MonoBehaviourInstance<CastingUI>.inst.GetRestStatus())
        {
            EndRest();
        }

        // Ends an active rest, then unequips. Success applies the result, plays the take-off sound
        // and closes the popup.
        this.ingameClientComp.UnEquip(fieldItemCode, (req, result) =>
        {
            if (result == null)
            {
                this.DebugIngameRequestFailed(req, "UnEquipMyItem");
            }
            else
            {
                this.ProcessActionResult(result, true);
                SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.ITEM_TAKEOFF);
                // 팝업닫기
                MonoBehaviourInstance<Ingame_MainCollider>.Instance.Close();
            }
        });
    }

    public void ChangeStartWeapon(WeaponType weapon, Action callback)
    {
        // 휴식중이라면 취소한다
        if (MonoBehaviourInstance<CastingUI>.inst.GetRestStatus())
        {
            EndRest();
        }

        this.ingameClientComp.ChangeStartWeapon(weapon, (req, result) =>
        {
            if (result == null)
            {
                this.DebugIngameRequestFailed(req, "ChangeStartWeapon");
            }
            else
            {
                this.ProcessActionResult(result, true);
                // callback runs only on success and may be null.
                if (callback != null)
                {
                    callback();
                }
            }
        });
    }

    public void DropMyItem(FieldItem targetItem)
    {
        // 휴식중이라면 취소한다
        if (MonoBehaviourInstance<CastingUI>.inst.GetRestStatus())
        {
            EndRest();
        }

        // A null target is reported as NO_ITEM_EXISTS and stops here.
        if (targetItem == null)
        {
            ArchLogger.Error("[discardItem] dropItemCode is null");

            Singleton<ArchFabric>.inst.logCustom(
                ArchFabric.CustomLog.BattleError,
                "ErrorType", BattleActionErrorType.NO_ITEM_EXISTS,
                BattleActionErrorType.NO_ITEM_EXISTS.ToString(),
                "discardItem112"
            );
            return;
        }

        // 아이템을 버림과 동시에 팝업을 끔
        Ingame_Panel<Ingame_Basic>.inst.RemoveInventoryItem(targetItem.fieldItemCode);

        // The inventory entry was removed just above, before the server answered; the failure
        // branch only marks the popup failed.
        this.ingameClientComp.DropMyItem(targetItem.fieldItemCode, (req, result) =>
        {
            if (result == null)
            {
                Ingame_Panel<Ingame_ItemPopup>.inst.SetItemPopUpStatus(ItemPopupStatus.FAILED);
                this.DebugIngameRequestFailed(req, "DropMyItem");
            }
            else
            {
                Singleton<EventLogger>.inst.LogItemEvent(EventLogger.ItemActionType.DUMPED, targetItem.fieldItemCode);

                Ingame_Panel<Ingame_ItemPopup>.inst.SetItemPopUpStatus(ItemPopupStatus.SUCCESS);
                this.ProcessActionResult(result, true);
            }
        });
    }

    /// <summary>
    /// Combines two materials into targetItemCode. On success it logs, closes the crafting panel,
    /// applies the result and opens the item popup on the new item. It then logs a bonus for
    /// weapons above CLASS_F, plays the find effect by grade and syncs the character.
    /// </summary>
    public void MixMyItem(int materialCode1, int materialCode2, int targetItemCode)
    {
        // 휴식중이라면 취소한다
        if (MonoBehaviourInstance<CastingUI>.inst.GetRestStatus())
        {
            EndRest();
        }

        this.ingameClientComp.MakeNewItem(materialCode1, materialCode2, targetItemCode, (req, result) =>
        {
            if (result == null)
            {
                this.DebugIngameRequestFailed(req, "MixMyItem");
            }
            else
            {
                Singleton<EventLogger>.inst.LogItemEvent(EventLogger.ItemActionType.CREATED, targetItemCode.ToString());

                SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.ITEM_TAKEOFF);
                Ingame_Panel<Ingame_MakeItem>.inst.close();

                // A temporary FieldItem holding only the item code is enough for the popup buttons
                // and the grade check.
                FieldItem newFieldItem = new FieldItem();
                newFieldItem.item = targetItemCode;

                this.ProcessActionResult(result, true);

                Ingame_Panel<Ingame_ItemPopup>.inst.ClearOneHandItem();
                Ingame_Panel<Ingame_ItemPopup>.inst.SetItemBasic(Ingame_Panel<Ingame_Basic>.inst.GetSelectItem(targetItemCode), true);
                Ingame_Panel<Ingame_ItemPopup>.inst.SetItemBtnStatus(Ingame_ItemPopup.PopupType.Inventory, newFieldItem);
                Ingame_Panel<Ingame_ItemPopup>.inst.openPopup();

                if (newFieldItem.ItemData.itemType == ItemType.WEAPON && (int)newFieldItem.ItemData.itemGrade > (int)ItemGrade.CLASS_F)
                {
                    MakeActionLog(LocalizationDB.Dynamic("무기 제작 보너스"));
                }

                ItemData itemData = GameDB.item.Find(targetItemCode);
                Ingame_Panel<EffectManager>.inst.OnStartFindItem(itemData.itemGrade);

                MonoBehaviourInstance<InventoryRotate>.Instance.SetInventoryPosition(Ingame_Panel<Ingame_Basic>.inst.GetSelectItemNumber(targetItemCode));
                Ingame.inst.player.UpdateFieldCharacter(result.me); // 서버와 클라이언트 동기화를 위해 추가된 코드 
            }
        });
    }

    public void StartRest(CastingType _Type, Action callback)
    {
        // 이미 휴식중이라면 취소한다
        if (MonoBehaviourInstance<CastingUI>.inst.GetRestStatus())
        {
            // Already resting, so no new request is sent.
            return;
        }
        this.ingameClientComp.StartRest(_Type, (req, result) =>
        {
            if (result == null)
            {
                this.DebugIngameRequestFailed(req, "StartRest");
            }
            else
            {
                if (callback != null)
                {
                    callback();
                }
            }
        });
    }

    public void GetRestInfomation(Action<RestResult> callback)
    {
        // Not requested while resting.
        if (MonoBehaviourInstance<CastingUI>.inst.GetRestStatus())
        {
            return;
        }

        this.ingameClientComp.GetRestInfomation((req, result) =>
        {
            if (result == null)
            {
                this.DebugIngameRequestFailed(req, "GetRestInfomation");
            }
            else
            {
                if (callback != null)
                {
                    callback(result);
                }
            }
        });
    }

    /// <summary>
    /// Ends a rest. Non-cancelable casts end locally without a server request; cancelable ones go
    /// through RequestEndRest.
    /// </summary>
    public void EndRest()
    {
        // CancelAll는 즉시 종료
        if (!MonoBehaviourInstance<CastingUI>.inst.IsCancelType())
        {
            MonoBehaviourInstance<CastingUI>.inst.OnEventEndRest();
            return;
        }

        RequestEndRest();
    }

    /// <summary>
    /// 캐스팅을 중간에 해제한다.
    /// </summary>
    public void EndCast()
    {
        // Only cancelable casts are ended; otherwise nothing happens.
        if (!MonoBehaviourInstance<CastingUI>.inst.IsCancelType())
        {
            return;
        }
        RequestEndRest();
    }

    public void RequestEndRest()
    {
        // DURATION_POTENTIAL casts end locally without a request.
        if(MonoBehaviourInstance<CastingUI>.inst.getCastingType() == CastingType.DURATION_POTENTIAL) // 파워 오버로드는 이게 필요없음
        {
            MonoBehaviourInstance<CastingUI>.inst.OnEventEndRest();
            return;
        }
        this.ingameClientComp.EndRest((req, result) =>
        {
            // The idle animation is triggered on both outcomes.
            Ingame.inst.eventManager.AnimationSetTrigger("idle");
            if (result == null)
            {
                this.DebugIngameRequestFailed(req, "EndRest");
            }
            else
            {
                this.ProcessActionResult(result);
                // 사용자 중간해제가 가능한 상태라면 즉시 종료
                if (MonoBehaviourInstance<CastingUI>.inst.IsCancelType() && MonoBehaviourInstance<CastingUI>.inst.getCastingType() != CastingType.DURATION_POTENTIAL)
                {
                    // The cast UI closes only if, when the answer arrives, it is still cancelable
                    // and not DURATION_POTENTIAL.
                    MonoBehaviourInstance<CastingUI>.inst.OnEventEndRest();
                }
            }
        });
    }

    /// <summary>
    /// Uses a field skill. The game status goes to WaitingResponse if it was Idle and back to Idle
    /// on the answer. On success the result drives independent sections, each active only when its
    /// field is present: effects, potential bar, minimap, logs, inventory, equipment messages,
    /// tracking, fight logs and voice. ProcessActionResult runs after them, and public-mark skills
    /// finally announce themselves in chat.
    /// </summary>
    public void UseFieldSkill(CharacterSkillContext ctx)
    {
        SkillData data = ctx.skillData;
        if (Ingame.inst.game.gameStatus == GameContext.IngameStatus.Idle)
        {
            Ingame.inst.game.gameStatus = GameContext.IngameStatus.WaitingResponse;
        }

        // Captured before the request so a weapon change made by the skill can be logged.
        FieldItem beforeWeapon = Ingame.inst.player.GetEquipedFieldItem(ItemType.WEAPON);
        // The requested id can differ from ctx.skillData.skillId; the later status lookup uses
        // skillData.skillId.
        var requestSkill = ctx.GetActivatedSkillId();
        this.ingameClientComp.UseFieldSkill(requestSkill, (req, result) =>
        {
            // Only its own WaitingResponse is undone; a status changed in the meantime is left
            // alone.
            if (Ingame.inst.game.gameStatus == GameContext.IngameStatus.WaitingResponse)
            {
                Ingame.inst.game.gameStatus = GameContext.IngameStatus.Idle;
            }
            if (result == null)
            {
                this.DebugIngameRequestFailed(req, "UseFieldSkill");
            }
            else
            {
                if (ctx.skillData.skillActiveNotiType == SkillActiveNotiType.Activated_UseUI)
                {
                    ShowSkillEffect(ctx.GetEffectSkillName());
                }
                if (ctx.skillData.skillActiveNotiType == SkillActiveNotiType.Activated_UseUI && result.skillStatus.remainDuration > 0)
                {
                    MonoBehaviourInstance<CastingUI>.inst.ShowPotentialUI(result.skillStatus.remainDuration, ctx.skillData.GetIconSprite());
                }
                if (ctx.GetVarietyLocation() == VarietyLocation.TimeTrail)
                {
                    // Marks the current field as filming on the minimap.
                    Dictionary<int, TimeTrailStatus> timeTrialStatus = new Dictionary<int, TimeTrailStatus>();
                    timeTrialStatus.Add(Ingame.inst.player.currentFieldType, TimeTrailStatus.FILMING);
                    Ingame.inst.game.SetMinimapTimeTrail(timeTrialStatus);
                }

                // The field-skill log is built and flushed before the detail logs below, so it
                // appears first.
                skillActionLogger.MakeFieldSkillLog(result, requestSkill, result.fightInfoList != null);

                skillActionLogger.FlushAll();

                // 회천의사용시 정보
                Ingame.inst.game.EnableMinimapSkill(null, result.superEyeResult, result.hideAndSeekPlaces);

                // 슈퍼에이스
                // 모든 위치 정보를 보내주는 스킬
                if (result.charLocation != null && result.charLocation.Count > 0)
                {
                    // 스킬 적용 시 몬스터에 대한 위치정보 초기화
                    Ingame.inst.game.EnableMinimapSkill(null, result.monsterLocation, null);
                    // Monster locations are cleared just above, then character locations are
                    // applied.
                    Ingame.inst.game.UseFieldRader(result.charLocation);
                }

                // 탐색자의서
                if (result.openMap)
                {
                    Ingame_Panel<Ingame_Basic>.inst.ViewMap();
                }

                // 한번의추적
                if (result.enemyInformations != null && result.enemyInformations.Count > 0)
                {
                    for (int i = 0; i < result.enemyInformations.Count; i++)
                    {
                        Ingame.inst.game.EnemyFindUpdated(result.enemyInformations[i]);
                    }
                }

                // 퀵드로우
                if (result.inventory != null)
                {
                    Ingame.inst.player.inventory = result.inventory;
                    Ingame_Panel<Ingame_Basic>.inst.SetItem(result.inventory.FieldItems);
                    // enemyCount on the result is zeroed after the inventory is applied.
                    result.enemyCount = 0;
                }

                //스테미나발작증상 - Field skill 사용
                result.me.FindSkillStatus(data.skillId, (skillStatus) =>
                {
                    // Context update, then activation, with this response's status.
                    ctx.Update(skillStatus);
                    ctx.Activate(skillStatus);
                });

                //시셀라프로모션사망-Field skill 사용
                if (result.releaseDamage != null)
                {
                    if (result.me.characterAbility.isDead)
                    {
                        // releaseDamage is nullable and cast to int for the message. A dead player
                        // gets one text; a living one gets another that also shows
                        // releaseResultDamage.
                        this.MakeActionLog(string.Format("[C9C9C9]{0}[-]", LocalizationDB.StringFormat("시셀라자살", (int)(float)result.releaseDamage)));
                    }
                    else
                    {
                        this.MakeActionLog(string.Format("[C9C9C9]{0}[-]", LocalizationDB.StringFormat("시셀라해방", (int)(float)result.releaseDamage, (int)result.releaseResultDamage)));
                    }
                }

                //오트쿠튀르사용 - Field skill 사용
                if (result.equipments != null && result.equipments.GetEquipItem(ItemType.CHEST_PROTECTOR) != null &&
                    result.equipments.GetEquipItem(ItemType.CHEST_PROTECTOR).defenceAdd > 0)
                {
                    // Logged only if the player has a context for skill 2022.
                    Ingame.inst.player.FindSkillContext(2022, (find) =>
                    {
                        FieldItem equipItem = result.equipments.GetEquipItem(ItemType.CHEST_PROTECTOR);
                        this.MakeActionLog(LocalizationDB.StringFormat("오트쿠튀르사용", equipItem.ItemData.GetItemColorName(), (int)equipItem.defenceAdd));
                    });
                }

                //아델라프로모션사용 - Field skill 사용
                if (result.equipments != null &&
                    result.equipments.GetEquipItem(ItemType.WEAPON) != null &&
                    beforeWeapon != null &&
                    beforeWeapon.item != result.equipments.GetEquipItem(ItemType.WEAPON).item)
                {
                    // Logged when the equipped weapon's item changed.
                    this.MakeActionLog(string.Format("[C9C9C9]{0}[-]", LocalizationDB.StringFormat("아델라프로모션",
                    beforeWeapon.ItemData.GetItemColorName(),
                    result.equipments.GetEquipItem(ItemType.WEAPON).ItemData.GetItemColorName())));
                }

                // 추적
                if (result.lastMoveLocation != null)
                {
                    // A location of 0 means tracking failed; otherwise the start and target field
                    // names are logged.
                    if (result.lastMoveLocation == 0)
                    {
                        MakeActionLog(LocalizationDB.Dynamic("추적실패"));
                    }
                    else
                    {
                        FieldTypeData startCell = GameDB.fieldType.Find(Ingame.inst.player.currentFieldType);
                        FieldTypeData targetCell = GameDB.fieldType.Find((int)result.lastMoveLocation);
                        MakeActionLog(LocalizationDB.StringFormat("추적성공", startCell.Name, targetCell.Name));
                    }
                }

                //일반 스킬
                if (result.fightInfoList != null && result.fightInfoList.Count > 0)
                {
                    for (int i = 0; i < result.fightInfoList.Count; i++)
                    {
                        Ingame_Panel<Ingame_Basic>.inst.MakeActionLog(AllLogType.LOG, string.Format("[C9C9C9]{0}[-]", result.fightInfoList[i].GetActionLog()), string.Empty);
                    }
                }


                // Voice plays only for instant field skills; castingTime above 0 leaves it to the
                // cast.
                if (data.skillActivateType == SkillActivateType.Field && data.castingTime <= 0)
                {
                    if (SoundManager.Instance != null)
                    {
                        if (ctx.IsSpecialSound())
                        {
                            SoundManager.Instance.GetVoice().PlaySoundVoice_Character_Skill(Ingame.inst.player.SkinType, SoundTotalSituation.SKILL_FIELD_2);
                        }
                        else
                        {
                            SoundManager.Instance.GetVoice().PlaySoundVoice_Character_Skill(Ingame.inst.player.SkinType, SoundTotalSituation.SKILL_FIELD_1);
                        }
                    }
                }

                this.ProcessActionResult(result);
                // Skills without a variety location stop here.
                if (ctx.GetVarietyLocation() == VarietyLocation.NONE)
                {
                    return;
                }

                if (ctx.GetVarietyLocation() == VarietyLocation.PublicMark)
                {
                    // Public marks are announced as a Public chat whose text is the skill enum
                    // name and whose sub-type is the current field.
                    this.SendChatMessage(((Skill)ctx.GetSkillId()).ToString(), ChatType.Public, Ingame.inst.player.currentFieldType);
                }
            }
        });
    }

    // 캐릭터 라디오 스킬 눌렀을때
    public void ViewFieldSkill(int skillId)
    {
        // Shows locations for a skill's radio button. Skill 0 and public-mark skills do nothing;
        // other skills request locations by their variety location value.
        if (skillId == 0)
        {
            return;
        }

        Ingame.inst.player.FindSkillContext(skillId, (ctx) =>
        {
            // 익명은 2종류 (다른맵에 보여지기, 소지중인맵에 보여지기) RemoveIcon을 사용해서 제거
            if (ctx.GetVarietyLocation() == VarietyLocation.PublicMark)
            {
                return;
            }
            this.FindEverythingLocation((int)ctx.GetVarietyLocation());
        });
    }

    public void ShowPassCodeEnter()
    {
        // Opens the hacking scene. PASSCODE mode is what Win checks. The inventory panel closes,
        // the camera prefab from Resources is instantiated under the HackObject node beside the UI
        // manager with its position and scale reset, the background is removed, and its
        // CheckHackStatus component is kept.
        GlobalData.ModeStatus = GameMode.PASSCODE;

        // 인벤토리를 닫아서 원격을 막는다(원격 해킹 연출 진행할때)
        Ingame_Panel<Ingame_Basic>.inst.close();
        GameObject hakcingObj = Resources.Load("Effect/Hacking/Hacking_Camera_Obj") as GameObject;
        GameObject hackInstant = GameObject.Instantiate(hakcingObj);
        hackInstant.transform.parent = MonoBehaviourInstance<IngameUIManager>.Instance.transform.parent.Find("HackObject");
        hackInstant.transform.localPosition = Vector3.zero;
        hackInstant.transform.localScale = GlobalConfig.scale_Init;
        MonoBehaviourInstance<BackGroundMapEffect>.Instance.RemoveBG();

        // The component is added if the prefab lacks it, so checkHackStatus is always set here.
        if (!hackInstant.GetComponent<CheckHackStatus>())
        {
            hackInstant.AddComponent<CheckHackStatus>();
        }
        checkHackStatus = hackInstant.GetComponent<CheckHackStatus>();
    }

    public void CancelHackingProgress()
    {
        this.ingameClientComp.CancelHackingProgress((req, result) =>
        {
            if (result == null)
            {
                this.DebugIngameRequestFailed(req, "CancelHackingProgress");
            }
        });
    }

    public void AllKillPassCode()
    {
        // Sends the pass code. Success only plays a sound; the outcome arrives through
        // notifications.
        this.ingameClientComp.EnterPassCode((req, result) =>
        {
            if (result == null)
            {
                this.DebugIngameRequestFailed(req, "AllKillPassCode");
                return;
            }
            SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.USE_PASSWORD);
        });
    }

    /// <summary>
    /// Closes the hacking scene when one is open: the background returns to ETC and the camera
    /// object is destroyed. With flag true and no recorded win, the local player is declared winner
    /// after 0.05 seconds.
    /// </summary>
    public void DestroyHackScene(bool flag = true)
    {
        if (checkHackStatus != null)
        {
            MonoBehaviourInstance<BackGroundMapEffect>.Instance.ChangeBackGround((int)FieldType.ETC, false);
            Destroy(checkHackStatus.gameObject);

            if (flag && !GlobalData.isGameWin)
            {
                StartCoroutine(WinStart(Ingame.inst.player.GetMyNickname(), 0.05f));
            }
        }
    }

    /// <summary>
    /// Takes an item from a dead player. Success applies the result, closes the popup and clears
    /// the corpse view.
    /// </summary>
    public void TakeEnemyItem(string fieldItemCode)
    {
        this.ingameClientComp.TakeEnemyItem(fieldItemCode, (req, result) =>
        {
            if (result == null)
            {
                this.DebugIngameRequestFailed(req, "TakeEnemyItem");
            }
            else
            {
                this.ProcessActionResult(result, true);
                MonoBehaviourInstance<Ingame_MainCollider>.Instance.Close();
                Ingame_Panel<Ingame_Corpse>.inst.ClearCorpseItem();
            }
        });
    }

    /// <summary>
    /// Leaves a dead player's corpse without taking anything; EnqueueSearchResult also calls this
    /// for a pending dead-enemy result it discards.
    /// </summary>
    public void AbandonDeadEnemy()
    {
        this.ingameClientComp.AbandonDeadEnemy((req, result) =>
        {
            if (result == null)
            {
                this.DebugIngameRequestFailed(req, "AbandonDeadEnemy");
            }
            else
            {
                MonoBehaviourInstance<Ingame_MainCollider>.Instance.Close();
                Ingame_Panel<Ingame_Corpse>.inst.ClearCorpseItem();
            }
        });
    }

    /// <summary>
    /// Takes an item from a dead monster, with the same success steps as TakeEnemyItem.
    /// </summary>
    public void TakeMonsterItem(string fieldItemCode)
    {
        this.ingameClientComp.TakeMonsterItem(fieldItemCode, (req, result) =>
        {
            if (result == null)
            {
                this.DebugIngameRequestFailed(req, "TakeMonsterItem");
            }
            else
            {
                this.ProcessActionResult(result, true);
                MonoBehaviourInstance<Ingame_MainCollider>.Instance.Close();
                Ingame_Panel<Ingame_Corpse>.inst.ClearCorpseItem();
            }
        });
    }

    /// <summary>
    /// Leaves a dead monster's corpse; EnqueueSearchResult also calls this for a discarded
    /// dead-monster result.
    /// </summary>
    public void AbandonDeadMonster()
    {
        this.ingameClientComp.AbandonDeadMonster((req, result) =>
        {
            if (result == null)
            {
                this.DebugIngameRequestFailed(req, "AbandonDeadMonster");
            }
            else
            {
                MonoBehaviourInstance<Ingame_MainCollider>.Instance.Close();
                Ingame_Panel<Ingame_Corpse>.inst.ClearCorpseItem();
            }
        });
    }

    // 배틀 상태 
    public void BattleStatus()
    {
        // Refreshes the player status panel from the server.
        this.ingameClientComp.ShowBattleStatus((req, result) =>
        {
            if (result == null)
            {
                this.DebugIngameRequestFailed(req, "BattleStatus");
            }
            else
            {
                Ingame.inst.state.UpdatePlayerStatus(result.fieldCharacterStatus);
            }

        });
    }

    /// <summary>
    /// Requests location data for a variety location, and 0 does nothing. Each non-null part of the
    /// answer updates its own minimap layer.
    /// </summary>
    public void FindEverythingLocation(int varietyLocation)
    {
        if (varietyLocation == 0)
        {
            return;
        }
        ArchLogger.Debug("FindEverythingLocation" + (VarietyLocation)varietyLocation);
        this.ingameClientComp.EverythingLocation(varietyLocation, (req, result) =>
        {
            if (result == null)
            {
                this.DebugIngameRequestFailed(req, "EverythingLocation");
            }
            else
            {
                if (result.publicLocation != null)
                {
                    Ingame.inst.game.EnableMinimapIcon(result.publicLocation);
                }
                if (result.fieldTypeAndCharacterCount != null)
                {
                    Ingame.inst.game.UseFieldRader(result.fieldTypeAndCharacterCount);
                }
                if (result.installedRobots != null)
                {
                    Ingame.inst.game.SetMinimapRobot(result.installedRobots);
                }
                if (result.corpseLocation != null)
                {
                    Ingame.inst.game.EnableMinimapSkill(result.corpseLocation, null, null);
                }
                if (result.monsterLocation != null)
                {
                    Ingame.inst.game.EnableMinimapSkill(null, result.monsterLocation, null);
                }
                if(result.enemyInformations != null)
                {
                    Ingame_Panel<Ingame_MiniMap>.inst.SetAiPosition(result.enemyInformations);
                }
                if(result.fieldTypeAndTimeTrailStatus != null)
                {
                    Ingame.inst.game.SetMinimapTimeTrail(result.fieldTypeAndTimeTrailStatus);
                }
            }
        });
    }

    /// <summary>
    /// Sends the item code and applies the result on success.
    /// </summary>
    public void FreeFieldItem(int itemCode)
    {
        this.ingameClientComp.FreeFieldItem(itemCode, (req, result) =>
        {
            if (result == null)
            {
                this.DebugIngameRequestFailed(req, "FreeFieldItem");
            }
            else
            {
                this.ProcessActionResult(result);
            }
        });
    }

    /// <summary>
    /// Applies the result on success.
    /// </summary>
    public void MakeWound()
    {
        this.ingameClientComp.MakeWound((req, result) =>
        {
            if (result == null)
            {
                this.DebugIngameRequestFailed(req, "MakeWound");
            }
            else
            {
                this.ProcessActionResult(result);
            }
        });
    }

    /// <summary>
    /// On success the answer is not used; only failures are reported.
    /// </summary>
    public void TargetingEnemy(string nickname)
    {
        this.ingameClientComp.TargetingEnemy(nickname, (req, result) =>
        {
            if (result == null)
            {
                this.DebugIngameRequestFailed(req, "TargetingEnemy");
            }
        });
    }

    /// <summary>
    /// Runs when the hacking UI finishes after a successful hack. It shows hacking success, resets
    /// the countdown to the game's restriction duration, clears field info, refreshes alerts and
    /// logs.
    /// </summary>
    public void UnLockMap()
    {
        this.ingameClientComp.UnlockMap((req, result) =>
        {
            if (result == null)
            {
                this.DebugIngameRequestFailed(req, "UnlockMap");
            }
            else
            {
                Ingame_Panel<Ingame_Result>.inst.SuccessHacking();
                SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.USE_LAPTOP_OK);
                this.SetLeftTime(Ingame.inst.game.GetRestrictFieldDuration());
                if (Ingame.inst != null)
                {
                    Ingame.inst.game.ResetFieldInformation();
                    Ingame.inst.game.eventManager.UpdateField();
                }
                Ingame.inst.state.SetRestrictionAlertSetRestrictionAlert();
                this.MakeActionLog(LocalizationDB.Dynamic("useitem/hacking_success")); //hak 5
            }
        });
    }

    public void FinishSkillDuration(int skillId, Action<SkillStatus> callback)
    {
        ArchLogger.Debug("FinishSkillDuration {0}", (Skill)skillId);
        this.ingameClientComp.FinishSkillDuration(skillId, (req, result) =>
        {
            ArchLogger.Debug("FinishSkillDuration Response {0}", (Skill)skillId);
            if (result == null)
            {
                this.DebugIngameRequestFailed(req, "FinishSkillDuration");
            }
            else
            {
                // callback receives the returned status only when both exist; the character is
                // synced on every success.
                if (callback != null && result.skillStatus != null)
                {
                    callback(result.skillStatus);
                }

                Ingame.inst.player.UpdateFieldCharacter(result.me);
            }
        });
    }

    /// <summary>
    /// Sends Ready. Without a client it returns without calling back. On success the callback gets
    /// wasStarted, and a round that has already started re-initializes the state machine.
    /// </summary>
    public void Ready(Action<bool> callback)
    {
        ArchLogger.DebugHighlight("send Ready");

        if (ingameClientComp == null)
        {
            return;
        }

        this.ingameClientComp.Ready((req, result) =>
        {
            if (result == null)
            {
                this.DebugIngameRequestFailed(req, "Ready");
            }
            else
            {
                if (callback != null)
                {
                    callback(result.wasStarted);
                }

                if (result.wasStarted)
                {
                    if (SingletonMonoBehaviour<Ingame_StateMachine>.Instance != null)
                    {
                        SingletonMonoBehaviour<Ingame_StateMachine>.Instance.Init();
                    }
                }
            }
        });
    }

    private void UpdateMe(FieldCharacter me, float delay = 0f)
    {
        ArchLogger.LogTrace("ActionResult", "UpdateMe", string.Empty);
        // Applies the player's own character data, then the enemy list it carries.
        Ingame.inst.player.UpdateFieldCharacter(me);

        // updateMyInfo에 있었던 코드
        if (me.enemyInformations != null)
        {
            Ingame.inst.game.EnemyDefaultUpdated(me.enemyInformations);
        }
    }


    /// <summary>
    /// Shared handling for action results; observers skip it entirely. It plays weapon-enhancement
    /// sounds, shows exhaustion, refreshes the memory box, and updates the player, the equipment
    /// and the current field marker.
    /// </summary>
    public void ProcessActionResult(ActionResult actionResult, bool _flag = false)
    {
        if (Ingame_Panel<Ingame_Observer>.inst != null)
        {
            return;
        }

        FieldCharacter me = actionResult.me;

        if (actionResult.weaponEnhanceResult != WeaponEnhanceResult.NONE || actionResult.weaponEnhanceResult != null)
        {
            // SUCCEED plays the success clip, DESTROYED and WEAKENED play the fail clip, and other
            // values play nothing.
            switch (actionResult.weaponEnhanceResult)
            {
                case WeaponEnhanceResult.SUCCEED:
                    SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.USE_BLACKIRON);
                    break;
                case WeaponEnhanceResult.DESTROYED:
                    SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.USE_BLACKIRON_FAIL);
                    break;
                case WeaponEnhanceResult.WEAKENED:
                    SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.USE_BLACKIRON_FAIL);
                    break;
            }
        }

        if (actionResult.exhaust)
        {
            ArchLogger.Debug("[EXHAUST]");
            Ingame_Panel<EffectManager>.inst.OnStartExhaust();
            // Health lost instead of stamina is shown floored, so 7.8 shows as 7.
            Ingame_Panel<Ingame_Basic>.inst.MakeActionLog(AllLogType.LOG, LocalizationDB.StringFormat("탈진하여 스태미너 대신 체력이 {0} 감소하였다.", Mathf.Floor(actionResult.exhaustDamage)), string.Empty);
        }

        if (actionResult.me.memoryFieldItem != null)
        {
            Ingame_Panel<Ingame_RememberBox>.inst.SetRememberBox(actionResult.me.memoryFieldItem);
        }

        float delay = 0;
        // ProcessAttackResult stamps receiveTime; at 0 or below the delay stays 0.
        if (actionResult.receiveTime > 0)
        {
            delay = Time.time - actionResult.receiveTime;
        }
        UpdateMe(me, delay);

        if (actionResult.equipments != null)
        {
            Ingame.inst.player.UpdateEquipments(actionResult.equipments);
        }

        // Uses the field type that the update above may have just changed.
        Ingame.inst.game.UpdateMyPlace(Ingame.inst.player.currentFieldType);
    }

    /// <summary>
    /// Turns an attack answer into a battle. The target is built from the monster fields or from
    /// the enemy entry, and the battle starts in BattleManager. Then the player's death is handled
    /// (a revive in scenario mode), or else the normal result is applied.
    /// </summary>
    void ProcessAttackResult(ActionResult actionResult, WeaponType attackWeaponType)
    {
        actionResult.receiveTime = Time.time;
        FieldCharacter me = actionResult.me;                     // 나
        List<FightInfo> enemyFightResultList = actionResult.fightInfoList;   // 공격에 대한 결과
        FightInfo myFightResult = actionResult.myFightResult;      // 공격을 당한 나의 결과
        FightInfo _TargetFightResult = actionResult.enemyFightResult;    // 공격을 가한 적의 결과
        List<FieldItem> enemyItems = actionResult.items;        // 떨구고 간 아이템

        BattleUserInfo battleTarget = null;
        if (actionResult.monsterClass != null)
        {
            MonsterInfomation monsterInfo = new MonsterInfomation();
            monsterInfo.health = actionResult.monsterHealth;
            monsterInfo.sigendHealth = actionResult.monsterSignedHealth;
            monsterInfo.maxHealth = actionResult.monsterMaxHealth;
            monsterInfo.monsterClass = (int)actionResult.monsterClass;
            monsterInfo.dropItemInfo = new DropItemInfo(actionResult.monsterDropItems, actionResult.monsterRandomDropCount);
            battleTarget = new BattleUserInfo(monsterInfo);
        }
        else
        {
            // The enemy is looked up by nickname in the player's enemy dictionary, so it must be
            // present there.
            EnemyInfomation enemyInfo = actionResult.me.enemyInformations[actionResult.enemyNickname];
            Ingame.inst.game.EnemyFindUpdated(enemyInfo);
            battleTarget = new BattleUserInfo(enemyInfo);
        }

        SingletonMonoBehaviour<BattleManager>.Instance.UpdateEnemy(battleTarget);
        SingletonMonoBehaviour<BattleManager>.Instance.StartBattle(enemyFightResultList, myFightResult, _TargetFightResult, enemyItems, attackWeaponType);

        // Both the fight result and the character status must show death; in that case
        // ProcessActionResult does not run.
        if (myFightResult.IsDead()
            && me.characterStatus == CharacterStatus.DEAD)
        {
            if (Ingame.inst.game.PlayMode == PlayMode.SCENARIO)
            {
                ReviveForPractice();
            }
            else
            {
                this.DeadProcess(actionResult);
            }
        }
        else
        {
            this.ProcessActionResult(actionResult, false);
        }
    }

    /// <summary>
    /// Adds a search result. If the queue is empty and the result is an encounter where the enemy
    /// struck first, or a trap, it is queued and the search is interrupted. Otherwise leftovers are
    /// discarded (dead bodies abandoned, traps and exp logged), the preview and abilities are
    /// updated, and the result is queued, so the queue holds one entry after every call.
    /// </summary>
    private void EnqueueSearchResult(SearchResult searchResult)
    {
        // Stamped with the arrival time.
        searchResult.receiveTime = Time.time;

        // 탐색이 큐에 아무것도 없을때
        if(SearchResultList.Count == 0 && searchResult.searchResultType == BattleSearchResultType.ENCOUNTER_ENEMY &&
            searchResult.enemyFightResult != null && searchResult.EnemyFirstAttck())
        {
            SearchResultList.Enqueue(searchResult);
            MonoBehaviourInstance<SearchManager>.inst.Interrupt(searchResult.searchResultType);
            return;
        }
        // 탐색이 큐에 아무것도 없을때
        if (SearchResultList.Count == 0 && searchResult.searchResultType == BattleSearchResultType.TRAP)
        {
            SearchResultList.Enqueue(searchResult);
            MonoBehaviourInstance<SearchManager>.inst.Interrupt(searchResult.searchResultType);
            return;
        }

        while (SearchResultList.Count >= 1)
        {
            ArchLogger.Debug("SearchResult remains");
            SearchResult searchResultTrash = SearchResultList.Dequeue();
            switch (searchResultTrash.searchResultType)
            {
                // Unclaimed corpses are abandoned on the server.
                case BattleSearchResultType.FIND_DEAD_ENEMY: AbandonDeadEnemy(); break;
                case BattleSearchResultType.FIND_DEAD_MONSTER: AbandonDeadMonster(); break;
                case BattleSearchResultType.TRAP:
                    if (Ingame_Panel<Ingame_Basic>.inst != null)
                    {
                        string msg = string.Format("[트랩] {0}에 의해 {1}의 피해를 입었습니다", searchResultTrash.trap.ItemData.GetItemName(), searchResultTrash.damage);
                        Ingame_Panel<Ingame_Basic>.inst.MakeActionLog(AllLogType.LOG, msg, string.Empty);
                    }
                    break;
                case BattleSearchResultType.EXP_ACQUISITION:
                    if (Ingame_Panel<Ingame_Basic>.inst != null)
                    {
                        Ingame_Panel<Ingame_Basic>.inst.MakeActionLog(AllLogType.LOG, LocalizationDB.Dynamic("[C9C9C9][FFFFFF]경험치[-]를 획득했습니다"), string.Empty);
                    }
                    break;
            }
        }
        // The preview and ability updates happen only on this path; interrupting results skip
        // them.
        Ingame_Panel<Ingame_ItemPopup>.inst.SetPreviewItemData(searchResult.itemList);

        Ingame.inst.player.UpdateCharacterAbility(searchResult.me.characterAbility);
        Ingame.inst.player.UpdateBattleAbility(searchResult.me.CharacterOffence, searchResult.me.CharacterDefence);

        SearchResultList.Enqueue(searchResult);
    }

    /// <summary>
    /// Ends the round for a death caused by an attack. A missing reason is logged and replaced by a
    /// default one.
    /// </summary>
    private void DeadProcess(ActionResult actionResult)
    {
        DeadReasonResult deadReasonResult = actionResult.deadReasonResult;
        GlobalData.ModeStatus = GameMode.PLAYEND;
        if (deadReasonResult == null)
        {
            ArchLogger.Error("[Ingame_Socket.DeadProcess] deadReasonResult is null");
            deadReasonResult = new DeadReasonResult();
        }

        Ingame_Panel<GameOverEffect>.inst.SetupDeadResult(deadReasonResult);
        Ingame_Panel<GameOverEffect>.inst.GameLose();
    }

    /// <summary>
    /// Returns null when the queue is empty.
    /// </summary>
    public SearchResult GetSearchResult()
    {
        if (SearchResultList.Count > 0)
        {
            return SearchResultList.Dequeue();
        }
        return null;
    }

    /// <summary>
    /// Drains every leftover result, logging each one.
    /// </summary>
    public void RemoveSearchResult()
    {
        if (SearchResultList.Count > 0)
        {
            for(int i = 0; SearchResultList.Count > 0; i++)
            {
                var trash = SearchResultList.Dequeue();
                ArchLogger.Warning("Clear remaining searchResults["+i+"] type = " + trash.searchResultType.ToString());
            }
        }
    }

    public void MuteChat(string name, int type)
    {
        this.ingameClientComp.MuteChat(name, type, (req, result) =>
        {
            if (result == null)
            {
                this.DebugIngameRequestFailed(req, "MuteChat");
            }
            else
            {
                Ingame.inst.game.EnemyDefaultUpdated(result.me.enemyInformations);
            }
        });
    }

    public void TakeStartEquip(WeaponType familiarity)
    {
        this.ingameClientComp.TakeStartEquip((int)familiarity, (req, result) =>
        {
            if (result == null)
            {
                this.DebugIngameRequestFailed(req, "TakeStartEquip");
            }
            else
            {
                // Veteran grades are copied explicitly before the full character update.
                Ingame.inst.player.fieldCharacter.weaponVeteranGrades = result.me.weaponVeteranGrades;
                Ingame.inst.player.UpdateFieldCharacter(result.me);
            }
        });
    }

    /// <summary>
    /// Central handler for failed requests; without a response nothing happens. Outside the Ingame
    /// scene, codes above 8999 are general errors whose popup destroys the socket, and all other
    /// codes are battle errors mapped to popups and scene changes. Inside the Ingame scene, codes
    /// above 8999 are general errors, codes 4000 to 8999 are battle errors shown as logs,
    /// vibrations or popups, and lower codes are only logged.
    /// </summary>
    private void DebugIngameRequestFailed(IngameRequest _Req, string _Head)
    {
        if (_Req != null && _Req.Response != null)
        {
            var code = _Req.Response.code;
            ArchLogger.Log("[Ingame_Socket.Debug] ErrorCode: {0}", code);

            // 에러코드 분류
            if (!GlobalData.IsLoadedScene(SceneName.Ingame))
            {
                if (code > 8999)
                {
                    ErrorType type = (ErrorType)code;
                    Singleton<ArchFabric>.inst.logCustom(ArchFabric.CustomLog.LobbyError, "ErrorType", type.ToString(), type.ToString(), string.Format("{0}_{1}", _Head, _Req.Response.msg));

                    // Only the code is used by this title format, so a code of 9500 gives the
                    // title ERROR (9500).
                    PopUpControl.inst.Error(string.Format("ERROR ({0})", code, type, _Head), _Req.Response.msg, () =>
                    {
                        if (instance != null)
                        {
                            instance.DestroySocket(0.1f);
                        }
                    });
                }
                else
                {
                    BattleActionErrorType type = (BattleActionErrorType)code;
                    Singleton<ArchFabric>.inst.logCustom(ArchFabric.CustomLog.LobbyError, "ErrorType", type.ToString(), type.ToString(), string.Format("{0}_{1}", _Head, _Req.Response.msg));
                    switch (type)
                    {
                        default:
                            PopUpControl.inst.Error(string.Format("ERROR ({0})", code, type, _Head), _Req.Response.msg);
                            break;
                        // The room is already running. Outside the title a popup sends the player
                        // there; in the title the rejoin runs directly on the existing connection.
                        case BattleActionErrorType.ROOM_IS_PLAYING:
                        case BattleActionErrorType.ALREADY_JOINED: // (방이 아직 시작이 안되었습니다.)
                            if (!GlobalData.IsLoadedScene(SceneName.Title))
                            {
                                ArchLogger.DebugHighlight("----------On Error PopUp");
                                PopUpControl.inst.Error(type.ToString(), LocalizationDB.Dynamic("이미 방이 시작되었습니다.\\n접속을 위해 타이틀로 돌아갑니다."), () =>
                                {
                                    GlobalData.LoadTitleScene();
                                });
                            }
                            else
                            {
                                this.ReJoinRoom(true, Lobby.inst.lobby.IsChatRestricted);
                            }
                            break;
                        // Missing seat or matching info destroys the socket, returns to the title
                        // and logs a matching error.
                        case BattleActionErrorType.NO_BATTLE_SEAT:
                        case BattleActionErrorType.NO_BATTLE_MATCHING_INFO:
                            PopUpControl.inst.Error(string.Format("ERROR ({0}:{1})|{2}", code, type, _Head), LocalizationDB.Dynamic("알 수 없는 오류로 인해 방에 입장할 수 없습니다."), () =>
                            {
                                if (instance != null)
                                {
                                    instance.DestroySocket(0.1f);
                                }
                                GlobalData.LoadTitleScene();
                            });
                            Singleton<EventLogger>.inst.LogMatchingSocketError(type.ToString());
                            break;
                        case BattleActionErrorType.ROOM_START_FAILED:  //방시작실패
                            this.MakeActionLog(LocalizationDB.Dynamic("게임 시작 실패")); //so3
                            PopUpControl.inst.Error(string.Format("ERROR ({0})", code), LocalizationDB.Dynamic("게임 시작에 실패했습니다.\\n다시 시도해주시요."), GlobalData.LoadTitleScene);
                            break;
                        case BattleActionErrorType.FAILED_TO_REQUEST_AI:
                            PopUpControl.inst.Error(string.Format("ERROR ({0})", code), LocalizationDB.Dynamic("AI 초대가 실패했습니다.\\n잠시 후 다시 시도해주세요."));
                            break;
                        // Where the popup leads depends on the scene: the title reinitializes the
                        // app, the lobby goes to the title, and other scenes go to the lobby.
                        case BattleActionErrorType.NO_BATTLE_EXISTS:
                            PopUpControl.inst.Error(string.Format("ERROR ({0}:{1})|{2}", code, type, _Head), LocalizationDB.Dynamic("게임이 사라졌어"), () =>
                            {
                                if (instance != null)
                                {
                                    instance.DestroySocket(0.1f);
                                }
                                if (GlobalData.IsLoadedScene(SceneName.Title))
                                {
                                    MonoBehaviourInstance<SceneTitle>.inst.InitApp();
                                }
                                else if (GlobalData.IsLoadedScene(SceneName.Lobby))
                                {
                                    GlobalData.LoadTitleScene();
                                }
                                else
                                {
                                    GlobalData.LoadLobbyScene();
                                }
                            });
                            break;
                        // Same pattern as above, except that from the lobby it only returns to the
                        // lobby panel.
                        case BattleActionErrorType.DEAD_CHARACTER:
                        case BattleActionErrorType.NO_ROOM_EXISTS:
                            PopUpControl.inst.Error(string.Format("ERROR ({0}:{1})|{2}", code, type, _Head), LocalizationDB.Dynamic("방이 존재하지 않습니다."), () =>
                            {
                                if (instance != null)
                                {
                                    instance.DestroySocket(0.1f);
                                }
                                if (GlobalData.IsLoadedScene(SceneName.Title))
                                {
                                    MonoBehaviourInstance<SceneTitle>.inst.InitApp();
                                }
                                else if (GlobalData.IsLoadedScene(SceneName.Lobby))
                                {
                                    Singleton<LobbyPanelManager>.inst.returnLobby();
                                }
                                else
                                {
                                    GlobalData.LoadLobbyScene();
                                }
                            });
                            break;
                        // Full rooms, and rooms the player was banned from, are handled only in
                        // the lobby scene; elsewhere nothing is shown.
                        case BattleActionErrorType.ROOM_IS_FULL:
                            if (GlobalData.IsLoadedScene(SceneName.Lobby))
                            {
                                if (instance != null)
                                {
                                    instance.DestroySocket(0.1f);
                                }
                                Singleton<LobbyPanelManager>.inst.returnLobby();
                                PopUpControl.inst.Error(string.Empty, LocalizationDB.Dynamic("대기방이 가득 찼습니다"));
                            }
                            break;
                        case BattleActionErrorType.NO_JOIN_AGAIN:
                            if (GlobalData.IsLoadedScene(SceneName.Lobby))
                            {
                                if (instance != null)
                                {
                                    instance.DestroySocket(0.1f);
                                }
                                Singleton<LobbyPanelManager>.inst.returnLobby();
                                PopUpControl.inst.Error(string.Empty, LocalizationDB.Dynamic("강퇴당한 방입니다."));
                            }
                            break;
                    }
                }
            }
            else
            {
                if (code > 8999)
                {
                    ErrorType type = (ErrorType)code;
                    switch (type)
                    {
                        // Abnormal access shows nothing, while update-required and server errors
                        // send the player to the lobby. Every general error is logged below.
                        case ErrorType.ABNORMAL_ACCESS:
                            break;
                        case ErrorType.UPDATE_REQUIRED:
                        case ErrorType.APACHE_ERROR:
                            PopUpControl.inst.Error(string.Format("ERROR ({0})", code, type, _Head), LocalizationDB.Dynamic("네트워크 연결 실패"), GlobalData.LoadLobbyScene);
                            break;
                    }
                    Singleton<ArchFabric>.inst.logCustom(ArchFabric.CustomLog.CommonError, "ErrorType", type.ToString(), type.ToString(), _Head);
                }
                else if (code > 3999)
                {
                    BattleActionErrorType type = (BattleActionErrorType)code;
                    // Every battle error first plays the chat sound as feedback.
                    SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_CHAT);
                    ArchLogger.Debug(string.Format("{0}_{1}", _Head, _Req.Response.msg));
                    // Set by cases treated as real errors, which are reported at the end.
                    bool RealError = false;

                    switch (type)
                    {
                        case BattleActionErrorType.UNDER_COOLDOWN:
                            Ingame_Panel<Ingame_Basic>.inst.SetActiveAction(false);
                            this.MakeActionLog(LocalizationDB.Dynamic("아직 쓸수 없어.")); //b_err1
                            break;
                        case BattleActionErrorType.NOT_WOUNDED:
                            Ingame_Panel<Ingame_Rest>.inst.Vibration(LocalizationDB.Dynamic("부상상태가 아냐."));
                            break;
                        case BattleActionErrorType.ALREADY_HACKED:
                            Ingame_Panel<Ingame_ItemPopup>.inst.Vibration(LocalizationDB.Dynamic("이미 해킹이 되었어"));
                            break;
                        case BattleActionErrorType.DEAD_ENEMY_CHARACTER:
                        case BattleActionErrorType.DEAD_ENEMY_MONSTER:
                            SingletonMonoBehaviour<BattleManager>.Instance.ForceEndBattle();
                            this.MakeActionLog(LocalizationDB.Dynamic("이미 죽어있군.")); //b_err2
                            break;
                        case BattleActionErrorType.NO_ENEMY_EXISTS:
                            SingletonMonoBehaviour<BattleManager>.Instance.ForceEndBattle();
                            Ingame.inst.eventManager.AnimationUpdate("E_failed");
                            this.MakeActionLog(LocalizationDB.Dynamic("쳇 도망갔군.")); //b_err3
                            break;
                        case BattleActionErrorType.NO_MONSTER_EXISTS:
                            SingletonMonoBehaviour<BattleManager>.Instance.ForceEndBattle();
                            this.MakeActionLog(LocalizationDB.Dynamic("몬스터가 사라졌다")); //b_err4
                            break;
                        case BattleActionErrorType.INVENTORY_IS_FULL:
                            SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.ITEM_FULL);
                            Ingame_Panel<Ingame_MakeItem>.inst.Vibration(LocalizationDB.Dynamic("인벤토리가 가득 찼어"));
                            Ingame_Panel<Ingame_ItemPopup>.inst.Vibration(LocalizationDB.Dynamic("인벤토리가 가득 찼어"));
                            Ingame_Panel<Ingame_Corpse>.inst.Vibration(LocalizationDB.Dynamic("인벤토리가 가득 찼어"));
                            Ingame_Panel<Ingame_CharInfo>.inst.Vibration(LocalizationDB.Dynamic("인벤토리가 가득 찼어"));
                            // All four panels receive the warning, and a field-skill failure also
                            // writes a log line.
                            if (_Head.Equals("UseFieldSkill"))
                            {
                                this.MakeActionLog(LocalizationDB.Dynamic("인벤토리가 가득 차서 가져올 수 없어..."));
                            }
                            break;
                        case BattleActionErrorType.ALREADY_MAX_HEALTH:
                            Ingame_Panel<Ingame_ItemPopup>.inst.Vibration(LocalizationDB.Dynamic("배불러서 더 먹을수 없어"));
                            Ingame_Panel<Ingame_Rest>.inst.Vibration(LocalizationDB.Dynamic("치료할게 없어"));
                            break;
                        case BattleActionErrorType.ALREADY_MAX_STAMINA:
                            Ingame_Panel<Ingame_ItemPopup>.inst.Vibration(LocalizationDB.Dynamic("목마르지 않아"));
                            Ingame_Panel<Ingame_Rest>.inst.Vibration(LocalizationDB.Dynamic("아직 팔팔해"));
                            break;
                        case BattleActionErrorType.NO_SPECIALTY_EXISTS:
                            Ingame_Panel<Ingame_ItemPopup>.inst.Vibration(LocalizationDB.Dynamic("배터리가 필요해"));
                            this.MakeActionLog(LocalizationDB.Dynamic("스킬이 없는것 같은데.."));
                            break;
                        case BattleActionErrorType.NO_ITEM_EXISTS:
                            RealError = true;
                            MonoBehaviourInstance<Ingame_MainCollider>.Instance.Close();
                            this.MakeActionLog(string.Format(LocalizationDB.Dynamic("아이템이 존재하지 않습니다.")));
                            break;
                        case BattleActionErrorType.UNABLE_TO_ENHANCE:
                            Ingame_Panel<Ingame_ItemPopup>.inst.Vibration(LocalizationDB.Dynamic("이걸로는 강화할수 없어"));
                            break;
                        case BattleActionErrorType.NO_MORE_ENHANCE:
                            Ingame_Panel<Ingame_ItemPopup>.inst.Vibration(LocalizationDB.Dynamic("더 이상 강화할 수 없어"));
                            break;
                        case BattleActionErrorType.NO_PASSCODE_EXISTS:
                            this.MakeActionLog(LocalizationDB.Dynamic("암호코드가 필요해"));
                            break;
                        case BattleActionErrorType.NO_RADAR_EXISTS:
                            this.MakeActionLog(LocalizationDB.Dynamic("레이더가 없어"));
                            break;
                        case BattleActionErrorType.LACK_OF_STAMINA:
                            this.MakeActionLog(LocalizationDB.Dynamic("스테미너가 부족해"));
                            Ingame_Panel<Ingame_ItemPopup>.inst.Vibration(LocalizationDB.Dynamic("스테미너가 부족해"));
                            break;
                        case BattleActionErrorType.NO_ROOM_EXISTS:
                            PopUpControl.inst.Error(string.Format("ERROR ({0}:{1})|{2}", code, type, _Head), LocalizationDB.Dynamic("방이 존재하지 않습니다."), GlobalData.LoadLobbyScene);
                            RealError = true;
                            break;
                        case BattleActionErrorType.ALREADY_JOINED:
                            this.MakeActionLog(LocalizationDB.Dynamic("참가중입니다"));
                            RealError = true;
                            break;
                        case BattleActionErrorType.ALREADY_RESTING:
                            this.MakeActionLog(LocalizationDB.Dynamic("이미 휴식중이야"));
                            break;
                        case BattleActionErrorType.DEAD_CHARACTER:
                            RealError = true;
                            // Queued notifications run first, so a death notice already received
                            // is handled before anything is decided here. Then, unless the round
                            // has already ended, the result is requested if not yet requested, the
                            // lose effect shown and a log written.
                            StartCoroutine(WaitDequeNotifications(() => {   // 노티 큐 처리 완료 후에 아래 코드를 처리하도록
                                if (GlobalData.ModeStatus != GameMode.PLAYEND)    // 이미 내가 죽었다면 거르기
                                {
                                    if (!BanExitResult) { this.GetGameResult(); }
                                    Ingame_Panel<GameOverEffect>.inst.GameLose();
                                    this.MakeActionLog(string.Format(LocalizationDB.Dynamic("이미 난 죽었어"))); //b_err5
                                }
                            }));
                            break;
                        case BattleActionErrorType.INSUFFICIENT_GRADE:
                            this.MakeActionLog(LocalizationDB.Dynamic("등급이 부족해"));
                            break;
                        case BattleActionErrorType.LACK_OF_QUANTITY:
                            Ingame_Panel<Ingame_Basic>.inst.SetActiveAction(false);
                            this.MakeActionLog(LocalizationDB.Dynamic("개수가 부족해"));
                            break;
                        case BattleActionErrorType.NO_BATTERY_EXISTS:
                            this.MakeActionLog(LocalizationDB.Dynamic("배터리가 없어"));
                            break;
                        case BattleActionErrorType.NO_BATTLE_EXISTS:
                            RealError = true;
                            this.MakeActionLog(string.Format(LocalizationDB.Dynamic("게임이 사라졌어")));
                            break;
                        case BattleActionErrorType.NO_BATTLE_WAITING_ROOM_EXISTS:
                            RealError = true;
                            this.MakeActionLog(LocalizationDB.Dynamic("기다리는 게임이 없어"));
                            break;
                        case BattleActionErrorType.NO_DEAD_ENEMY_EXISTS:
                            this.MakeActionLog(LocalizationDB.Dynamic("유저 시체가 없어졌어"));
                            if (Ingame_Panel<Ingame_Corpse>.inst.IsOpened())
                            {
                                Ingame_Panel<Ingame_Corpse>.inst.close();
                            }
                            break;
                        case BattleActionErrorType.NO_DEAD_MONSTER_EXISTS:
                            this.MakeActionLog(LocalizationDB.Dynamic("몬스터 시체가 없어졌어"));
                            if (Ingame_Panel<Ingame_Corpse>.inst.IsOpened())
                            {
                                Ingame_Panel<Ingame_Corpse>.inst.close();
                            }
                            break;
                        case BattleActionErrorType.NOT_ALLOWED_FIELD_TYPE:
                            this.MakeActionLog(LocalizationDB.Dynamic("이동할수 있는곳이 아냐"));
                            break;
                        case BattleActionErrorType.ONLY_AVAILABLE_IN_LABORATORY:
                            this.MakeActionLog(LocalizationDB.Dynamic("연구소에서만 할수 있어"));
                            break;
                        case BattleActionErrorType.PARAMETER_IS_MISSED:
                            RealError = true;
                            break;
                        case BattleActionErrorType.RESTRICTED_FIELD:
                            this.MakeActionLog(LocalizationDB.Dynamic("금지구역이야"));
                            break;
                        case BattleActionErrorType.ROOM_IS_NOT_PLAYING:
                            RealError = true;
                            PopUpControl.inst.Error(string.Format("ERROR ({0})", code), LocalizationDB.Dynamic("플레이 가능한 방이 없어"), () =>
                            {
                                GlobalData.LoadTitleScene();
                            });
                            break;
                        case BattleActionErrorType.ROOM_START_FAILED:  //방시작실패
                            RealError = true;
                            this.MakeActionLog(LocalizationDB.Dynamic("게임 시작 실패"));
                            PopUpControl.inst.Error(string.Format("ERROR ({0})", code), LocalizationDB.Dynamic("게임 시작에 실패했습니다.\\n다시 시도해주시요."), GlobalData.LoadTitleScene);
                            break;
                        case BattleActionErrorType.UNABLE_TO_MIX:
                            this.MakeActionLog(LocalizationDB.Dynamic("조합할수 없어"));
                            break;
                        case BattleActionErrorType.UNTHROWABLE_WEAPON_TYPE:
                            Ingame_Panel<Ingame_Basic>.inst.SetActiveAction(false);
                            this.MakeActionLog(LocalizationDB.Dynamic("던질수 없어"));
                            break;
                        case BattleActionErrorType.NO_WOUND:
                            this.MakeActionLog(LocalizationDB.Dynamic("치유할 수 없어"));
                            break;
                        case BattleActionErrorType.NO_REMEMBER_ITEM:
                            this.MakeActionLog(LocalizationDB.Dynamic("아이템을 누군가 주워갔어"));
                            // A pending search is cancelled only while a search is in progress.
                            if (MonoBehaviourInstance<SearchManager>.inst.GetSequence() == global::SearchManager.SequenceSearch.Searching)
                            {
                                MonoBehaviourInstance<SearchManager>.inst.CancelSearch();
                            }
                            break;
                        case BattleActionErrorType.CANNOT_SAME_USER:
                            this.MakeActionLog(LocalizationDB.Dynamic("이 상대에게 더는 쓸 수 없어"));
                            Ingame_Panel<Ingame_Basic>.inst.SetActiveAction(false);
                            break;
                        case BattleActionErrorType.NOT_LAST_TARGET:
                            this.MakeActionLog(LocalizationDB.Dynamic("마지막에 만난 상대가 아니야.."));
                            Ingame_Panel<Ingame_Basic>.inst.SetActiveAction(false);
                            break;
                        case BattleActionErrorType.DO_NOT_SEARCH:
                            this.MakeActionLog(LocalizationDB.Dynamic("탐색할 수 없어..."));
                            break;
                        case BattleActionErrorType.NOT_ALLOWED_CHANGE:
                            this.MakeActionLog(LocalizationDB.Dynamic("태세를 바꿀 수 없어..."));
                            break;
                        case BattleActionErrorType.NOT_ALLOWED_MOVE:
                            this.MakeActionLog(LocalizationDB.Dynamic("아직 준비가 되지 않았어"));
                            break;
                        case BattleActionErrorType.INCORRERT_WEAPON_TYPE:
                            Ingame_Panel<Ingame_ItemPopup>.inst.Vibration(LocalizationDB.Dynamic("장전할 수 없어"));
                            break;
                        case BattleActionErrorType.NO_ADMIN: // 어드민이 아닌경우
                            this.MakeActionLog(LocalizationDB.Dynamic("여기서는 어드민기능이 안돼"));
                            break;
                        case BattleActionErrorType.NOT_ALLOWED_SKILL:
                            this.MakeActionLog(LocalizationDB.Dynamic("스피드 모드에서는 사용할 수 없습니다."));
                            break;
                        case BattleActionErrorType.TO_LATE_HACK:
                            string msg = LocalizationDB.Dynamic("해킹을 시도하기엔 늦어버렸다");
                            // The warning goes to the item popup when it is open, otherwise to the
                            // log.
                            if (Ingame_Panel<Ingame_ItemPopup>.inst.IsOpened())
                            {
                                Ingame_Panel<Ingame_ItemPopup>.inst.Vibration(msg);
                            }
                            else
                            {
                                MakeActionLog(msg);
                            }
                            break;
                        case BattleActionErrorType.THERE_IS_PEACEZONE: // 피스존인데 사용 시도
                            SingletonMonoBehaviour<BattleManager>.Instance.ForceEndBattle(); //피스존일때 
                            this.MakeActionLog(LocalizationDB.Dynamic("피스존인데공격")); //autoc
                            break;
                        case BattleActionErrorType.ALREADY_GOT_START_ITEM: // 기초 장비 이미 획득
                            this.MakeActionLog(LocalizationDB.Dynamic("이미 시작 아이템을 지급 받았어"));
                            break;
                        // Produces no feedback in the match.
                        case BattleActionErrorType.NO_JOIN_AGAIN:
                            break;
                        case BattleActionErrorType.FAILED_TO_REQUEST_AI:
                            RealError = true;
                            PopUpControl.inst.Error(string.Format("ERROR ({0})", code), LocalizationDB.Dynamic("AI 초대가 실패했습니다.\\n잠시 후 다시 시도해주세요."), GlobalData.LoadLobbyScene);
                            break;
                        case BattleActionErrorType.NOT_ENOUGH_HEALTH:
                            this.MakeActionLog(LocalizationDB.Dynamic("체력이 충분하지 않아."));
                            break;
                        case BattleActionErrorType.NOT_AVAILABLE_COMBAT_SKILL:
                            this.MakeActionLog(LocalizationDB.Dynamic("아직 쓸수 없어."));
                            break;
                        case BattleActionErrorType.NOT_ENOUGH_STACK:
                            this.MakeActionLog(LocalizationDB.Dynamic("스택이 부족해서 쓸 수 없어."));
                            break;
                        case BattleActionErrorType.NOT_ALLOWED_REST:
                            this.MakeActionLog(LocalizationDB.Dynamic("여기에서는 휴식할 수 없어."));
                            break;
                        case BattleActionErrorType.NOT_FISHING_AREA:
                            this.MakeActionLog(LocalizationDB.Dynamic("이곳은 낚시할 수 없어"));
                            break;
                        case BattleActionErrorType.UNKNOWN_ERROR:
                            // An ongoing battle is ended before the popup returns to the title.
                            if(SingletonMonoBehaviour<BattleManager>.Instance != null && SingletonMonoBehaviour<BattleManager>.Instance.IsBattle())
                            {
                                SingletonMonoBehaviour<BattleManager>.Instance.ForceEndBattle();
                            }
                            PopUpControl.inst.Error(string.Format("ERROR ({0})", code), LocalizationDB.Dynamic("심각한 오류가 발생했습니다.\\n게임을 재접속합니다."), () =>
                            {
                                GlobalData.LoadTitleScene();
                            });
                            break;
                    }

                    // Only cases flagged as real errors are reported.
                    if (RealError)
                    {
                        Singleton<ArchFabric>.inst.logCustom(ArchFabric.CustomLog.BattleError, "ErrorType", type.ToString(), type.ToString(), _Head);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs queued notifications one per frame until the queue is empty or the manager is gone,
    /// then invokes the callback. It executes the notifications rather than only waiting for them.
    /// </summary>
    private IEnumerator WaitDequeNotifications(Action callback)
    {
        while(SingletonMonoBehaviour<NotificationsQueueMananger>.Instance != null &&
            SingletonMonoBehaviour<NotificationsQueueMananger>.Instance.IsRemainQue())
        {
            SingletonMonoBehaviour<NotificationsQueueMananger>.Instance.ExecuteNotification();
            yield return null;
        }

        if(callback != null)
        {
            callback();
        }
    }

    void MakeActionLog(string _Text)
    {
        // Logs only in the Ingame scene; elsewhere the text is dropped.
        if (GlobalData.IsLoadedScene(SceneName.Ingame) == false)
        {
            return;
        }
        Ingame.inst.state.MakeActionLog(AllLogType.LOG, _Text, null);
    }

    public void ShowSkillEffect(string skillName)
    {
        // Without the basic panel no effect plays.
        if(Ingame_Panel<Ingame_Basic>.inst == null)
        {
            return;
        }
        Ingame_Panel<Ingame_Basic>.inst.SkillEffectPlay(skillName);
    }

    /// <summary>
    /// Admin request. A positive value logs "+N"; any other value logs the number with its own
    /// sign, so -3 logs -3 with the decrease text. The result is then applied. Every admin method
    /// below follows the same send, log, apply pattern.
    /// </summary>
    public void SendAdminFamiliarty(WeaponType type, int addPonit)
    {
        ingameClientComp.AdminFamiliarity(type, addPonit, (req, result) =>
        {
            if (result == null)
            {
                this.DebugIngameRequestFailed(req, "Admin_Familiarty");
            }
            else
            {
                if (addPonit > 0)
                {
                    this.MakeActionLog(string.Format("[Admin] {0} 숙련도 +{1} 증가!", type.GetName(), addPonit));
                }
                else
                {
                    this.MakeActionLog(string.Format("[Admin] {0} 숙련도 {1} 감소", type.GetName(), addPonit));
                }
                this.ProcessActionResult(result);
            }
        });
    }

    /// <summary>
    /// Logs the level gain, then applies the result.
    /// </summary>
    public void SendAdminLevel(int addPoint)
    {
        ingameClientComp.AdminLevel(addPoint, (req, result) =>
        {
            if (result == null)
            {
                this.DebugIngameRequestFailed(req, "Admin_Level");
            }
            else
            {
                this.MakeActionLog(string.Format("[Admin] 레벨 +{0} 증가!", addPoint));
                this.ProcessActionResult(result);
            }
        });
    }


    /// <summary>
    /// The log says the HP becomes the value, rather than adding it; the stamina method below is
    /// worded the same way.
    /// </summary>
    public void SendAdminHp(int addPoint)
    {
        ingameClientComp.AdminHp(addPoint, (req, result) =>
        {
            if (result == null)
            {
                this.DebugIngameRequestFailed(req, "AdminHp");
            }
            else
            {
                this.MakeActionLog(string.Format("[Admin] HP를 {0}로 변경", addPoint));
                this.ProcessActionResult(result);
            }
        });
    }

    /// <summary>
    /// Logs the exp gain, then applies the result.
    /// </summary>
    public void SendAdminExp(int addPoint)
    {
        ingameClientComp.AdminExp(addPoint, (req, result) =>
        {
            if (result == null)
            {
                this.DebugIngameRequestFailed(req, "Admin_Exp");
            }
            else
            {
                this.MakeActionLog(string.Format("[Admin] 경험치 +{0} 증가!", addPoint));
                this.ProcessActionResult(result);
            }
        });
    }

    public void SendAdminStamina(int setPoint)
    {
        ingameClientComp.AdminStamina(setPoint, (req, result) =>
        {
            if (result == null)
            {
                this.DebugIngameRequestFailed(req, "Admin_ST");
            }
            else
            {
                this.MakeActionLog(string.Format("[Admin] 스테미너를 {0}로 변경", setPoint));
                this.ProcessActionResult(result);
            }
        });
    }

    /// <summary>
    /// The four weapon-state admin requests here and below each log a fixed text and apply the
    /// result.
    /// </summary>
    public void SendAdminHalfBrokenWeapon()
    {
        ingameClientComp.AdminHalfBrokenWeapon((req, result) =>
        {
            if (result == null)
            {
                this.DebugIngameRequestFailed(req, "Admin_Half_Broken");
            }
            else
            {
                this.MakeActionLog("[Admin] 무기반파 적용");
                this.ProcessActionResult(result);
            }
        });
    }

    public void SendAdminRemoveHalfBrokenWeapon()
    {
        ingameClientComp.AdminRemoveHalfBrokenWeapon((req, result) =>
        {
            if (result == null)
            {
                this.DebugIngameRequestFailed(req, "Admin_Remove_Half_Broken");
            }
            else
            {
                this.MakeActionLog("[Admin] 무기반파 취소");
                this.ProcessActionResult(result);
            }
        });
    }

    public void SendAdminBrokenWeapon()
    {
        ingameClientComp.AdminBrokenWeapon((req, result) =>
        {
            if (result == null)
            {
                this.DebugIngameRequestFailed(req, "Admin_Broken");
            }
            else
            {
                this.MakeActionLog("[Admin] 무기파괴");
                this.ProcessActionResult(result);
            }
        });
    }

    public void SendAdminWeakenWeapon()
    {
        ingameClientComp.AdminWeakenWeapon((req, result) =>
        {
            if (result == null)
            {
                this.DebugIngameRequestFailed(req, "Admin_Weaken");
            }
            else
            {
                this.MakeActionLog("[Admin] 무기약화");
                this.ProcessActionResult(result);
            }
        });
    }

    public void SendAdminEnchantWeapon()
    {
        ingameClientComp.AdminEnchantWeapon((req, result) =>
        {
            if (result == null)
            {
                this.DebugIngameRequestFailed(req, "Admin_Enchant");
            }
            else
            {
                this.MakeActionLog("[Admin] 무기강화!");
                this.ProcessActionResult(result);
            }
        });
    }
    public void PotentialCancel()
    {
        ingameClientComp.PotentialDeactivate((req, result) =>
        {
            if (result == null)
            {
                this.DebugIngameRequestFailed(req, "potentialDeactivate");
            }
            else
            {
                // 관전자 모드는 여기서 스킵
                if (Ingame_Panel<Ingame_Observer>.inst != null)
                {
                    // Observers do not apply the result.
                    return;
                }
                this.ProcessActionResult(result);
            }
        });
    }

    /// <summary>
    /// Practice revive. isMovingMap blocks map moves for the whole request and is cleared on both
    /// outcomes. Success mirrors a map move: hacking is cancelled, the field set, the move effect
    /// played, the memory box and navigator refreshed, and then the player data, night flag,
    /// countdown, restricted fields and alerts applied.
    /// </summary>
    public void ReviveForPractice()
    {
        isMovingMap = true;
        MonoBehaviourInstance<Ingame_MainCollider>.inst.CloseAllPopupPanel();
        ingameClientComp.ReviveForPractice((req, result) =>
        {
            if (result == null)
            {
                isMovingMap = false;
                this.DebugIngameRequestFailed(req, "reviveForPractice");
            }
            else
            {
                isMovingMap = false;
                if (MonoBehaviourInstance<IngameUIManager>.inst.panelHacking.IsOpened())
                {
                    Instance.CancelHackingProgress();
                    MonoBehaviourInstance<IngameUIManager>.inst.HideHackingUI(true);
                }
                int fieldType = result.fieldType;
                Ingame.inst.player.SetCurrentFieldType(fieldType);
                Ingame_Panel<MoveMapEffect>.inst.OnStartMoveEffect(fieldType);
                if (Ingame_Panel<Ingame_RememberBox>.inst != null)
                {
                    Ingame_Panel<Ingame_RememberBox>.inst.ClearRememberBox();
                }

                if (MonoBehaviourInstance<Ingame_TreeNavigator>.inst != null)
                {
                    MonoBehaviourInstance<Ingame_TreeNavigator>.inst.UpdateCurrentMap();
                }

                // 나의 정보
                Ingame.inst.game.UpdateMyPlace(fieldType);
                UpdateMe(result.me, 0.0f);

                // 변경된 정보
                Ingame.inst.game.SetNight(result.isNight);
                this.SetLeftTime(result.fieldRestrictRemainSec);
                Ingame.inst.game.SetFieldInfo(result.restrictedFieldTypes, result.willRestrictFieldTypes, result.remainRestrictionCounts, result.restrictionFieldStep);
                Ingame.inst.state.SetRestrictionAlertSetRestrictionAlert();

                // Restriction step 6 adds a log line.
                if (result.restrictionFieldStep == 6)
                {
                    this.MakeActionLog(string.Format(LocalizationDB.Dynamic("지금부터 금지구역은 재개방되지 않는다.")));
                }
            }
        });
    }

    /// <summary>
    /// Observer version of StartGame: same logging and match setup, plus a new observer log
    /// process. When no matchmaking panel exists, the Observer scene is loaded instead. Chat
    /// restriction and league are not copied.
    /// </summary>
    public void StartObserve(MyInfoData data)
    {
        if (data == null)
        {
            ArchLogger.Error("[StartObserve] ObserveInfoData is null");
            return;
        }
        if (Lobby.inst != null)
        {
            Singleton<EventLogger>.inst.LogBattleStart(Lobby.inst.lobby.PlayMode);
        }
        else if (Ingame.inst != null)
        {
            Singleton<EventLogger>.inst.LogBattleStart(Ingame.inst.game.PlayMode);
        }
        Singleton<EventLogger>.inst.LogScreen("VERSUS_ING");

        Ingame.Init(data);
        observerLogProcess = new ObserverLogProcess();
        // 이벤트 로그
        Singleton<EventLogger>.inst.NewUserEvent(EventLogger.NewUserEventType.BattleStart);

        if (Lobby_Panel<Lobby_WaitingMatch>.inst != null)
        {
            // 히스토리 탭
            // 매칭 중일 경우
            if (Lobby_Panel<Lobby_WaitingMatch>.inst.IsWaiting())
            {
                Lobby_Panel<Lobby_WaitingMatch>.inst.OnSuccessMatching();
            }
            else
            // 매칭이 아닌 일반 방, 커스텀, 팀전, 시나리오
            {
                Lobby_Panel<LobbyWaitingRoom>.inst.Status = Wait_Room_Status.COUNT_DOWN;
                if (PlayModeExtension.IsNecessaryRoomKey(Lobby.inst.lobby.PlayMode))
                {
                    Lobby_Panel<LobbyWaitingRoom>.inst.ChangeStartBtn_Status(true);
                }
            }
        }
        //타이틀에서 게임시작 처리
        else if (GlobalData.IsLoadedScene(SceneName.Observer) == false)
        {
            GlobalData.isTutorial = false;
            GlobalData.LoadScene(SceneName.Observer);
        }
    }
    public void ObserverUseFieldSkill(UseFieldSkillResult result)
    {
        // Only the skills of the currently followed player are shown.
        if (!Ingame.inst.observer.IsTarget(result.me.userNickname))
        {
            return;
        }

        if (MonoBehaviourInstance<ObserverItemPopup>.inst != null)
        {
            MonoBehaviourInstance<ObserverItemPopup>.inst.Close();
        }

        if (Ingame_Panel<Ingame_Observer>.inst != null)
        {
            Ingame_Panel<Ingame_Observer>.inst.PlaySkillEffect(Ingame.inst.observer.targetPlayerInfo.skinType, GameDB.skill.GetName(result.skillStatus.skillId));
        }

        // The skill becomes an observer SKILL status with stack count, max stack, duration and
        // cooldown, flagged as the target's.
        TargetStatus TmpStatus = new TargetStatus(StatusType.SKILL, result.skillStatus.skillId, result.skillStatus.stackCount, (int)result.skillStatus.maxStack, result.skillStatus.remainDuration, result.skillStatus.remainCooltime);
        Ingame.inst.observer.StatusUpdated(TmpStatus, true);

        SkillData UsedSkillData = GameDB.skill.Find(result.skillStatus.skillId);
        // A UI-activated skill with remaining duration also shows the potential bar.
        if (UsedSkillData.skillActiveNotiType == SkillActiveNotiType.Activated_UseUI && result.skillStatus.remainDuration > 0)
        {
            if (MonoBehaviourInstance<CastingUI>.inst != null)
            {
                MonoBehaviourInstance<CastingUI>.inst.ShowPotentialUI(result.skillStatus.remainDuration, UsedSkillData.GetIconSprite());
            }
        }
    }
    public void ObserverBiginRest(RestResult result)
    {
        // A rest by the followed player ends the observer battle view and closes the item popup.
        if (!Ingame.inst.observer.IsTarget(result.targetName))
        {
            return;
        }
        SingletonMonoBehaviour<ObserverBattleManager>.Instance.EndBattle(null);

        if (MonoBehaviourInstance<ObserverItemPopup>.inst != null)
        {
            MonoBehaviourInstance<ObserverItemPopup>.inst.Close();
        }
    }

    public void ObserverStatusActivated(StatusActivatedResult result)
    {
        // The flag tells whether the notice concerns the followed player.
        Ingame.inst.observer.StatusActivated(result.observerTargetStatus, result.targetName.Equals(Ingame.inst.observer.targetPlayerInfo.userName));
    }

    public void ObserverStatusUpdated(StatusActivatedResult result)
    {
        Ingame.inst.observer.StatusUpdated(result.observerTargetStatus, result.targetName.Equals(Ingame.inst.observer.targetPlayerInfo.userName));
    }

    public void ObserverStatusDeactivated(StatusDeactivatedResult result)
    {
        Ingame.inst.observer.StatusDeactivated((StatusType)result.statusType, result.id, result.targetName.Equals(Ingame.inst.observer.targetPlayerInfo.userName));
        // Also ends an active cancelable rest cast in the observer view.
        if (MonoBehaviourInstance<CastingUI>.inst != null && MonoBehaviourInstance<CastingUI>.inst.GetRestStatus() && MonoBehaviourInstance<CastingUI>.inst.IsCancelType())
        {
            MonoBehaviourInstance<CastingUI>.inst.OnEventEndRest();
        }
    }

    public void ObserverFieldStatusActivated(FieldStatusNoti fieldStatus)
    {
        // Field effects become FIELD_EFFECT statuses with max stack -1 and no cooldown, always
        // flagged as the target's.
        TargetStatus TargetStatus = new TargetStatus(StatusType.FIELD_EFFECT, fieldStatus.fieldStatusSet.skillId, 0, -1, fieldStatus.fieldStatusSet.duration, 0);
        Ingame.inst.observer.StatusActivated(TargetStatus, true);
    }

    /// <summary>
    /// Closes the observer views and panels, then starts the end effect by coroutine name, which
    /// must match ObserverEndEffectStart exactly.
    /// </summary>
    public void ObserverEnd()
    {
        ArchLogger.DebugRed("ObserverEnd");
        MonoBehaviourInstance<ObserverItemPopup>.inst.Close();
        SingletonMonoBehaviour<ObserverBattleManager>.Instance.EndBattle(null);

        Ingame_Panel<BloodEffect>.inst.close();
        Ingame_Panel<EffectManager>.inst.close();

        MonoBehaviourInstance<ObserverCorpse>.inst.ClearCorpseItem();

        Singleton<IngamePanelManager>.inst.closeAll();

        StartCoroutine("ObserverEndEffectStart");
    }

    /// <summary>
    /// Opens the end panel 1.5 seconds later.
    /// </summary>
    IEnumerator ObserverEndEffectStart()
    {
        yield return new WaitForSeconds(1.5f);
        Singleton<IngamePanelManager>.inst.openPanel(Ingame_Panel<Observer_EndEffect>.inst);
        Ingame_Panel<Observer_EndEffect>.inst.EffectStart();
    }
    /// <summary>
    /// Routes an observed action by actionID. Field shifts go to the observer state; search, item
    /// use and attack go to their log processors; anything else goes to the generic log. The popups
    /// close when the action belongs to the followed player.
    /// </summary>
    public void ObserverAction(ObserverActionResult action)
    {
        if (observerLogProcess == null)
        {
            observerLogProcess = new ObserverLogProcess();
        }

        if (MonoBehaviourInstance<ObserverItemPopup>.inst != null && Ingame.inst.observer.IsTarget(action.me.userNickname))
        {
            MonoBehaviourInstance<ObserverItemPopup>.inst.Close();
            MonoBehaviourInstance<ObserverCorpse>.inst.ClearCorpseItem();
        }

        switch (action.actionID)
        {
            case "shiftField":
                Ingame.inst.observer.ShiftField(action.me, action.shiftFieldType);
                break;
            case "search":
                observerLogProcess.SearchProcess(action);
                break;
            case "useItem":
                observerLogProcess.UseItemProcess(action);
                break;
            case "attack":
                observerLogProcess.Attack(action);
                break;
            default:
                observerLogProcess.LogProcess(action, action.actionID);
                break;
        }
    }

    public void ObserveSearchEnd()
    {
        // observerLogProcess must already exist here.
        observerLogProcess.SearchEnd();
    }

    public void ObMobLocation(MonsterLocations mobResult)
    {
        // Ignored when there is no match state.
        if (Ingame.inst == null)
        {
            return;
        }
        Ingame.inst.game.EnableMonsterObserve(mobResult.monsterMap, mobResult.aliveMonsterFields);
    }
}
