/*
 * Shows one league's group of tutorial quests in the lobby growth list. UpdateView stores the
 * entry and league, sets the icon, the new marker and a "name (cleared/total)" caption. It then
 * refreshes the existing quest rows that match by quest progress id and creates a row under
 * questParent for each quest with no match. The other methods read back the stored entry and
 * league, so they rely on UpdateView having run with non-null data first.
 */
using System.Collections.Generic;
using UnityEngine;
using BlackSurvival.Model;

public class GrowthQuest : MonoBehaviour
{
    public UISprite leagueIcon;
    public UILabel desc;
    public UIWidget questParent;
    public GameObject newIcon;

    BlackSurvival.Model.LeagueTypeDetail leagueDetial;
    LobbyGrowthScrollView.TutorialQuestEntry questEntry;

    //내부 퀘스트 아이템
    float startingFaddingY = 50; // 시작 높이
    /// <summary>
    /// Vertical layout of the quest rows: the first row starts 50 below the parent, and each
    /// following row is offset by the row height (120) plus the gap (5).
    /// </summary>
    float faddingY = 5; //요소간 높이
    float questHeight = 120;
    /// <summary>
    /// Rows created by this view. Matching against this list is what keeps repeated UpdateView
    /// calls from creating duplicate rows.
    /// </summary>
    List<LobbyQuestItem> questItems = new List<LobbyQuestItem>();
    private void Awake()
    {
      
    }
    public void UpdateView(LobbyGrowthScrollView.TutorialQuestEntry data, GameObject lobbyQuestPrefab)
    {
        // Null data leaves every earlier field and row as it was.
        if (data == null) return;
        questEntry = data;
        leagueIcon.spriteName = data.leagueDetial.GetIconName();
        leagueDetial = data.leagueDetial;
        newIcon.SetActive(data.IsActveNewIcon());

        desc.text = $"{data.leagueDetial.GetLocalizationName()} ({data.GetClearedCount()}/{data.quests.Count})";
        for (int i = 0; i < data.quests.Count; i++)
        {
            QuestProgress quest = data.quests[i];
            bool matchFlag = false;
            // The loop does not stop at the first hit, so every row with the same progress id gets
            // updated.
            for (int j = 0; j < questItems.Count; j++)
            {
                //기존 퀘스트를 업데이트함
                if (questItems[j].IsSameQuest(quest.questProgressId))
                {
                    questItems[j].update(quest);
                    matchFlag = true;
                }
            }

            if (matchFlag == false)
            {
                //퀘스트를 새로 추가함
                int num = questParent.transform.childCount;
                var obj = NGUITools.AddChild(questParent.gameObject, lobbyQuestPrefab);

                // num is the child count before adding, so it counts every child of questParent.
                // For example, the third row (num 2) lands at y = -50 - (5*2 + 120*2) = -300.
                obj.transform.localPosition = new Vector3(0,  -startingFaddingY - ((faddingY * num) + (questHeight * num)));
                LobbyQuestItem item = obj.GetComponent<LobbyQuestItem>();
                obj.SetActive(true);
                item.update(quest);
                questItems.Add(item);
            }
        }
    }
    public bool IsSameLeague(BlackSurvival.Model.LeagueTypeDetail league)
    {
        // Compares with ==, so the result is false until UpdateView has stored a league.
        if (leagueDetial == league) return true;
        return false;
    }
    public bool IsAllClreared()
    {
        // Needs questEntry to be set by UpdateView; otherwise it dereferences null.
        return questEntry.IsAllClreared();
    }

    public bool IsAllRewarded()
    {
        return questEntry.IsAllRewarded();
    }
    public BlackSurvival.Model.LeagueTypeDetail GetLeagueDetail()
    {
        return leagueDetial;
    }
    public LobbyGrowthScrollView.TutorialQuestEntry GetTutorialEntry()
    {
        return questEntry;
    }
}
