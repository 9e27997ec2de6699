/*
 * Turns each release of the Escape key, which Unity also reports for the Android back button, into
 * one action chosen by the current game mode and the scene's back-key status in GlobalData. Update
 * checks the key once per frame. When ignoreBackKey is set, it only allows giving up in play or
 * the quit prompt in lobby and scenario; otherwise it hands off to one handler per mode. Each
 * handler works through open panels in a fixed priority and acts on the first match, so one press
 * closes one layer. SetReturnAction lets lobby code register a one-shot action that takes priority
 * over the waiting-room, matching and quit checks.
 */
using System;
using UnityEngine;

public class BackKeyControl : MonoBehaviourInstance<BackKeyControl> {
	private Action lobbyReturnAction;
	public bool     ignoreBackKey;
	
	private void Update() {
		if( IsOnClickedBackKey() ){
			// With ignoreBackKey set, the per-mode handlers and their status bookkeeping are
			// bypassed, and modes other than these three do nothing.
			if( ignoreBackKey ){
				switch( GlobalData.ModeStatus ){
				case GameMode.PLAYING:
					// Giving up is only offered while the basic in-game panel is open, so presses
					// over other panels are ignored.
					if( Ingame_Panel<Ingame_Basic>.inst.IsOpened() ){
						Ingame.inst.state.GiveUp();
					}
					break;
				case GameMode.LOBBY:
				case GameMode.SCENARIO:
					// Skipped while any popup is showing, so a second press cannot stack another
					// quit prompt.
					if( !PopUpControl.inst.gameObject.activeSelf ){
						PopUpControl.inst.TwoButtonAlert(LocalizationDB.Dynamic("종료"), LocalizationDB.Dynamic("게임을 종료하시겠습니까?"), 
														delegate
														{
															Application.Quit();
														}, null);
					}
					break;
				}
			}
			else{
				switch( GlobalData.ModeStatus ){
				case GameMode.LOBBY:
					CheckBackKeyEventInLobby();
					// The close sound plays for every lobby press, even when the handler returns
					// without acting.
					SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_POPUP_CLOSE);
					break;

				case GameMode.PLAYING:
					CheckBackKeyEventInGame();
					break;

				case GameMode.LOGIN:
					CheckBackKeyEventInTitle();
					break;

				case GameMode.SCENARIO:
					CheckBackKeyEventInScenario();
					break;

				case GameMode.PLAYEND:
					CheckBackKeyEventInPlayEnd();
					break;
				}
			}
		}
	}
	
	public bool IsOnClickedBackKey()
	{
	    // GetKeyUp is true only on the frame the key is released, so holding the key triggers a
	    // single action.
	    if (Input.GetKeyUp(KeyCode.Escape))
		{
	        return true;
		}
	    
	    return false;
	}

	/// <summary>
	/// Replaces any earlier action, so only the latest one is kept; it runs at most once, from a
	/// lobby press, and is then cleared.
	/// </summary>
	public void SetReturnAction(Action backKeyAction){
		if( lobbyReturnAction != null ){
			lobbyReturnAction = null;
		}
		lobbyReturnAction = backKeyAction;
	}

	public void ClearReurnAction(){
		if( lobbyReturnAction != null ){
			lobbyReturnAction = null;
		}
	}
	
	//로비 뒤로가기
	private void CheckBackKeyEventInLobby(){

		Debug.Log("[LobbyBackKey] curBackKey="+GlobalData.BackKeyStatusInScence );

		//동작중일때는 아무것도 하지 않는다.
		if( IsDoingLobbyAction() ){
			return;
		}

		//플레이팝업이 있었으면 닫는다.
		if( PopUpControl.inst.IsOpen() ){
			PopUpControl.inst.ClosePopUp();
			return;
		}

		//z승급로비 닫기
		if( Lobby_Panel<LobbyPromotionPopup>.inst != null &&
			Lobby_Panel<LobbyPromotionPopup>.inst.IsOpened() )
		{
			Lobby_Panel<LobbyPromotionPopup>.inst.close();
			return;
		}

		if( Lobby_Panel<BigPopupControl>.inst.IsOpened() ){
			Lobby_Panel<BigPopupControl>.inst.close();
			return;
		}
		
		// Inside the room view, the furniture and background popups close before the hidden UI is
		// shown again; if none applies, the checks fall through.
		if( Lobby_Panel<LobbyRoomView>.inst.IsOpened() ){
			if( Lobby_Panel<LobbyRoomView>.inst.furniturePopup.IsOpen() ){
				Lobby_Panel<LobbyRoomView>.inst.furniturePopup.Close();
				return;
			}
			else if( Lobby_Panel<LobbyRoomView>.inst.backgroundPopup.IsOpen() ){
				Lobby_Panel<LobbyRoomView>.inst.backgroundPopup.Close();
				return;
			}

			else if( Lobby_Panel<LobbyRoomView>.inst.IsHideUI() ){
				Lobby_Panel<LobbyRoomView>.inst.HideUI(false);
				return;
			}
		}

		//꼼수
		if( lobbyReturnAction != null ){
			lobbyReturnAction();
			lobbyReturnAction = null;
			return;
		}

		//대기열
		if( Lobby_Panel<LobbyWaitingRoom>.inst  != null &&
			Lobby_Panel<LobbyWaitingRoom>.inst.gameObject.activeSelf ) 
		{
			// During a countdown with seconds left, the player is only told the game has started.
			// Once the countdown reaches zero, or in START status, the press falls through to the
			// later checks.
			if( Lobby_Panel<LobbyWaitingRoom>.Instance.Status == Wait_Room_Status.COUNT_DOWN ){
				if( Lobby_Panel<LobbyWaitingRoom>.Instance.curCountDownSecond > 0 ){
					PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("게임이 시작되었습니다."));	
					return;
				}
			}
			else if( Lobby_Panel<LobbyWaitingRoom>.Instance.Status != Wait_Room_Status.START ){
				ArchLogger.Debug("[BackKey] WaitRoom["+ Lobby_Panel<LobbyWaitingRoom>.Instance.Status +"] ShowPopUp_LeftRoom");
				Lobby_Panel<LobbyWaitingRoom>.Instance.ShowPopUp_LeftRoom();
				return;	
			}			
		}
		
		//매칭 대기중
		if( Lobby_Panel<Lobby_WaitingMatch>.inst  != null &&
			Lobby_Panel<Lobby_WaitingMatch>.inst.gameObject.activeSelf &&
			Lobby.inst.lobby.IsMatcing ) 
		{
			Lobby_Panel<Lobby_WaitingMatch>.inst.OnClickStopWaitingMatching();
			return;
		}

		//뽑기 패널
		if( Lobby_Panel<LobbyGachaManager>.inst.IsOpened() ){
			return;
		}

		//하나라도 열려있으면 닫기
		if( Singleton<LobbyPanelManager>.inst.IsOpenedPopupPanel() ) {
			Singleton<LobbyPanelManager>.inst.closeAllPopupPanel();
			return;
		}

		// The quit prompt is the last resort, reached only when nothing above handled the press.
		if( !PopUpControl.inst.IsOpen() ){
			PopUpControl.inst.TwoButtonAlert(LocalizationDB.Dynamic("종료"), LocalizationDB.Dynamic("게임을 종료하시겠습니까?"), 
				Application.Quit, null);
		}
	}
	
	private bool IsDoingLobbyAction(){

		// True while a lobby fade runs or while the promotion animation or point-card popup is
		// mid-action. Each instance is null-checked first, so a missing panel counts as idle.
		if( Lobby_Fade.Instance != null &&
			Lobby_Fade.Instance.IsFading ){
			return true;
		}
		if( Lobby_Panel<LobbyPromotionAni>.inst!=null &&
			Lobby_Panel<LobbyPromotionAni>.inst.IsOpened() && 
			Lobby_Panel<LobbyPromotionAni>.inst.IsDoingAction ){
			return true;
		}
		if( Lobby_Panel<BigPopupControl>.inst != null ){
			BearPointCardView cardPopup = Lobby_Panel<BigPopupControl>.inst.GetBigPopupInst<BearPointCardView>();
			if( cardPopup != null &&
				cardPopup.isOpend &&
				cardPopup.IsDoingAction ){
				return true;
			}
		}
		return false;
	}

	//인게임 중 뒤로가기
	private void CheckBackKeyEventInGame(){
		// Presses are dropped during the intro effect, while a search has not reached its result,
		// and while the socket reconnects; none of these cases changes the status.
		if( IntroEffect.Instance != null &&
			!IntroEffect.Instance.IsEnd ){
			return; //연출 중에는 아무 동작도 하지 않는다.
		}

		if( SearchManager.inst != null &&
		   SearchManager.inst.GetSequence() != SearchSequence.SHOW_RESULT ){
			return;
		}
		
		//재접속 시 아무 동작도 하지 않음
		if( (Ingame_Socket.Instance != null) && Ingame_Socket.Instance.isReconnecting() ){
			return;
		}
		
		ArchLogger.Log("[CheckBackKeyEventInGame]"+GlobalData.BackKeyStatusInScence);
		
		// NONE and QUIT toggle: a press in NONE closes one panel, or gives up when none is open,
		// then sets QUIT, and the next press only resets to NONE. For example, three presses with
		// nothing open give up, reset, then give up again.
		switch( GlobalData.BackKeyStatusInScence ){
		
		//팝업이 없을 경우 한번의 동작으로 끝남
		case BackKeyStatus.NONE:
			if( !IsRemainClosePanel() ){
				Ingame.inst.state.GiveUp();
			}
			GlobalData.BackKeyStatusInScence = BackKeyStatus.QUIT;
			break;
		
		case BackKeyStatus.QUIT:
			GlobalData.BackKeyStatusInScence = BackKeyStatus.NONE;
			break;
		
		//제출여부재확인 모드일 경우 아무 동작이 없음
		case BackKeyStatus.CONFIRM:
			break;
		
		
		//모든 팝업을 닫음
		case BackKeyStatus.CLOSE:
			// In CLOSE status each press closes one panel, and only once none remains does it
			// close the main collider.
			if( !IsRemainClosePanel() ){
				MonoBehaviourInstance<Ingame_MainCollider>.Instance.Close();
			}
			break;
		}
		
	}
	
	//모든 팝업이 닫혔는지 확인
	private bool IsRemainClosePanel(){
		
		// Returns true if something still needs closing, closing at most one panel per call. The
		// general popup is counted here but not closed, and a popup that is fading out does not
		// count.
		if( PopUpControl.inst != null && PopUpControl.inst.IsOpen() && !PopUpControl.inst.IsFading() ){
			return true;
		}

		if( Ingame_TreeNavigator.inst != null &&
		   Ingame_TreeNavigator.inst.IsOpendTargetSelectPanel() ){
			Ingame_TreeNavigator.inst.CloseTargetSelectPanel();
			return true;
		}
		
		if( Ingame_Panel<Ingame_MiniMap>.inst.IsOpened() ){
			Ingame_Panel<Ingame_MiniMap>.inst.close();
			return true;
		}
		
		if( CastingUI.inst != null && CastingUI.inst.IsOpened() ){
			CastingUI.inst.Close();
			return true;
		}
		
		if( Ingame_Emoji.inst != null && Ingame_Emoji.inst.IsOpen ){
			Ingame_Emoji.inst.CloseSelectEmoji();
			return true;
		}
		
		if( Ingame_Panel<Ingame_MakeItem>.inst != null &&
		   Ingame_Panel<Ingame_MakeItem>.inst.IsOpened() ){
			if( Ingame_Panel<Ingame_MakeItem>.inst.ItemDescOpened() ){
				Ingame_Panel<Ingame_MakeItem>.inst.SetActiveItemDesc(false);
				return true;
			}
			else if( Ingame_Panel<Ingame_MakeItem>.inst.AbilityDescOpened() ){
				Ingame_Panel<Ingame_MakeItem>.inst.SetActiveAbilityDesc(false);
				return true;
			}
		}

		if( Ingame_Panel<Ingame_CharInfo>.inst != null &&
		   Ingame_Panel<Ingame_CharInfo>.inst.IsOpened() ){
			Ingame_Panel<Ingame_CharInfo>.inst.OnClickBackKey();
			return true;
		}

		return false;
	}
	
	/// <summary>
	/// Every status is handled as a no-op, so back presses on the title screen do nothing.
	/// </summary>
	private void CheckBackKeyEventInTitle(){
		switch( GlobalData.BackKeyStatusInScence ){
		case BackKeyStatus.NONE:
			break;
		case BackKeyStatus.QUIT:
			break;
		case BackKeyStatus.CONFIRM:
			break;
		case BackKeyStatus.CLOSE:
			break;
		}
	}
	
	//게임 결과창 뒤로가기
	private void CheckBackKeyEventInPlayEnd(){

		// Result handling needs the result panel; without it, the press is ignored and the status
		// is left unchanged.
		if( Ingame_Panel<Ingame_Result>.inst == null ){
			return;
		}

		switch( GlobalData.BackKeyStatusInScence ){
		case BackKeyStatus.NONE:
		case BackKeyStatus.QUIT:
			// NONE and QUIT behave alike here and do not toggle; the result panel's own back
			// handler runs only while no popup is active.
			if( Ingame_Panel<Ingame_Result>.inst != null &&
				!PopUpControl.inst.gameObject.activeSelf ){
				Ingame_Panel<Ingame_Result>.inst.OnClickBackKey();
			}
			break;
		case BackKeyStatus.CONFIRM:
			break;
		case BackKeyStatus.CLOSE:
			MonoBehaviourInstance<Ingame_MainCollider>.Instance.Close();
			break;
		}
	}

	//시나리오 재생 중 뒤로가기
	private void CheckBackKeyEventInScenario(){
		switch( GlobalData.BackKeyStatusInScence ){
		case BackKeyStatus.NONE:
			string popUpDesc = LocalizationDB.Dynamic("스토리 감상을 중단하시겠습니까?");
			string title     = LocalizationDB.Dynamic("알림");
			System.Action callback = delegate() {
				GlobalData.LoadScene(SceneName.Lobby); 
				GlobalData.ModeStatus = GameMode.LOBBY;
			};
			// When the scenario can be skipped, the prompt shows the skip text, and confirming
			// skips instead of returning to the lobby.
			if( SkipUI.inst != null &&
			    SkipUI.inst.IsSkipable() ){
				popUpDesc = SkipUI.inst.desc;
				callback  = delegate() {
					SkipUI.inst.DoSkip();
				};
			}
			
			PopUpControl.inst.CustomSimplePopup(
				ButtonCountType.TWO,
				BlackSurvival.Model.PopupTitleType.DEFAULT,
				title,
				popUpDesc,
				"예", "아니오",
				delegate() {
					callback();
				},
				null
			);
			// Set after opening the prompt, so the next press only resets to NONE and does not
			// open a second prompt.
			GlobalData.BackKeyStatusInScence = BackKeyStatus.QUIT;
			break;
			
		case BackKeyStatus.QUIT:
			GlobalData.BackKeyStatusInScence = BackKeyStatus.NONE;
			break;
			
		case BackKeyStatus.CONFIRM:
			break;
			
		case BackKeyStatus.CLOSE:
			MonoBehaviourInstance<Ingame_MainCollider>.Instance.Close();
			break;
		}
	}
}
