/*
 * Life states; NORMAL is 1 and DEAD is 3, with 2 unused.
 */
using UnityEngine;

namespace BlackSurvival.Model
{
    public enum CharacterStatus
    {
        NONE = 0,
        NORMAL = 1, // 정상
        DEAD = 3 // 사망
    }
}
