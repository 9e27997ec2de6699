/*
 * League tiers named by animal, from MOUSE at 1 through DRAGON at 10.
 */
using UnityEngine;

namespace BlackSurvival.Model
{
    public enum LeagueTypeDetail
    {
        NONE = 0,
        MOUSE = 1,
        RABBIT = 2,
        HORSE = 3,
        BUFFALO = 4,
        ELEPHANT = 5,
        FOX = 6,
        WOLF = 7,
        LION = 8,
        BEAR = 9,
        DRAGON = 10
    }
}
