/*
 * Image atlas kinds numbered 0 to 4; COMMON is the default.
 */
using UnityEngine;

namespace BlackSurvival.Model
{
    public enum ImageAtlasType
    {
        COMMON = 0,
        LOBBYUI = 1,
        PRODUCT = 2,
        TITLE = 3,
        POTENTIAL = 4,
        ITEM = PRODUCT,
        LOBBY = LOBBYUI,
    }
}
