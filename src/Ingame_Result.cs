/*
 * Drives the end-of-match result screen. It stores the battle result, updates the locally held
 * league, league points and researcher experience, and reports analytics events and Play Games
 * achievements. Show then plays the reward widgets one after another. For a normal match SetResult
 * must run before Show, because Show reads the stored battle result and cleared diaries and the
 * win flag SetResult sets. The reward coroutine keeps its finishing callback in a field that
 * either the coroutine or OnClickSkip runs once; that callback shows a diary popup if needed and
 * then a rank-up or rank-down effect, or enables the buttons. Buttons are hidden by InitButtons
 * and shown by SetEnableButtons according to ResultStatus, and leaving goes through a single-click
 * guard into GoToLobby.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
using GooglePlayGames;
using Valvador.Http;
using Scenario;
using GooglePlayGames.BasicApi;
using BlackSurvival.Model;

public class Ingame_Result : Ingame_Panel<Ingame_Result> {
    private Transform ThisTransform;

    private UILabel lbRank;
    private SkinRenderer MainTexture;

    private GameObject objChatBtn;
    private GameObject objDetailBtn;
    private Transform transEndBtn;
    private bool isServerClose;
    private Result_Status resultStatus;
    /// <summary>
    /// Set from outside through the properties below; Show reads them to choose which rank effect
    /// to play.
    /// </summary>
    private bool isRankUp = false, isRankDown = false;
    private bool isSawResultEffect = false;
    private bool getGem = false;
    /// <summary>
    /// Once set, further lobby requests from the back key or end button are ignored for the rest of
    /// this panel's life.
    /// </summary>
    private bool isClickedGoToLobby = false;

    public IngameRewardRight widgetRight;
    public IngmeRewardLeft widgetLeft;
    public IngameUserInfo widgetUserInfo;

    /// <summary>
    /// Shared by StartRewardEffect and OnClickSkip; whichever side runs it clears it, so the
    /// follow-up step happens once.
    /// </summary>
    private Action onfinishedRewardEffect;

    private GameObject win_line;
    private UISprite backlight_line;

    private bool isWin;
    private BattleResult battleResult;



    /// <summary>
    /// Diary indices cleared in this match; SetResult replaces this list with the result's list
    /// when that list is non-empty.
    /// </summary>
    private List<int> clearedDiaries = new List<int>();

    /// <summary>
    /// Filled lazily from PlayGamesPlatform.Instance the first time an achievement check runs on a
    /// non-desktop device.
    /// </summary>
    private PlayGamesPlatform Achievement;

    /// <summary>
    /// Title styles: success is used for a win or a cleared scenario, second and third for those
    /// ranks, default for every other rank.
    /// </summary>
    Color32 success_color = new Color32(232, 223, 164, 255);
    Color32 success_gradient = new Color32(221, 118, 0, 255);
    Color32 success_backlight = new Color32(255, 168, 71, 255);
    Color32 success_line = new Color32(228, 145, 2, 255);

    Color32 second_color = new Color32(225, 239, 251, 255);
    Color32 second_gradient = new Color32(50, 74, 93, 255);
    Color32 second_backlight = new Color32(131, 143, 167, 255);

    Color32 third_color = new Color32(228, 185, 143, 255);
    Color32 third_gradient = new Color32(116, 55, 42, 255);
    Color32 third_backlight = new Color32(187, 121, 95, 255);

    Color32 default_color = new Color32(187, 179, 165, 255);

    protected override void _Awake() {
        isRankUp = false;
        this.ThisTransform = this.transform;
        this.objChatBtn = transform.Find("Panel/btn_chat").gameObject;
        this.objDetailBtn = transform.Find("Panel/btn_players").gameObject;
        this.transEndBtn = transform.Find("Panel/btn_end");        
        this.lbRank = GameUtil.Bind<UILabel>(this.transform, "Panel/bg_top/labelTitle");
        this.MainTexture = GameUtil.Bind<SkinRenderer>(this.transform, "SkinRenderer");
        this.win_line = transform.Find("Panel/bg_top/bg_winTitleLine").gameObject;
        this.backlight_line = GameUtil.Bind<UISprite>(this.transform, "Panel/bg_top/bg_title");

    }
    public Result_Status ResultStatus {
        get {
            return this.resultStatus;
        }
        set {
            this.resultStatus = value;
        }
    }
    public bool IsRankDown {
        get {
            return this.isRankDown;
        }
        set {
            this.isRankDown = value;
        }
    }

    /// <summary>
    /// Setting true also flags new mail for the play user when the league value is below 26.
    /// </summary>
    public bool IsRankUp {
        get {
            return this.isRankUp;
        }
        set {
            this.isRankUp = value;
            if(value && (int)Lobby.inst.user.PlayUser.league < 26)
            {
                Lobby.inst.user.PlayUser.newPostArrived = true;
            }
        }
    }

    public void SetServerClose(bool _flag) {
        this.isServerClose = _flag;
    }

    public bool GetServerClose() {
        return this.isServerClose;
    }
 
    /// <summary>
    /// Static option and a NONE back-key status are set before anything plays; the players panel is
    /// closed so the reward sequence is not covered.
    /// </summary>
    public void Show() {
        ArchLogger.DebugHighlight("[Ingame_Result] Show!");
        this.AddOption(Options.Static);
        GlobalData.BackKeyStatusInScence = BackKeyStatus.NONE;
        SetCharacterSkin();
        if (Ingame_Panel<Ingame_Result_Players>.inst.IsOpened())
        {
            Ingame_Panel<Ingame_Result_Players>.inst.close();
        }
        // Only the no-change branch enables buttons here; the rank-up and rank-down effects are
        // left to handle that themselves.
        Action showRankUp = () =>
        {
            if (IsRankUp)
            {
                Singleton<EventLogger>.inst.AchievedRank(Lobby.inst.user.PlayUser.league);
                MonoBehaviourInstance<RankUpEffect>.Instance.ShowRankUpEffect();
            }
            else if(IsRankDown)
            {
                MonoBehaviourInstance<RankDownEffect>.Instance.ShowRankDownEffect();
            }
            else
            {
                SetEnableButtons();
            }
        };
        StartCoroutine(StartRewardEffect(new Action(() => {
            // Diary names are joined with ", ", so indices [3, 5] give "name3, name5"; if no diary
            // data exists for the class the title stays empty.
            if (clearedDiaries.Count > 0)
            {
                string title = string.Empty;
                CharacterDiaryData diaryData = GameDB.character.FindDiaryData(Ingame.inst.player.fieldCharacter.characterClass);
                for (int i = 0; i < clearedDiaries.Count; i++)
                {
                    if(diaryData != null)
                    {
                        title += diaryData.GetDiaryName(clearedDiaries[i]);
                        if (i < clearedDiaries.Count - 1)
                            title += ", ";
                    }
                }
                // Both popup buttons call showRankUp, so closing the popup either way continues
                // the sequence.
                PopUpControl.inst.CustomSimplePopup(ButtonCountType.ONE, PopupTitleType.DEFAULT, string.Empty,
                    LocalizationDB.StringFormat("실험일지({0})를 달성했습니다.\\n({1} BP 지급)", title, battleResult.diaryBonusBearpoint), "확인", "취소",
                    new EventDelegate.Callback(()=> { showRankUp(); }),
                    new EventDelegate.Callback(() => { showRankUp(); }));
            }
            else
            {
                showRankUp();
            }
        })));
    }

    public void SetLeague(League league, bool isAssigning)
    {
        widgetLeft.SetLeague(league, isAssigning);
    }

    public void OnOpenPlayers() {
        // Scenario results have no players list; with a socket, battle status is requested before
        // the panel opens.
        if (ResultStatus == Result_Status.SCENARIO)
            return;
        if (Ingame_Socket.Instance != null)
        {
            Ingame_Socket.Instance.BattleStatus();
        }
        Ingame_Panel<Ingame_Result_Players>.inst.open();
    }

    public void OnClickBackKey() {
        // Back first closes the players panel, does nothing while the game-over effect is running,
        // and otherwise asks for confirmation before calling OnClickLeft.
        if (Ingame_Panel<Ingame_Result_Players>.inst.IsOpened())
        {
            Ingame_Panel<Ingame_Result_Players>.inst.close();
            return;
        }        
        if (Ingame_Panel<GameOverEffect>.inst.IsDoingEffect)
            return;
        PopUpControl.inst.TwoButtonAlert(LocalizationDB.Dynamic("종료"), LocalizationDB.Dynamic("로비로 이동하시겠습니까?"), new EventDelegate.Callback(
             () => {
                 Ingame_Panel<Ingame_Result>.inst.OnClickLeft();
             }),
             null);        
    }

    public void OnClickSkip()
    {
        // Skipping finishes every widget and runs any pending callback right away; nulling it
        // stops the coroutine's end check from running it again.
        widgetUserInfo.Skip();
        widgetLeft.Skip();
        widgetRight.Skip();
        if (onfinishedRewardEffect != null)
        {
            onfinishedRewardEffect();
            onfinishedRewardEffect = null;
        }
    }

    /// <summary>
    /// Widgets play in a fixed order: user info, left, right, then the left and right boosters,
    /// each waiting for the previous one.
    /// </summary>
    IEnumerator StartRewardEffect(Action callback)
    {
        onfinishedRewardEffect = callback;
        yield return widgetUserInfo.Show();
        yield return widgetLeft.Show();
        yield return widgetRight.Show();
        yield return widgetLeft.ShowBoster();
        yield return widgetRight.ShowBoster();
        if(onfinishedRewardEffect != null)
        {
            onfinishedRewardEffect();
            onfinishedRewardEffect = null;
        }
    }

    public void SetResult(BattleResult result)
    {
        ArchLogger.DebugHighlight("[Ingame_Result] SetResult");
        battleResult = result;
        // Buttons are hidden until the reward sequence finishes and SetEnableButtons shows them.
        clearedDiaries.Clear();
        this.InitButtons();
        if (result.cleardDiaries != null && result.cleardDiaries.Count > 0)
            clearedDiaries = result.cleardDiaries;
        widgetUserInfo.Init(false, result);
        widgetLeft.Init(false, true, result);
        widgetRight.Init(false, true, result);
        SetTitle(result.showRank, false, false);

        // League is overwritten with the after-match value and league points grow by the gained
        // amount, while researcher experience is replaced outright.
        Lobby.inst.user.PlayUser.league = result.afterLeague;
        Lobby.inst.user.PlayUser.leaguePoint += result.gainedRankPoint;
        Lobby.inst.user.PlayUser.researcherExp = result.researcherExp;

        Singleton<EventLogger>.inst.LogGameResult(Ingame.inst.player.SkinType, result.rank);
        
        // isWin is only ever set true here, and SetCharacterSkin reads it to play the victory
        // motion.
        if(result.showRank == 1)
            isWin = true;
        // The finish event is sent only for NORMAL, HIDDEN and AI play modes; TrackingEventLeague
        // below uses the league just written.
        if (Ingame.inst.game.PlayMode == PlayMode.NORMAL || Ingame.inst.game.PlayMode == PlayMode.HIDDEN || Ingame.inst.game.PlayMode == PlayMode.AI)
            com.adjust.sdk.Adjust.trackEvent("ADJUST_EVENT_GAME_FINISHED");
        TrackingEventLeague((int)Lobby.inst.user.PlayUser.league);
        CheckAchievement(result);
        this.InitButtons();
    }

    public void SetResultSenario(bool isSuccess, bool isBattleTraining, BattleResult battleResult = null) // 튜토리얼 포함
    {
        if (isSuccess)
        {
            if (isBattleTraining)
            {
                com.adjust.sdk.Adjust.trackEvent("ADJUST_EVENT_BATTLE_TRAINING_CLEAR");
            }
            else
            {
                com.adjust.sdk.Adjust.trackEvent("ADJUST_EVENT_SCENARIO_CLEAR");
            }
        }
        ArchLogger.DebugHighlight("[Ingame_Result] SetResultSenario / isSuccess = {0} / isBattleTraining = {1}", isSuccess, isBattleTraining);
        // Marking SCENARIO first makes SetEnableButtons show only the end button and makes
        // OnOpenPlayers do nothing.
        this.ResultStatus = Result_Status.SCENARIO;
        this.InitButtons();
        List<ScenarioInfo> scenarioInfos = ScenarioLoader.Instance.GetScenarioData();
        // The object is activated before StartCoroutine because Unity cannot start a coroutine on
        // an inactive GameObject.
        gameObject.SetActive(true);
        StartCoroutine(RequestClearScenario(isSuccess, scenarioInfos, battleResult));
        if (scenarioInfos != null)
        {
            if (isSuccess)
            {
                for (int i = 0; i < scenarioInfos.Count; i++)
                {
                    Singleton<EventLogger>.inst.LogScenarioClear(scenarioInfos[i]);
                }
            }
            else
            {
                for (int i = 0; i < scenarioInfos.Count; i++)
                {
                    Singleton<EventLogger>.inst.LogScenarioFailed(scenarioInfos[i]);
                }
            }            
        }        
        // The rank argument is ignored on the scenario branch of SetTitle.
        SetTitle(0, true, isSuccess);
    }

    /// <summary>
    /// Clears each scenario with its own request, one after another, and sums the rewards of every
    /// request that returns a result. For example, rank points 10 and 20 give xp 30. Failed
    /// requests are logged and add nothing. The widgets are initialised even when nothing was
    /// cleared, then with zero totals.
    /// </summary>
    private IEnumerator RequestClearScenario(bool isSuccess, List<ScenarioInfo> list, BattleResult battleResult)
    {
        int xp = 0;
        int gold = 0;
        int gem = 0;
        if (isSuccess && list != null)
        {
            for (int i = 0; i < list.Count; i++)
            {
                using (HttpRequest req = ScenarioApi.ScenarioClear(Convert.ToInt32(list[i].id)))
                {
                    yield return StartCoroutine(req);
                    ScenarioApi.ScenarioClearResult result = ApiRequestHandler.Process<ScenarioApi.ScenarioClearResult>(req);
                    if (result != null)
                    {
                        xp += result.taskReward.rankPoint;
                        gold += result.taskReward.gold;
                        gem += result.taskReward.gem;
                        list[i].SetClear();
                    }
                    else
                    {
                        ArchLogger.Error("[Ingame_Result]  ScenarioClearResult is null");
                    }
                }
            }

            // Only the rank-point total reaches the local league points; gold and gems are passed
            // to the widgets alone.
            if (Lobby.inst != null)
            {
                Lobby.inst.user.PlayUser.leaguePoint += xp;
            }
        }

        if (battleResult != null)
        {
            battleResult.gainedRankPoint = xp;
            battleResult.gainedGold = gold;
            battleResult.gainedGem = gem;
            widgetUserInfo.Init(true, battleResult);
            widgetLeft.Init(true, true, battleResult);
            widgetRight.Init(true, true, battleResult);
        }
        else
        {
            // Without a supplied result, the experience bar comes from the field character's
            // enhance experience and its grade's maximum.
            BattleResult result = new BattleResult();
            result.gainedRankPoint = xp;
            result.gainedGold = gold;
            result.gainedGem = gem;
            result.beforeExp = Ingame.inst.player.fieldCharacter.enhanceExp;
            result.maxExp = GameDB.character.GetCharacterGradeData(Ingame.inst.player.fieldCharacter.characterGrade).maxExp;
            widgetUserInfo.Init(true, result);
            widgetLeft.Init(true, true, result);
            widgetRight.Init(true, true, result);
        }
        // League is derived from the updated point total here, whereas SetResult uses the server's
        // afterLeague.
        int league = GameDB.league.GetLeagueByPoint(Lobby.inst.user.PlayUser.leaguePoint);
        TrackingEventLeague(league);
    }


    private void TrackingEventLeague(int league)
    {
        ArchLogger.DebugHighlight("[Ingame_Result.TrackingEventLeague] league = {0}", ((League)league).ToString());
        // Buckets: 6–10 sends LEAGUE_1, 11–15 LEAGUE_2, 16–20 LEAGUE_3, 21–25 LEAGUE_4 and 26 or
        // more LEAGUE_5; below 6 nothing is sent. League 12, for example, sends LEAGUE_2.
        if (league >= 6 && league < 11)
        {
            com.adjust.sdk.Adjust.trackEvent("ADJUST_EVENT_LEAGUE_1");
        }
        else if (league >= 11 && league < 16)
        {
            com.adjust.sdk.Adjust.trackEvent("ADJUST_EVENT_LEAGUE_2");
        }
        else if (league >= 16 && league < 21)
        {
            com.adjust.sdk.Adjust.trackEvent("ADJUST_EVENT_LEAGUE_3");
        }
        else if (league >= 21 && league < 26)
        {
            com.adjust.sdk.Adjust.trackEvent("ADJUST_EVENT_LEAGUE_4");
        }
        else if (league >= 26)
        {
            com.adjust.sdk.Adjust.trackEvent("ADJUST_EVENT_LEAGUE_5");
        }
    }

    private void InitButtons()
    {
        this.objDetailBtn.SetActive(false);
        this.objChatBtn.SetActive(false);
        transEndBtn.gameObject.SetActive(false);        
    }
    public void SetEnableButtons() {
        // NONE and NORMAL show all three buttons; NO_ACTION and SCENARIO show only the end button;
        // any other status leaves the buttons as they are.
        switch (ResultStatus)
        {
            case Result_Status.NONE:
            case Result_Status.NORMAL:
                this.objDetailBtn.SetActive(true);
                this.objChatBtn.SetActive(true);
                transEndBtn.gameObject.SetActive(true);                
                break;
            case Result_Status.NO_ACTION:
                this.objDetailBtn.SetActive(false);
                this.objChatBtn.SetActive(false);
                transEndBtn.gameObject.SetActive(true);
                break;
            case Result_Status.SCENARIO:
                this.objDetailBtn.SetActive(false);
                this.objChatBtn.SetActive(false);
                transEndBtn.gameObject.SetActive(true);                
                break;
        }
    }
    private void SetCharacterSkin() {
        int skinType = Ingame.inst.player.SkinType;
        MainTexture.SetSkin(skinType, Ingame.inst.player.fieldCharacter.activeLive2D);
        MainTexture.gameObject.SetActive(true);
        // The victory motion plays at speed 0.03 only when SetResult recorded a first-place
        // finish.
        if (isWin)
            MainTexture.PlayMotion("victory", 0.03f);
    }
    public void OnClickLeft() {
        if (this.isClickedGoToLobby)
            return;
        this.isClickedGoToLobby = true;
        // Scenario data is cleared before loading so it does not carry into the next scene.
        Scenario.ScenarioLoader.Instance.Clear(); // 시나리오 data 제거
        MonoBehaviourInstance<IngameUIManager>.inst.OpenLoading();
        StartCoroutine(this.GoToLobby());
    }
    private IEnumerator GoToLobby() {

        // The half-second wait gives the loading screen time to appear before the scene change
        // starts.
        yield return new WaitForSeconds(0.5f);
        // In the tutorial a closed server sends the player to the title through an error popup;
        // otherwise the tutorial goes straight to the lobby. Outside it, the socket leaves the
        // room or, with no socket, the title scene loads.
        if (GlobalData.isTutorial) {
            if (this.isServerClose) {
                MonoBehaviourInstance<IngameUIManager>.inst.CloseLoading();
                PopUpControl.inst.Error(LocalizationDB.Dynamic("알림"), LocalizationDB.Dynamic("서버가 닫혀 메인화면으로 돌아갑니다."), GlobalData.LoadTitleScene);
            } else {
                GlobalData.LoadScene(SceneName.Lobby);
            }
        } else {
            if (Ingame_Socket.Instance != null) {
                Ingame_Socket.Instance.LeftRoom(false);
            } else {
                GlobalData.LoadTitleScene();
            }
        }
        if (Ingame.inst != null) {
            Ingame.inst.Destroy();
        }
    }

    public void OnClickChatBtn() {
        // Chat is blocked while a rank-up is flagged.
        if (this.IsRankUp)
            return;
        ArchLogger.Debug("[OnClickChatBtn] ");
        // 채팅창 생성
        Singleton<IngamePanelManager>.inst.openPopupPanel(Ingame_Panel<ChattingManager>.inst);
    }

    private void SetTitle(int rank, bool isSceanrio, bool isCleared)
    {
        // A failed scenario only changes the text to FAIL and keeps whatever colours and effects
        // the label already had.
        if (isSceanrio)
        {
            if (isCleared)
            {
                this.lbRank.text = string.Format("CLEAR");
                win_line.SetActive(true);
                this.lbRank.color = success_color;
                this.lbRank.applyGradient = true;
                this.lbRank.gradientBottom = success_gradient;
                this.lbRank.effectStyle = UILabel.Effect.Outline8;
                this.lbRank.effectColor = success_line;

                this.backlight_line.color = success_backlight;
                this.backlight_line.gameObject.SetActive(true);
            }
            else
            {
                this.lbRank.text = string.Format("FAIL");
            }

        }
        else
        {
            if (rank == 1)
            {
                win_line.SetActive(true);
                this.lbRank.text = LocalizationDB.Dynamic("승리");
                this.lbRank.color = this.success_color;
                this.lbRank.applyGradient = true;
                this.lbRank.gradientBottom = this.success_gradient;
                this.lbRank.effectStyle = UILabel.Effect.Outline8;
                this.lbRank.effectColor = success_line;
                this.backlight_line.color = success_backlight;
                this.backlight_line.gameObject.SetActive(true);
            }
            else
            {
                this.win_line.SetActive(false);
                this.lbRank.text = LocalizationDB.StringFormat("{0}위", rank);
                // Ranks 2 and 3 get their own gradient and backlight; any other rank gets the
                // default colour with no gradient, and the backlight is left untouched.
                switch (rank)
                {
                    case 2:
                        this.lbRank.color = second_color;
                        this.lbRank.applyGradient = true;
                        this.lbRank.gradientBottom = second_gradient;
                        this.lbRank.effectColor = Color.black;
                        this.backlight_line.color = second_backlight;
                        this.backlight_line.gameObject.SetActive(true);
                        break;
                    case 3:
                        this.lbRank.color = third_color;
                        this.lbRank.applyGradient = true;
                        this.lbRank.gradientBottom = third_gradient;
                        this.lbRank.effectColor = Color.black;
                        this.backlight_line.color = third_backlight;
                        this.backlight_line.gameObject.SetActive(true);
                        break;
                    default:
                        this.lbRank.color = default_color;
                        this.lbRank.applyGradient = false;
                        this.lbRank.effectColor = Color.black;
                        break;
                }
            }
        }
    }

    private void CheckAchievement(BattleResult result)
    {
        // Achievements are skipped on desktop devices.
        if (SystemInfo.deviceType == DeviceType.Desktop)
            return;
        if (Achievement == null)
            Achievement = PlayGamesPlatform.Instance;
        // 승리
        if(result.rank == 1)
        {
            GetAchievement("ACHIEVEMENT_ID_WIN_1");
            GetAchievement("ACHIEVEMENT_ID_WIN_2");
            GetAchievement("ACHIEVEMENT_ID_WIN_3");

        }
        // 전직
        int vg = 0;
        vg = Ingame.inst.player.fieldCharacter.GetVeteranGradeByWeaponType(WeaponType.BLADE);
        // Grade 13 or more reports both the legend and ranker sets, because it also passes the 10
        // check; grades 10 to 12 report only ranker. The same pattern repeats for each weapon type
        // below.
        if (vg >= 13)
        {
            GetAchievement("ACHIEVEMENT_ID_BLADE_LEGEND_1");
            GetAchievement("ACHIEVEMENT_ID_BLADE_LEGEND_2");
            GetAchievement("ACHIEVEMENT_ID_BLADE_LEGEND_3");
        }
        if (vg >= 10)
        {
            GetAchievement("ACHIEVEMENT_ID_BLADE_RANKER_1");
            GetAchievement("ACHIEVEMENT_ID_BLADE_RANKER_2");
            GetAchievement("ACHIEVEMENT_ID_BLADE_RANKER_3");
        }

        vg = Ingame.inst.player.fieldCharacter.GetVeteranGradeByWeaponType(WeaponType.BOW);
        if (vg >= 13)
        {
            GetAchievement("ACHIEVEMENT_ID_BOW_LEGEND_1");
            GetAchievement("ACHIEVEMENT_ID_BOW_LEGEND_2");
            GetAchievement("ACHIEVEMENT_ID_BOW_LEGEND_3");
        }
        if (vg >= 10)
        {
            GetAchievement("ACHIEVEMENT_ID_BOW_RANKER_1");
            GetAchievement("ACHIEVEMENT_ID_BOW_RANKER_2");
            GetAchievement("ACHIEVEMENT_ID_BOW_RANKER_3");
        }

        vg = Ingame.inst.player.fieldCharacter.GetVeteranGradeByWeaponType(WeaponType.BLUNT);
        if (vg >= 13)
        {
            GetAchievement("ACHIEVEMENT_ID_BLUNT_LEGEND_1");
            GetAchievement("ACHIEVEMENT_ID_BLUNT_LEGEND_2");
            GetAchievement("ACHIEVEMENT_ID_BLUNT_LEGEND_3");
        }
        if (vg >= 10)
        {
            GetAchievement("ACHIEVEMENT_ID_BLUNT_RANKER_1");
            GetAchievement("ACHIEVEMENT_ID_BLUNT_RANKER_2");
            GetAchievement("ACHIEVEMENT_ID_BLUNT_RANKER_3");
        }
        vg = Ingame.inst.player.fieldCharacter.GetVeteranGradeByWeaponType(WeaponType.GUN);
        if (vg >= 13)
        {
            GetAchievement("ACHIEVEMENT_ID_GUN_LEGEND_1");
            GetAchievement("ACHIEVEMENT_ID_GUN_LEGEND_2");
            GetAchievement("ACHIEVEMENT_ID_GUN_LEGEND_3");
        }
        if (vg >= 10)
        {
            GetAchievement("ACHIEVEMENT_ID_GUN_RANKER_1");
            GetAchievement("ACHIEVEMENT_ID_GUN_RANKER_2");
            GetAchievement("ACHIEVEMENT_ID_GUN_RANKER_3");
        }
        vg = Ingame.inst.player.fieldCharacter.GetVeteranGradeByWeaponType(WeaponType.PUNCH);
        if (vg >= 13)
        {
            GetAchievement("ACHIEVEMENT_ID_PUNCH_LEGEND_1");
            GetAchievement("ACHIEVEMENT_ID_PUNCH_LEGEND_2");
            GetAchievement("ACHIEVEMENT_ID_PUNCH_LEGEND_3");
        }
        if (vg >= 10)
        {
            GetAchievement("ACHIEVEMENT_ID_PUNCH_RANKER_1");
            GetAchievement("ACHIEVEMENT_ID_PUNCH_RANKER_2");
            GetAchievement("ACHIEVEMENT_ID_PUNCH_RANKER_3");
        }
        vg = Ingame.inst.player.fieldCharacter.GetVeteranGradeByWeaponType(WeaponType.STAB);
        if (vg >= 13)
        {
            GetAchievement("ACHIEVEMENT_ID_STAB_LEGEND_1");
            GetAchievement("ACHIEVEMENT_ID_STAB_LEGEND_2");
            GetAchievement("ACHIEVEMENT_ID_STAB_LEGEND_3");
        }
        if (vg >= 10)
        {
            GetAchievement("ACHIEVEMENT_ID_STAB_RANKER_1");
            GetAchievement("ACHIEVEMENT_ID_STAB_RANKER_2");
            GetAchievement("ACHIEVEMENT_ID_STAB_RANKER_3");
        }
        vg = Ingame.inst.player.fieldCharacter.GetVeteranGradeByWeaponType(WeaponType.THROW);
        if (vg >= 13)
        {
            GetAchievement("ACHIEVEMENT_ID_THROW_LEGEND_1");
            GetAchievement("ACHIEVEMENT_ID_THROW_LEGEND_2");
            GetAchievement("ACHIEVEMENT_ID_THROW_LEGEND_3");
        }
        if (vg >= 10)
        {
            GetAchievement("ACHIEVEMENT_ID_THROW_RANKER_1");
            GetAchievement("ACHIEVEMENT_ID_THROW_RANKER_2");
            GetAchievement("ACHIEVEMENT_ID_THROW_RANKER_3");
        }
    }

    /// <summary>
    /// Reports the three tutorial achievements under the same desktop check and lazy platform
    /// lookup as CheckAchievement.
    /// </summary>
    public void SuccessHacking() // 튜토리얼!
    {
        if (SystemInfo.deviceType == DeviceType.Desktop)
            return;
        if (Achievement == null)
            Achievement = PlayGamesPlatform.Instance;
        ArchLogger.Debug("[WinnerByPassCode] ACHIEVEMENT");
        GetAchievement("ACHIEVEMENT_ID_TUTORIAL_1");
        GetAchievement("ACHIEVEMENT_ID_TUTORIAL_2");
        GetAchievement("ACHIEVEMENT_ID_TUTORIAL_3");

    }
    private bool GetAchievement(string _AchievementId)
    {
        bool Success = false;
        // Nothing is reported when the player is not signed in or the achievement is already
        // unlocked. Incremental achievements move up by one step, and others are reported at
        // progress 100.
        if (!Achievement.IsAuthenticated())
            return false;
        if (Achievement.GetAchievement(_AchievementId).IsUnlocked)
            return false;
        if (Achievement.GetAchievement(_AchievementId).IsIncremental)
            Achievement.IncrementAchievement(_AchievementId, 1, (bool success) => Success = success);
        else
            Achievement.ReportProgress(_AchievementId, 100, (bool success) => Success = success);
        return Success;
    }
}
