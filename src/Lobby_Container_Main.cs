/*
 * Drives the main lobby screen. Awake binds the child widgets and records the original colors of
 * the labels that gray out during matchmaking. OnEnable subscribes to lobby and social events,
 * refreshes the profile, league, mail, rank, matching and Google state, and registers the handler
 * for the end of the lobby animation; OnDisable removes those subscriptions. Most button handlers
 * first refuse while a match wait is running, showing that wait's blocking popup, and then open a
 * big popup or panel. Some go through CheckServerMatchingStatus, which during a wait asks the
 * server about a running battle before continuing.
 */
using System;
using System.Collections.Generic;
using BlackSurvival;
using BlackSurvival.Model;
using BlackSurvival.Protocol;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Valvador.Http;
using UnityEngine;

public class Lobby_Container_Main : ContainerView
{
    public List<UISprite> matchingGrayImgs;
    public List<UILabel> matchingGrayLabels;
    /// <summary>
    /// Original colors of matchingGrayLabels, filled in Awake in the same order. The two lists must
    /// stay the same length, because UpdateMatchingStatus indexes them together.
    /// </summary>
    List<Color> matchinglabelColor = new List<Color>();
    private ProfileButton profileButton;

    private LobbyMainCharacter mainCharacter;

    LeagueButton leagueButton;

    MailIcon mailIcon;

    private LobbyRankButton rankButton;

    NicknameChange nicknameChange;

    private GameObject googleButton;

    private GameObject settingNewIcon;
    
    private GameObject adminButton;

    public override void ShowCategory(int category)
    {
        
    }

    void Awake()
    {
        profileButton = GameUtil.Bind<ProfileButton>(transform, "Profile");

        mainCharacter = GameUtil.Bind<LobbyMainCharacter>(transform, "MainCharacter");
        mainCharacter.Init();

        leagueButton = GameUtil.Bind<LeagueButton>(transform, "Contents/Top_Content/League_Button");

        mailIcon = GameUtil.Bind<MailIcon>(transform, "Contents/Sub_Content/Button_Mail");

        rankButton = GameUtil.Bind<LobbyRankButton>(transform, "Contents/Main_Content/Modes/Rank");

        googleButton = transform.Find("Contents/Sub_Content/Button_Google").gameObject;

        adminButton = transform.Find("Contents/Sub_Content/Admin").gameObject;
        
        settingNewIcon = transform.Find("Contents/Sub_Content/Button_Setting/newIcon").gameObject;

        nicknameChange = new NicknameChange(this);

        // The admin button is shown only in debug builds.
        if(adminButton != null)
        adminButton.SetActive(Debug.isDebugBuild);

        foreach (UILabel label in matchingGrayLabels)
        {
            matchinglabelColor.Add(label.color);
        }
    }

    void OnEnable()
    {
        mainCharacter.UpdateEnterCharacter();

        if(Lobby.inst != null)
        {
            // Handlers are added here and removed in OnDisable, so repeated enables do not stack
            // them.
            Lobby.inst.eventManager.OnUpdateInitPopup += LobbyInitPopup;
            Lobby.inst.eventManager.OnUpdateMatchingStatus += UpdateMatchingStatus;
            Lobby.inst.eventManager.OnUpdateUser += UpdateMain;
            Lobby.inst.eventManager.OnUpdateNewFAQ += UpdateFAQNewIcon;
        }

        if(LobbySocialManager.inst != null)
        {
            LobbySocialManager.inst.OnUpdateSocial += UpdateGoogleBtn;
        }
        
        UpdateFAQNewIcon(Lobby.inst.lobby.HelpshiftNotiCount);

        UpdateMain();
        UpdateMatchingStatus(Lobby_Panel<Lobby_WaitingMatch>.Instance.IsWaiting());
        UpdateGoogleBtn(Lobby.inst.lobby.UserIdentity.authProvider);
        Lobby.inst.eventManager.UpdateEnterCharacter();

        EventView ev = Lobby_Panel<BigPopupControl>.inst.GetBigPopupInst<EventView>();
        if (ev != null)
        {
            // Set before OnAnimationFinish clears isFirstLobby, so it still sees whether this is
            // the first lobby visit.
            ev.IsOpenNoticeAfterClose = GlobalData.isFirstLobby;
        }


        // onFinish is static and shared, so it is cleared before adding to keep a single handler
        // across repeated enables.
        Lobby_Animation_Manager.onFinish.Clear();
        Lobby_Animation_Manager.onFinish.Add(new EventDelegate(OnAnimationFinish));
    }


