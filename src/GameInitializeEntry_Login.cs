/*
 * Signs the player in during startup and lets the next initialization step run only when the
 * account can be used. TryLogin first tries the stored encrypted user number. When there is none,
 * or the server rejects it, BeginAuthenticate asks CheckIfOldGuest whether the old account was a
 * guest, fetches a guest or Google token, and RequestLogin exchanges that token for a login
 * result. Both successful paths end in ProcessLoginResult, which sets the session header, then
 * either stops on maintenance or a blocked account, or initializes Lobby and calls Done. Other
 * request errors retry through DelayCall instead of showing an error.
 */
using UnityEngine;

using System;
using System.Linq;
using System.Text;

using DG.Tweening;
using BlackSurvival.Model;



public class GameInitializeEntry_Login : GameInitializeEntryBase
{
    static EventDelegate.Callback checkCompleteCallback = null;
    static EventDelegate.Callback checkFailCallback = null;
    static EventDelegate.Callback checkQuitCallback = null;
    static EventDelegate.Callback checkRetryCallback = null;
    static EventDelegate.Callback notCompleteCallback = null;
    static EventDelegate.Callback notCompleteQuitCallback = null;
    static EventDelegate.Callback notCompleteRetryCallback = null;

    public GameInitializeEntry_Login()
    {
        // The title shown on the progress display while this step runs, passed through
        // LocalizationDB.Dynamic for the current language.
        title = LocalizationDB.Dynamic("사용자 정보를 확인중입니다.");
    }

	/// <summary>
	/// Always returns GOOGLE. TryLogin compares a stored identity against it to decide whether to
	/// refresh the social token, and BeginAuthenticate uses it for every non-guest account.
	/// </summary>
	public static AuthProvider GetAuthProvider()
	{
		return AuthProvider.GOOGLE;
	}

    public override void Start()
    {
      TryLogin();
    }

    private void CheckIfOldGuest(System.Action<bool> cb)
    {
      // A stored user number of 0 means there is no earlier account to check, so the callback gets
      // false without a request.
      int userNum = GlobalData.GetUserNum();
      if (userNum == 0)
      {
        cb(false);
        return;
      }

      progress.SetDebugMsg("Check OB");
      RequestDelegate.request<UserApi.LoginResult>(UserApi.checkUserNum(userNum), false, delegate(RequestDelegateError err, UserApi.LoginResult res)
      {
        // Both a success and a response the server rejected clear the stored number, so a later
        // call finds 0 and answers false without asking again.
        if(err == null || err.type == RequestDelegateErrorType.FAILED_RESPONSE)
        {
          GlobalData.RemoveUserNum();
        }
        // Any error restarts the whole login through TryLogin instead of calling cb, so the
        // pending BeginAuthenticate continuation is dropped.
        if(err != null)
        {
          progress.SetSubTitle(LocalizationDB.Dynamic("재시도중. 네트워크 연결을 확인해주세요."));
          DelayCall(TryLogin, 1);
          return;
        }
        progress.SetSubTitle(string.Empty);
        progress.SetDebugMsg("Check OB Done");
        // Only an identity whose provider is NONE counts as a guest; a missing identity or any
        // social provider gives false.
        if(res.userIdentity != null && res.userIdentity.authProvider == AuthProvider.NONE)
        {
          cb(true);
        }
        else
        {
          cb(false);
        }
      });
    }

    void ShowServerMaintainancePopup(string timeMsg)
    {
      string titleString = LocalizationDB.Dynamic("점검안내");
      string descString = LocalizationDB.Dynamic("서버 점검이 진행중입니다.");
      // Both layouts end in quitting. The Korean popup has one button, and both of its handlers
      // are QuitApplication. The other popup adds a first button that calls GotoCummunityAndQuit.
      if(LocalizationDB.language == SupportLanguage.Korean)
      {
        PopUpControl.inst.CustomImagePopup(
          ButtonCountType.ONE
          , PopupTitleType.DEFAULT
          , titleString
          , timeMsg
          , descString
          , ImageAtlasType.TITLE
          , "Common_Notice", "확인", "확인", GameUtil.QuitApplication, GameUtil.QuitApplication);
      }
      else
      {
        PopUpControl.inst.Open(new ImagePopup(ButtonCountType.TWO, PopupTitleType.DEFAULT
        , titleString
        , timeMsg
        , descString
        , ImageAtlasType.TITLE, "Common_Notice", "네이버카페", "확인"), GameUtil.GotoCummunityAndQuit, GameUtil.QuitApplication);
      }
    }

