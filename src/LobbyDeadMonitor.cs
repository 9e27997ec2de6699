/*
 * Watches the lobby's entered character while it is dead and flips it back to NORMAL when its
 * recovery time runs out. Each enter-character event cancels any running wait. If
 * character.deadTime is still after DateTime.Now, it starts a coroutine that waits
 * toNormalRemainSeconds and then raises enter-character again, which re-runs this check.
 */
using System;
using System.Collections;

using BlackSurvival.Model;
using UnityEngine;

public class LobbyDeadMonitor : MonoBehaviourInstance<LobbyDeadMonitor>
{
    /// <summary>
    /// Handle of the running wait, kept so a newer enter-character event can cancel it.
    /// </summary>
    Coroutine monitorFunc;

    void Awake()
    {
        Lobby.inst.eventManager.OnUpdateEnterCharacter += UpdateMonitoring;
    }

    void OnDestroy()
    {
        Lobby.inst.eventManager.OnUpdateEnterCharacter -= UpdateMonitoring;
    }

    void UpdateMonitoring()
    {
        ReleaseMonitor();

        Character character = Lobby.inst.lobby.EnterCharacter;

        if (character != null && DateTime.Now < character.deadTime)
        {
            monitorFunc = StartCoroutine(DeadMonitor());
        }

    }

    IEnumerator DeadMonitor()
    {
        Character character = Lobby.inst.lobby.EnterCharacter;

        if (character == null)
        {
            ReleaseMonitor();
        }

        // A remaining time of zero or less skips the wait, and the status is checked at once.
        TimeSpan ts = TimeSpan.FromSeconds(character.toNormalRemainSeconds);
        if (ts.TotalSeconds > 0)
        {
            yield return new WaitForSeconds((float)ts.TotalSeconds);
        }

        // The status changes only if the character is still dead. Raising the event re-enters
        // UpdateMonitoring, which stops this coroutine as it finishes.
        if (character.IsDead())
        {
            character.characterStatus = CharacterStatus.NORMAL;
            Lobby.inst.eventManager.UpdateEnterCharacter();
        }
    }

    void ReleaseMonitor()
    {
        if (monitorFunc != null)
        {
            StopCoroutine(monitorFunc);
            monitorFunc = null;
        }
    }
}