    void OnAnimationFinish()
    {
        // The popup for unclaimed bear points appears only when no attendance event is active and
        // this is not the first lobby visit. lastRewardBP is then zeroed, so the popup shows once.
        if (Lobby.inst.lobby.AttendanceEventRecords == null 
            || !Lobby.inst.lobby.AttendanceEventRecords.Exists(x => x.isActivatedNow))
        {
            if(GlobalData.isFirstLobby == false && Lobby.inst.lobby.lastRewardBP > 0)
            {
                Goods goods = new Goods(GoodsType.ASSET, AssetType.BEARPOINT.ToString(), Lobby.inst.lobby.lastRewardBP);
                string message = Korean.ReplaceJosa (LocalizationDB.StringFormat("미수령 보상 {0} {1}개를 획득했습니다.", LocalizationDB.Dynamic("베어포인트"), goods.amount));
                PopUpControl.inst.RewardPopup(string.Empty, message, goods.GetSpriteAtlas(), goods.GetSpriteName());
                Lobby.inst.lobby.lastRewardBP = 0;
            }
        }

        // Cleared whichever branch ran, so later enables are no longer treated as the first visit.
        GlobalData.isFirstLobby = false;
    }


    void OnDisable()
    {
        if(Lobby.inst != null)
        {
            Lobby.inst.eventManager.OnUpdateInitPopup -= LobbyInitPopup;
            Lobby.inst.eventManager.OnUpdateMatchingStatus -= UpdateMatchingStatus;
            Lobby.inst.eventManager.OnUpdateUser -= UpdateMain;
            Lobby.inst.eventManager.OnUpdateNewFAQ -= UpdateFAQNewIcon;
        }

        if (LobbySocialManager.inst != null)
        {
            LobbySocialManager.inst.OnUpdateSocial -= UpdateGoogleBtn;
        }
    }

    public void LobbyInitPopup()
    {
        // An active attendance event takes priority. The promotion notice opens only on the first
        // lobby visit, and only when no attendance event is active.
        if (Lobby.inst.lobby.AttendanceEventRecords != null && 
            Lobby.inst.lobby.AttendanceEventRecords.Exists(x => x.isActivatedNow == true))  {
            this.OnAttendanceEventClick();
        }
        else if (GlobalData.isFirstLobby)
        {
            OnClickNotice();
        }
    }

    void UpdateMain()
    {
        int totalExp = Lobby.inst.user.PlayUser.researcherExp;
        // The level is looked up in GameDB from the total researcher experience.
        int level = GameDB.researcherLevel.GetLevel(totalExp);
        profileButton.UpdateProfile(Lobby.inst.user.Nickname, level);

        leagueButton.UpdateLeague(Lobby.inst.user.PlayUser.league, Lobby.inst.user.PlayUser.leaguePoint, Lobby.inst.lobby.IsAssigningLeague);

        mailIcon.setMailIcon(Lobby.inst.user.IsNewPostArrived());

        rankButton.SetRankButton(Lobby.inst.user.IsHerbivoreLeague);
    }

    void UpdateMatchingStatus(bool isMatching)
    {
        if (matchingGrayImgs != null)
        {
            foreach (UISprite img in matchingGrayImgs)
            {
                img.GrayScale(isMatching);
            }
        }
        
        if(matchingGrayLabels != null)
        {
            for (int i = 0, count = matchingGrayLabels.Count; i < count; i++)
            {
                // While matching, every label turns gray; otherwise each gets back the color
                // recorded for its index in Awake.
                Color labelColor = isMatching ? UnityEngine.Color.gray : matchinglabelColor[i];
                matchingGrayLabels[i].color = labelColor;
            }
        }
    }

