/*
 * A character's in-battle state as the server sends it: identity, stats, equipment, inventory,
 * wounds, skills, familiarity per weapon and known enemies. The helpers read and update
 * weaponVeteranGrades and skillStatusList and tolerate null lists: reads fall back to PUNCH or 0,
 * and SetFamilarityValue creates the list when needed. IsDead counts either the status or the
 * ability flag as death.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace BlackSurvival.Model
{
    public class FieldCharacter
    {
        [JsonProperty("unn")]
        public string userNickname;

        [JsonProperty("uww")]
        public string userWatchword;

        [JsonProperty("ulw")]
        public string userLastword;

        [JsonProperty("cc")]
        public int characterClass;

        [JsonProperty("cg")]
        public CharacterGrade characterGrade;

        [JsonProperty("ast")]
        public int activeCharacterSkinType;

        [JsonProperty("l2d")]
        public bool activeLive2D;

        [JsonProperty("psi")]
        public int potentialSkillId;

        [JsonProperty("eex")]
        public int enhanceExp;

        [JsonProperty("cab")]
        public CharacterAbility characterAbility;

        [JsonProperty("chs")]
        public HealthStatus characterHealthStatus;

        [JsonProperty("cst")]
        public CharacterStance characterStance;

        [JsonProperty("cs")]
        public CharacterStatus characterStatus;

        [JsonProperty("ckc")]
        public int characterKillCount;

        [JsonProperty("mkc")]
        public int monsterKillCount;

        [JsonProperty("lfn")]
        public string lastFightUserNickName;

        [JsonProperty("lts")]
        public string lanternSubtype;

        [JsonProperty("ans")]
        public string announceSubtype;

        [JsonProperty("atk")]
        public float CharacterOffence;

        [JsonProperty("dfn")]
        public float CharacterDefence;

        [JsonProperty("eqp")]
        public Equipments equipments;

        [JsonProperty("inv")]
        public Inventory inventory;

        [JsonProperty("wnd")]
        public List<WoundType> woundTypes;

        /// <summary>
        /// Starts empty, but an explicit JSON null replaces it with null, which is why
        /// FindSkillStatus checks for null.
        /// </summary>
        [JsonProperty("ssl")]
        public List<SkillStatus> skillStatusList = new List<SkillStatus>();

        [JsonProperty("mfi")]
        public List<FieldItem> memoryFieldItem;

        [JsonProperty("eif")]
        public Dictionary<string, EnemyInfomation> enemyInformations;

        [JsonProperty("wvg")]
        public List<FamiliarityStatus> weaponVeteranGrades = new List<FamiliarityStatus>();

        [JsonProperty("prp")]
        public List<ItemBaseStat> properties;

        [JsonIgnore]
        public CharacterClassData CharData
        {
            get { return GameDB.character.Find(characterClass); }
        }

        public bool IsDead()
        {
            // A null ability counts as alive unless the status itself is DEAD.
            return characterStatus == CharacterStatus.DEAD || (characterAbility != null && characterAbility.isDead);
        }

        public WeaponType GetEquipedWeaponType()
        {
            // With no equipment PUNCH is assumed.
            return equipments == null ? WeaponType.PUNCH : equipments.GetEquipedWeaponType();
        }

        private FamiliarityStatus FindFamiliarity(WeaponType weaponType)
        {
            return weaponVeteranGrades == null ? null : weaponVeteranGrades.Find(x => x.weaponType == weaponType);
        }

        public float GetFamiliarity(WeaponType weaponType)
        {
            FamiliarityStatus status = FindFamiliarity(weaponType);
            return status == null ? 0f : status.totalFamiliarity;
        }

        /// <summary>
        /// Changes only baseFamiliarity and leaves addFamiliarity as it is. An existing entry
        /// stores value minus addFamiliarity: value 120 with addFamiliarity 20 stores base 100. A
        /// new entry takes the whole value as its base.
        /// </summary>
        public void SetFamilarityValue(WeaponType weaponType, float value)
        {
            FamiliarityStatus status = FindFamiliarity(weaponType);
            if (status == null)
            {
                if (weaponVeteranGrades == null)
                {
                    weaponVeteranGrades = new List<FamiliarityStatus>();
                }
                weaponVeteranGrades.Add(new FamiliarityStatus() { weaponType = weaponType, baseFamiliarity = value });
                return;
            }

            status.baseFamiliarity = value - status.addFamiliarity;
        }

        /// <summary>
        /// Because max starts at float.MinValue, any non-empty list yields one of its own types;
        /// ties keep the first entry, and a null or empty list gives PUNCH.
        /// </summary>
        public WeaponType GetTopFamiliarityType()
        {
            WeaponType top = WeaponType.PUNCH;
            float max = float.MinValue;
            if (weaponVeteranGrades == null)
            {
                return top;
            }

            foreach (FamiliarityStatus status in weaponVeteranGrades)
            {
                if (status.totalFamiliarity > max)
                {
                    max = status.totalFamiliarity;
                    top = status.weaponType;
                }
            }

            return top;
        }

        public int GetVeteranGradeByWeaponType(WeaponType weaponType)
        {
            // 0 when no entry exists for the weapon.
            FamiliarityStatus status = FindFamiliarity(weaponType);
            return status == null ? 0 : status.masteryRank;
        }

        /// <summary>
        /// The callback runs only when a matching skill exists, with the first match if ids repeat;
        /// a miss calls nothing, so the caller cannot detect it through this method.
        /// </summary>
        public void FindSkillStatus(int skillId, Action<SkillStatus> callback)
        {
            if (skillStatusList == null)
            {
                return;
            }

            SkillStatus status = skillStatusList.Find(x => x.skillId == skillId);
            if (status != null)
            {
                callback(status);
            }
        }
    }
}
