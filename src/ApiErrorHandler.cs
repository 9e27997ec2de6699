/*
 * Turns failed HTTP results and server error codes into popups, each paired with a follow-up such
 * as returning to the title scene, opening the store, quitting or resuming a battle. OnHttpError
 * handles transport-level states. OnServerError first hands the specific ErrorType to
 * HandleErrorType and falls back to the broader ErrorAction only when that type has no case. Each
 * handler returns true when it showed a popup or started a recovery path, and false so the caller
 * can handle the error itself. GoToTitle and RejoinBattle are recovery paths, and both branch on
 * which scene is currently loaded.
 */
using System;
using BlackSurvival;
using BlackSurvival.Model;
using Valvador.Http;
using UnityEngine;

public static class ApiErrorHandler
{
	/// <summary>
	/// Both messages are localized once, when the class is first initialized; the fields are public
	/// and not readonly.
	/// </summary>
	public static string MSG_NETWORK_ERROR = LocalizationDB.Dynamic("연결에 실패하였습니다\\n인터넷 상태를 확인하고\\n다시 시도해 주세요");
	public static string MSG_BACK_TO_TITLE_SCENE = LocalizationDB.Dynamic("확인을 누르시면 타이틀 화면으로 돌아갑니다.");

	/// <summary>
	/// Takes message before header, while PopUpControl.inst.Error takes header first, so the
	/// arguments are swapped here; a null action is wrapped in a checking delegate, so the popup
	/// always gets a callback.
	/// </summary>
	public static void Popup(string message, string header, Action action)
	{
		PopUpControl.inst.Error(header, message, delegate
		{
			if (action != null)
			{
				action();
			}
		});
	}