    void UpdateFAQNewIcon(int notiCount)
    {
        settingNewIcon.SetActive(notiCount > 0);
    }

    void UpdateGoogleBtn(AuthProvider authProvider)
    {
        ArchLogger.DebugHighlight("[google btn] authProvider = " + authProvider.ToString());

        // The Google button is visible only for accounts authenticated with the GOOGLE provider.
        if (authProvider == AuthProvider.GOOGLE)
            googleButton.SetActive(true);
        else
            googleButton.SetActive(false);
    }

    /// <summary>
    /// Unlike most handlers, this one shows no blocking popup. During a wait it asks the server
    /// first, and the league view opens only if that request succeeds.
    /// </summary>
    public void OnLeagueClick()
    {
        //로비 매칭 대기중 일때 UI 처리
        CheckServerMatchingStatus(() =>
        {
            Lobby_Panel<BigPopupControl>.inst.open(BigPopupCategory.LeagueView);
        });
    }

    public void OnMiniLeagueClick()
    {
        // 매칭 대기중
        if (Lobby_Panel<Lobby_WaitingMatch>.Instance.IsWaiting())
        {
            Lobby_Panel<Lobby_WaitingMatch>.Instance.ShowBlockingPopUp();
            return;
        }

        // 초식 리그
        if (Lobby.inst.user.IsHerbivoreLeague || Lobby.inst.lobby.IsAssigningLeague)
        {
            // Players in the herbivore league, or whose league is still being assigned, cannot
            // enter the mini league.
            PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("육식리그만 진입 가능합니다"));
            return;
        }

