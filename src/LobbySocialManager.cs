/*
 * Links the current lobby account to a platform sign-in and then re-authenticates with the server.
 * ConnectSocial fetches a platform token, CheckEmail asks the server whether that sign-in already
 * owns an account, and the answer leads either straight to RequestLogin or, for a guest whose
 * sign-in already has data, through a typed-code confirmation that discards the guest progress.
 * BlockingTouch keeps IsBlockEventState and the loading overlay together for the span of each
 * step, and IsConnectable refuses a new attempt while the flag is set. randomCode is shared
 * between RemoveGuestData and ValidationInitRandomCode.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BlackSurvival.Model;
using System;


using GooglePlayGames;
using BlackSurvival;

public class LobbySocialManager : MonoBehaviourInstance<LobbySocialManager>
{
    public delegate void UpdateSocialHandler(AuthProvider provider);
    /// <summary>
    /// Subscribers receive the current account's provider whenever UpdateUI runs.
    /// </summary>
    public event UpdateSocialHandler OnUpdateSocial;

    public bool IsBlockEventState = false;

    /// <summary>
    /// Confirmation code the user must type; 0 when none is pending, reset in Awake, UpdateUI and
    /// after a failed validation.
    /// </summary>
    private int randomCode;

    void UpdateSocial(AuthProvider provider)
    {
        if (OnUpdateSocial != null) {
            OnUpdateSocial(provider);
        }
    }

    void Awake()
    {
        randomCode = 0;
        this.IsBlockEventState = false;
    }

    /// <summary>
    /// Passes no lock object, so an overlay locked by another caller in LobbyUIManager is neither
    /// shown nor hidden here, while the flag still changes.
    /// </summary>
    void BlockingTouch(bool isBlockingOn)
    {
        this.IsBlockEventState = isBlockingOn;
        
        if (isBlockingOn) {
            MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOn();
        } else {
            MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOff();
        }
    }

    //계정 이동간 로그아웃시
    void WaitForSignOut(Action callback)
    {
        StartCoroutine(_WaitForSignOut(callback));
    }

    public void UpdateUI()
    {
        // Skipped without a Lobby instance, but the pending code is still cleared.
        if (Lobby.inst != null)
        {
            this.UpdateSocial(Lobby.inst.lobby.UserIdentity.authProvider);
        }

        this.randomCode = 0;
    }

    private IEnumerator _WaitForSignOut(Action callback) {
        BlockingTouch(true);
          
        // Sign-out is requested first, then the loop below polls until it takes effect.
        PlayGamesPlatform.Instance.SignOut();

        bool isSingIn = true;

        //게임센터의 경우 로그아웃시 지연시간이 있는 문제로, 기다리기.
        for (int i = 0; i < 60; ++i)
        {
            // Polls up to 60 times at 0.3 s, so at most 60 × 0.3 = 18 s; it exits early once the
            // platform reports not authenticated and continues after 18 s regardless.
            yield return new WaitForSeconds(0.3f);    //최대18초까지 기다림

            if (!PlayGamesPlatform.Instance.IsAuthenticated())
            {
                break;
            }
        }

        // Unblocks and refreshes before the callback, so a callback such as
        // StartAssignSocialAccount starts unblocked and blocks again itself.
        BlockingTouch(false);
        UpdateUI();

        if (callback != null) {
            callback();
        }
    }

    /// <summary>
    /// Exposes StartCoroutine so AuthTokenAcquirer can run its coroutines on this component through
    /// GameInitializeHelper_Delegate.
    /// </summary>
    public Coroutine CoroutineDelegate(IEnumerator enumerator)
    {
        return StartCoroutine(enumerator);
    }

    
    #region CONNECT SOCIAL
    //계정연결
    private bool IsConnectable()
    {
        // Matchmaking gets a visible alert, while an attempt during blocking is only logged.
        if (Lobby_Panel<Lobby_WaitingMatch>.Instance.IsWaiting())
        {
            PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("랭킹 대전을 찾는 중엔\\n이용할 수 없습니다."));
            return false;
        }
        if (this.IsBlockEventState)
        {
            ArchLogger.Debug("[계정연동 중] 취소방지 social");
            return false;
        }

        return true;
    }

    public void ConnectSocial()
    {
        if (IsConnectable() == false )
        {
            return;
        }

        GameInitializeHelper_Delegate helper_d = new GameInitializeHelper_Delegate(this.CoroutineDelegate);
        // Created before any confirmation, so the same acquirer is used after the sign-out wait.
        AuthTokenAcquirer auth = AuthTokenAcquirer.Create(GameInitializeEntry_Login.GetAuthProvider(), helper_d);

        //AuthProvider.NONE != csUserIdentity.authProvider 은, 구글플레이 계정으로, 한번이상 로그인한 경우.
        if (IsGuest() == false && auth.IsAuthenticated())
        {
            string title = LocalizationDB.Dynamic("알림");
            string message = LocalizationDB.Dynamic("새로운 계정으로 로그인하시겠습니까?");

            // Only after the user confirms does it sign out, wait, and then fetch a token for the
            // new sign-in; declining changes nothing.
            PopUpControl.inst.TwoButtonAlert(title, message, () => 
            {
                WaitForSignOut(() =>
                {
                    StartAssignSocialAccount(auth);
                });
            });
        }
        else
        {
            // Guests, or a platform not yet authenticated, go straight to fetching the token.
            StartAssignSocialAccount(auth);
        }
    }

    void StartAssignSocialAccount(AuthTokenAcquirer auth)
    {
        // Stays blocked until CheckEmail or an error path unblocks.
        BlockingTouch(true);

        auth.FetchToken((error, authProvider, token) =>
        {
            if (error != null)
            {
                BlockingTouch(false);
                PopupBuilder popup = new SimplePopup(ButtonCountType.TWO, PopupTitleType.ERROR,
                    LocalizationDB.Dynamic("계정 정보 요청 실패"),
                    LocalizationDB.Dynamic("연동이 실패했습니다.") + "\n" + LocalizationDB.Dynamic("재시도하려면 게임을 다시시작해주세요."),
                    "취소", "확인");


                // Cancel only closes the popup; confirm quits the application.
                PopUpControl.inst.Open(popup, () =>
                {
                    PopUpControl.inst.ClosePopUp();
                }, () =>
                {
                    GlobalData.Quit();
                });

                // The "CustomException2" label tells this failure apart from the ones logged in
                // RequestLogin.
                Singleton<ArchFabric>.inst.logCustomException("Social.RequestLogin.CustomException2",error);
                UpdateUI();

                ArchLogger.Error("[Social] {0}", error);
            }
            else
            {
                ArchLogger.Debug("[Lobby_Setting.GetIdToken] SUCCEUSS GetPlayerId =  {0}", token.GetPlayerId());
                // Blocking remains on into CheckEmail.
                CheckEmail(authProvider, token);
            }

        });
    }

    public void CheckEmail(AuthProvider provider, AuthToken token)
    {
        ArchLogger.Debug("[Lobby_Setting.CheckEmail] SUCCEUSS userNum =  {0} ", Lobby.inst.user.PlayUser.userNum);
        // Sends the current user number with the provider and token; the identity in the response
        // decides the branch.
        RequestDelegate.request<UserApi.LoginResult>(UserApi.checkServerEmail(provider, token, Lobby.inst.user.PlayUser.userNum), (err, res) =>
        {
            if (err != null)
            {
                BlockingTouch(false);
                ApiErrorHandler.Popup(ApiErrorHandler.MSG_NETWORK_ERROR, err.message, null);
                return;
            }

            if (IsGuest())  //게스자인경우
            {
                // An empty identity (null, userNum 0 or authProvider 0) means the sign-in owns no
                // account yet, so it links it by passing the guest's own user number; otherwise
                // the sign-in already has an account and the guest data would be replaced.
                if (res.userIdentity == null || res.userIdentity.userNum == 0 ||  res.userIdentity.authProvider == 0)
                {
                    RequestLogin(provider, Lobby.inst.user.PlayUser.userNum);
                }
                else
                {
                    //기기에서 사태정보를 지운다.
                    RemoveGuestData(provider);
                }
            }
            else
            {
                 /* 현재 계정에 계정연동이 없는 (기기)상태는 
                    미리 연동하는 절차가 이미 진행된다고 가정하기 때문에, 서버에서 정보가 없다면 오류로 처리합니다. */
                if (res.userIdentity == null || res.userIdentity.userNum == 0)
                {
                    // A non-guest whose sign-in has no server account stops here with an alert.
                    BlockingTouch(false);
                    string message = LocalizationDB.Dynamic("계정과 연동된 사용자 정보가 존재하지 않습니다.");
                    PopUpControl.inst.AlertNoCallback(message);
                }
                else
                {
                    RequestLogin(provider, 0);
                }
            }
        });
    }

    public void RemoveGuestData(AuthProvider provider)
    {
        // Unblocks so the user can answer the warning; blocking returns only after a correct code
        // in ValidationInitRandomCode.
        BlockingTouch(false);

        ArchLogger.Debug("[Lobby_Setting.RemoveGuestData] SUCCEUSS provider =  {0}", provider);

        PopUpControl.inst.CustomSimplePopup(ButtonCountType.TWO, PopupTitleType.DEFAULT,
            LocalizationDB.Dynamic("경고"), string.Format(LocalizationDB.Dynamic("새 진행상황을 불러오시겠습니까?\\n경고: 현재 게임의 진행 데이터를 잃게 됩니다.")), "예", "아니오",
         () =>
         {
             // Integer Range excludes the maximum, so the code is 1001 to 9998, drawn fresh each
             // time the warning is accepted.
             this.randomCode = UnityEngine.Random.Range(1001, 9999);
             PopUpControl.inst.RandomCodePopup(LocalizationDB.Dynamic("기존 데이터를 삭제합니다.\\n코드 번호를 입력하세요."), randomCode, "입력",  false,
           () =>
           {
               ValidationInitRandomCode(provider);
           });
         },
         () =>
         {
             // Declining signs the platform out again without a callback and refreshes the UI; the
             // guest account is left as is.
             WaitForSignOut(null);
         });
    }

    public void ValidationInitRandomCode(AuthProvider provider)
    {
        // Plain string comparison: code 4321 matches only the input "4321", so leading zeros or
        // spaces fail.
        if (PopUpControl.inst.GetInputValue().Equals(this.randomCode.ToString()))
        {
            ArchLogger.Debug("[Lobby_Setting.ValidationInitRandomCode] SUCCEUSS requestLogin =  {0}", provider);
            BlockingTouch(true);
            RequestLogin(provider, 0);
        }
        else
        {
            PopUpControl.inst.Error(LocalizationDB.Dynamic("실패"), LocalizationDB.Dynamic("코드 번호가 일치하지 않습니다."),
             () =>
             {
                 // After the error popup is dismissed the platform is signed out again.
                 WaitForSignOut(null);
             });

            // Clearing the code means the same input cannot be retried against it.
            this.randomCode = 0;
        }
    }

    /// <summary>
    /// 연동계정을 통한 로그인 요청을 시도합니다.
    /// </summary>
    /// <param name="provider">게임센터.구글플</param>
    /// <param name="userNum">0이면 서버 체크</param>

    public void RequestLogin(AuthProvider provider, long userNum)
    {   
        // Also reached from ValidationInitRandomCode, which already blocked; setting it again has
        // no further effect.
        BlockingTouch(true);

        //5. 연동정보 받아서 가져오기.
        GameInitializeHelper_Delegate helper_d = new GameInitializeHelper_Delegate(this.CoroutineDelegate);
        // Fetches a fresh token rather than reusing the one from CheckEmail; its error handling
        // mirrors StartAssignSocialAccount.
        AuthTokenAcquirer auth = AuthTokenAcquirer.Create(GameInitializeEntry_Login.GetAuthProvider(),helper_d);
        auth.FetchToken((error, authProvider , token) => {
            if (error != null)
            {
                BlockingTouch(false);
                PopupBuilder popup = new SimplePopup(ButtonCountType.TWO, PopupTitleType.ERROR,
                    LocalizationDB.Dynamic("계정 정보 요청 실패"),
                    LocalizationDB.Dynamic("연동이 실패했습니다.") + "\n" + LocalizationDB.Dynamic("재시도하려면 게임을 다시시작해주세요."),
                    "취소", "확인");


                PopUpControl.inst.Open(popup, () =>
                {
                    PopUpControl.inst.ClosePopUp();
                }, () =>
                {
                    GlobalData.Quit();
                });

                Singleton<ArchFabric>.inst.logCustomException("Social.RequestLogin.CustomException3",error);
                UpdateUI();
                ArchLogger.Error("[Social] {0}", error);
            }
            else
            {
                //4. 로그인 요청
                RequestDelegate.request(UserApi.authenticate(provider, token, userNum), false, (RequestDelegateError err, UserApi.LoginResult res) =>
                {
                    // On a failed login it logs only the token's attribute keys, never their
                    // values, records a failed login event, then unblocks and refreshes before the
                    // error popup.
                    if (err != null)
                    {
                        ArchLogger.Error("Login Failed");

                        foreach (KeyValuePair<string, object> attribute in token.GetAttributesMap())
                        {
                            ArchLogger.Error("[Token] {0}", attribute.Key);
                        }

                        ArchLogger.Log("[RequestLogin] Error: {0}", err.message);

                        Singleton<ArchFabric>.inst.logCustomException("Social.RequestLogin.CustomException", err.message);
                        Singleton<EventLogger>.inst.LogLogin(authProvider.ToString(), false, err.message);
                        
                        BlockingTouch(false);
                        UpdateUI();
                        ApiErrorHandler.Popup(ApiErrorHandler.MSG_NETWORK_ERROR, err.message, null);
                    }
                    else
                    {
                        BlockingTouch(false);
                        Singleton<EventLogger>.inst.LogLogin(authProvider.ToString(), true, string.Empty);
                        // A "BLOCK" status ends the flow with a help or quit choice, and no user
                        // number is saved.
                        if (res.userStatus != null && res.userStatus.Equals("BLOCK"))
                        {
                            PopUpControl.inst.CustomSimplePopup(ButtonCountType.TWO, PopupTitleType.ERROR,
                                LocalizationDB.Dynamic("정지 계정"), LocalizationDB.Dynamic("사용 정지된 아이디입니다."), "문의", "종료",
                                GlobalData.GoToWebHelpShift, Application.Quit);
                        }
                        else
                        {
                            ArchLogger.Log("[Lobby_Setting.RequestLogin] Success: SeveUserNum {0}", res.user.userNum);
                            // On success the encrypted user number is stored, the sign-in session
                            // flag is cleared, and after the alert the title scene loads so the
                            // game restarts under the linked account.
                            GlobalData.SaveEncryptedUserNum(res.encryptedUserNum);
                            GlobalData.isSigninSession = false;
                            PopUpControl.inst.Alert(LocalizationDB.Dynamic("계정 연동이 성공적으로 완료되었습니다.\\n게임을 재시작 합니다."), GlobalData.LoadTitleScene);
                        }
                    }
                });
            }
        });
    }

    #endregion

    #region CHECK GUEST
    //현재 게스트 상태인가?
    public bool IsGuest()
    {
        // Guest means provider NONE on the lobby's identity; needs Lobby.inst to be set.
        return Lobby.inst.lobby.UserIdentity.authProvider == AuthProvider.NONE;
    }
    #endregion

}
