/*
 * Playable character numbers 1 to 18, with NONE as 0; the same numbers form the hundreds of
 * CharacterSkinType codes, so FIORA at 2 gives skin 201.
 */
using UnityEngine;

namespace BlackSurvival.Model
{
    public enum CharacterClass
    {
        NONE = 0,
        JACKIE = 1,
        FIORA = 2,
        ZAHIR = 3,
        HYUNWOO = 4,
        WILLIAM = 5,
        ROSALIO = 6,
        JENNY = 7,
        JP = 8,
        SHOU = 9,
        NADINE = 10,
        AYA = 11,
        HYEJIN = 12,
        ALEX = 13,
        CATHY = 14,
        BARBARA = 15,
        ISOL = 16,
        LEON = 17,
        MAGNUS = 18
    }
}
