/*
 * Sets up the lobby scene. On awake it binds each lobby panel found under root into that panel's
 * static instance slot. On start it registers for Helpshift campaign callbacks, fades in, resets
 * lobby globals and requests lobby data from the server. If the request succeeds, the result is
 * passed to the product, quest and event managers before the main menu opens and StartLobby does
 * the user-specific setup. If it fails, loading is cleared and a popup leads back to the title
 * scene. Resuming from pause reruns the server check, which can block play with a popup whose
 * buttons quit the app.
 */
using System;
using Helpshift;
using Valvador.Http;
using Helpshift.Campaigns;
using DG.Tweening;
using BlackSurvival.Model;
using BlackSurvival;

//Lobby 종합 관리
//Lobby 기본 기능 처리
//Lobby 연산 처리는 대리자에게 맡기고 자신은 이벤트 조정만 담당
public class Lobby_Initializer : MonoBehaviourInstance<Lobby_Initializer>, IHelpshiftCampaignsDelegate
{
    /// <summary>
    /// Parent transform for every panel lookup in _Awake; each panel is found by its child name
    /// under it.
    /// </summary>
    public UnityEngine.Transform root;
	void Start()
	{
		// HelpshiftCampaignDelegate 설정
		HelpshiftCampaigns.getInstance ().SetCampaignsDelegate (this);

		// 로비 시작 개시
		float fadeInTime = 1.0f;
		// The lobby music starts and the heartbeat effect stops only when the one-second fade-in
		// completes, not at once.
		MonoBehaviourInstance<Lobby_Fade>.Instance.FadeIn (fadeInTime, Lobby_Fade.Curve.EaseIn, delegate {
			SoundManager.Instance.GetFx ().PlaySoundBGM (SoundBGMType.Lobby);
			SoundManager.Instance.GetFx ().StopSoundHeartBeat ();
		});

		//로비 관련 초기화
		InitLobby ();

		// 데이터 요청
		var httpReq = LobbyApi.lobby ();
		// The request is asynchronous, so this callback runs after InitLobby has already reset the
		// globals. Loading is turned off on both the error path and the success path.
		RequestDelegate.request<LobbyApi.LobbyInitResult> (httpReq, (RequestDelegateError err, LobbyApi.LobbyInitResult res) => {
			if (err != null) {
				ArchLogger.Error(err.message);
				MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOff(this);
				// On failure the popup is given GoToTitle as its handler, so the user cannot
				// continue in the lobby with missing data.
				ApiErrorHandler.Popup(ApiErrorHandler.MSG_BACK_TO_TITLE_SCENE, err.message, ApiErrorHandler.GoToTitle);
			} else {
				MonoBehaviourInstance<Lobby_Product_Manager>.inst.SetOwnSkins(res.ownSkins);
				
				Lobby.inst.lobby.Update(res);
				// The quest list is reset before being refreshed from progressList, and only then
				// are the clear flags applied to the lobby model.
				MonoBehaviourInstance<LobbyQuestManager>.inst.ResetQuestList();
				MonoBehaviourInstance<LobbyQuestManager>.inst.Refresh(res.progressList);
				Lobby.inst.lobby.UpdateQuest(res.dailyQuestClear, res.weeklyQuestClear, res.tutorialQuestClear, res.rewardBearpoint);
				MonoBehaviourInstance<Lobby_Product_Manager>.inst.UpdateTodayPurchaseHistory(res.todaysPurchaseHistory);
        	    MonoBehaviourInstance<Lobby_Product_Manager>.inst.SetUserPromotions(res.userPromotions);
				// Loading is hidden only after the response data has been applied. The main menu
				// and StartLobby come last because StartLobby reads user and inventory data from
				// Lobby.inst.
				MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOff(this);
				Lobby.inst.eventManager.InitUser();
				Lobby.inst.eventManager.UpdateInitPopup();
				Lobby.inst.eventManager.UpdateBonusEvents(res.bonusRewardEvents);
				Lobby_Panel<Lobby_MainMenu>.inst.ShowContainer(ContainerTab.Default);
				StartLobby();
			}
		});

	}