        //로비 매칭 대기중 일때 UI 처리
        CheckServerMatchingStatus(() => {
            Lobby_Panel<BigPopupControl>.inst.open(BigPopupCategory.MiniLeagueView);
        });
    }

    public void OnClickLaboratory()
    {
        if (Lobby_Panel<Lobby_WaitingMatch>.Instance.IsWaiting())
        {
            Lobby_Panel<Lobby_WaitingMatch>.Instance.ShowBlockingPopUp();
            return;
        }

        // A download already in progress blocks entry before any new update check is made.
        if (Lobby_Panel<LobbyWebResource>.Instance.IsDownloading())
        {
            Lobby_Panel<LobbyWebResource>.Instance.ShowBlockingPopUp();
            return;
        }

        if (Lobby_Panel<LobbyWebResource>.Instance.CheckUpdateRequire())
        {
            // ShowLaboratory is passed as the callback, so the laboratory opens only after the
            // update finishes and nothing is still required.
            Lobby_Panel<LobbyWebResource>.Instance.WebResourceUpdate(ShowLaboratory);
        }
        else
        {
            ShowLaboratory();
        }
    }

    private void ShowLaboratory()
    {
        // Hides this container, then opens the room view, then closes every static panel.
        this.gameObject.SetActive(false);
        Lobby_Panel<LobbyRoomView>.inst.open();
        Singleton<LobbyPanelManager>.inst.closeAllStaticPanel();
    }

    public void OnClickNotice()
    {
        if (Lobby_Panel<Lobby_WaitingMatch>.Instance.IsWaiting())
        {
            Lobby_Panel<Lobby_WaitingMatch>.Instance.ShowBlockingPopUp();
            return;
        }
        
        // Promotion notices are fetched once and cached on the lobby; later clicks reuse the
        // cache.
        if (Lobby.inst.lobby.PromotionNotice == null)
        {
            MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOn(null, 0.5f);

            var request = NoticeApi.notice(NoticeType.PROMOTION, LocalizationDB.language);
            RequestDelegate.request<NoticeApi.NoticeResult>(request, false,
      (err, res) =>
      {
          // The loading overlay is turned off before the error check, so it clears on both success
          // and failure. On error, nothing is shown.
          MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOff(null);

          if (err != null)
          {
              ArchLogger.Error("[Lobby_Contianer_Main.OnClickNotice] error");
              return;
          }

          Lobby.inst.lobby.PromotionNotice = res.notices;
          ShowNotice();
      });
        }
        else
        {
            ShowNotice();
        }


    }

    private void ShowNotice()
    {
        Singleton<EventLogger>.inst.LogScreen("LOBBY_PROMOTION");
        if (Lobby.inst.lobby.PromotionNotice != null && Lobby.inst.lobby.PromotionNotice.Count > 0)
        {
            // Only entries of type PROMOTION are passed on. The notice panel opens at the first
            // one, and only when at least one exists.
            Lobby_Panel<Lobby_Notice>.inst.promotions = Lobby.inst.lobby.PromotionNotice.FindAll(x => x.type == NoticeType.PROMOTION);

            if (Lobby_Panel<Lobby_Notice>.inst.promotions != null && Lobby_Panel<Lobby_Notice>.inst.promotions.Count > 0)
            {
                Lobby_Panel<Lobby_Notice>.inst.Selected_Notice_Index = 0;
                Lobby_Panel<Lobby_Notice>.inst.open();
            }
        }
    }

    // 모드버튼
    public void OnClickMode(ButtonProperty property)
    {
        if(Lobby_Panel<Lobby_WaitingMatch>.Instance.IsWaiting())
        {
            Lobby_Panel<Lobby_WaitingMatch>.Instance.ShowBlockingPopUp();
            return;
        }

        // Mode selection runs only after the server-enabled check passes. An optionText other than
        // the three cases does nothing.
        MonoBehaviourInstance<Lobby_Initializer>.inst.CheckServerEnable(() => {
            switch (property.optionText)
            {
                // PlayMode is set only after the entered character passes IsAliveCharacter, so a
                // dead character leaves the mode unchanged.
                case "Rank":
                    // 출전 체크부터 하고 모드 지정
                    if (IsAliveCharacter())
                    {
                        Lobby.inst.lobby.PlayMode = PlayMode.RANK;
                        Lobby_Panel<BigPopupControl>.inst.open(BigPopupCategory.MatchingReadyView);
                    }
                    break;
                case "Normal":
                    // 출전 체크부터 하고 모드 지정
                    if (IsAliveCharacter())
                    {
                        Lobby.inst.lobby.PlayMode = PlayMode.NORMAL;
                        Lobby_Panel<BigPopupControl>.inst.open(BigPopupCategory.MatchingReadyView);
                    }
                    break;
                case "Practice":
                    // 연습 모드
                    Lobby.inst.lobby.PlayMode = PlayMode.NONE;
                    // Practice skips the character check and, like the laboratory, replaces this
                    // container with a panel.
                    this.gameObject.SetActive(false);
                    Lobby_Panel<LobbyTrainingPanel>.inst.open();
                    Singleton<LobbyPanelManager>.inst.closeAllStaticPanel();
                    break;
            }
        });
        
    }

    bool IsAliveCharacter()
    {
        // A dead entered character is refused with an alert; any other state counts as able to
        // enter.
        if (Lobby.inst.lobby.EnterCharacter.IsDead())
        {
            PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("회복 단계부터\\n출전이 가능합니다."));
            return false;
        }
        return true;
    }

    public void OnProfileClick()
    {
        // Profile, mail and setting clicks all use this same wait check before opening their big
        // popup.
        if(Lobby_Panel<Lobby_WaitingMatch>.Instance.IsWaiting())
        {
            Lobby_Panel<Lobby_WaitingMatch>.Instance.ShowBlockingPopUp();
            return;
        }

        Lobby_Panel<BigPopupControl>.inst.open(BigPopupCategory.ProfileView);
    }

    public void OnMailClick()
    {
        if (Lobby_Panel<Lobby_WaitingMatch>.Instance.IsWaiting())
        {
            Lobby_Panel<Lobby_WaitingMatch>.Instance.ShowBlockingPopUp();
            return;
        }

        Lobby_Panel<BigPopupControl>.inst.open(BigPopupCategory.MailListView);
    }

    public void OnSettingClick()
    {
        if(Lobby_Panel<Lobby_WaitingMatch>.Instance.IsWaiting())
        {
            Lobby_Panel<Lobby_WaitingMatch>.Instance.ShowBlockingPopUp();
            return;
        }

        Lobby_Panel<BigPopupControl>.inst.open(BigPopupCategory.SettingView);
    }
    
    public void OnAttendanceEventClick()
    {
        if (Lobby_Panel<Lobby_WaitingMatch>.Instance.IsWaiting())
        {
            Lobby_Panel<Lobby_WaitingMatch>.Instance.ShowBlockingPopUp();
            return;
        }

        // With no attendance records loaded, the click is ignored without any message.
        if (Lobby.inst.lobby.AttendanceEventRecords == null)
        {
            return;
        }

        Lobby_Panel<BigPopupControl>.inst.open(BigPopupCategory.EventView);
    }

    public void OnGoogleClick()
    {
        if (Lobby_Panel<Lobby_WaitingMatch>.Instance.IsWaiting())
		{
			Lobby_Panel<Lobby_WaitingMatch>.Instance.ShowBlockingPopUp();
			return;
		}

        // Non-mobile platforms get an alert and stop here.
        if (!UnityEngine.Application.isMobilePlatform)
        {
            PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("모바일 기기에서만 클릭하세요"));
            return;
        }

        // 서버 로직
        CheckServerMatchingStatus(() =>
        {

            // Even when Play Games is signed in, a Google auth token is acquired before
            // achievements are shown. If either step fails, the settings view opens with an error
            // asking the player to link a Google ID.
            if (GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated())
            {
                AuthTokenAcquirer authTokenAcquirer = AuthTokenAcquirer.Create(AuthProvider.GOOGLE);
                authTokenAcquirer.Authenticate((success, error) => {
                    if (success)
                    {
                        GooglePlayGames.PlayGamesPlatform.Instance.ShowAchievementsUI();
                    }
                    else
                    {
                        Lobby_Panel<BigPopupControl>.inst.open(BigPopupCategory.SettingView);
                        PopUpControl.inst.Error(LocalizationDB.Dynamic("접근 실패"), LocalizationDB.Dynamic("Google Id 연동이 필요합니다.\n([설정]-[기기연동]-[Google Id 연동])"), null);
                    }
                });
            }
            else
            {
                Lobby_Panel<BigPopupControl>.inst.open(BigPopupCategory.SettingView);
                PopUpControl.inst.Error(LocalizationDB.Dynamic("접근 실패"), LocalizationDB.Dynamic("Google Id 연동이 필요합니다.\n([설정]-[기기연동]-[Google Id 연동])"), null);
            }
        });

        
    }

    void CheckServerMatchingStatus(System.Action callback)
    {  
        //로비 매칭 대기중 일때 UI 처리
        if (Lobby_Panel<Lobby_WaitingMatch>.Instance.IsWaiting())
        {
            //서버에 배틀중인 상태 체크
            MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOn(null, 0.5f);

            var request = LobbyApi.checkRunningBattle();
            // On a request error, the message is logged and the callback is skipped, so the
            // caller's action does not run.
            RequestDelegate.request<object>(request, (err, res) =>
            {
                MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOff(null);

                if (err != null)
                {
                    ArchLogger.Error(err.message);
                    return;
                }

                if(callback != null)
                    callback();
            });
        }
        else
        {
            // With no wait running, the callback runs at once, within this call.
            if(callback != null)
                callback();
        }
    }

    public void OnClickQuest(ButtonProperty property)
    {
        if (Lobby_Panel<Lobby_WaitingMatch>.Instance.IsWaiting())
		{
			Lobby_Panel<Lobby_WaitingMatch>.Instance.ShowBlockingPopUp();
			return;
		}

        // The quest view gets the clicked button's renewal type before it opens.
        LobbyQuestView questView = Lobby_Panel<BigPopupControl>.inst.GetBigPopupInst<LobbyQuestView>();
        questView.UpdateRenewalType(property);
        questView.Open();
    }

    public void OnClickAdmin(ButtonProperty property)
    {
        // This handler has no wait check. The admin button itself is active only in debug builds,
        // as set in Awake.
        Lobby_Panel<BigPopupControl>.inst.open(BigPopupCategory.Admin);
    }

}
