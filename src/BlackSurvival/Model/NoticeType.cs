/*
 * Notice kinds from NORMAL at 1 to GACHA at 4.
 */
using UnityEngine;

namespace BlackSurvival.Model
{
    [System.Serializable]
    public enum NoticeType
    {
        NONE = 0,
        NORMAL = 1,
        URGENT = 2,
        PROMOTION = 3,
        GACHA = 4
    }
}
