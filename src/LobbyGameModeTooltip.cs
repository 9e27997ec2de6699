/*
 * Builds the game-mode tooltip from a fixed set of pre-placed entry widgets. SetSummary hides
 * every entry and collects SummaryEntry descriptions for the mode. For normal matching, it adds
 * one entry per league difficulty, an extra reward line in herbivore leagues that have a second
 * difficulty, and a note for free-trial characters. SortEntries then stacks the entries downward
 * and resizes the background to fit. Other modes produce no entries, so SortEntries logs an error
 * and everything stays hidden.
 */
using System.Collections.Generic;

using BlackSurvival.Model;
using UnityEngine;

public class LobbyGameModeTooltip : MonoBehaviour
{
    public LobbyGameModeTootipEntry[] summaries;
    public UISprite background;
    public Transform transSummaries;

    /// <summary>
    /// Gap above each entry, and also the upward offset given to the entry container.
    /// </summary>
    const float Entry_Margin_Y = 25f;

    void Awake()
    {
        if (summaries == null || summaries.Length < 1)
        {
            ArchLogger.Error("[SetSummary] does not exist summaries");
        }
    }

    /// <summary>
    /// Hiding every widget first keeps widgets beyond the new entry count hidden.
    /// </summary>
    void Init()
    {
        for (int i = 0; i < summaries.Length; i++)
        {
            summaries[i].gameObject.SetActive(false);
        }
    }

    public void SetSummary(PlayMode mode, League league, bool isFreeTrial)
    {
        Init();

        List<LobbyGameModeTootipEntry.SummaryEntry> entries = new List<LobbyGameModeTootipEntry.SummaryEntry>();

        switch (mode)
        {
            case PlayMode.NORMAL_MATCHING:
                {
                    NormalMatchingMode[] difficulties = league.GetDifficulty();
                    if (difficulties == null || difficulties.Length < 1)
                    {
                        ArchLogger.Error("[SetSummary] does not exist difficulties");
                        // Returning here skips SortEntries, so all entries stay hidden and the
                        // background keeps its previous size.
                        return;
                    }

                    // Entries follow the array order returned by the league.
                    for (int i = 0; i < difficulties.Length; i++)
                    {
                        NormalMatchingMode difficulty = difficulties[i];
                        entries.Add(new LobbyGameModeTootipEntry.SummaryEntry()
                        {
                            entryType = LobbyGameModeTootipEntry.SummaryEntryType.Mode,
                            mainText = string.Format("{0}: {1}", difficulty.GetName(), difficulty.GetModeDesc()),
                            subText = difficulty.GetLeagueDesc(),
                            topMarginY = Entry_Margin_Y
                        });
                    }

                    if (league.IsHerbivoreLeague() && difficulties.Length > 1)
                    {
                        // The reward line names the second difficulty; its {1} argument is a hex
                        // color placed inside NGUI [rrggbb]...[-] tags around the percentages.
                        NormalMatchingMode subDifficulty = difficulties[1];
                        entries.Add(new LobbyGameModeTootipEntry.SummaryEntry()
                        {
                            entryType = LobbyGameModeTootipEntry.SummaryEntryType.Reward,
                            mainText = LocalizationDB.StringFormat("{0} 입장시\\n금화 [{1}]50%[-] 추가 지급\\n경험치 [{1}]30%[-] 추가 지급", subDifficulty.GetName(), "eb3d3e"),
                            subText = string.Empty,
                            topMarginY = Entry_Margin_Y
                        });
                    }

                    if (isFreeTrial)
                    {
                        entries.Add(new LobbyGameModeTootipEntry.SummaryEntry()
                        {
                            entryType = LobbyGameModeTootipEntry.SummaryEntryType.Noraml,
                            mainText = LocalizationDB.Dynamic("무료 체험 캐릭터는\\n최고등급으로 출전됩니다."),
                            subText = string.Empty,
                            topMarginY = Entry_Margin_Y
                        });
                    }

                    break;
                }
            default:
                {
                    break;
                }
        }

        SortEntries(entries);
    }

    void SortEntries(List<LobbyGameModeTootipEntry.SummaryEntry> entries)
    {
        if (entries == null || entries.Count < 1)
        {
            ArchLogger.Error("[SortEntries] does not exist entries");
            return;
        }

        float position = 0;
        int index = entries == null ? 0 : entries.Count;
        // Entries beyond the widget count are dropped: 5 entries with 4 widgets show only the
        // first 4.
        index = Mathf.Min(index, summaries.Length);

        for (int i = 0; i < index; i++)
        {
            // Position runs negative. Each entry moves down by its margin, is placed, and then
            // moves down by the height SetText returns. For heights 40 and 30 with margin 25, the
            // entries are placed at -25 and -90, and the position ends at -120.
            position -= entries[i].topMarginY;
            summaries[i].gameObject.SetActive(true);
            summaries[i].SetPosition(position);
            position -= summaries[i].SetText(entries[i].entryType, entries[i].mainText, entries[i].subText);
        }

        // Adds 25 of padding to the stacked height, so the example above gives a background height
        // of 145.
        int height = (int)Mathf.Abs(position) + 25;
        background.SetDimensions(background.width, height);
        // Shifting the container up by one margin cancels the first entry's top margin, so the
        // first entry sits at the container's origin.
        transSummaries.localPosition = new Vector3(transSummaries.localPosition.x, Entry_Margin_Y);
    }
}
