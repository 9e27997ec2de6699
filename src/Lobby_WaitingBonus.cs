/*
 * Gives a waiting-room bonus: once the timer has run 60 seconds, it asks the server for a reward.
 * The panel then slides down, shows the reward for 5 seconds and slides back up. StartTimer must
 * run first; it resets bonusCount and starts a check that runs every second. CheckBonusTime fires
 * a request only while bonusCount is 0, so one reward is granted per start. StopTimer cancels the
 * checks and slides the panel away. isRunningTimer and isDoingRequest guard against double starts
 * and overlapping requests.
 */
using BlackSurvival.Model;
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Lobyy_WaitRoom 의 대기 포인트 획득 컨트롤러
/// </summary>
public class Lobby_WaitingBonus : Lobby_Panel<Lobby_WaitingBonus> {

    public delegate void GetRewardsHandler(string desc, float showDuration);

    private const float Reward_Show_Duration = 5f;
    private const float Fist_Bonus_Time = 60f;
    private const float Check_Interval = 1f;	
	private const float Position_X_Lobby = 494.4f;
	private const float Position_Y_Lobby_DownPoint=465f;
	private const float Position_Y_Lobby_StartingPoint=527f;

    public event GetRewardsHandler OnUpdateReward;

    public UILabel rewardDesc;
    public UISprite rewardIcon;
    public Transform trans;
    public GameObject objButton;
    public GameObject objReward;

    /// <summary>
    /// Time since lastRewardTime, measured again on each check.
    /// </summary>
    private System.TimeSpan currentIntervalTime;
    private DateTime lastRewardTime;
    private int bonusCount;
    private bool isRunningTimer     = false;
    private bool isDoingRequest     = false;
	
	private Action<string, float> rewardCallback = null;

	/// <summary>
	/// 첫 보상을 받았는지 여부
	/// </summary>
	/// <value><c>true</c> if this instance is first reward; otherwise, <c>false</c>.</value>
	public bool IsFirstReward
	{
		get {
			if(bonusCount == 0)
				return true;
			return false;
		}
	}
	
    /// <summary>
    /// Ignored while a timer is already running, so the caller's rewardCallback is not replaced.
    /// </summary>
    public void StartTimer(DateTime? startTime, Action<string,float> rewardCallback)
    {
        ArchLogger.Debug("[Lobby_WaitingBonus] StartTimer");

        if (this.isRunningTimer)
        {
            ArchLogger.Error("[Lobby_WaitingBonus] StartTimer : already running timer / isRunningTimer =  {0}", this.isRunningTimer);
            return;
        }

        this.rewardCallback = rewardCallback;
        this.isRunningTimer = true;
        this.isDoingRequest = false;
        bonusCount = 0;
        RepeatingTime();
    }

    private void RepeatingTime()
    {
        // The 60 second count restarts from this moment.
        currentIntervalTime = TimeSpan.MinValue;
        lastRewardTime = DateTime.Now;
        InvokeRepeating("CheckBonusTime", 0f, Check_Interval);
    }

    public void StopTimer()
    {
        ArchLogger.Debug("[Lobby_WaitingBonus] StopTimer");

        CancelInvoke("CheckBonusTime");
        CloseButton();
        isRunningTimer = false;
		
		close();
    }

    /// <summary>
    /// Example: the timer started at 10:00:00 and a check at 10:01:00 sees 60 s with bonusCount 0,
    /// so it requests the bonus. After a success bonusCount is 1 and later checks do nothing.
    /// </summary>
    public void CheckBonusTime()
    {
        currentIntervalTime = DateTime.Now - lastRewardTime;

        if (bonusCount == 0 && currentIntervalTime.TotalSeconds >= Fist_Bonus_Time)
        {
            ArchLogger.Debug("[Lobby_WaitingBonus] this.currentIntervalTime = {0}",currentIntervalTime.TotalSeconds);
            currentIntervalTime = TimeSpan.MinValue;
            OnClickBonusButton();
        }
    }

    private void OpenButton()
    {
        CancelInvoke("CheckBonusTime");

        ArchLogger.Debug("[Lobby_WaitingBonus] : OpenButton  / count = {0}",bonusCount);
        objButton.SetActive(true);
        objReward.SetActive(false);

        MovePosition(true);
    }

