/*
 * Builds the mini league ranking table from pooled rows, grouping players by their status within
 * the group's tier. UpdatePlayers clears the pools, sorts entries by rank, and for each status
 * adds a status bar followed by that status's players, each with an order key. A custom UITable
 * sort then lays out children by those keys, using GetOrder to map each child back to its pooled
 * component.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MiniLeaguePlayerList : MonoBehaviour
{
    /// <summary>
    /// Shared by player rows and status bars so the table sort can compare either kind by its order
    /// key.
    /// </summary>
    public interface IMiniLeagueOrder
    {
        void SetOrder(int order);
        int GetOrder();
        void Clear();
    }

    public GameObject playerPrefab;
    public GameObject statusBarPrefab;
    public UITable table;

    private List<MiniLeaguePlayerEntry> playerPool = new List<MiniLeaguePlayerEntry>();
    private List<MiniLeaguePlayerStatusBar> statusPool = new List<MiniLeaguePlayerStatusBar>();

    void Awake()
    {
    }

    public void UpdatePlayers(MiniLeague miniLeague)
    {
        Clear();

        if (miniLeague == null)
        {
            return;
        }

        MiniLeagueTier tier = miniLeague.group.tier;
        List<MiniLeagueEntry> entries = miniLeague.entries;
        if (entries == null || entries.Count <= 0)
        {
            ArchLogger.Error("[MiniLeaguePlayerList.UpdatePlayers] entries is null");
            return;
        }

        // Sorts the league's own list in place.
        entries.Sort((x, y) => { return x.rank.CompareTo(y.rank); });
        int order = 0;
        foreach (MiniLeagueStatus status in Enum.GetValues(typeof(MiniLeagueStatus)))
        {
            if (status == MiniLeagueStatus.NONE)
            {
                continue;
            }

            // The bar's key is the status's int value and each player's key adds the player's
            // 1-based position in the full rank-sorted list; status 10 with players at positions 2
            // and 4 gives keys 10, 12 and 14. Groups stay apart only while consecutive status
            // values differ by more than the entry count.
            order = (int)status;
            bool isStatusBar = false;
            int subOrder = order;
            foreach (MiniLeagueEntry entry in entries)
            {
                subOrder++;
                if (status == entry.GetMiniLeagueStatus(tier))
                {
                    if (!isStatusBar)
                    {
                        GetPlayerStatusPoolPrefab().UpdateStatus(status).SetOrder(order);
                        isStatusBar = true;
                    }

                    // The row counts as the player's own when its nickname equals myEntry's
                    // nickname.
                    GetPlayerPoolPrefab().UpdateEnty(miniLeague.myEntry.nickname.Equals(entry.nickname), entry).SetOrder(subOrder);
                }
            }
        }

        table.sorting = UITable.Sorting.Custom;
        // Every table child must come from one of the pools, since GetOrder returns null for any
        // other.
        table.onCustomSort = (Transform x, Transform y) =>
        {
            IMiniLeagueOrder overlapX = GetOrder(x);
            IMiniLeagueOrder overlapY = GetOrder(y);
            return overlapX.GetOrder().CompareTo(overlapY.GetOrder());
        };

        table.Reposition();
    }

    private IMiniLeagueOrder GetOrder(Transform trans)
    {
        MiniLeaguePlayerEntry entry = playerPool.Find(x => x.transform == trans);
        if (entry != null)
        { return entry; }

        MiniLeaguePlayerStatusBar status = statusPool.Find(x => x.transform == trans);
        if (status != null)
        { return status; }

        ArchLogger.Error("[MiniLeaguePlayerList.GetOrder] is not found / IMiniLeagueOrder ");
        return null;
    }

    /// <summary>
    /// Reuses the first row not in use, otherwise instantiates playerPrefab under the table and
    /// adds it, so the pool only grows.
    /// </summary>
    private MiniLeaguePlayerEntry GetPlayerPoolPrefab()
    {
        MiniLeaguePlayerEntry trunk = playerPool.Find(x => (x.IsDirty() == false));
        if (trunk == null)
        {
            GameObject instance = NGUITools.AddChild(table.gameObject, playerPrefab);
            MiniLeaguePlayerEntry component = instance.GetComponent<MiniLeaguePlayerEntry>();
            playerPool.Add(component);
            return component;
        }
        else
        {
            return trunk;
        }
    }

    private MiniLeaguePlayerStatusBar GetPlayerStatusPoolPrefab()
    {
        MiniLeaguePlayerStatusBar trunk = statusPool.Find(x => (x.IsDirty() == false));
        if (trunk == null)
        {
            GameObject instance = NGUITools.AddChild(table.gameObject, statusBarPrefab);
            MiniLeaguePlayerStatusBar component = instance.GetComponent<MiniLeaguePlayerStatusBar>();
            statusPool.Add(component);
            return component;
        }
        else
        {
            return trunk;
        }
    }

    /// <summary>
    /// Frees and hides every pooled object; nothing is destroyed.
    /// </summary>
    private void Clear()
    {
        playerPool.ForEach(x => x.Clear());
        statusPool.ForEach(x => x.Clear());
    }
}
