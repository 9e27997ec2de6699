/*
 * Signs in through Google Play Games and turns the session into a server auth code.
 * FetchTokenInternal authenticates first, then FetchTokenId requests the code and calls Finish
 * with either an error or a token. The GlobalData flag behind IsFaieldGooglePlus is shared state:
 * a failed sign-in sets it, and the next constructor passes it into the client configuration. The
 * next successful sign-in clears it but still finishes with an error.
 */
using System;
using System.Collections.Generic;
using GooglePlayGames;
using UnityEngine;

public class AuthTokenAcquirer_GooglePlayServerAuth : AuthTokenAcquirer
{
    public GameInitializeHelper helper;

    /// <summary>
    /// Activate must follow InitializeInstance so that the configured platform is the one
    /// Social.localUser signs in through. The flag read here is passed straight to Build.
    /// </summary>
    public AuthTokenAcquirer_GooglePlayServerAuth(GameInitializeHelper helper) : base(AuthProvider.GOOGLE)
	{
        this.helper = helper;
        var isRequiedGooglePuls = GlobalData.IsFaieldGooglePlus();

        ArchLogger.Log("[AuthTokenAcquirer_GooglePlayServerAuth] START::::::::::::::isRequiedGooglePuls = " + isRequiedGooglePuls);
        GooglePlayGames.BasicApi.PlayGamesClientConfiguration config = new GooglePlayGames.BasicApi.PlayGamesClientConfiguration.
            Builder().
            Build(isRequiedGooglePuls);
        
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();
    }

    public override bool IsAuthenticated()
    {
        return PlayGamesPlatform.Instance.IsAuthenticated();
    }

    /// <summary>
    /// Signs out, then runs the callback at once if one is given.
    /// </summary>
    private void WaitForSignOut(Action callback)
    {
        PlayGamesPlatform.Instance.SignOut();

        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// A null callback returns before any sign-in is attempted. If the player is already
    /// authenticated, success is reported without prompting. Any failure message from the platform
    /// is replaced by a fixed one.
    /// </summary>
    protected override void AuthenticateInternal(AuthenticateCallback callback)
    {
        ArchLogger.Log("[AuthTokenAcquirer_GooglePlayServerAuth] AuthenticateInternal");
        if (callback == null)
        {
            return;
        }

 
        if (IsAuthenticated())
        {
            callback.Invoke(true, string.Empty);
            return;
        }

        Action<bool, string> authenticateCallback = delegate(bool success, string msg)
        {
            ArchLogger.Log("[AuthTokenAcquirer_GooglePlayServerAuth] AuthenticateInternal :: SUCCESS = {0} / msg = {1}", success, msg);

            if (success)
            {
                callback.Invoke(true, string.Empty);
            }
            else
            {
                callback.Invoke(false, "failed to authenticate");
            }
        };

        Social.localUser.Authenticate(authenticateCallback);
    }

    protected override void FetchTokenInternal()
    {
        ArchLogger.Log("[AuthTokenAcquirer_GooglePlayServerAuth] FetchTokenInternal");
        // Authentication runs on every fetch, so an existing session goes straight on to
        // requesting the code.
        AuthenticateInternal((bool success, String error) =>
        {
            if (success == false)
            {
				ArchLogger.Log("[AuthTokenAcquirer_GooglePlayServerAuth] FetchTokenInternal : SetFaieldGooglePlus = true");
                GlobalData.SetFaieldGooglePlus(true);
                Finish(error, null);
                return;
            }

            FetchTokenId();
        });
    }


    private void FetchTokenId()
    {
        ArchLogger.Log("[AuthTokenAcquirer_GooglePlayServerAuth] AuthenticateInternal SUCCESS :: GlobalData.IsFaieldGooglePlus() = " + GlobalData.IsFaieldGooglePlus());

        // Example: sign-in fails and the flag becomes true. The next fetch signs in, sees the
        // flag, clears it and finishes with an error. Only the fetch after that requests a code.
        if (GlobalData.IsFaieldGooglePlus())
        {
            GlobalData.SetFaieldGooglePlus(false);
            Finish("removed googlePlus", null);
            return;
        }
        // A non-success status or an empty code ends the fetch with an error; only a non-empty
        // code yields a token.
        PlayGamesPlatform.Instance.GetServerAuthCode(delegate (GooglePlayGames.BasicApi.CommonStatusCodes statusCodes, string serverAuthCode)
        {
            ArchLogger.Log("[AuthTokenAcquirer_GooglePlayServerAuth]GetServerAuthCode() :: CommonStatusCodes = {0}", statusCodes.ToString());
            if (statusCodes != GooglePlayGames.BasicApi.CommonStatusCodes.Success)
            {
                Finish(statusCodes.ToString(), null);
                return;
            }
            if (string.IsNullOrEmpty(serverAuthCode))
            {
                Finish("serverAuthCode is empty", null);
                return;
            }


            ArchLogger.Debug("[AuthTokenAcquirer_GooglePlayServerAuth] serverAuthCode received");

            Finish(null, new AuthToken_GooglePlayServerAuth(serverAuthCode));
            return;
        });
    }

    /// <summary>
    /// The player ID is always empty. The server auth code, held in idToken, is the only attribute
    /// and is sent as authorizationCode.
    /// </summary>
    public class AuthToken_GooglePlayServerAuth : AuthToken
    {
        public readonly string idToken;

        public AuthToken_GooglePlayServerAuth(string idToken)
        {
            this.idToken = idToken;
        }

        public string GetPlayerId()
        {
            return string.Empty;
        }

        public Dictionary<string, object> GetAttributesMap()
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("authorizationCode", idToken);
            return dict;
        }
    }
}
