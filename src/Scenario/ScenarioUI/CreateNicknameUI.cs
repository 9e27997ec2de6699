/*
 * Runs the nickname creation flow for a new user through popups and server requests.
 * OnClickShowNickNamePopUp opens the input popup, and its confirm button runs
 * OnClickNickNameChange, which checks the text locally. CheckExistNickName then asks the server
 * whether the name is free, and after the user confirms, RequestMakeNickName creates it. Every
 * error popup's buttons, and the popup shown on cancel, lead back to the input popup, so each
 * shown failure path returns to input. Failed requests other than an unavailable name are retried
 * with growing delays, counted in reTryInitCount, which both server steps share.
 */
using UnityEngine;
using System.Collections;
using Valvador.Http;
using BlackSurvival.Model;

namespace Scenario.ScenarioUI
{
	public class CreateNicknameUI : MonoBehaviour
	{
		private PopUpControl popupControl;
		private UISprite loaddingSpr;

		/// <summary>
		/// This is the retry limit for both server steps; with plusDelayValue 3 the waits before
		/// retries are 1, 4, 7, 10 and 13 seconds.
		/// </summary>
		private int maxReTryCount = 5;
		private int reTryInitCount = 0;
		private float plusDelayValue = 3;

		[HideInInspector]
		public bool nicknameFinish = false;

		/// <summary>
		/// Blocks a second submission while one is being checked or sent; it is cleared whenever
		/// the input popup is reopened and stays set after success.
		/// </summary>
		private bool isClickedRequestNickName = false;

		public void Awake()
		{
			popupControl = GameUtil.Bind<PopUpControl>(Camera.main.transform, "PopUp");
			loaddingSpr = GameUtil.Bind<UISprite>(transform, "Icon_Loading_Rotate");

			popupControl.InitConnectObject();
			// Publishing the bound popup as PopUpControl.inst lets all the other methods here
			// reach it through that static.
			PopUpControl.inst = popupControl;
		}

		public void OnClickNickNameChange()
		{
			if(isClickedRequestNickName) return;

			ArchLogger.Log("[S Make NickName]닉네임 만들기 요청");
			isClickedRequestNickName = true;

			string nickName = PopUpControl.inst.GetInputValue();

			// These checks run in this order and stop at the first failure; the invalid-character
			// and forbidden-word cases also clear the input field, and each error popup's buttons
			// reopen input through OnClickShowNickNamePopUp.
			if(StringUtil.IsIncludedLineFeed(nickName))
			{
				PopUpControl.inst.CustomSimplePopup(ButtonCountType.ONE, PopupTitleType.ERROR, LocalizationDB.Dynamic("불가능한 닉네임"), LocalizationDB.Dynamic("개행문자 입력은 불가능합니다."), "확인", "취소", OnClickShowNickNamePopUp, OnClickShowNickNamePopUp);
				return;
			}

			if(StringUtil.IsVaildStr(nickName) == false)
			{
				PopUpControl.inst.ClearInput();
				PopUpControl.inst.CustomSimplePopup(ButtonCountType.ONE, PopupTitleType.ERROR, LocalizationDB.Dynamic("불가능한 닉네임"), LocalizationDB.Dynamic("특수문자나 공백은 불가능합니다."), "확인", "취소", OnClickShowNickNamePopUp, OnClickShowNickNamePopUp);
				return;
			}

			if(SwearWordManager.Instance.IsSwearWordNickName(nickName))
			{
				PopUpControl.inst.ClearInput();
				PopUpControl.inst.CustomSimplePopup(ButtonCountType.ONE, PopupTitleType.ERROR, LocalizationDB.Dynamic("경고"), LocalizationDB.Dynamic("닉네임에 금지 단어가 포함되어 있습니다."), "확인", "취소", OnClickShowNickNamePopUp, OnClickShowNickNamePopUp);
				return;
			}

			if(nickName.Length < 2)
			{
				PopUpControl.inst.CustomSimplePopup(ButtonCountType.ONE, PopupTitleType.ERROR, LocalizationDB.Dynamic("글자수 미만"), LocalizationDB.Dynamic("최소 2글자 이상\\n 닉네임을 설정해주세요."), "확인", "취소", OnClickShowNickNamePopUp, OnClickShowNickNamePopUp);
				return;
			}

			if(StringUtil.IsOverSizeANSI(nickName, 16))
			{
				PopUpControl.inst.CustomSimplePopup(ButtonCountType.ONE, PopupTitleType.ERROR, LocalizationDB.Dynamic("글자수 초과"), LocalizationDB.Dynamic("닉네임은 최대 8글자 입니다."), "확인", "취소", OnClickShowNickNamePopUp, OnClickShowNickNamePopUp);
				return;
			}

			if(StringUtil.IsIncludedSpaceChar(nickName))
			{
				PopUpControl.inst.CustomSimplePopup(ButtonCountType.ONE, PopupTitleType.ERROR, LocalizationDB.Dynamic("불가능한 닉네임"), LocalizationDB.Dynamic("닉네임에 공백은 불가능합니다."), "확인", "취소", OnClickShowNickNamePopUp, OnClickShowNickNamePopUp);
				return;
			}

			// The retry counter starts from zero for each new submission.
			reTryInitCount = 0;
			StartCoroutine(CheckExistNickName(nickName));
		}

