/*
 * Two league groups, HERBIVOROUS and CARNIVOROUS, after NONE at 0.
 */
using UnityEngine;

namespace BlackSurvival.Model
{
    public enum LeagueType
    {
        NONE = 0,
        HERBIVOROUS = 1,
        CARNIVOROUS = 2
    }
}
