/*
 * Shows daily mission completion in the lobby. LobbyDailyMissions sends each mission's cleared
 * flag to the entry whose missionType matches, and that entry swaps its clear icon and outline and
 * dims its icon.
 */
using System.Collections.Generic;
using UnityEngine;

public class LobbyDailyMissionEntry : MonoBehaviour
{
    public DailyMissionType missionType;
    public GameObject clearIcon;
    public GameObject outLine;
    public UISprite missionIcon;

    private void Awake()
    {

    }

    /// <summary>
    /// A cleared entry shows the clear icon, hides the outline and tints the icon grey
    /// (120,120,120); an uncleared entry does the reverse and uses full white.
    /// </summary>
    public void SetClear(bool isClear)
    {
        clearIcon.SetActive(isClear);
        outLine.SetActive(!isClear);

        if(isClear)
            missionIcon.color = new Color32(120, 120, 120, 255);
        else
            missionIcon.color = new Color32(255, 255, 255, 255);
    }
}

public class LobbyDailyMissions : MonoBehaviour
{
    public List<LobbyDailyMissionEntry> entries;

    private void Awake()
    {

    }

    public void UpdateView(bool isTodayWin, bool isTodayHighRank)
    {
        UpdateByType(DailyMissionType.TodayWin, isTodayWin);
        UpdateByType(DailyMissionType.TodayHighRank, isTodayHighRank);
        // First login is passed as cleared on every call.
        UpdateByType(DailyMissionType.TodayFirstLogin, true);
    }

    private void UpdateByType(DailyMissionType missionType, bool isClear)
    {
        // Find returns the first matching entry; when none matches, an error is logged and nothing
        // changes.
        LobbyDailyMissionEntry entry = entries.Find(x => x.missionType == missionType);

        if(entry != null)
        {
            entry.SetClear(isClear);
        }
        else
        {
            ArchLogger.Error("[LobbyDailyMission.UpdateByType] entry is null");
        }
    }
}