		public void OnClickCancelMakeNickName()
		{
			isClickedRequestNickName = false;
			
			StartCoroutine(StartCancelMakeNickName());
		}
		
		IEnumerator StartCancelMakeNickName()
		{
			yield return new WaitForSeconds(0.1f);
			
			PopUpControl.inst.CustomSimplePopup(ButtonCountType.ONE, PopupTitleType.ERROR, LocalizationDB.Dynamic("진행 불가"), LocalizationDB.Dynamic("닉네임을 생성해주세요."), "확인", "취소", OnClickShowNickNamePopUp, OnClickShowNickNamePopUp);
		}

		public void OnClickShowNickNamePopUp()
		{
			StartCoroutine(StartShowNickNamePopUp());
			// Clearing the guard lets the next confirm from the reopened input be processed.
			isClickedRequestNickName = false;
		}
		
		IEnumerator StartShowNickNamePopUp()
		{
			yield return new WaitForSeconds(0.1f);
			
			PopUpControl.inst.InputPopup(UIInput.KeyboardType.Default,
			                             string.Empty,
			                             LocalizationDB.Dynamic("게임에서 사용할 이름을 정해주세요"),
			                             "확인", 
			                             true,
			                             OnClickNickNameChange, 
			                             () => OnClickCancelMakeNickName());
		}

		IEnumerator CheckExistNickName(string nickName)
		{
			yield return null;

			// 닉네임 같은지 여부 체크
			using(HttpRequest req = UserApi.checkExistNickName(nickName))
			{
				loaddingSpr.alpha = 1.0f;

				// The request is run as a nested coroutine, so its result is read only after it
				// completes.
				yield return StartCoroutine(req);
				
				RequestDelegate.request<UserApi.ExistNickNameResult>(req, false, (err, res) =>
				{
					// The loading icon shows only while the request is pending and is hidden
					// before any outcome is handled.
					loaddingSpr.alpha = 0.0f;
					
					if(err != null)
					{
						ArchLogger.DebugHighlight("{0}", err.errorType);
						switch(err.errorType)
						{
							case ErrorType.UNAVAILABLE_NICKNAME:
							{
								PopUpControl.inst.CustomSimplePopup(ButtonCountType.ONE, PopupTitleType.ERROR, LocalizationDB.Dynamic("존재하는 닉네임"), LocalizationDB.Dynamic("닉네임이 이미 존재합니다."), "확인", "취소", OnClickShowNickNamePopUp, OnClickShowNickNamePopUp);
								break;
							}
							default:
							{
								// Other errors are retried; DelayCall raises reTryInitCount before
								// waiting, so when the fifth retry also fails the counter is reset
								// and a network error popup is shown instead.
								if(reTryInitCount < maxReTryCount)
								{
									float delay = plusDelayValue * reTryInitCount + 1.0f;
									StartCoroutine(DelayCall(()	 =>
									{
										StartCoroutine(CheckExistNickName(nickName));
									}, delay));
								}
								else
								{
									reTryInitCount = 0;
									
									PopUpControl.inst.CustomSimplePopup(ButtonCountType.ONE, PopupTitleType.ERROR, "[ERROR1]" + err.errorType, LocalizationDB.Dynamic("서버 요청이 실패했습니다.\\n네트워크 상태를 점검해주세요."), "확인", "취소", OnClickShowNickNamePopUp, OnClickShowNickNamePopUp);
								}
								break;
							}
						}
						return;
					}
					
					// 닉네임 확정 여부 팝업
					PopUpControl.inst.TwoButtonAlert(LocalizationDB.Dynamic("닉네임 확인"), 
					                                 Korean.ReplaceJosa(LocalizationDB.StringFormat("{0}(으)로 할까요?", nickName)),
					                                 () =>
					                                 {
						// Creation starts with a fresh retry count, independent of the retries
						// spent on the existence check.
						reTryInitCount = 0;
						StartCoroutine(RequestMakeNickName(nickName));
					},
					                                 () => OnClickShowNickNamePopUp());
				});
			}
		}

