/*
 * Defines small payload classes for in-game notifications. Most of them hold plain public fields
 * that JSON binds by name. Two of them behave differently. FieldStatusNoti fills its field type
 * from the live player state when it is constructed. CharacterAbilityUpdated renames its fields
 * through JsonProperty.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace BlackSurvival.Model
{
    public class NoticeSound
    {
        public int fieldType;
    }

    public class SystemShutDownInfo
    {
        public string enemyNickname;
        public int enemySkinType;
    }

    public class EnemyInformationNoti
    {
        public EnemyInfomation enemyInformation;
        public List<EnemyInfomation> enemyInformations;
    }

    public class DeactivatedSkillResult
    {
        public SkillStatus skillStatus;
        public int skillId;
    }

    public class SkillStatusNoti
    {
        /// <summary>
        /// Nullable, so a notification with no item keeps null here rather than item id 0.
        /// </summary>
        public int? item;
        public EnemyInfomation enemyInformation;
        public List<EnemyInfomation> enemyInformations;
        public SkillStatus skillStatus;
        public FieldItem resultItem;
        public int resultItemAddCount;
    }

    public class FieldStatusNoti
    {
        public int fieldType;
        public FieldStatusSet fieldStatusSet;

        /// <summary>
        /// Reads Ingame.inst.player at construction, so Ingame.inst and its player must exist
        /// first. The field type is captured once and does not follow later moves.
        /// </summary>
        public FieldStatusNoti(FieldStatusSet fieldStatusSet)
        {
            this.fieldType = Ingame.inst.player.currentFieldType;
            this.fieldStatusSet = fieldStatusSet;
        }
    }

    public class EnemyMovedNoti
    {
        /// <summary>
        /// Explicit values 0 to 2 keep the numeric mapping fixed if members are reordered.
        /// </summary>
        public enum TargetDiappearType
        {
            NONE = 0,
            MOVED = 1,
            DEAD = 2
        }

        public string enemyNickname;
        public TargetDiappearType targetDisappearType;
    }

    public class VeteranNoti
    {
        public int weaponType;
        public int veteranGrade;
    }

    public class BuffStatNoti
    {
        public int totalAttackPoint;
        public int totalDefencePoint;

        public int maxStamina;
        public int maxHealth;
    }

    public class ChangeStanceNoti
    {
        public CharacterStance stance;
    }

    public class TrapBombNoti
    {
        public int fieldType;
        public float damage;
        public int trap;
        public HealthStatus healthStatus;
    }

    public class DisappearedSupplyItemResult
    {
        public int fieldType;
    }

    public class TimeTrailResult
    {
        public float exp;
    }

    public class CharacterAbilityUpdated
    {
        /// <summary>
        /// The JSON keys carry a "set" prefix that the C# field names drop.
        /// </summary>
        [JsonProperty("setCharacterAbility")]
        public CharacterAbility characterAbility;

        [JsonProperty("setCharacterStatUpdate")]
        public CharacterStatUpdate characterStatUpdate;
    }

    public class HotComboResult
    {
        public int stack;
    }
}
