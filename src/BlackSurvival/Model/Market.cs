/*
 * Store codes with gaps: STEAM is 6 and DMM is 8.
 */
using UnityEngine;

namespace BlackSurvival.Model
{
    [System.Serializable]
    public enum Market
    {
        NONE = 0,
        APP_STORE = 1,
        GOOGLE = 2,
        STEAM = 6,
        DMM = 8
    }
}
