/*
 * Runs the matchmaking wait panel. OnStartWaiting records the start time, plays the matching
 * sounds and animation, and schedules SetWaitTime every second. SetWaitTime updates an elapsed
 * timer and, for modes with a waiting bonus, shows a hint after 30 seconds. A found match goes
 * through OnSuccessMatching, which closes panels and opens the waiting room countdown. Cancelling
 * goes through a confirmation popup, then the matching socket's exit, OnDisableObjects and a gem
 * refund. Each of these transitions logs an error and returns when isWaiting is in the wrong
 * state.
 */
using BlackSurvival.Model;
using Valvador.Http;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Lobby_WaitingMatch : Lobby_Panel<Lobby_WaitingMatch>
{
    private bool isWaiting = false;

    public UILabel desc;
    public UILabel timeDesc;
    public GameObject anim;
    public UILabel matchingIconLabel;
    public MatchingAnimaton matchingAnimaton;
    public TweenAlpha ainmTween;

    private const float CHECK_TIME_UNIT = 1f;
    private const float FIRST_REWARD_DESC_TIME = 30f; // sec

    /// <summary>
    /// Stays null until the first OnStartWaiting; SetWaitTime reads .Value, so it relies on being
    /// scheduled only from there.
    /// </summary>
    private DateTime? waitStartTime;
    private TimeSpan waitingTime;
    private PlayMode playMode;

    private bool isShownFirstDesc = false;

    protected override void _Awake()
    {
        SetOption(Options.Closable);
    }

    //Getter Setter func
    public bool IsWaiting()
    {
        return isWaiting;
    }

    public void SetWaitTime()
    {
        waitingTime = DateTime.Now - waitStartTime.Value;

        // Only the Minutes and Seconds parts are shown, so a wait of 1 hour 2 minutes 5 seconds
        // displays as "02 : 05".
        timeDesc.text = string.Format("{0} : {1}", waitingTime.Minutes.ToString("D2"), waitingTime.Seconds.ToString("D2"));

        // The hint appears at most once per wait. OnStartWaiting resets isShownFirstDesc, and the
        // flag is set here or by ShowRewardDesc, so a bonus that arrives first suppresses the
        // hint.
        if(PlayModeExtension.IsExsitWaitingBonus(playMode) && !isShownFirstDesc && waitingTime.TotalSeconds >= FIRST_REWARD_DESC_TIME)
        {
            isShownFirstDesc = true;
            SetDesc(LocalizationDB.Dynamic("1분 내 대전을 찾지 못하면 대기시간 보너스를 드려요!"));
        }
    }

    public void ShowRewardDesc(string desc, float duration)
    {
        // Setting the flag keeps SetWaitTime from later replacing this reward text with the
        // 30-second hint.
        isShownFirstDesc = true;
        SetDesc("[FF0000FF][b]" + LocalizationDB.Dynamic("대기 시간 보너스 도착") + "[/b][-]" + "\n" + desc);

        // StartCoroutine needs an active object; when the panel is inactive the reward text stays
        // and is never reverted.
        if (isActiveAndEnabled)
        {
            StartCoroutine(WaitRewardDesc(duration, () =>
            {
                // After duration seconds, the text returns to the standard searching message for
                // the current mode.
                SetDesc(LocalizationDB.StringFormat("{0}을 찾고 있습니다.", new object[] { playMode.GetName() }));
            }));
        }
        else
        {
            ArchLogger.Warning("[Lobby_Waiting_Match.ShowRewardDesc] mono not active");
        }
    }

    private IEnumerator WaitRewardDesc(float duration, Action onFinishCallback)
    {
        yield return new WaitForSeconds(duration);

        onFinishCallback?.Invoke();
    }

    private void SetDesc(string desc)
    {
        this.desc.text = desc;
    }

    public void OnStartWaiting(PlayMode playMode)
    {
        if (isWaiting)
        {
            ArchLogger.Error("[Lobby_WaitingMatch] OnStartWaiting : isWaiting = true");

            return;
        }

        ArchLogger.Debug("[Lobby_WaitingMatch] OnStartWaiting : " + playMode.GetName());

        waitStartTime = DateTime.Now;
        this.playMode = playMode;

        SetDesc(LocalizationDB.StringFormat("{0}을 찾고 있습니다.", new object[] { this.playMode.GetName() }));
        // InvokeRepeating finds the method by name and calls it immediately, then once per second;
        // both CancelInvoke calls must use the same name to stop it.
        InvokeRepeating("SetWaitTime", 0f, CHECK_TIME_UNIT);

        SoundManager.Instance.GetVoice().PlaySoundVoice_Character(Lobby.inst.lobby.EnterCharacter.characterClass, SoundTotalSituation.ABILLITY);
        SoundManager.Instance.GetFx().PlaySoundBGM(SoundBGMType.Rank);

        isShownFirstDesc = false;
        isWaiting = true;
        Lobby.inst.lobby.IsMatcing = true;

        anim.SetActive(true);
        matchingIconLabel.text = LocalizationDB.StringFormat("매칭시작", new object[] { playMode.GetName() });
        // The icon tween's completion starts the matching animation, so that animation plays after
        // the fade-in.
        ainmTween.SetOnFinished(matchingAnimaton.StartAnim);
        ainmTween.PlayForward();
    }

    public void OnSuccessMatching()
    {
        ArchLogger.DebugHighlight("[Lobby_WaitingMatch] OnSuccessMatching");

        if(!isWaiting)
        {
            ArchLogger.Error("[Lobby_WaitingMatch] OnSuccessMatching : isWaiting = false");

            return;
        }

        if (GlobalData.GetMatchingVibration())
            GlobalData.Vibrate();

        Lobby_MainMenu.inst.CloseContainers();

        LobbyPanelManager.inst.closeAll();
        Lobby_WaitingBonus.Instance.StopTimer();

        // Stops the elapsed timer before the panels switch to the waiting room countdown.
        CancelInvoke("SetWaitTime");

        LobbyWaitingRoom.inst.open();
        LobbyWaitingRoom.inst.Status = Wait_Room_Status.COUNT_DOWN;

        isWaiting = false;

        ainmTween.ResetToBeginning();
        anim.SetActive(false);
        ArchLogger.Debug("[Lobby_WaitingMatch] OnSuccessMatching");
    }

    public void OnDisableObjects()
    {
        ArchLogger.Debug("[Lobby_WaitingMatch] CancelMatching");

        if (!isWaiting)
        {
            ArchLogger.Error("[Lobby_WaitingMatch] CancelMatching : isWaiting = false");

            return;
        }

        SoundManager.Instance.GetFx().PlaySoundBGM(SoundBGMType.Lobby);

        Lobby_WaitingBonus.Instance.StopTimer();

        CancelInvoke("SetWaitTime");

        isWaiting = false;
        Lobby.inst.lobby.IsMatcing = false;

        ainmTween.ResetToBeginning();
        anim.SetActive(false);

        // Refreshes the asset display from the current user after the wait is torn down.
        Lobby.inst.user.UpdateAsset(Lobby.inst.user.PlayUser);

        close();
    }

    public void CancelMatch()
    {
        if(MatchingSocket.inst != null)
        {
            // Once the socket exit completes, the wait is torn down and the supply box and booster
            // purchase prices are added back as gems, followed by a second asset refresh.
            MatchingSocket.inst.ExitMatching(() =>
            {
                OnDisableObjects();

                int returnGem = Lobby.inst.lobby.SupplyBoxPurchasePrice + Lobby.inst.lobby.BossterPurchasePrice;

                Lobby.inst.user.PlayUser.gem += returnGem;
                Lobby.inst.user.UpdateAsset(Lobby.inst.user.PlayUser);
            });
        }
        else
        {
            // Without a matching socket, only the running-battle check is sent; its response only
            // hides the loading indicator and, on error, logs it.
            CheckServerMatchingStatus();
        }
    }

    private void CheckServerMatchingStatus()
    {
        LobbyUIManager.inst.LoadingOn(null, 0.5f);

        HttpRequest request = LobbyApi.checkRunningBattle();

        RequestDelegate.request<object>(request, delegate (RequestDelegateError err, object res)
        {
            LobbyUIManager.inst.LoadingOff(null);

            if (err != null)
            {
                ArchLogger.Error(err.message);

                return;
            }
        });
    }

    public void ShowBlockingPopUp()
    {
        PopUpControl.inst.Warning(LocalizationDB.StringFormat("{0}을 찾는 중엔\\n이용할 수 없습니다.", new object[] { playMode.GetName() }));
    }

    public void OnClickWaitingMatch(GameObject go)
    {
        // Dispatches on go.name.GetLastIndexString(); only "Close" is handled.
        switch (go.name.GetLastIndexString())
        {
            case "Close":
                OnClickStopWaitingMatching();
                break;
        }
    }

    public void OnClickStopWaitingMatching()
    {
        ArchLogger.DebugHighlight("[Lobby_WaitingMatch.OnClickWaitingMatch] close ");

        // The confirmation is not shown while another popup is open; confirming calls CancelMatch,
        // and the other button has no handler.
        if (!PopUpControl.inst.IsOpen())
        {
            PopUpControl.inst.TwoButtonAlert(LocalizationDB.Dynamic("나가기"), LocalizationDB.StringFormat("{0} 대기열에서\\n나갈까요?", new object[] { playMode.GetName() }),
                delegate () { CancelMatch(); }, null);
        }
    }
}
