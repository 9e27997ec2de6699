/*
 * Shows the player's own mini league card and drives its single button, which either joins a group
 * or claims a reward. UpdateMyRank sets isEnterable and isExistReward from the league data, and
 * OnClickReward reads them to choose JoinGroup, TakeReward or nothing. Both server calls pass the
 * returned league to the lobby event manager and only log errors.
 */
using UnityEngine;
using Valvador.Http;

public class MiniLeagueMyRank : MonoBehaviour
{
    [SerializeField]
    public UISprite tierIcon;

    [SerializeField]
    public UISprite rewardButton; // Button Enable GrayScale 처리.

    [SerializeField]
    public UILabel tierDesc;

    [SerializeField]
    public UILabel myRankDesc;

    [SerializeField]
    public UILabel rewardDesc;

    [SerializeField]
    public GameObject tooltip;

    /// <summary>
    /// Set by UpdateMyRank; at most one is true, and both false means the button does nothing.
    /// </summary>
    bool isExistReward = false;
    bool isEnterable = false;

    void Awake()
    {
    }

    public void UpdateMyRank(MiniLeague miniLeague)
    {
        // Not joined: the button shows the join label, stays ungreyed and makes the next click
        // join, and the tooltip is hidden.
        if (miniLeague == null || miniLeague.leagueUser.groupId == null)
        {
            rewardDesc.text = LocalizationDB.Dynamic("참가하기");
            tierDesc.text = string.Empty;
            myRankDesc.text = LocalizationDB.Dynamic("실험체 소집중");
            rewardButton.GrayScale(false);

            isEnterable = true;
            isExistReward = false;
            tooltip.SetActive(false);
            return;
        }

        MiniLeagueTier tier = miniLeague.group.tier;
        int rank = miniLeague.myEntry.rank;
        int point = miniLeague.myEntry.point;
        this.isExistReward = miniLeague.group.IsExistReward();

        ArchLogger.DebugHighlight("[MiniLeagueMyRank.UpdateMyRank] isExistReward = " + isExistReward);
        ArchLogger.DebugHighlight("[MiniLeagueMyRank.UpdateMyRank] tier = " + tier.ToString() + " / rank = " + rank + " / point = " + point);

        tooltip.SetActive(true);
        isEnterable = false;
        rewardDesc.text = LocalizationDB.Dynamic("보상받기");
        UpdateRewardButton(isExistReward);
        tierIcon.spriteName = tier.GetSpriteName();
        tierDesc.text = tier.GetStepDesc();
        // For example rank 3 with 120 points gives the localized label, " : ", the localized rank
        // format filled with 3, then " (120)".
        myRankDesc.text = LocalizationDB.Dynamic("내 순위")
            + " : " + LocalizationDB.StringFormat("{0}위", rank)
            + string.Format(" ({0})", point);
    }

    /// <summary>
    /// Joining takes priority over claiming; a joined player with no reward gets no action.
    /// </summary>
    public void OnClickReward()
    {
        if (isEnterable)
        {
            JoinGroup();
            return;
        }

        if (isExistReward)
        {
            TakeReward();
        }
    }

    private void UpdateRewardButton(bool isEnable)
    {
        // Button Enable GrayScale 처리.
        rewardButton.GrayScale(!isEnable);
    }

    private void JoinGroup()
    {
        MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOn();

        HttpRequest request = MiniLeagueApi.Join();
        RequestDelegate.request<MiniLeagueApi.JoinResult>(request, (err, res) =>
        {
            MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOff();

            if (err != null)
            {
                ArchLogger.Error(err.message);
                return;
            }

            // The alert is raised before the event manager receives the updated league.
            PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("모의실험에 참가하였습니다."));
            Lobby.inst.eventManager.UpdateMiniLeague(res.miniLeague);
        });
    }

    private void TakeReward()
    {
        MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOn();

        HttpRequest request = MiniLeagueApi.TakeReward();
        RequestDelegate.request<MiniLeagueApi.TakeRewardResult>(request, (err, res) =>
        {
            MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOff();

            if (err != null)
            {
                ArchLogger.Error(err.message);
                return;
            }

            Lobby.inst.eventManager.UpdateMiniLeague(res.miniLeague);

            // The league is updated even when no reward came back; only the popup is skipped.
            if (res.reward == null)
            {
                return;
            }

            // The message fills the localized template with the reward name and its amount in the
            // reward's own format, then passes through Korean.ReplaceJosa.
            PopUpControl.inst.RewardPopup(LocalizationDB.Dynamic("알림"),
                Korean.ReplaceJosa(
                    LocalizationDB.StringFormat("상품을받았습니다", string.Format("{0} {1}", res.reward.GetName(), string.Format(res.reward.GetAmountFmt(), res.reward.amount)))),
                res.reward.GetSpriteAtlas(), res.reward.GetSpriteName());
        });
    }
}
