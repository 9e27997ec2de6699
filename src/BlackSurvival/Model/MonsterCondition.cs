/*
 * Monster life state: alive at 1, dead at 2, with NONE at 0.
 */
using UnityEngine;

namespace BlackSurvival.Model
{
    public enum MonsterCondition
    {
        NONE = 0,
        MONSTER_ALIVE = 1, 
        MONSTER_DEAD = 2               
    }
}
