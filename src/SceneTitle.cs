/*
 * Drives the title scene: it sets up the title UI, runs a chain of initialization entries as one
 * coroutine, and then loads either the Lobby scene or the tutorial's Story scene. InitApp links
 * the full chain: plugin, app, login, hacking detection, lobby API, push and web resources. In
 * debug builds it puts a server-selection entry in front, but only once. RestoreSession runs a
 * shorter chain for a session that is already signed in. Intialize starts each entry with a
 * coroutine helper and UI callbacks and waits until the entry reports done. Only one chain runs at
 * a time, because both entry points first stop the coroutine held in initializeCoroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Valvador.Android;
using DG.Tweening;
using BlackSurvival;
using Newtonsoft.Json;
using UnityEngine;
using BlackSurvival.Model;
using Scenario;

/// <summary>
/// Scene-wide instance through MonoBehaviourInstance; SelectServerView reaches it as
/// SceneTitle.Instance to rewrite the version label.
/// </summary>
public class SceneTitle : MonoBehaviourInstance<SceneTitle>
{
    /// <summary>
    /// _Awake looks up LabelObject, Logo and Panel_PopUp by path under this panel and uses the
    /// results without a null check, so those children must exist.
    /// </summary>
    public Transform UIPanel;

    Transform TextTransform;
    Transform BarTransform;
    UILabel lbMain;
    UILabel lbSub;
    UILabel labelDebug;
    UILabel lbVersion;
    UIProgressBar DownloadBar;
    UITexture logo;

    LobbyCustomAnchor customAnchor;

    //-----------------------------초기화 Flow -------------------------------
    bool isSelectedServer = false;
    /// <summary>
    /// Holds the running init chain so that InitApp or RestoreSession can stop it before starting
    /// another. isSelectedServer turns true once the debug server picker has been queued, so later
    /// InitApp calls skip the picker.
    /// </summary>
    IEnumerator initializeCoroutine = null;

    /// <summary>
    /// 최대 progress bar 값
    /// </summary>
    public static readonly float MAX_PROGRESS = 20.0f;

    public static readonly int NO_DOWNLOAD_SIZE_ALERT_THRESHOLD = 0xA00000;

    protected override void _Awake()
    {
        LocalizationDB.Init();

        GlobalData.AndroidSDKVer = AndroidOsBuild.SDK_INT;

        // Keeps the device screen from sleeping while the title scene waits on initialization
        // steps.
        Screen.sleepTimeout = (int)SleepTimeout.NeverSleep;

        Application.targetFrameRate = 60;

        GlobalData.ModeStatus = GameMode.LOGIN;

        GlobalData.BackKeyStatusInScence = BackKeyStatus.NONE;

        //UI Components
        TextTransform = UIPanel.Find("LabelObject");

        // The labels are cleared here so no editor text shows before the init entries write to
        // them; lbVersion is filled further down instead.
        lbMain = TextTransform.Find("DownloadBar/LabelMain")    .GetComponent<UILabel>();        lbMain.text = string.Empty;
        lbSub = TextTransform.Find("DownloadBar/LabelSub")    .GetComponent<UILabel>();        lbSub.text = string.Empty;
        labelDebug = TextTransform.Find("LabelDebug")           .GetComponent<UILabel>();        labelDebug.text = string.Empty;
        lbVersion = TextTransform.Find("Label_Version")         .GetComponent<UILabel>();

        BarTransform = TextTransform.Find("DownloadBar");
        DownloadBar =  BarTransform.GetComponent<UIProgressBar>();
        // The bar starts empty; SetProgressValue later tweens it toward value / MAX_PROGRESS.
        DownloadBar.value = 0.0f;

        logo = UIPanel.Find("Logo").GetComponent<UITexture>();

        // Registers the popup controller as the global instance before Start can show the language
        // prompt or any API error popup.
        PopUpControl.inst = UIPanel.Find("Panel_PopUp").gameObject.GetComponent<PopUpControl>();
        PopUpControl.inst.InitConnectObject();

        // Debug builds place the version label 25 units higher, at -330 instead of -355.
        lbVersion.transform.localPosition = (Debug.isDebugBuild == true) ? new Vector3(630, -330, 0) : new Vector3(630, -355, 0);

        // Shows the server code and client version; ChangeServerLabel later replaces the first
        // part with the name of the picked server.
        lbVersion.text = string.Format("Version {0}.{1}", ApiConstants.GetServerCode(), ApiConstants.AppClientVersion);

        //쓸모없는 객체 제거
        var socket = FindObjectOfType(typeof(Ingame_Socket));

        // Any Ingame_Socket still present when this scene wakes is destroyed at once, so no socket
        // object from a match is carried into the title flow.
        if (socket != null)
        {
            var socket_object = ((Component)socket).gameObject;
            GameObject.DestroyImmediate(socket_object);
        }

        Cursor.lockState = CursorLockMode.Confined;
    }

    /// <summary>
    /// A signed-in session resumes through RestoreSession and skips the tracking event and the
    /// language prompt; otherwise InitApp runs, possibly after a popup.
    /// </summary>
    private void Start()
    {
        SetLogoTexture(LocalizationDB.language);

        if (GlobalData.isSigninSession == true)
        {
            RestoreSession();
            return;
        }

        //Fin Game Offer
        com.adjust.sdk.Adjust.trackEvent("ADJUST_EVENT_TOKEN");

        // For system languages that IsBetaService flags, init waits on a two-button popup. Both
        // choices end in InitApp; the second callback first switches the language to English.
        if (LocalizationDB.IsBetaService(Application.systemLanguage))
        {
            PopUpControl.inst.CustomSimplePopup(ButtonCountType.TWO, PopupTitleType.NOTITLE, "Alert", LocalizationDB.Dynamic("언어를 선택해주세요.")
                , "Lang_" + Application.systemLanguage.ToString(), "Lobby_LUI/Setting/Language_ENG"
                , InitApp
                , () =>
                {
                    LocalizationDB.SetLanguage(SupportLanguage.English);
                    InitApp();
                }
            );
        }
        else
        {
            InitApp();
        }
    }

    /// <summary>
    /// If GameUtil.requestOpencommunity was set during the session, the community page is opened as
    /// the app quits.
    /// </summary>
    public void OnApplicationQuit()
    {
        if (GameUtil.requestOpencommunity == true)
        {
            GameUtil.GoToCafe();
        }
    }

    /// <summary>
    /// 진입 변경
    /// 변경된 흐름 : 실행 -> Intialize (Android plugin -> App Init -> Login -> Hack Check -> Server Setting -> Try Login -> Push   -> Webresouce) -> Load
    /// </summary>
    public void InitApp()
    {
        //20210611 본 로비 진입 하기 직전 강제로 인게임을 한 번 지우는 곳에서 한 번 호출함 (로그인 -> 로비 씬)
        if (Ingame.inst != null)
        {
            Ingame.inst.Destroy();
        }

        //20210611 소켓에 이전에 남아져 있지만 초기화되어져 있지 않은 데이터를 이용하기에 한 번 소켓 정보를 초기화
        if (Ingame_Socket.Instance != null)
        {
            Ingame_Socket.Instance.DestroySocket(0.1f);
        }

        // A chain that is still running is stopped and dropped, so two chains never drive the same
        // labels and bar. The error log records that InitApp was called during initialization.
        if (initializeCoroutine != null)
        {
            ArchLogger.Error("[SceneTitle.InitApp] is initializing now");
            StopCoroutine(initializeCoroutine);
            initializeCoroutine = null;
        }

        // The entries are created fresh on each call, so a restarted chain never reuses state from
        // a stopped one.
        var iZppEntry = new GameInitializeEntry_IntializePlugin();
        var iAppEntry = new GameInitializeEntry_InitApp();
        var iLoginEntry = new GameInitializeEntry_Login();
        var iHackEntry = new GameInitializeEntry_HackingDetection();
        var iLobbyApiEntry = new GameInitializeEntry_LobbyApi();
        var iPushEntry = new GameInitializeEntry_Push();
        var iWebResouceEntry = new GameInitializeEntry_WebResource();

        // SetNext links the entries into one chain from iZppEntry to iWebResouceEntry. The
        // sequence built from the head entry is what Intialize walks.
        iZppEntry.SetNext(iAppEntry);              // Inintialize Plugin
        iAppEntry.SetNext(iLoginEntry);            // Inintialize App
        iLoginEntry.SetNext(iHackEntry);           // Hacking Check
        iHackEntry.SetNext(iLobbyApiEntry);        // Lobby Api
        iLobbyApiEntry.SetNext(iPushEntry);        // Push
        iPushEntry.SetNext(iWebResouceEntry);      // WebResouce

        //서버 리스트 중 한 개 선택하기 위한 시작 부분
        if (Debug.isDebugBuild == true && (isSelectedServer == false))
        {
            // The server picker runs ahead of the plugin entry only on the first InitApp in a
            // debug build. Setting isSelectedServer here means a later InitApp starts at the
            // plugin entry and keeps the server already chosen.
            var iServerEntry = new GameInitializeEntry_SelectServer();

            iServerEntry.SetNext(iZppEntry);
            isSelectedServer = true;

            initializeCoroutine = Intialize(new GameInitializeSequence(iServerEntry));
            StartCoroutine(initializeCoroutine);
        }
        else
        {
            initializeCoroutine = Intialize(new GameInitializeSequence(iZppEntry));
            StartCoroutine(initializeCoroutine);
        }
    }

    /// <summary>
    /// 로그인 랑 다운로드 과정 빼고 시작부터 Push까지 진행
    /// </summary>
    public void RestoreSession()
    {
        if (initializeCoroutine != null)
        {
            ArchLogger.Error("[SceneTitle.RestoreSession] is initializing now");
            StopCoroutine(initializeCoroutine);
            initializeCoroutine = null;
        }

        // Only four entries are linked here: app init, login, lobby API and push.
        var iAppEntry = new GameInitializeEntry_InitApp();
        var iLoginEntry = new GameInitializeEntry_Login();
        var iLobbyApiEntry = new GameInitializeEntry_LobbyApi();
        var iPushEntry = new GameInitializeEntry_Push();

        iAppEntry.SetNext(iLoginEntry);     // Inintialize App
        iLoginEntry.SetNext(iLobbyApiEntry);// Lobby Api
        iLobbyApiEntry.SetNext(iPushEntry); // Push

        initializeCoroutine = Intialize(new GameInitializeSequence(iAppEntry));
        StartCoroutine(initializeCoroutine);
    }

    /// <summary>
    /// 진입 코루틴
    /// </summary>
    private IEnumerator Intialize(GameInitializeSequence gameInitialze)
    {
        // Every entry gets the same two objects: a helper that starts coroutines on this
        // component, and a UI delegate that routes progress, sub text and debug text back to this
        // scene.
        SetMainText(string.Empty);

        GameInitializeHelper_Delegate helper = new GameInitializeHelper_Delegate(MakeCoroutine);

        InitializeProgressUIDelegate ui = new InitializeProgressUIDelegate
        (
            SetProgressValue,
            SetSubText,
            SetDebugMsg
        );

        foreach (var entry in gameInitialze)
        {
            // The sub label is wiped before each entry so that text from the previous step does
            // not stay on screen.
            SetSubText(string.Empty);

            entry.Init(helper, ui);
            entry.Start();

            // An entry reports completion only through IsDone, which is polled once per frame. An
            // entry that never finishes keeps the chain here until the coroutine is stopped.
            while (entry.IsDone() == false)
            {
                yield return null;
            }

            // The 0.3 s pause between steps has the same length as the progress tween in
            // SetProgressValue.
            yield return new WaitForSeconds(0.3f);
        }

        ArchLogger.DebugHighlight("[SceneTitle] Intialize Done");

        ui.SetDebugMsg("Loading");
        // MAX_PROGRESS maps to a rate of 20 / 20 = 1, so the bar tweens to full before the next
        // scene loads.
        ui.SetProgressValue(MAX_PROGRESS);

        yield return new WaitForSeconds(0.3f);

        LoadNextScene();
    }

    /// <summary>
    /// Lets entries that are not MonoBehaviours run coroutines on this component; those coroutines
    /// end if this object is destroyed or deactivated.
    /// </summary>
    public Coroutine MakeCoroutine(IEnumerator enumrator)
    {
        return StartCoroutine(enumrator);
    }

    public void StartRunningGame()
    {
        StartCoroutine(_StartRunningGame());
    }

    /// <summary>
    /// Rejoins a battle that is in progress. It shows the main text with the animated dots and sets
    /// the bar to full through SetProgressBar(1), because 1 is already a rate.
    /// </summary>
    private IEnumerator _StartRunningGame()
    {
        SetMainText(LocalizationDB.Dynamic("진행중인 게임으로 재접속합니다."), true);

        SetProgressBar(1);

        yield return new WaitForSeconds(0.3f);

        // On error, a popup opens and its callback is ApiErrorHandler.GoToTitle;
        // NO_RUNNING_BATTLE_EXISTS gets its own message. On success, a started battle rejoins its
        // room through the host. A battle that is not yet started joins the matched room with the
        // user number, room key, host and seat key.
        BattleApi.BattleRunning().request<BattleApi.BattleRunningResult>(false, (err, res) =>
        {
            if (err != null)
            {
                if (err.errorType == ErrorType.NO_RUNNING_BATTLE_EXISTS)
                {
                    Singleton<EventLogger>.inst.LogBattleResume(false, err.errorType.ToString());
                    PopUpControl.inst.Error(LocalizationDB.Dynamic("알림"), LocalizationDB.Dynamic("게임이 이미 종료되었습니다."), ApiErrorHandler.GoToTitle);
                }
                else
                {
                    Singleton<EventLogger>.inst.LogBattleResume(false, err.message);
                    PopUpControl.inst.Error(LocalizationDB.Dynamic("실패"), err.message, ApiErrorHandler.GoToTitle);
                }
                return;
            }

            Singleton<EventLogger>.inst.LogBattleResume(true, string.Empty);
            if (res.isStarted)
            {
                Ingame_Socket socket = GlobalData.CreateSocket("Ingame_Socket_Rejoin");
                socket.StartRejoinRoom(res.battleHost, true, res.isChatRestricted);
            }
            else
            {
                Ingame_Socket socket = GlobalData.CreateSocket("Ingame_Socket_RejoinMatched");
                socket.JoinMatchedRoom(true, Lobby.inst.user.PlayUser.userNum, res.roomKey, res.battleHost, res.battleSeatKey);
            }
        });
    }

    /// <summary>
    /// Takes a step value on the 0..MAX_PROGRESS scale and tweens the bar over 0.3 s. For example,
    /// 5 gives 5 / 20 = 0.25, a quarter-full bar.
    /// </summary>
    public void SetProgressValue(float value)
    {
        float rate = value / MAX_PROGRESS;

        DOTween.To(() => DownloadBar.value, x => DownloadBar.value = x, rate, 0.3f);
    }

    /// <summary>
    /// The same tween as SetProgressValue, but the argument is already a rate from 0 to 1.
    /// </summary>
    public void SetProgressBar(float rate)
    {
        DOTween.To(() => DownloadBar.value, value => DownloadBar.value = value, rate, 0.3f);
    }

    /// <summary>
    /// Korean and Japanese load a logo named after the enum value, and every other language uses
    /// the English logo. MakePixelPerfect then resizes the widget to the loaded texture.
    /// </summary>
    public void SetLogoTexture(SupportLanguage locale)
    {
        switch (locale)
        {
        case SupportLanguage.Korean:
        case SupportLanguage.Japanese:
            logo.mainTexture = Resources.Load<Texture2D>(string.Format("Icon/BlackSurvival_Logo_{0}", locale.ToString()));
            break;
        default:
            logo.mainTexture = Resources.Load<Texture2D>("Icon/BlackSurvival_Logo_English");
            break;
        }

        logo.MakePixelPerfect();
    }

    void SetDebugMsg(string text)
    {
        // Null is turned into an empty string so the log and the label always get text.
        if (text == null)
        {
            text = string.Empty;
        }

        ArchLogger.Log(text);

        labelDebug.text = text;

    }

    /// <summary>
    /// Handle of the running dot animation, kept so SetMainText can stop it before writing new
    /// text.
    /// </summary>
    IEnumerator eLoingDesc;

    /// <summary>
    /// Dot animation state: currentLoadingCount counts one-second ticks, and with maxLoadingCount 4
    /// the number of visible dots cycles 1, 2, 3, 0. sb is reused to build each frame of the text.
    /// </summary>
    int currentLoadingCount = 0;
    string loadingString = ".";
    int maxLoadingCount = 4;
    System.Text.StringBuilder sb = new System.Text.StringBuilder();

    /// <summary>
    /// Any running dot animation is stopped first, so an older animation cannot overwrite the new
    /// text. With isLoadingText the count restarts from zero, but only while the component is
    /// active and enabled, because StartCoroutine cannot run on an inactive object.
    /// </summary>
    public void SetMainText(string desc, bool isLoadingText = false)
    {
        lbMain.text = desc;

        if(eLoingDesc != null)
        {
            StopCoroutine(eLoingDesc);
            eLoingDesc = null;
        }

        if (isLoadingText == true && isActiveAndEnabled)
        {
            currentLoadingCount = 0;
            eLoingDesc = descLoadingEffect(desc);

            if(eLoingDesc != null)
                StartCoroutine(eLoingDesc);
        }
    }    

    /// <summary>
    /// Waits one second, writes desc plus the current number of dots, then starts a new copy of
    /// itself instead of looping. eLoingDesc is updated so SetMainText can always stop the newest
    /// copy. On the fifth tick, 5 % 4 = 1, so one dot shows.
    /// </summary>
    IEnumerator descLoadingEffect(string desc)
    {
        yield return new WaitForSeconds(1.0f);

        currentLoadingCount++;
        int visiableCount = (currentLoadingCount) % maxLoadingCount;

        if (sb.Length > 0)
            sb.Remove(0, sb.Length);

        sb.Append(desc);
        for (int i = 0; i < visiableCount; i++)
        {
            sb.Append(loadingString);
        }
        lbMain.text = sb.ToString();

        if (isActiveAndEnabled)
        {
            eLoingDesc = descLoadingEffect(desc);
            StartCoroutine(eLoingDesc);
        }
    }

    public void SetSubText(string _Text)
    {
        lbSub.text = _Text;
    }

    public string GetSubText()
    {
        return lbSub.text;
    }

    bool IsNeedTutorial()
    {
        // A null or empty nickname marks the user as new, which sends them to the tutorial.
        if (string.IsNullOrEmpty(Lobby.inst.user.Nickname) || Lobby.inst.user.Nickname.Length < 1)
        {
            //닉네임이 없으면 튜토리얼을 보여줌
            return true;
        }

        return false;
    }

    /// <summary>
    /// New users go to the tutorial; everyone else loads the Lobby scene.
    /// </summary>
    public void LoadNextScene()
    {
        if (IsNeedTutorial())
        {
            GoToTutorial();
        }
        else
        {
            StartCoroutine(LoadScene(SceneName.Lobby));
        }
    }

    public void ChangeServerLabel(string server)
    {
        lbVersion.text = string.Format("Version {0}.{1}", server, ApiConstants.AppClientVersion);
    }

    IEnumerator LoadScene(SceneName sceneName)
    {
        // Polls the asynchronous load once per frame until it reports done.
        AsyncOperation async = GlobalData.LoadSceneAsync(sceneName);
        while (!async.isDone)
        {
            yield return null;
        }
    }    

    void GoToTutorial()
    {
        GlobalData.IsNewUser = true;

        // Any auth provider other than Google is logged as a failed Google login, and then
        // tutorial start is logged.
        if (Lobby.inst.lobby.UserIdentity.authProvider == AuthProvider.GOOGLE)
        {
            Singleton<EventLogger>.inst.NewUserEvent(EventLogger.NewUserEventType.GoogleLoginSuccess);
        }
        else
        {
            Singleton<EventLogger>.inst.NewUserEvent(EventLogger.NewUserEventType.GoogleLoginFailed);
        }

        Singleton<EventLogger>.inst.NewUserEvent(EventLogger.NewUserEventType.TutorialBegin);

        LoadTutorial();
    }

    /// ////////////////////////////////////////////////////
    ////////////////////// 튜토리얼용 ///////////////////////
    /// ////////////////////////////////////////////////////
    void LoadTutorial()
    {
        // Queues scenario 0 and switches the global mode to scenario before the Story scene loads;
        // the same scenario 0 is what gets logged.
        ScenarioLoader.Instance.AddScenario(0);

        GlobalData.isTutorial = true;
        GlobalData.ModeStatus = GameMode.SCENARIO;

        Singleton<EventLogger>.inst.LogScenarioStart(GameDB.scenario.GetScenario(0));

        Ingame.InitScenario();
        SetMainText(LocalizationDB.Dynamic("인트로로 이동중입니다."));

        StartCoroutine(LoadScene(SceneName.Story));
    }    

}