    private void ShowReward(Goods goods)
    {
        ArchLogger.Debug("[Lobby_WaitingBonus] : ShowReward  / count = {0}", bonusCount);

        rewardIcon.spriteName = goods.GetSpriteName();
        rewardIcon.MakePixelPerfect();

        // Gem and gold icons are drawn at 0.45 scale and all other goods at full size. Enum.Parse
        // throws if an asset subType is not an AssetType name.
        if (goods.goodsType == GoodsType.ASSET)
        {
            switch (Enum.Parse(typeof(AssetType), goods.subType) as AssetType?)
            {
                case AssetType.GEM:
                case AssetType.GOLD:
                    rewardIcon.transform.localScale = Vector3.one * 0.45f;
                    break;

                default:
                    rewardIcon.transform.localScale = Vector3.one;
                    break;
            }
        }
        else
        {
            rewardIcon.transform.localScale = Vector3.one;
        }
        
        // The localized text is used as a format string whose single argument is "name amount".
        string rewDesc = string.Format(LocalizationDB.Dynamic("개 획득"), string.Format("{0} {1}",goods.GetName(),goods.amount));
        rewardDesc.text = rewDesc;

		if(rewardCallback != null)
			rewardCallback(rewDesc,Reward_Show_Duration);
        
		objButton.SetActive(false);
        objReward.SetActive(true);
		
		// StartCoroutine needs an active object, so an inactive panel skips the timed slide-up.
		if (this.isActiveAndEnabled)
			StartCoroutine("waitingClose");
    }

    private void MovePosition(bool isMoveDown)
    {
        ArchLogger.Debug("[Lobby_WaitingBonus] : MovePosision  / isMoveDown = {0} ", isMoveDown);
        float targetPosX  =0f;
        float targetPosY =0f;
        targetPosX = Position_X_Lobby;
        targetPosY = Position_Y_Lobby_DownPoint;
        if (isMoveDown)
        {
            // Down slides to the fixed lobby point. Up keeps the current x and returns to the
            // starting y. Both tweens take 0.3 s with pixel snapping and an overshoot of 3.
            trans.DOLocalMove(new Vector2(targetPosX, targetPosY), 0.3f, true).SetEase(Ease.OutBack, 3f);
        }
        else
        {
            trans.DOLocalMove(new Vector2(trans.localPosition.x, Position_Y_Lobby_StartingPoint), 0.3f, true).SetEase(Ease.InBack, 3f);
        }
    }

    IEnumerator waitingClose()
    {
        yield return new WaitForSeconds(Reward_Show_Duration);
        CloseButton();
    }

    /// <summary>
    /// Slides the panel up only while the timer runs. After StopTimer, isRunningTimer is already
    /// false by the time the coroutine calls this, so nothing moves.
    /// </summary>
    private void CloseButton()
    {
        if (!isRunningTimer)
        {
            ArchLogger.Debug("[Lobby_WaitingBonus] CloseButton : not working timer / isRunningTimer =  {0}", isRunningTimer);
            return;
        }

        ArchLogger.Debug("[Lobby_WaitingBonus] : CloseButton  / count = {0}", bonusCount);

        MovePosition(false);
    }

    public void OnClickBonusButton()
    {
        // Drops clicks and auto checks while a request is in flight.
        if (isDoingRequest) return;

        isDoingRequest = true;
		LobbyUIManager.inst.LoadingOn();

        Valvador.Http.HttpRequest request = UserApi.rankWaitingRoom(Lobby.inst.user.PlayUser.userNum, bonusCount);

        RequestDelegate.request<UserApi.RankBonusResult>(request,
            (RequestDelegateError err, UserApi.RankBonusResult res) =>
            {
				LobbyUIManager.inst.LoadingOff();
                isDoingRequest = false;

                if (err != null)
                {
					ArchLogger.Error(err.message);
					// On failure the 60 second wait starts over, so the automatic retry comes one
					// full interval later.
					lastRewardTime = DateTime.Now;
					return;
				}

                // The timer was stopped while the request was pending, so the user data is updated
                // but no reward is shown.
                if (!isRunningTimer)
                {
                    Lobby.inst.user.Update(res.user);
                    return;
                }

                ++bonusCount;
                ShowReward(res.goods);
                RepeatingTime();
                Lobby.inst.user.Update(res.user);
                MovePosition(true);
            });
    }
}
