/*
 * Popup that shows one scenario and starts it. SetScenarioCode must come first. RequestData
 * reports failure without a code; otherwise it runs two server calls in parallel, one for the
 * task's rewards and one for the task list with cleared and playable flags. OnOpen fills image,
 * title, description, goal, reward and a colored state, then hooks the play button. Closing clears
 * the code and widgets. Starting sets scenario play mode and registers the scenario, then either
 * loads the tutorial scene or joins a private-room socket.
 */
using BlackSurvival.Model;
using System.Collections;
using System.Text;
using UnityEngine;

/// <summary>
/// 시나리오 보기 전용 팝업.
/// ViewModel을 포함하지 않고, 외부로 부터 ScenarioCode가 할당되어야 한다.
/// </summary>
public class TraningView : BigPopUpView
{
    /// <summary>
    /// Nullable so that an unset code can be detected. It is cleared on close, so the code must be
    /// set again before each request.
    /// </summary>
    private int? scenarioCode;
    private int gold;
    private int gem;
    private int rankPoint;
    private bool isPlayable;
    private bool isCleard;

    private UITexture texture;
    private UILabel title;
    private UILabel desc;
    private UILabel goalAndReward;
    private UILabel state;
    private ArchTweenButton playButton;
    
    protected void Awake()
    {
        // Binding in Awake lets OnClose's ResetView use the widgets even if OnOpen never ran.
        Init();
    }

    protected override void OnClose()
    {
        scenarioCode = null;
        ResetView();
    }

    public void SetScenarioCode(int scenarioCode)
    {
        this.scenarioCode = scenarioCode;
    } 

    public override void RequestData(System.Action<bool> responsedCallback)
    {
        if (scenarioCode == null)
        {
            responsedCallback(false);
            return;
        }

        // Both request actions are handed to ArchAsync.Parallel, and its outcome is passed on to
        // responsedCallback.
        ArchAsync.Parallel(new System.Action<System.Action<bool>>[]
            {
                (cb) =>
                {
                    var r = ScenarioApi.GetTaskStatus(scenarioCode.Value);
                    RequestDelegate.request<ScenarioApi.TaskInfoResult>(r, (err, res) =>
                    {
                        //로딩 off
                        MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOff();

                        if (err != null)
                        {
                            ArchLogger.Error(err.message);
                            cb(false);
                            return;
                        }

                        // Reward amounts come from the cleared-task part of the response and are
                        // shown only while the scenario is not cleared.
                        gold = res.clearedTask.gold;
                        gem = res.clearedTask.gem;
                        rankPoint = res.clearedTask.rankPoint;

                        cb(true);
                    });
                },
                (cb) =>
                {
                    var r = ScenarioApi.GetTaskList();
                    RequestDelegate.request<ScenarioApi.TaskResult>(r, (err, res) =>
                    {
                        if (err != null)
                        {
                            ArchLogger.Error(err.message);
                            cb(false);
                            return;
                        }

                        // Playable resets to false, so a missing task entry leaves the scenario
                        // unplayable. isCleard keeps its earlier value, and the callback still
                        // reports true.
                        isPlayable = false;

                        // taskNum is compared with the nullable code through lifted equality.
                        TaskSummary summary = res.tasks.Find(x => x.taskNum == scenarioCode);
                        if (summary != null)
                        {
                            isCleard = summary.cleared;
                            isPlayable = summary.playable;
                        }
                        else
                        {
                            ArchLogger.Error("[TraningView] GetTaskList() summary find fail");
                        }

                        cb(true);
                    });
                }
            })
            .Excute(responsedCallback);
    }

    protected override void OnOpen()
    {
        // ResetView clears the previous contents and play-button handlers, so handlers do not pile
        // up across openings.
        Init();
        ResetView();

        //init view
        ScenarioInfo scenario = GameDB.scenario.GetScenario(scenarioCode.Value);
        // If the scenario is not in the game data, the view stays blank and the play button has no
        // handler.
        if (scenario == null)
        {
            return;
        }

        texture.mainTexture = GetTexture(scenarioCode.Value);
        title.text = scenario.sceneName;
        desc.text = scenario.desc;

        //목표 및 보상
        var sb = new StringBuilder();

        //목표
        sb.AppendFormat("{0} {1}\n", LocalizationDB.Dynamic("달성조건타이틀"), scenario.goal);

        //보상
        sb.AppendFormat("{0} ", LocalizationDB.Dynamic("보상타이틀"));
        // A cleared scenario shows the "none" text as its reward. Otherwise each positive amount
        // is added: rankPoint 50, gold 100 and gem 0 give "50XP 100<gold word> ".
        if (isCleard)
        {
            sb.Append(LocalizationDB.Dynamic("없음"));

        }
        else
        {
            if (rankPoint > 0)
                sb.AppendFormat("{0}XP ", rankPoint);

            if (gold > 0)
                sb.AppendFormat("{0}{1} ", gold, LocalizationDB.Dynamic("금화"));

            if (gem > 0)
                sb.AppendFormat("{0}{1} ", gem, LocalizationDB.Dynamic("보석"));
        }

        goalAndReward.text = sb.ToString();

        //상태
        if (isCleard)
        {
            // Cleared takes priority over playable. Those two states are blue, and an unavailable
            // scenario is red.
            state.text = StringUtil.Coloring(new Color32(60, 160, 230, 255), LocalizationDB.Dynamic("완료함"));
        }
        else if (isPlayable)
        {
            state.text = StringUtil.Coloring(new Color32(60, 160, 230, 255), LocalizationDB.Dynamic("도전 가능"));
        }
        else
        {
            state.text = StringUtil.Coloring(new Color32(255, 160, 160, 255), LocalizationDB.Dynamic("도전할 수 없음"));
        }

        //플레이 버튼 이벤트
        playButton.onClick.Add(new EventDelegate(() => { StartGame(scenario); }));
    }

