/*
 * How a player holds a character: trial, free or purchased, with NONE as 0.
 */
using UnityEngine;

namespace BlackSurvival.Model
{
    public enum CharacterPurchaseType
    {
        NONE = 0,
        TRIAL = 1,
        FREE = 2,
        PURCHASED = 3,
        NORMAL = 4
    }
}
