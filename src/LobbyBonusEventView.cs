/*
 * Shows the lobby's active bonus reward events as pooled entries in an NGUI table. The table is
 * rebuilt whenever the lobby event manager raises its bonus-event update. UpdateBonuses clears
 * every pooled entry and sorts the events by begin time. It then fills a recycled or newly spawned
 * entry for each unexpired event, tagging it with a running order number, and sorts the table on
 * that number. A coroutine, restarted on enable and after each update, clears pooled entries once
 * a second as they expire, and the shared selectedBonus field lets a second tap on the same entry
 * hide the tooltip.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class LobbyBonusEventView : MonoBehaviour
{
    public GameObject bonusPrefab;
    public UITable table;
    public LobbyBonusEventTooltip tooltip;
    /// <summary>
    /// Entries are never removed from the pool, only cleared and reused, so its count only grows to
    /// the largest number of events shown at once.
    /// </summary>
    public List<LobbyBonusEventEntry> bonusPool = new List<LobbyBonusEventEntry>();

    /// <summary>
    /// Target of the last tooltip shown; the next tap compares against it to decide between hiding
    /// and showing.
    /// </summary>
    private GameObject selectedBonus;
    private IEnumerator coExpiredBonus;
    private void Awake()
    {
        // StartCheckExpiredBounus stops and nulls this field before starting, so it always runs a
        // freshly built iterator rather than this one.
        coExpiredBonus = CheckExpiredBonus();
    }

    private void OnEnable()
    {
        // Subscribed only while enabled, so updates raised while the view is disabled are not
        // received.
        Lobby.inst.eventManager.OnUpdateBonusEvents += UpdateBonuses;
        StartCheckExpiredBounus();
    }

    private void OnDisable()
    {
        Lobby.inst.eventManager.OnUpdateBonusEvents -= UpdateBonuses;
        StopCheckExpiredBounus();
    }

    private void StopCheckExpiredBounus()
    {
        if (coExpiredBonus != null)
        {
            StopCoroutine(coExpiredBonus);
            coExpiredBonus = null;
        }
    }

    private void StartCheckExpiredBounus()
    {
        // Stopping first nulls the field, so the check below always builds a new iterator; a
        // finished IEnumerator cannot be resumed by StartCoroutine.
        StopCheckExpiredBounus();
        if (coExpiredBonus == null)
        {
            coExpiredBonus = CheckExpiredBonus();
        }
        StartCoroutine(coExpiredBonus);
    }

    public void UpdateBonuses(List<BonusRewardEvent> events)
    {
        ArchLogger.DebugHighlight("[LobbyBonusEventView] UpdateBonuses");
        // Clearing comes before the empty check, so a null or empty list leaves no entries shown.
        bonusPool.ForEach(x => x.Clear());

        if (events == null || events.Count <= 0)
        {
            ArchLogger.DebugHighlight("[LobbyBonusEventView] events is null or empty");
            return;
        }
        // Sorts the caller's list in place, ascending by beginDtm, so the event that begins
        // earliest gets order 1.
        events.Sort((a, b) =>
        {
            if (a.beginDtm > b.beginDtm) return 1;
            else if (a.beginDtm < b.beginDtm) return -1;
            else return 0;
        });

        // If the tooltip is visible and the same entry is tapped again, it is hidden. Otherwise
        // the selection moves to the tapped entry and the tooltip is shown for it. While the
        // tooltip is hidden, any tap shows it.
        Action<BonusRewardEvent, GameObject, Vector2> showTooltip = (bonusEvent, target, tooltipPosition) =>
        {
            if (tooltip.isActiveAndEnabled)
            {
                if (selectedBonus != null && selectedBonus == target)
                {
                    tooltip.Hide();
                }
                else
                {
                    selectedBonus = target;
                    tooltip.ShowTooltip(bonusEvent.GetDesc(), target, tooltipPosition);
                }
            }
            else
            {
                selectedBonus = target;
                tooltip.ShowTooltip(bonusEvent.GetDesc(), target, tooltipPosition);
            }
        };
        int order = 0;
        foreach (var e in events)
        {
            if (e.IsExpired())
            {
                ArchLogger.DebugHighlight("[LobbyBonusEventView] UpdateBonuses // IsExpired = true // " + e.GetDesc());
                continue;
            }

            // Order counts only unexpired events, so numbers stay contiguous: for events A
            // (expired), B and C, B gets 1 and C gets 2.
            order++;
            var childEntry = GetPoolPrefab();
            childEntry.UpdateBonus(e, showTooltip).SetOrder(order);
        }

        table.sorting = UITable.Sorting.Custom;
        // The comparer maps each child transform back to its pooled entry through GetOrder and
        // compares their order numbers.
        table.onCustomSort = (Transform x, Transform y) =>
        {
            var xOrder = GetOrder(x);
            var yOrder = GetOrder(y);
            return xOrder.GetOrder().CompareTo(yOrder.GetOrder());
        };
        table.Reposition();

        // The expiry loop exits when the pool is empty, so it is restarted here to watch the
        // entries just filled.
        StartCheckExpiredBounus();
    }

    IBonusOrder GetOrder(Transform trans)
    {
        // Linear search over the pool by transform; a child that is not in the pool is logged and
        // yields null.
        var entry = bonusPool.Find(x => x.transform == trans);
        if (entry != null)
        {
            return entry;
        }
        else
        {
            ArchLogger.Error("[MiniLeaguePlayerList.GetOrder] is not found / IMiniLeagueOrder ");
        }

        return null;
    }

    IEnumerator CheckExpiredBonus()
    {
        // Runs until the view is disabled or the pool is empty, waiting one second before each
        // check.
        while (isActiveAndEnabled && bonusPool.Count > 0)
        {
            yield return new WaitForSeconds(1.0f);

            List<LobbyBonusEventEntry> expiredEvents = bonusPool.FindAll(x => x.IsExpired());
            if (expiredEvents != null && expiredEvents.Count > 0)
            {
                ArchLogger.DebugHighlight("[LobbyBonusEventView.CheckExpiredBonus] expired event clear! count = " + expiredEvents.Count);
                // Expired entries are cleared in place; the table is not repositioned here.
                expiredEvents.ForEach(x => x.Clear());
            }
        }
    }

    LobbyBonusEventEntry GetPoolPrefab()
    {
        // Reuses the first pooled entry whose IsDirty is false; otherwise it spawns bonusPrefab
        // under the table and adds its LobbyBonusEventEntry to the pool.
        var result = bonusPool.Find(x => x.IsDirty() == false);
        if (result == null)
        {
            var childInstance = NGUITools.AddChild(table.gameObject, bonusPrefab);
            var scriptInstance = childInstance.GetComponent<LobbyBonusEventEntry>();
            bonusPool.Add(scriptInstance);

            return scriptInstance;
        }

        return result;
    }

    /// <summary>
    /// Contract used by the table's custom sort; GetOrder returns pooled entries through it.
    /// </summary>
    public interface IBonusOrder
    {
        void SetOrder(int order);
        int GetOrder();
        void Clear();
    }

}