	/// <summary>
	/// Start's callback and StartLobby reach panels such as Lobby_MainMenu and LobbyBackground
	/// through these static inst slots, so they are filled here first.
	/// </summary>
	protected override void _Awake()
	{
		// Cleared on lobby entry so a win result set earlier isn't read as current.
		GlobalData.isGameWin = false;		// 게임승리 여부 초기화
		
		Lobby_Panel<Lobby_MainMenu>.inst  				= GameUtil.Bind<Lobby_MainMenu> (root, "TabPanel");						// 계임탭 관련 패널
		Lobby_Panel<LobbyTopPanel>.inst   				= GameUtil.Bind<LobbyTopPanel> (root, "TopPanel");						// 최상단 메뉴 패널
		
		LobbyBackground.inst							= GameUtil.Bind<LobbyBackground> (root, "BackgroundPanel");				// 배경 관련 패널 (배경화면, 캐릭터, 캐릭터 대사)
		Lobby_Panel<BigPopupControl>.inst 				= GameUtil.Bind<BigPopupControl> (root, "BigPopupPanel");				// 큰 팝업 관련 패널 (설정, 게임방법)
		// Only a few panels get an Init call straight after binding: the big popup, the waiting
		// room, chat, and the small popup through InitConnectObject.
		Lobby_Panel<BigPopupControl>.inst.Init ();
		
		Lobby_Panel<LobbyTrainingPanel>.inst			= GameUtil.Bind<LobbyTrainingPanel> (root, "Training_Panel");			// 훈련관 패널
		Lobby_Panel<Lobby_Notice>.inst 					= GameUtil.Bind<Lobby_Notice>(root, "Panel_Notice");					// 로비 공지사항 패널
		Lobby_Panel<Lobby_WaitingBonus>.inst 			= GameUtil.Bind<Lobby_WaitingBonus> (root, "Panel_Waiting_Bonus");		// 로비 추첨보너스 패널
		Lobby_Panel<Lobby_WaitingMatch>.inst			= GameUtil.Bind<Lobby_WaitingMatch> (root, "Panel_Waiting_Match");		// 로비 대기화면 패널
		Lobby_Panel<LobbyWaitingRoom>.inst 				= GameUtil.Bind<LobbyWaitingRoom> (root, "Panel_WaitingRoom");			// 로비 대기방 패널
		Lobby_Panel<LobbyWaitingRoom>.inst.Init ();

		Lobby_Panel<Lobby_Setting_Info_Credits>.inst 	= GameUtil.Bind<Lobby_Setting_Info_Credits> (root, "Panel_Credits");	// 로비 크래딧 패널

		Lobby_Panel<Lobby_Chatting>.inst				= GameUtil.Bind<Lobby_Chatting>(root, "Panel_Chat");					// 로비 채팅 패널
		Lobby_Panel<Lobby_Chatting>.inst.Init();
		
		PopUpControl.inst								= GameUtil.Bind<PopUpControl>(root, "SmallPopupPanel");
        PopUpControl.inst.InitConnectObject();

		Lobby_Panel<LobbyCharacterDetail>.inst				= GameUtil.Bind<LobbyCharacterDetail> (root, "Character_Panel");		// 로비 캐릭터 패널
		Lobby_Panel<LobbyPromotionPopup>.inst = GameUtil.Bind<LobbyPromotionPopup>(root, "PanelPromotionPopup");

		Lobby_Panel<LobbyRecoverAni>.inst				= GameUtil.Bind<LobbyRecoverAni> (root, "PanelRecoverAni");				// 회복 연출 패널
		
		Lobby_Panel<LobbyPromotionAni>.inst				= GameUtil.Bind<LobbyPromotionAni> (root, "PanelPromotionAni");			// 승급 연출 패널
		
		DoorAnimationManager.inst   					= GameUtil.Bind<DoorAnimationManager>(root, "Lobby_Door");				// 문 로딩 애니메이션
		
		Lobby_Panel<LobbyGachaManager>.inst  		= GameUtil.Bind<LobbyGachaManager> (root, "PanelGachaAni");
		
		Lobby_Panel<LobbyRoomView>.inst = GameUtil.Bind<LobbyRoomView>(root, "Room_Panel");
		Lobby_Panel<LobbyWebResource>.inst = GameUtil.Bind<LobbyWebResource>(root, "Panel_Web_Resource");
	}