    protected virtual void TryLogin()
    {
      // Progress goes from 5 here to 6 after RequestLogin succeeds, and to 7 once
      // ProcessLoginResult finishes.
      progress.SetProgressValue(5f);
      progress.SetDebugMsg("Login");
      
      ArchLogger.Log("[GameInitializeEntry_Login] Try Login");
      string encryptedUserNum = GlobalData.GetEncryptedUserNum();
      // No saved encrypted number means this device has no earlier login, so the flow goes
      // straight to token authentication.
      if(string.IsNullOrEmpty(encryptedUserNum))
      {
        ArchLogger.Log("[GameInitializeEntry_Login] New User");
        BeginAuthenticate();
        return;
      }
      else
      {
        progress.SetDebugMsg("Start Login T1");
        RequestDelegate.request<UserApi.LoginResult>(UserApi.login(encryptedUserNum), false, delegate(RequestDelegateError err, UserApi.LoginResult res)
        {
          if(err != null)
          {
            progress.SetDebugMsg("Login T1 Failed");
            // These two server answers mean the saved key cannot be used, so the flow falls back
            // to fresh authentication instead of retrying the same key.
            if(err.type == RequestDelegateErrorType.FAILED_RESPONSE && err.errorType == ErrorType.USER_KEY_DECRYPT_FAILED)
            {
              ArchLogger.Log("[GameInitializeEntry_Login] Decrypted Failed from Server");
              BeginAuthenticate();
              return;
            }
            else if (err.type == RequestDelegateErrorType.FAILED_RESPONSE && err.errorType == ErrorType.USER_MACHINE_NUM_NOT_MATCH)
            {
              ArchLogger.Log("[GameInitializeEntry_Login] MachineNum Not Matched");
              BeginAuthenticate();
              return;
            }
            // Every other error logs a failed login and retries this method after a delay of 1
            // through DelayCall.
            progress.SetSubTitle(LocalizationDB.Dynamic("재시도중. 네트워크 연결을 확인해주세요."));
            Singleton<EventLogger>.inst.LogLogin("EncryptedKey", false, string.Empty);
            DelayCall(TryLogin, 1);
            return;
          }
          progress.SetSubTitle(string.Empty);
          progress.SetDebugMsg("Login T1 Success");
          Singleton<EventLogger>.inst.LogLogin("EncryptedKey", true, string.Empty);
          // When the stored identity uses the same provider as GetAuthProvider, the social session
          // is authenticated first. Its result is ignored, and ProcessLoginResult runs on success
          // or failure alike.
          if(res.userIdentity != null && res.userIdentity.authProvider == GetAuthProvider())
          {
            AuthTokenAcquirer token = AuthTokenAcquirer.Create(GetAuthProvider(), helper);
            token.Authenticate(delegate(bool success, string errorMessage)
            {
              ProcessLoginResult(res);
            });
          }
          else
          {
            ProcessLoginResult(res);
          }
        });
      }    
    }

    void BeginAuthenticate()
    {
      progress.SetDebugMsg("Login Success");

      CheckIfOldGuest(delegate(bool isGuest)
      {
        ArchLogger.Debug("Login.isGuest: {0}", isGuest);
        
        ArchLogger.Log("[GameInitializeEntry_Login] BeginAuthenticate");
        AuthTokenAcquirer acquirer = null;
        // A guest gets a token acquirer for AuthProvider.NONE; everyone else gets one for
        // GetAuthProvider's provider.
        if(isGuest)
        {
          acquirer = AuthTokenAcquirer.Create(AuthProvider.NONE, helper);
        }
        else
        {
          acquirer = AuthTokenAcquirer.Create(GetAuthProvider(), helper);
        }
        progress.SetDebugMsg("Fetch Token");
        acquirer.FetchToken(delegate(string error, AuthProvider authProvider, AuthToken token)
        {
          // A non-empty error means the token fetch failed. The popup offers a guest login with a
          // new guest token and user number 0, or quitting through GlobalData.Quit.
          if(!string.IsNullOrEmpty(error))
          {
            Singleton<EventLogger>.inst.LogSignUp(authProvider.ToString(), false, error);
            PopUpControl.inst.Open(
              new SimplePopup(ButtonCountType.TWO, PopupTitleType.ERROR
              , LocalizationDB.Dynamic("계정 정보 요청 실패")
              , LocalizationDB.Dynamic("소셜 로그인에 실패했습니다.") + "\n" + LocalizationDB.Dynamic("재시도하려면 게임을 다시시작해주세요.")
              , "게스트 로그인", "확인")
            , delegate() { RequestLogin(AuthProvider.NONE, new AuthToken_Guest(), 0); }, delegate() { GlobalData.Quit(); });
          }
          else
          {
              progress.SetDebugMsg("Fetch Token Done");
              ArchLogger.Log("[GameInitializeEntry_Login] AuthTokenCallback {0}: {1}", authProvider, token.GetPlayerId());
              Singleton<EventLogger>.inst.LogSignUp(authProvider.ToString(), true, string.Empty);
              RequestLogin(authProvider, token, 0);
          }
        });
      });
    }

