/*
 * Integer codes for the kinds of step in a battle action log; an unset value reads as None.
 */
using UnityEngine;

namespace BlackSurvival.Model
{
    [System.Serializable]
    public enum BattleActionLogSequence
    {
        None = 0,
        Cast = 1,
        BloodSucking = 2,
        Defence = 3,
        DefenceOnlyMe = 4,
        Both = 5,
        Debuff = 6,
        StackAndDuration = 7,
        StackAndCooltime = 8,
        UseItem = 9,
    }
}
