/*
 * Instant effect kinds from NICKNAME_CHANGE to CHARACTER_EXP_25, with NONE as 0.
 */
using UnityEngine;

namespace BlackSurvival.Model
{
    public enum InstantType
    {
        NONE = 0,
        NICKNAME_CHANGE = 1,
        CHARACTER_RECOVER = 2,
        CHARACTER_EXP_25 = 3
    }
}
