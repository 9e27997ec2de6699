/*
 * Battle event codes; PING is 0, so an unset value reads as PING.
 */
using UnityEngine;

namespace BlackSurvival.Model
{
    [System.Serializable]
    public enum BattleEventType
    {
        PING = 0,
        ATTACK = 1,
        SEARCH = 2,
        CHAT = 3,
    }
}
