/*
 * Skin codes built as character number times 100 plus a skin index, and each class's default skin
 * ends in 01; AYA is 11, so AYA_TREE is 11 × 100 + 4 = 1104.
 */
using UnityEngine;

namespace BlackSurvival.Model
{
    public enum CharacterSkinType
    {
        /// <summary>
        /// NONE is 0, which lies outside every character's hundred block.
        /// </summary>
        NONE = 0,
        /// <summary>
        /// Skin indices stay below 100, so a skin never reaches the next class's block; JACKIE uses
        /// only 101 and 102.
        /// </summary>
        JACKIE_DEFAULT = 101,
        JACKIE_CHILD = 102,
        FIORA_DEFAULT = 201,
        FIORA_SCHOOL_TRANSFER = 202,
        FIORA_FENCER = 203,
        ZAHIR_DEFAULT = 301,
        ZAHIR_IMMORAL = 302,
        ZAHIR_ASSASSIN = 303,
        HYUNWOO_DEFAULT = 401,
        HYUNWOO_BACK_STREET = 402,
        HYUNWOO_GOOD_BOY = 403,
        WILLIAM_DEFAULT = 501,
        WILLIAM_BASEBALL = 502,
        WILLIAM_FESTIVAL = 503,
        ROSALIO_DEFAULT = 601,
        ROSALIO_MASCOT = 602,
        JENNY_DEFAULT = 701,
        JENNY_ACTOR = 702,
        JENNY_SANTA = 703,
        JP_DEFAULT = 801,
        JP_CHILD = 802,
        JP_GAMBLER = 803,
        SHOU_DEFAULT = 901,
        SHOU_CHEF = 902,
        NADINE_DEFAULT = 1001,
        NADINE_HABANERO = 1002,
        NADINE_CHUGA = 1003,
        AYA_DEFAULT = 1101,
        AYA_UNDERCOVER = 1102,
        AYA_POLICE = 1103,
        AYA_TREE = 1104,
        HYEJIN_DEFAULT = 1201,
        HYEJIN_SAINT = 1202,
        HYEJIN_SCHOOL_TRANSFER = 1203,
        ALEX_DEFAULT = 1301,
        ALEX_UNDERCOVER = 1302,
        CATHY_DEFAULT = 1401,
        CATHY_ARMY_DOCTOR = 1402,
        CATHY_OFFICE_LOOK = 1403,
        BARBARA_DEFAULT = 1501,
        BARBARA_OUTLAW_SURGEON = 1502,
        ISOL_DEFAULT = 1601,
        ISOL_ALTAR_SERVER = 1602,
        ISOL_RESISTANCE = 1603,
        LEON_DEFAULT = 1701,
        LEON_OFFICER = 1702,
        LEON_ROOM = 1703,
        MAGNUS_DEFAULT = 1801,
        MAGNUS_PRISONER = 1802,
        MAGNUS_MAFIA = 1803,
        /// <summary>
        /// HEART_IDOL is 2202, and its hundreds part, 22, has no named CharacterClass member, so
        /// casting it gives an unnamed value rather than a character.
        /// </summary>
        HEART_IDOL = 2202
    }
}
