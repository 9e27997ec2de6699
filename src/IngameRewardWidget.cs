/*
 * Base for reward panels: it owns a pool of entry rows, lends clean rows by group and title flag
 * to the subclass's Init, and plays them in animation order. Show runs each row's first pass in
 * turn, then ShowBoster runs the boost pass for boosted rows. Skip ends all animation and shows
 * the final values.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Collections;

public abstract class IngameRewardWidget : MonoBehaviour
{
    public List<IngameRewardEntry> rewards;

    private static Comparison<IngameRewardEntry> bhv;

    public abstract void Init(bool isScenario, bool isWin, BlackSurvival.Model.BattleResult result);
	
	/// <summary>
	/// Sorts the pool in place by ascending animation order; List.Sort is not stable, so rows with
	/// equal order may trade places.
	/// </summary>
	private void Sort()
	{
		rewards.Sort(
			delegate (IngameRewardEntry a, IngameRewardEntry b)
			{
				if(a.GetAniOrder() > b.GetAniOrder() )
				{
					return (1);
				}
				else if (a.GetAniOrder() < b.GetAniOrder())
				{
					return (-1);
				}
				else
				{
					return (0);
				}
			}
		);
	}

    public IEnumerator Show()
    {
		Sort();

        foreach (var reward in rewards)
        {
			ArchLogger.DebugHighlight("[Show : get order id] " + reward.GetAniOrder());
            // Yielding the row's enumerator lets Unity run it to completion before the next row
            // starts.
            yield return reward.Show();
        }
    }

	public IEnumerator ShowBoster()
	{
		Sort();

        foreach (var reward in rewards)
		{
			if (reward.GetBoosterIconType() != BoosterIconType.NONE)
			{
				ArchLogger.DebugHighlight("[ShowBoster : get order id] " + reward.GetAniOrder());
				yield return reward.ShowBoost(reward.GetBoosterIconType());
			}

			// Every row, boosted or not, adds at least one end-of-frame wait.
			yield return new WaitForEndOfFrame();
		}
	}

    /// <summary>
    /// Returns the first clean row in the group, title rows included, which is why callers claim
    /// the title first. Gauge requests only accept rows with a bar. Logs and returns null when no
    /// row fits.
    /// </summary>
    protected IngameRewardEntry GetEmptyRewardEntry(RewardEntryType rewardType, int groupNumber = 0)
    {
        foreach (var entry in this.rewards)
        {
            if (entry.IsDirty() == true) continue;

			if (entry.GetGroupNumber() != groupNumber) continue;

            if (rewardType == RewardEntryType.Gage)
            {
                if (entry.IsGageBar() == true)
                    return entry;
            }
            else
            {
                return entry;
            }
        }

        ArchLogger.Error("[IngameRewardWidget.GetEmptyRewardEntry] entry is null");
        return null;
    }


	/// <summary>
	/// Same search, limited to rows flagged as group titles in the inspector.
	/// </summary>
	protected IngameRewardEntry GetGroupTitleEntry(RewardEntryType rewardType, int groupNumber)
    {
        foreach (var entry in this.rewards)
        {
            if (entry.IsDirty() == true) continue;

			if (entry.IsGroubTitle() == false) continue;

			if (entry.GetGroupNumber() != groupNumber) continue;

			if (rewardType == RewardEntryType.Gage)
            {
                if (entry.IsGageBar() == true)
                    return entry;
            }
            else
            {
                return entry;
            }
        }

        ArchLogger.Error("[IngameRewardWidget.GetGroupTitleEntry] entry is null");
        return null;
    }

    /// <summary>
    /// Makes every row clean and hidden so the next Init can claim them again.
    /// </summary>
    protected void Clear()
    {
		foreach(var entry in rewards)
        {
            entry.Clear();
        }
    }

	public void Skip()
	{
		// Stops the widget's sequencing coroutines; each row's Skip stops its own scramble.
		this.StopAllCoroutines();
		foreach(var reward in rewards)
		{
			reward.Skip();
		}
	}
}