    /// <summary>
    /// Exchanges a provider token for a login result. On error it logs, records
    /// USER_IDENTIFY_FAILED as a failed login, and reruns BeginAuthenticate after a delay of 1,
    /// which repeats the guest check and the token fetch. Both callers shown pass 0 for userNum.
    /// </summary>
    protected void RequestLogin(AuthProvider authProvider, AuthToken token, long userNum)
    {
      progress.SetDebugMsg("Login T2");
      RequestDelegate.request<UserApi.LoginResult>(UserApi.authenticate(authProvider, token, userNum), false, delegate(RequestDelegateError err, UserApi.LoginResult res)
      {
        if(err != null)
        {
          progress.SetDebugMsg("Login T2 Failed");
          ArchLogger.Log("[GameInitializeEntry_Login] Error: {0}", err.message);
          Singleton<ArchFabric>.inst.logCustomException("LoginError", err.message);
          progress.SetSubTitle(LocalizationDB.Dynamic("재시도중. 네트워크 연결을 확인해주세요."));
          if(err.type == RequestDelegateErrorType.FAILED_RESPONSE && err.errorType == ErrorType.USER_IDENTIFY_FAILED)
          {
            Singleton<EventLogger>.inst.LogLogin(authProvider.ToString(), false, err.message);
          }
          DelayCall(BeginAuthenticate, 1);
          return;
        }
        
        progress.SetSubTitle(string.Empty);
        progress.SetProgressValue(6f);
        progress.SetDebugMsg("Login T2 Success");
        Singleton<EventLogger>.inst.LogLogin(authProvider.ToString(), true, string.Empty);
        com.adjust.sdk.Adjust.trackEvent("ADJUST_EVENT_TOKEN");
        // Saving the encrypted number lets the next TryLogin take the stored-key path instead of
        // authenticating again.
        GlobalData.SaveEncryptedUserNum(res.encryptedUserNum);
        ProcessLoginResult(res);
      });
    }

    void ProcessLoginResult(UserApi.LoginResult res)
    {
      progress.SetSubTitle(string.Empty);
      progress.SetDebugMsg("Login Finalize");

      // The session header is set before any branch, so it is already in place when the flow stops
      // at the maintenance or block popup.
      ApiRequestHandler.InitSessionHeader(res.session.shardNum, res.session.sessionKey);

      // The maintenance and block branches both return without calling Done, so the initialization
      // sequence does not move past this step.
      if(res.serverCheck)
      {
        ShowServerMaintainancePopup(res.GetTimeMsg());
        return;
      }

      else if (res.userStatus != null && res.userStatus.Equals("BLOCK"))
      {
        StringBuilder sb = new StringBuilder();
        sb.Append(LocalizationDB.Dynamic("사용 정지된 아이디입니다."));

        // The end time is appended only when it is now or later in local time; a restriction that
        // has already ended shows the message alone.
        if(res.userRestrictionEndDtm.CompareTo(DateTime.Now) >= 0){
          sb.AppendFormat("\n ~ {0}", res.userRestrictionEndDtm );
        }

        PopUpControl.inst.Open(new SimplePopup(ButtonCountType.TWO, PopupTitleType.ERROR
        , LocalizationDB.Dynamic("정지 계정")
        , sb.ToString()
        , "문의", "종료"), GlobalData.GoToWebHelpShift, GameUtil.QuitApplication);
      }

      else
      {
        ArchLogger.Log("[SceneTitle.RequestLogin] Success: SeveUserNum {0}", res.user.userNum);
        ArchLogger.DebugHighlight(res.userIdentity.authProvider.ToString());
        // Lobby.Init has to run before the next log line, because that line reads Lobby.inst.user.
        Lobby.Init(res.userIdentity, res.user);
		ArchLogger.Log("[GameInitializeEntry_LobbyApi] user.activeCharacterNum: {0}", Lobby.inst.user.GetActiveCharacterNum());

        // Only this branch marks the session as signed in and calls Done, which lets the sequence
        // advance.
        GlobalData.isSigninSession = true;
        progress.SetProgressValue(7f);

        Done();
      }
    }
}
