/*
 * Switches a guide between its reward and tier panels, and allows the reward panel only for a user
 * who has joined a league group.
 */
using UnityEngine;

public class MiniLeagueGuide : MonoBehaviour
{
    [SerializeField] public MiniLeagueRewardGuide reward;
    [SerializeField] public MiniLeagueTierGuide tier;
    [SerializeField] public UISprite rewardButton; // Button Enable GrayScale 처리.

    bool isActiveRewardGuide = false;

    void Awake()
    {
        tier.Init();
    }

    /// <summary>
    /// A user counts as joined when miniLeague, its leagueUser and groupId are all non-null; joined
    /// users open on the reward panel, others on the tier panel.
    /// </summary>
    public void UpdateGuide(MiniLeague miniLeague)
    {
        // 보상 가이드 비활성화 처리.
        bool isJoinEvent = (miniLeague != null
            && miniLeague.leagueUser != null
            && miniLeague.leagueUser.groupId != null);
        UpdateRewardButton(isJoinEvent);

        reward.UpdateReward(miniLeague);

        if (isJoinEvent)
        {
            OnClickReward();
        }
        else
        {
            OnClickTier();
        }
    }

    /// <summary>
    /// Records whether the reward tab may open, which OnClickReward checks.
    /// </summary>
    private void UpdateRewardButton(bool isEnable)
    {
        isActiveRewardGuide = isEnable;
        // Button Enable GrayScale 처리.
        rewardButton.GrayScale(!isEnable);
    }

    public void OnClickReward()
    {
        // Ignored until UpdateGuide has enabled the reward tab.
        if (!isActiveRewardGuide)
            return;

        reward.gameObject.SetActive(true);
        tier.gameObject.SetActive(false);
    }

    public void OnClickTier()
    {
        reward.gameObject.SetActive(false);
        tier.gameObject.SetActive(true);
    }
}