	/// <summary>
	/// Each listed state shows an error popup whose confirm callback loads the title scene and
	/// returns true; a state not listed shows nothing and returns false.
	/// </summary>
	public static bool OnHttpError(HttpResultStates state, string msg)
	{
		switch (state)
		{
		case HttpResultStates.Redirected:
		case HttpResultStates.Aborted:
		case HttpResultStates.ClientError:
			// These three states share one generic popup whose header embeds the state name, e.g.
			// "[Aborted]OnUnhandledException".
			PopUpControl.inst.Error(string.Format("[{0}]{1}", state, "OnUnhandledException"), LocalizationDB.Dynamic("통신 에러가 발생했습니다"), delegate
			{
				GlobalData.LoadTitleScene();
			});
			return true;
		case HttpResultStates.Exception:
			PopUpControl.inst.Error(LocalizationDB.Dynamic("네트워크 오류"), LocalizationDB.Dynamic("서버 요청이 실패했습니다.\\n네트워크 상태를 점검해주세요."), delegate
			{
				GlobalData.LoadTitleScene();
			});
			return true;
		case HttpResultStates.TimedOut:
			PopUpControl.inst.Error(LocalizationDB.Dynamic("요청 시간 초과"), LocalizationDB.Dynamic("서버 요청이 실패했습니다.\\n네트워크 상태를 점검해주세요."), delegate
			{
				GlobalData.LoadTitleScene();
			});
			return true;
		case HttpResultStates.ServerError:
			PopUpControl.inst.Error(LocalizationDB.Dynamic("서버 에러"), LocalizationDB.Dynamic("서버 요청이 실패했습니다.\\n네트워크 상태를 점검해주세요."), delegate
			{
				GlobalData.LoadTitleScene();
			});
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// ErrorType wins: if HandleErrorType recognises it, its popup is already shown and errorAction
	/// is ignored; an unrecognised action returns false with nothing shown.
	/// </summary>
	public static bool OnServerError(ErrorType errorType, ErrorAction errorAction, string message)
	{
		if (HandleErrorType(errorType, message))
		{
			return true;
		}
		switch (errorAction)
		{
		case ErrorAction.LOGIN:
			// Same message and title-scene callback as the SESSION_EXPIRED case in
			// HandleErrorType.
			PopUpControl.inst.Error(LocalizationDB.Dynamic("알림"), LocalizationDB.Dynamic("서버와 세션이 만료"), GlobalData.LoadTitleScene);
			break;
		case ErrorAction.FORCEUPDATE:
			PopUpControl.inst.Error(LocalizationDB.Dynamic("알림"), LocalizationDB.Dynamic("새로운 버전으로 업데이트가 필요합니다."), GameUtil.OpenStore);
			break;
		case ErrorAction.BATTLE_RESUME:
			// Shows no popup here; RejoinBattle chooses what to display from the loaded scene.
			RejoinBattle();
			break;
		case ErrorAction.SERVER_ERROR:
			// The header is the ErrorType name and the body a fixed literal rather than the server
			// message; the null callback means closing does nothing more.
			PopUpControl.inst.Error(errorType.ToString(), "ServerError", null);
			break;
		case ErrorAction.CHECK:
			// Shows the server-supplied message; for Korean, confirming quits the app, otherwise
			// it goes through GotoCummunityAndQuit.
			if(LocalizationDB.language == SupportLanguage.Korean)
			{
				PopUpControl.inst.Error(LocalizationDB.Dynamic("알림"), message, GameUtil.QuitApplication);
			}
			else
			{
				PopUpControl.inst.Error(LocalizationDB.Dynamic("알림"), message, GameUtil.GotoCummunityAndQuit);
			}
			break;
		case ErrorAction.UPDATE_REQUIRED:
			PopUpControl.inst.Error(LocalizationDB.Dynamic("알림"), message, GameUtil.OpenStore);
			break;
		default:
			return false;
		}
		return true;
	}

	/// <summary>
	/// result starts true and is cleared only in default, so every listed case counts as handled
	/// whatever it shows; some cases also log events, clear stored data or destroy a socket.
	/// </summary>
	private static bool HandleErrorType(ErrorType errorType, string message)
	{
		bool result = true;
		switch (errorType)
		{
		case ErrorType.APACHE_ERROR:
			// Korean gets a one-button image popup whose two callbacks both quit; other languages
			// get two buttons, the first going through GotoCummunityAndQuit and the second
			// quitting, so every path ends the app.
			if(LocalizationDB.language == SupportLanguage.Korean)
			{
				PopUpControl.inst.CustomImagePopup(ButtonCountType.ONE, PopupTitleType.NOTITLE, string.Empty, message, string.Empty, ImageAtlasType.TITLE, "Common_Notice", "확인", "확인", GameUtil.QuitApplication, GameUtil.QuitApplication);
			}
			else
			{
				PopUpControl.inst.Open(
					new ImagePopup(ButtonCountType.TWO, PopupTitleType.NOTITLE, string.Empty, message, string.Empty, ImageAtlasType.TITLE, "Common_Notice", "네이버카페", "확인"),
					GameUtil.GotoCummunityAndQuit, GameUtil.QuitApplication);
			}
			break;
		case ErrorType.SESSION_EXPIRED:
			PopUpControl.inst.Error(LocalizationDB.Dynamic("알림"), LocalizationDB.Dynamic("서버와 세션이 만료"), GlobalData.LoadTitleScene);
			break;
		case ErrorType.NO_USER_EXISTS:
		{
			// If the title scene is already loaded it is reinitialised in place instead of being
			// loaded again.
			Action goTitle = delegate
			{
				if (GlobalData.IsLoadedScene(SceneName.Title))
				{
					SceneTitle.Instance.InitApp();
				}
				else
				{
					GlobalData.LoadTitleScene();
				}
			};
			// The stored encrypted user number is removed before the popup opens, so it is cleared
			// even if the user never confirms.
			GlobalData.RemoveEncryptedUserNum();
			PopUpControl.inst.Error(LocalizationDB.Dynamic("알림"), LocalizationDB.Dynamic("유저 정보가 일치하지 않습니다.\\n다시 계정을 선택해주세요."), delegate
			{
				goTitle();
			});
			break;
		}
		case ErrorType.COUPLING_OS_CODE_NOT_MATCH:
		case ErrorType.COUPLING_OS_TIMEOUT:
			PopUpControl.inst.Error(LocalizationDB.Dynamic("실패"), LocalizationDB.Dynamic("코드가 맞지 않습니다. 잘못 입력했거나 유효기간이 지났는지 확인해주세요."), null);
			break;
		case ErrorType.PAYMENT_RECEIPT_HASH_DUPLICATED:
		case ErrorType.PAYMENT_ALREADY_CHARGED:
		case ErrorType.PAYMENT_TOKEN_DUPLICATED:
		{
			// Falls back to "unknown" when the purchase-result instance is null, so the failure
			// log always gets a product id.
			string inAppProductId2 = "unknown";
			if (Lobby_InAppPurchaseResult.inst != null)
			{
				inAppProductId2 = Lobby_InAppPurchaseResult.inst.GetInAppProductId();
			}
			EventLogger.inst.LogPurchaseResult(false, inAppProductId2, errorType.ToString());
			// The header appends the error name in brackets, e.g. "... [PAYMENT_ALREADY_CHARGED]";
			// the first button opens a support conversation and the second has no callback.
			PopUpControl.inst.Open(new SimplePopup(ButtonCountType.TWO, PopupTitleType.ERROR, LocalizationDB.Dynamic("알림") + $" [{errorType}]", LocalizationDB.Dynamic("이미 지급이 완료되었습니다.\\n이상이 있을 경우 문의 바랍니다."), "문의", "확인"), delegate
			{
				HelpShiftObject.inst.onShowConversationClick();
			}, null);
			break;
		}
		// Same logging and two-button layout as the duplicate-payment case, but with a failure
		// header and message.
		case ErrorType.PAYMENT_INVALID_RECEIPT:
		case ErrorType.PAYMENT_INVALID_TOKEN:
		{
			string inAppProductId = "unknown";
			if (Lobby_InAppPurchaseResult.inst != null)
			{
				inAppProductId = Lobby_InAppPurchaseResult.inst.GetInAppProductId();
			}
			EventLogger.inst.LogPurchaseResult(false, inAppProductId, errorType.ToString());
			PopUpControl.inst.Open(new SimplePopup(ButtonCountType.TWO, PopupTitleType.ERROR, LocalizationDB.Dynamic("실패") + $" [{errorType}]", LocalizationDB.Dynamic("결제에 실패하였습니다.\\n이장면을 스크린샷으로 찍어\\n문의 바랍니다."), "문의", "확인"), delegate
			{
				HelpShiftObject.inst.onShowConversationClick();
			}, null);
			break;
		}
		case ErrorType.UNABLE_PURCHASE_BY_CONDITION_JUSTONCE:
			PopUpControl.inst.Error(LocalizationDB.Dynamic("실패"), LocalizationDB.Dynamic("한번만 구매가능한 상품입니다."), null);
			break;
		case ErrorType.UNABLE_PURCHASE_BY_CONDITION_ONCE_A_DAY:
			PopUpControl.inst.Error(LocalizationDB.Dynamic("실패"), LocalizationDB.Dynamic("하루에 한번만 구매가능한 상품입니다."), null);
			break;
		case ErrorType.UNABLE_PURCHASE_ALREADY_OWN_MEMBERSHIP:
			PopUpControl.inst.Error(LocalizationDB.Dynamic("실패"), LocalizationDB.Dynamic("최대 60일을 초과하여 구매할 수 없습니다."), null);
			break;
		case ErrorType.INVALID_PROMOTION:
			// On confirm, promotions are refreshed only if the product manager instance exists.
			PopUpControl.inst.Error(LocalizationDB.Dynamic("실패"), LocalizationDB.Dynamic("저런, 할인 판매 기간이 종료되었습니다."), delegate
			{
				if (Lobby_Product_Manager.inst != null)
				{
					Lobby_Product_Manager.inst.UpdatePromotions();
				}
			});
			break;
		case ErrorType.INVALID_PRODUCT_ID_FOR_RECOVER:
			PopUpControl.inst.Error(LocalizationDB.Dynamic("실패"), LocalizationDB.Dynamic("캐릭터 부활 조건이 올바르지 않습니다."), null);
			break;
		case ErrorType.RACK_OF_GEM:
			PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("보석부족"));
			break;
		case ErrorType.RACK_OF_GOLD:
			// The first button closes every lobby popup panel and the big popup, then opens the
			// Shop container with argument 1; cancel does nothing.
			PopUpControl.inst.CustomSimplePopup(ButtonCountType.TWO, PopupTitleType.DEFAULT, LocalizationDB.Dynamic("알림"), LocalizationDB.Dynamic("금화부족"), "구매하기", "취소", delegate
			{
				LobbyPanelManager.inst.closeAllPopupPanel();
				Lobby_Panel<BigPopupControl>.inst.OnClickClose();
				Lobby_Panel<Lobby_MainMenu>.inst.ShowContainer(ContainerTab.Shop, 1);
			}, null);
			break;
		case ErrorType.RACK_OF_BEARPOINT:
			PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("포인트부족"));
			break;
		case ErrorType.ALREADY_OWN_CHARACTER:
		{
			// After the alert, if the big popup and its mail list view exist, the selected mail is
			// removed and the list refreshed; the early break still leaves result true.
			PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("이미 보유중인 캐릭터입니다."));
			if (Lobby_Panel<BigPopupControl>.inst == null)
			{
				break;
			}
			LobbyMailListView mailListView = Lobby_Panel<BigPopupControl>.inst.GetBigPopupInst<LobbyMailListView>();
			if (mailListView != null)
			{
				mailListView.RemoveSelectedMail();
				mailListView.Refresh();
			}
			break;
		}
		case ErrorType.ALREADY_OWN_SKIN:
		{
			PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("이미 보유중인 스킨입니다."));
			if (Lobby_Panel<BigPopupControl>.inst == null)
			{
				break;
			}
			LobbyMailListView mailListView = Lobby_Panel<BigPopupControl>.inst.GetBigPopupInst<LobbyMailListView>();
			if (mailListView != null)
			{
				mailListView.RemoveSelectedMail();
				mailListView.Refresh();
			}
			break;
		}
		case ErrorType.PAYMENT_PURCHASE_CANCELED:
			PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("거래를 취소했습니다."));
			break;
		case ErrorType.PAYMENT_STEAM_TXN_FAIL:
			PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("결제에 실패했습니다. 잠시 후 다시 시도해 주십시오."));
			break;
		case ErrorType.AUTH_ALREADY_EXIST:
			PopUpControl.inst.AlertNoCallback(LocalizationDB.StringFormat("이미 다른 {0} ID와 연동되어 있으므로 가져올 수 없어요.\\n\\n계정은 단 하나의 {0} ID와 연결할 수 있어요.", "Google"));
			break;
		case ErrorType.NOT_AVAILABLE_CHARACTER_FOR_RANK:
			PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("랭크대전에 사용할 수 없는 캐릭터입니디다."));
			// Matching-related cases log the ErrorType name to the matching error log as well as
			// alerting.
			Singleton<EventLogger>.inst.LogMatchingApiError(errorType.ToString());
			break;
		case ErrorType.CHARACTER_STATUS_IS_DEAD:
			PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("회복 단계부터\\n출전이 가능합니다."));
			Singleton<EventLogger>.inst.LogMatchingApiError(errorType.ToString());
			break;
		case ErrorType.BATTLE_SERVER_NOT_AVAILABLE:
			PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("서버에 접속할 수 없습니다"));
			Singleton<EventLogger>.inst.LogMatchingApiError(errorType.ToString());
			// Also destroys the existing in-game socket, when one exists.
			if (Ingame_Socket.Instance != null)
			{
				Ingame_Socket.Instance.DestroySocket();
			}
			break;
		case ErrorType.INVALID_BATTLE_ROOM_KEY:
			PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("방을 찾을 수 없습니다."));
			Singleton<EventLogger>.inst.LogMatchingApiError(errorType.ToString());
			break;
		case ErrorType.NO_BATTLE_WAITING_ROOM_EXISTS:
			PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("방이 차서 들어갈 수 없습니다."));
			Singleton<EventLogger>.inst.LogMatchingApiError(errorType.ToString());
			break;
		case ErrorType.BATTLE_RESTRICTED:
			PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("입장이 제한된 유저입니다."));
			Singleton<EventLogger>.inst.LogMatchingApiError(errorType.ToString());
			break;
		case ErrorType.NOT_USABLE_GOODS:
			PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("사용할 수 없는 아이템입니다."));
			break;
		case ErrorType.LACK_OF_GOODS_AMOUNT:
			PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("아이템 수량이 부족합니다."));
			break;
		case ErrorType.NO_GOODS_EXIST:
			PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("해당 아이템이 존재하지 않습니다."));
			break;
		case ErrorType.NOT_LIVE2D_SKIN:
			PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("라이브2D 활성화 가능 스킨이 아닙니다."));
			break;
		case ErrorType.NOT_OWN_INVEN_GOODS:
			PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("소유하지 않은 아이템입니다."));
			break;
		case ErrorType.ALREADY_OWN_PERSIST_GOODS:
			PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("이미 소유하고 있는 아이템입니다."));
			break;
		case ErrorType.NOT_PURCHASABLE_GOODS:
			PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("구입할 수 없는 아이템입니다."));
			break;
		case ErrorType.ALREADY_LIVE2D_ACTIVATED:
			PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("이미 라이브2D가 활성화된 스킨입니다."));
			break;
		case ErrorType.ESOUL_ALREADY_REGISTERED_USER_NUM:
			PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("이미 계정 이전이 예약된 유저입니다."));
			break;
		case ErrorType.UNABLE_TO_PURCHASE_ROULETTE:
			// Confirming returns the user to the title scene.
			PopUpControl.inst.Error(LocalizationDB.Dynamic("알림"), LocalizationDB.Dynamic("판매 기간 종료"), GlobalData.LoadTitleScene);
			break;
		case ErrorType.DMM_NOT_ENOUGH_POINT:
			// The first button opens an external point-charge page in the browser; cancel does
			// nothing.
			PopUpControl.inst.CustomSimplePopup(ButtonCountType.TWO, PopupTitleType.DEFAULT, LocalizationDB.Dynamic("알림"), LocalizationDB.Dynamic("DMM 포인트가 부족합니다."), "충전", "취소", delegate
			{
				Application.OpenURL("https://point.dmm.com/choice/pay");
			}, null);
			break;
		case ErrorType.DMM_SESSION_EXPIRE:
			// Confirming quits the application outright instead of returning to the title scene.
			PopUpControl.inst.Error(LocalizationDB.Dynamic("알림"), LocalizationDB.Dynamic("DMM 세션 만료"), Application.Quit);
			break;
		case ErrorType.UNKNOWN_ERROR:
			// Shows the raw server message rather than a localized string, as the two
			// potential-skill cases below do.
			PopUpControl.inst.Error(LocalizationDB.Dynamic("알림"), message, GlobalData.LoadTitleScene);
			break;
		case ErrorType.NOT_USABLE_POTENTIAL_SKILL:
		case ErrorType.NOT_PURCHASABLE_POTENTIAL_SKILL:
			PopUpControl.inst.AlertNoCallback(message);
			break;
		case ErrorType.MINI_LEAGUE_NOT_FINISHED_YET:
			PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("아직 미니리그 기간이 진행중입니다."));
			break;
		case ErrorType.NOT_TAKE_REWARD_PREVIOUS_MINI_LEAGUE_YET:
			PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("지난 리그의 보상을 아직 수령하지 않았습니다."));
			break;
		case ErrorType.USER_NOT_IN_MINI_LEAGUE:
			PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("미니리그에 참여중이 아닙니다."));
			break;
		default:
			result = false;
			break;
		}
		return result;
	}

	/// <summary>
	/// If the title scene is loaded it is reinitialised and the method returns without touching
	/// sound; otherwise background music is stopped, when a SoundManager exists, before loading the
	/// title scene.
	/// </summary>
	public static void GoToTitle()
	{
		if (GlobalData.IsLoadedScene(SceneName.Title))
		{
			SceneTitle.Instance.InitApp();
			return;
		}
		if (SoundManager.Instance != null)
		{
			SoundManager.Instance.GetFx().StopSoundBGM();
		}
		GlobalData.LoadScene(SceneName.Title);
	}

	/// <summary>
	/// In the title scene this defers to StartRunningGame; in the lobby it asks the server for the
	/// running battle; in any other scene it does nothing.
	/// </summary>
	public static void RejoinBattle()
	{
		ArchLogger.DebugHighlight("-------------[ApiErrorHandler.RejoinBattle]-----------------");
		if (GlobalData.IsLoadedScene(SceneName.Title))
		{
			SceneTitle.Instance.StartRunningGame();
		}
		else if (GlobalData.IsLoadedScene(SceneName.Lobby))
		{
			RequestDelegate.request<BattleApi.BattleRunningResult>(BattleApi.BattleRunning(), false, delegate(RequestDelegateError err, BattleApi.BattleRunningResult res)
			{
				if (err != null)
				{
					// On error, the failed resume is logged and the popup returns to title; a
					// missing running battle gets a fixed message, any other error shows
					// err.message.
					if (err.errorType == ErrorType.NO_RUNNING_BATTLE_EXISTS)
					{
						EventLogger.inst.LogBattleResume(false, err.errorType.ToString());
						PopUpControl.inst.Error(LocalizationDB.Dynamic("실패"), LocalizationDB.Dynamic("게임이 이미 종료되었습니다."), GoToTitle);
					}
					else
					{
						EventLogger.inst.LogBattleResume(false, err.message);
						PopUpControl.inst.Error(LocalizationDB.Dynamic("실패"), err.message, GoToTitle);
					}
				}
				else if (res.isStarted)
				{
					// A started battle is rejoined after confirmation on a new socket, using
					// res.battleHost and the chat-restriction flag.
					PopUpControl.inst.Error(LocalizationDB.Dynamic("알림"), LocalizationDB.Dynamic("진행중인 게임으로 재접속합니다."), delegate
					{
						GlobalData.CreateSocket("Ingame_Socket_Rejoin").StartRejoinRoom(res.battleHost, true, res.isChatRestricted);
					});
				}
				else
				{
					// A battle not yet started is joined as a matched room, using the lobby user's
					// number with the room key, host and seat key from the response.
					PopUpControl.inst.Error(LocalizationDB.Dynamic("알림"), LocalizationDB.Dynamic("진행중인 게임으로 재접속합니다."), delegate
					{
						GlobalData.CreateSocket("Ingame_Socket_RejoinMatched").JoinMatchedRoom(false, Lobby.inst.user.PlayUser.userNum, res.roomKey, res.battleHost, res.battleSeatKey);
					});
				}
			});
		}
	}
}
