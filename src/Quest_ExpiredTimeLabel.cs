/*
 * Expiry label for quests that turns its text red when little time is left.
 */
using System;
using UnityEngine;

/// <summary>
/// Lobby_Quest 의 ExpiredTimeLabel
/// </summary>
public class Quest_ExpiredTimeLabel : ExpiredTimeLabel
{
    const int DAILY_CHANGE_COLOR_MINUTES = 361;
    const int WEEKLY_CHANGE_COLOR_MINUTES = 1441;

    public QuestRenewalType RenewalType { get; set; }

    protected override void _Awake()
    {
        // Stops the base class colouring the time text, since ConvertTime handles the colour here.
        isUpdateTimeColor = false;
    }

    protected override void ConvertTime(string time, out string outTime)
    {
        // && binds tighter than ||, so each limit applies only to its own renewal type: daily at
        // 361 minutes or less, weekly at 1441 or less. The text is wrapped in an NGUI colour tag
        // with the value FF0000.
        if (RenewalType == QuestRenewalType.DAILY
            && remain_time.TotalMinutes <= DAILY_CHANGE_COLOR_MINUTES
            || RenewalType == QuestRenewalType.WEEKLY && remain_time.TotalMinutes <= WEEKLY_CHANGE_COLOR_MINUTES)
        {
            outTime = String.Format("[{1}]{0}[-]", time, "FF0000");
        }
        else
        {
            outTime = time;
        }
    }
}