	private void OnApplicationPause(bool pause)
	{
		// Runs on both pause and resume.
		ArchLogger.DebugHighlight("pause : {0}", pause);
		// Only a resume (pause false) triggers a server check, and it passes no callback, so the
		// check either shows its quitting popup or does nothing.
		if (!pause)
		{
			CheckServerEnable(null);
		}
	}

	public void OnApplicationQuit()
	{
		// A community visit that was requested earlier is opened only at quit time.
		if (GameUtil.requestOpencommunity)
		{
			GameUtil.GoToCafe();
		}
	}

	// 서버체크
	public void CheckingUserStatus()
	{
		MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOn(null, 0.5f);
		var httpReq = LobbyApi.checkRunningBattle();

		// The response body is ignored; loading is hidden whether or not the call failed, and only
		// errors are logged.
		RequestDelegate.request<object> (httpReq, (RequestDelegateError err, object res) => {
			MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOff(null);
			if (err != null) 
			{
				ArchLogger.Error(err.message);
			}
		});
	}

	/// <summary>
	/// Asks /serverCheck whether play is allowed. The callback runs only when neither serverCheck
	/// nor beforeServerCheck is set. A request error or a null result only logs, and the callback
	/// is not run.
	/// </summary>
	public void CheckServerEnable(Action serverEnableCallback)
	{
		MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOn(null, 0.5f);
		var httpReq = HttpRequestFactory.Get(ApiConstants.Url("/serverCheck"));

		RequestDelegate.request<InitApi.ServerCheckResult>(httpReq, (RequestDelegateError err, InitApi.ServerCheckResult res) => {
			MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOff(null);
			if (err != null || res == null)
			{
				if (err != null)
					ArchLogger.Error(err.message);
			}
			else
			{
				if (res.serverCheck)
				{
					// Korean clients get a one-button popup; other languages get two buttons, one
					// of which opens the community page before quitting. Every button ends by
					// quitting.
					if (LocalizationDB.language == SupportLanguage.Korean)
					{
						PopUpControl.inst.CustomImagePopup(ButtonCountType.ONE, PopupTitleType.DEFAULT, LocalizationDB.Dynamic("점검안내"), LocalizationDB.Dynamic("서버 점검이 진행중입니다."), string.Empty, ImageAtlasType.TITLE, "Common_Notice", "확인", "확인", GameUtil.QuitApplication, GameUtil.QuitApplication);
					}
					else
					{
						PopUpControl.inst.CustomImagePopup(ButtonCountType.TWO, PopupTitleType.NOTITLE, LocalizationDB.Dynamic("점검안내"), LocalizationDB.Dynamic("자세한 내용은 네이버 공식카페를 참고해주세요."), LocalizationDB.Dynamic("서버 점검이 진행중입니다."), ImageAtlasType.TITLE, "Common_Notice", "네이버카페", "확인", GameUtil.GotoCummunityAndQuit, GameUtil.QuitApplication);
					}
				}
				else if (res.beforeServerCheck)
				{
					// beforeServerCheck is read only when serverCheck is false, so an active check
					// takes priority. Here too every button quits.
					if (LocalizationDB.language == SupportLanguage.Korean)
					{
						PopUpControl.inst.CustomImagePopup(ButtonCountType.ONE, PopupTitleType.DEFAULT, LocalizationDB.Dynamic("점검안내"), LocalizationDB.Dynamic("점검이 곧 시작됩니다"), string.Empty, ImageAtlasType.TITLE, "Common_Notice", "확인", "확인", GameUtil.QuitApplication, GameUtil.QuitApplication);
					}
					else
					{
                        PopUpControl.inst.CustomImagePopup(ButtonCountType.TWO, PopupTitleType.NOTITLE, LocalizationDB.Dynamic("점검안내"), LocalizationDB.Dynamic("자세한 내용은 네이버 공식카페를 참고해주세요."), LocalizationDB.Dynamic("점검이 곧 시작됩니다"), ImageAtlasType.TITLE, "Common_Notice", "네이버카페", "확인", GameUtil.GotoCummunityAndQuit, GameUtil.QuitApplication);
					}
				}
				else
				{
					// A null callback, as passed from OnApplicationPause, is allowed here.
					if (serverEnableCallback != null)
					{
						serverEnableCallback();
					}
				}
			}
		});
		
	}

