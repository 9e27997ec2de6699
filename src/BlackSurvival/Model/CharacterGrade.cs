/*
 * Star grades whose values equal their star counts, with NONE as 0.
 */
using UnityEngine;

namespace BlackSurvival.Model
{
    public enum CharacterGrade
    {
        NONE = 0,
        ONE_STAR = 1,
        TWO_STAR = 2,
        THREE_STAR = 3,
        FOUR_STAR = 4,
        FIVE_STAR = 5
    }
}