		IEnumerator RequestMakeNickName(string nickName)
		{
			HttpRequest req = UserApi.createNickname(nickName);
			
			loaddingSpr.alpha = 1.0f;
			
			// Uses the same error and retry scheme as the existence check, with the popup title
			// marked ERROR2.
			RequestDelegate.request<UserApi.NicknameModifyResult>(req, false, (err, res) =>
            {
                loaddingSpr.alpha = 0.0f;

                if (err != null)
                {
                    ArchLogger.Log("[S] 닉네임 변경실패");
                    ArchLogger.Error(err.message);

                    switch (err.errorType)
                    {
                        case ErrorType.UNAVAILABLE_NICKNAME:
                        {
                            PopUpControl.inst.CustomSimplePopup(ButtonCountType.ONE, PopupTitleType.ERROR, LocalizationDB.Dynamic("존재하는 닉네임"), LocalizationDB.Dynamic("닉네임이 이미 존재합니다."), "확인", "취소", OnClickShowNickNamePopUp, OnClickShowNickNamePopUp);
                            break;
                        }
                        default:
                        {
                            if (reTryInitCount < maxReTryCount)
                            {
                                float delay = plusDelayValue * reTryInitCount + 1.0f;
                                StartCoroutine(DelayCall(() =>
                                    {
                                        StartCoroutine(RequestMakeNickName(nickName));
                                    }, delay));
                            }
                            else
                            {
                                reTryInitCount = 0;

                                PopUpControl.inst.CustomSimplePopup(ButtonCountType.ONE, PopupTitleType.ERROR, "[ERROR2]" + err.errorType, LocalizationDB.Dynamic("서버 요청이 실패했습니다.\\n네트워크 상태를 점검해주세요."), "확인", "취소", OnClickShowNickNamePopUp, OnClickShowNickNamePopUp);
                            }
                            break;
                        }
                    }
                    return;
                }

                // The guard stays set after success, so further confirm clicks are ignored.
                isClickedRequestNickName = true;
                // The nickname stored locally is the one returned by the server, not the typed
                // text.
                Lobby.inst.user.PlayUser.nickname = res.nickname;

                PopUpControl.inst.gameObject.GetComponent<FadeControl>().FadeOut();

                // nicknameFinish becomes true only on this success path.
                nicknameFinish = true;

                com.adjust.sdk.Adjust.trackEvent("ADJUST_EVENT_TOKEN");
            });
			
			yield return null;
		}

		IEnumerator DelayCall(System.Action call, float delay)
		{
			// The counter is raised here, at the moment a retry is scheduled, so each scheduled
			// retry counts once against maxReTryCount.
			reTryInitCount++;
			ArchLogger.DebugHighlight("[CreateNicknameUI] DelayCall - delay : {0} / reTryInitCount : {1}", delay, reTryInitCount);

			yield return new WaitForSeconds(delay);

			if(call != null)
			{
				call();
			}
		}
	}
}
