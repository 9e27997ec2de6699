/*
 * Same names and values as Monster, so casting between the two keeps the same monster.
 */
using UnityEngine;

namespace BlackSurvival.Model
{
    public enum MonsterClass
    {
        NONE = 0,
        CROW = 1,
        OSPREY = 2,
        BAT = 3,
        HUNTING_DOG = 4,
        BLOOD_HOUND = 5,
        GORILLA = 6,
        BEAR = 7,
        WICKELINE = 8,
        MAGE = 9,
    }
}
