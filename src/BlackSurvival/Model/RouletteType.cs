/*
 * Roulette kinds with no NONE member; BEARPOINT_ROULETTE at 0 is the default.
 */
using UnityEngine;

namespace BlackSurvival.Model
{
    public enum RouletteType
    {
        BEARPOINT_ROULETTE = 0,
        SEASON_ROULETTE = 1,
    }
}
