/*
 * Shows quest progress as one GrowthQuest block per league in an NGUI table. UpdateView groups the
 * progress entries by the league named in each quest's target and sorts the groups by enum value.
 * It then hands each group to a GrowthQuest view, reusing views made by earlier calls and creating
 * new ones from the prefab only for leagues not yet shown. Finally it lays the table out again and
 * resets the scroll position.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BlackSurvival.Model;

public class LobbyGrowthScrollView : MonoBehaviour
{
    /// <summary>
    /// One league's group of quest progress entries, with the summary checks that GrowthQuest
    /// reads.
    /// </summary>
    public class TutorialQuestEntry
    {
        public LeagueTypeDetail leagueDetial;
        public List<QuestProgress> quests = new List<QuestProgress>();

        public bool IsActveNewIcon()
        {
            return quests.Exists(x => x.IsComplete);
        }

        public int GetClearedCount()
        {
            return quests.FindAll(x => x.cleared).Count;
        }

        public bool IsAllClreared()
        {
            // An empty list counts as all cleared, since TrueForAll returns true when there are no
            // elements; the same holds for IsAllRewarded.
            return quests.TrueForAll(x => x.cleared);
        }

        public bool IsAllRewarded()
        {
            return quests.TrueForAll(x => x.rewarded);
        }
    }

    public GameObject growthQuestPrefab;
    public GameObject lobbyQuestPrefab;
    public UIScrollView scrollView;
    public UITable table;

    private List<GrowthQuest> growthQuests = new List<GrowthQuest>();

    public void UpdateView(List<QuestProgress> questProgresses)
    {
        List<TutorialQuestEntry> entries = new List<TutorialQuestEntry>();
        foreach (var progress in questProgresses)
        {
            QuestData questData = GameDB.quest.Find(progress.questId);
            // Progress whose quest id isn't in GameDB.quest is dropped.
            if (questData == null)
            {
                continue;
            }

            LeagueTypeDetail league;
            // The target is matched by its enum name; a target with no LeagueTypeDetail of that
            // name falls into the NONE group.
            if (!Enum.TryParse(questData.questTarget.ToString(), out league))
            {
                league = LeagueTypeDetail.NONE;
            }

            TutorialQuestEntry entry = entries.Find(x => x.leagueDetial == league);
            if (entry == null)
            {
                entry = new TutorialQuestEntry();
                entry.leagueDetial = league;
                entries.Add(entry);
            }
            entry.quests.Add(progress);
        }
        entries.Sort((a, b) => ((int)a.leagueDetial).CompareTo((int)b.leagueDetial));

        foreach (var entry in entries)
        {
            GrowthQuest growthQuest = growthQuests.Find(x => x.IsSameLeague(entry.leagueDetial));
            if (growthQuest == null)
            {
                var obj = NGUITools.AddChild(table.gameObject, growthQuestPrefab);
                obj.SetActive(true);
                growthQuest = obj.GetComponent<GrowthQuest>();
                growthQuests.Add(growthQuest);
            }
            growthQuest.UpdateView(entry, lobbyQuestPrefab);
        }

        // Runs after every view is updated, so the layout includes blocks added in this call.
        table.Reposition();
        scrollView.ResetPosition();
    }
}
