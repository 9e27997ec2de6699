/*
 * Shows rewarded Unity Ads videos and turns a fully watched one into a stamina recovery request. A
 * lazily created singleton holds the Game ID and the ShowOptions. Play starts a coroutine that
 * initializes if needed, waits for readiness behind a loading overlay, then shows the ad.
 * HandleShowResult reacts to the outcome.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System.Collections;
using System.Collections.Generic;

public class AdManager : MonoBehaviour
{
    #region instance
    private static AdManager _inst = null;
    public static AdManager inst
    {
        get
        {
            if (_inst == null)
            {
                _inst = AdManager.Create();
            }
            return _inst;
        }
        private set { }
    }

    /// <summary>
    /// Prefers an instance already in the scene; otherwise it creates one on a new object that is
    /// kept across scene loads.
    /// </summary>
    private static AdManager Create()
    {
        _inst = FindObjectOfType(typeof(AdManager)) as AdManager;
        if (_inst == null)
        {
            GameObject container = new GameObject("AdManager");
            _inst = container.AddComponent<AdManager>();
            DontDestroyOnLoad(container);
        }
        return _inst;
    }
    #endregion instance

    private const string androidGameId = "YOUR_ANDROID_GAME_ID";
    private const string iosGameId = "YOUR_IOS_GAME_ID";

    private bool enableTestMode = false;

    /// <summary>
    /// A single 10-second budget shared by both waits in PlayAd.
    /// </summary>
    private const int waitSec = 10;

    private ShowOptions options;

    private string gameId;

    private const string zoneId = "rewardedVideoZone";

    #region Method
    /// <summary>
    /// Always uses the Android Game ID. Returns true only when it actually calls Initialize; an
    /// empty ID, an unsupported platform or an earlier initialization all return false.
    /// </summary>
    public bool Init()
    {
        gameId = AdManager.androidGameId;

        if (string.IsNullOrEmpty(this.gameId))
        {
            ArchLogger.Error("Failed to initialize Unity Ads. Game ID is null or empty.");
            return false;
        }
        else if (Advertisement.isSupported == false)
        {
            ArchLogger.Warning("Unable to initialize Unity Ads. Platform not supported.");
            return false;
        }
        else if (Advertisement.isInitialized == true)
        {
            ArchLogger.Log("Unity Ads is already initialized.");
            return false;
        }

        ArchLogger.Log(string.Format("Initialize Unity Ads using Game ID {0} with Test Mode {1}.", this.gameId, this.enableTestMode ? "enabled" : "disabled"));

        Advertisement.Initialize(gameId, this.enableTestMode);

        return true;
    }

    /// <summary>
    /// PlayAd calls this itself when the options are missing, so calling it first is optional.
    /// </summary>
    public void Fetch()
    {
        options = new ShowOptions { resultCallback = HandleShowResult };
    }

    private void HandleShowResult(ShowResult res)
    {
        switch (res)
        {
            // Only a completed view asks the lobby panel for recovery; a skipped video earns
            // nothing.
            case ShowResult.Finished:
                ArchLogger.Log("Video completed.");
                Lobby_Panel<LobbyCharacterDetail>.Instance.RequestAdsRecovery();
                break;
            case ShowResult.Skipped:
                ArchLogger.Warning("Video was skipped.");
                break;
            case ShowResult.Failed:
                ArchLogger.Error("Video failed to show.");
                PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("죄송합니다.\\n동영상 시청을 할 수 없습니다."));
                break;
        }
    }

    public void Play()
    {
        // The coroutine is started by its name, so the method must keep the name PlayAd.
        StartCoroutine("PlayAd");
    }

    private IEnumerator PlayAd()
    {
        MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOn(null, 0.5f);
        // This only logs a warning; the coroutine carries on and still tries to initialize.
        if (Advertisement.isSupported == false)
        {
            ArchLogger.Warning("Unable to initialize Unity Ads. Platform not supported.");
        }
        if (Advertisement.isInitialized == false)
        {
            Advertisement.Initialize(gameId, enableTestMode);
        }
        if (options == null || options.resultCallback == null)
        {
            Fetch();
        }

        // Unscaled time keeps the timeout running even when timeScale is zero. If initialization
        // takes 3 s, the ad gets the remaining 7 s to become ready.
        float elapsed = 0f;
        while (Advertisement.isInitialized == false && elapsed < waitSec)
        {
            elapsed += Time.unscaledDeltaTime;
            yield return new WaitForEndOfFrame();
        }
        while (Advertisement.IsReady(zoneId) == false && elapsed < waitSec)
        {
            elapsed += Time.unscaledDeltaTime;
            yield return new WaitForEndOfFrame();
        }
        MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOff(null);
        // Readiness is checked again after the loading overlay closes, so a timeout shows the
        // apology popup instead of the ad.
        if (Advertisement.IsReady(zoneId))
        {
            Advertisement.Show(zoneId, options);
        }
        else
        {
            PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("죄송합니다.\\n동영상 시청을 할 수 없습니다."));
        }
        yield return null;
    }
    #endregion Method

}
