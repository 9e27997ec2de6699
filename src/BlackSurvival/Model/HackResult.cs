/*
 * Hacking outcomes, from SUCCESS at 1 through COOL_TIME at 5, with NONE at 0.
 */
using UnityEngine;

namespace BlackSurvival.Model
{
    [System.Serializable]
    public enum HackResult
    {
        NONE = 0,
        SUCCESS = 1,
        PC_BROKEN = 2,
        DEAD = 3,
        FAIL = 4,
        COOL_TIME = 5,
    }
}
