/*
 * Booster kinds named by the reward they raise; NONE at 0 means no booster.
 */
using UnityEngine;

namespace BlackSurvival.Model
{
    public enum BoosterType
    {
        NONE = 0,
        GOLD = 1,
        BEARPOINT = 2,
        RANKPOINT = 3,
        CHARACTER_EXP = 4
    }
}
