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
        CROW_MALE = 10,
        CROW_FEMALE = 11,
        DOG = 12,
        WOLF = 13,
        WOLF_MANIFEST = 14,
        BEAR_MANIFEST = 15,
        TIGER_MANIFEST = 16,
        ZOMBIE = 17,
        ENFORCER = 18,
    }
}
