/*
 * Encounter outcomes with implicit values; the middle eight pair a first result, damaged or
 * avoided, with the enemy's result, so AVOID_AND_ENEMY_DEAD is 9.
 */
using UnityEngine;

namespace BlackSurvival.Model
{
    [System.Serializable]
    public enum EncounterResultType
    {
        NONE,
        DEAD,
        DAMAGED_AND_COUNTERATTACK_FAILED,
        DAMAGED_AND_ENEMY_AVOID,
        DAMAGED_AND_ENEMY_DAMAGED,
        DAMAGED_AND_ENEMY_DEAD,
        AVOID_AND_COUNTERATTACK_FAILED,
        AVOID_AND_ENEMY_AVOID,
        AVOID_AND_ENEMY_DAMAGED,
        AVOID_AND_ENEMY_DEAD,
        FIND,
    }
}
