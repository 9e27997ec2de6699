/*
 * Codes for each action a player can send during a battle, kept as fixed integers so client and
 * server read the same action.
 */
using UnityEngine;

namespace BlackSurvival.Model
{
    [System.Serializable]
    public enum BattleActionType
    {
        /// <summary>
        /// Each trailing comment names the result that goes with the action; NONE has no result.
        /// </summary>
        NONE = 0,      //none
        SEARCH = 1,      //SearchResult
        SHIFT_FIELD = 2,      //MoveResult
        FIRST_AID = 3,      //FirstAidResult
        HACKING = 4,      //HackResult
        TAKE_ENEMY_ITEM = 5,      //TakeDeadCharacterItem
        ABANDON_DEAD_ENEMY = 6,      //GetOffDeadCharacterResult
        TAKE_MONSTER_ITEM = 7,      //TakeDeadMonsterItem
        ABANDON_DEAD_MONSTER = 8,      //GetOffDeadMonster
        TAKE_FIELD_ITEM = 9,      //TakeFieldItem
        ABANDON_FIELD_ITEM = 10, //GetOffFieldItemResult
        USE_INVENTORY_ITEM = 11, //UseInventoryItem
        DISCARD_INVENTORY_ITEM = 12, //DiscardInventoryItemResult
        MIX_INVENTORY_ITEM = 13, //MixInventoryItemResult
        USE_RADAR = 14, //UseRadarResult
        REST_FOR_CURE = 15, //RestForCureResult
        REST_FOR_HEALTH = 16, //RestForHealthResult
        REST_FOR_STAMINA = 17, //RestForStaminaResult
        SUSPEND_REST = 18, //SuspendRest 
        BEGIN_REST = 19, //BeginRest
        CHANGE_STANCE = 20, //stance
        /// <summary>
        /// Both attack codes go with FightResult, so only the action code tells a character attack
        /// from a monster attack.
        /// </summary>
        ATTACK_FIELD_CHARACTER = 21,//FightResult
        ATTACK_MONSTER = 22,//FightResult
    }
}