    private void StartGame(ScenarioInfo scenarioInfo)
    {
        if (!isPlayable)
        {
            // A non-playable scenario gets an alert and returns before the loading overlay is
            // shown.
            PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("튜토리얼을 클리어한 이후에\\n진입 가능합니다."));
            return;
        }

        //로딩 on
        MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOn();
        
        //play mode 스트링 먼저 셋팅..
        Lobby.inst.lobby.PlayMode = PlayMode.SCENARIO;

        // The scenario is registered before branching, so both the tutorial and practice paths
        // have it.
        Scenario.ScenarioLoader.Instance.AddScenario(scenarioInfo);

        // The tutorial id plays the door animation and loads the in-game scene after a delay.
        // Other scenarios join through a new private-room socket with the stored code.
        if (scenarioInfo.id == "10101")//튜토리얼
        {
            DoorAnimationManager.inst.PlayStart();
            StartCoroutine(StartTutorial());
        }
        else//연습
        {
            var socket = GlobalData.CreateSocket("Ingame_Socket_PrivateRoom");
            socket.JoinScenario(scenarioCode.Value, PlayMode.SCENARIO);
        }
    }

    private IEnumerator StartTutorial()
    {
        // A one-second wait follows the door animation start before the tutorial flag is set and
        // the scene load begins.
        yield return new WaitForSeconds(1.0f);

        GlobalData.isTutorial = true;
        Ingame.InitScenario();

        GlobalData.LoadSceneAsync(SceneName.Ingame);
    }

    /// <summary>
    /// Each widget is bound only while still unbound, so calls from Awake and every OnOpen bind
    /// once. The title is found under the texture, so the texture must bind first.
    /// </summary>
    private void Init()
    {
        //auto attach
        if (texture == null)
        {
            texture = GameUtil.Bind<UITexture>(transform, "Texture");
        }

        if (title == null)
        {
            title = GameUtil.Bind<UILabel>(texture.transform, "Label");
        }

        if (desc == null)
        {
            desc = GameUtil.Bind<UILabel>(transform, "TextBox/Desc");
        }

        if (goalAndReward == null)
        {
            goalAndReward = GameUtil.Bind<UILabel>(transform, "TextBox/Info");
        }

        if (state == null)
        {
            state = GameUtil.Bind<UILabel>(transform, "State");
        }

        if (playButton == null)
        {
            playButton = GameUtil.Bind<ArchTweenButton>(transform, "Button");
        }

        //로비 UI Door 변경
        DoorAnimationManager.inst.ChangeLabel(LocalizationDB.Dynamic("튜토리얼"));
    }

    private void ResetView()
    {
        texture.mainTexture = null;
        title.text = string.Empty;
        desc.text = string.Empty;
        goalAndReward.text = string.Empty;
        state.text = string.Empty;

        // Clearing the handlers here pairs with OnOpen adding a fresh one on every open.
        playButton.onClick.Clear();
    }

    /// <summary>
    /// The image is chosen by the stored scenarioCode field. Two listed codes load asset-bundle
    /// images; any other code, or no code, falls back to a Resources icon.
    /// </summary>
    private Texture2D GetTexture(int sceanrioCode)
    {
        if(scenarioCode != null)
        {
            switch (scenarioCode.Value)
            {
                case 10101 :
                    return AssetBundleManager.Instance.DynamicLoadForm<Texture2D>("Tutorial_cut");
                case 20001 :
                    return AssetBundleManager.Instance.DynamicLoadForm<Texture2D>("Practice_cut");
            }
        }

        return Resources.Load<Texture2D>("Icon/rainbow");
    }
}