	//헬프시프트로 보낸 메세지 수
	public void didReceiveUnreadMessagesCount(int count)
	{
		ArchLogger.DebugHighlight("[Lobby_Initializer.didReceiveUnreadMessagesCount] count = {0}", count);
		// Helpshift calls this in answer to requestUnreadMessagesCount in StartLobby; the count is
		// stored on the lobby model.
		Lobby.inst.lobby.HelpshiftNotiCount = count;
	}

	//로비 진입 시 처리
	public void InitLobby()
	{
		// Called from Start before the lobby request is sent, so these resets happen before any
		// server data arrives.
		MonoBehaviourInstance<LobbySocialManager>.inst.UpdateUI();

		GameDB.isSpeedMode = false;												//Speed Mode 사용 안함
		GlobalData.ModeStatus = GameMode.LOBBY;									//Lobby 상태로 변경
		GlobalData.isTutorial = false;											//튜토리얼 상태도 거짓으로 변경

		//구매 진행 시 로딩 on/off
		if (MonoBehaviourInstance<Lobby_InAppPurchase>.inst != null)
		{
			// The purchase component may be absent. LobbyUIManager is checked again inside each
			// delegate because the delegates run later, at purchase time.
			MonoBehaviourInstance<Lobby_InAppPurchase>.inst.SetLoadingOnEvent(delegate
			                                                                  {
				if(MonoBehaviourInstance<LobbyUIManager>.inst != null)
					MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOn(null, 0.5f);
			});

			MonoBehaviourInstance<Lobby_InAppPurchase>.inst.SetLoadingOffEvent(delegate
			                                                                   {
				if(MonoBehaviourInstance<LobbyUIManager>.inst != null)
					MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOff(null);
			});
		}
	}

	//로비 진입 시 1회 실행
	public void StartLobby()
	{
		GlobalData.isTutorial = false;

		// Gesture input is unlocked only here, after the lobby data has been applied.
		TouchGesture.gestureLock = false;
		// The user number and nickname from the loaded lobby data are sent both to the crash
		// reporter and to Helpshift.
		ArchFabric.inst.setUserInfo(Lobby.inst.user.PlayUser.userNum.ToString(), Lobby.inst.user.PlayUser.nickname, string.Empty);		// 유저 정보 설정
		HelpShiftObject.inst.SetUserInfo(Lobby.inst.user.PlayUser.userNum.ToString(), Lobby.inst.user.PlayUser.nickname, string.Empty);	// Helpshift
		HelpshiftSdk.getInstance().requestUnreadMessagesCount(false);											// 헬프시프트 안읽은 메시지 갯수를 가져옴.

		LobbyBackground.inst.InitBackground();																	// 로비 배경 초기화 (배경, 캐릭터, 대사)
		SingletonMonoBehaviour<FurnitureManager>.Instance.InitLobbyFurniture();									// Furniture
		
		// Web resources are updated for the goods currently held in the inventory.
		SingletonMonoBehaviour<WebResourceUpdater>.Instance.UpdateWebResource(Lobby.inst.inven.GetInvenGoodsList());
	}
}
