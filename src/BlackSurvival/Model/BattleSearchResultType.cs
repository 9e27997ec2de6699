/*
 * Outcome codes of a battle search, each comment naming which part of the search result is filled
 * in.
 */
using UnityEngine;

namespace BlackSurvival.Model
{
    [System.Serializable]
    public enum BattleSearchResultType
    {
        NONE = 0, //none
        BURNOUT = 1, //not null burnoutresult
        TRAP = 2, //not null trapresult
        ENCOUNTER_ENEMY = 3, //notnulll encounterfieldcharcter
        ENCOUNTER_MONSTER = 4, //notnull encountermonster
        FIND_DEAD_ENEMY = 5, //notnull discoverdoutfieldcharscter
        FIND_DEAD_MONSTER = 6, //notnull discover monster
        FIND_FIELD_ITEM = 7, //lootgain
        EXP_ACQUISITION = 8, //expgain
        /// <summary>
        /// FIND_CLUE's comment marks it as filling no result part.
        /// </summary>
        FIND_CLUE = 9, //donothing
        SUPPLY_ITEM = 10, //supplyitemgain

    }
}
