/*
 * Shows progress for one quest renewal type: a new icon driven by the lobby's clear flags, and
 * either a complete mark or a completed/total count from the quest manager. It refreshes on enable
 * and whenever the lobby raises its quest-check event.
 */
using BlackSurvival.Model;

using UnityEngine;

public class QuestCheck : MonoBehaviour
{
    [SerializeField]
    public QuestRenewalType type;

    private GameObject newIcon;
    private GameObject complete;

    private UILabel count_label;

    private void Awake()
    {
        count_label = GameUtil.Bind<UILabel>(transform, "Count_Label");
        newIcon = transform.Find("NewIcon").gameObject;
        complete = transform.Find("CompleteMark").gameObject;

        // The subscription is made once in Awake and removed only in OnDestroy, so the handler
        // keeps running while the object is inactive.
        Lobby.inst.eventManager.OnQuestCheck += OnQuestCheck;
    }

    private void OnEnable()
    {
        OnQuestCheck();
    }

    private void OnDestroy()
    {
        if(Lobby.inst != null)
            Lobby.inst.eventManager.OnQuestCheck -= OnQuestCheck;
    }

    private void OnQuestCheck()
    {
        switch (type)
        {
            case QuestRenewalType.DAILY:
                newIcon.SetActive(Lobby.inst.lobby.DailyQuestClear);
                break;
            case QuestRenewalType.WEEKLY:
                newIcon.SetActive(Lobby.inst.lobby.WeeklyQuestClear);
                break;
            case QuestRenewalType.TUTORIAL:
                newIcon.SetActive(Lobby.inst.lobby.TutorialQuestClear);
                break;
            // Any other renewal type hides the new icon.
            default:
                newIcon.SetActive(false);
                break;
        }

        if (LobbyQuestManager.inst.questComplete(type)) // 전부 클리어 했을 때
        {
            complete.SetActive(true);
            count_label.text = string.Empty;
        }
        else
        {
            complete.SetActive(false);
            // With 2 of 5 quests done, for example, the label reads "2 / 5".
            count_label.text = string.Format("{0} / {1}", LobbyQuestManager.inst.completeQuestCount(type), LobbyQuestManager.inst.totalQuestCount(type));
        }
    }
}
