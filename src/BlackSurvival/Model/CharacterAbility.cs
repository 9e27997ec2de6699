/*
 * A character's current stats during play: level, exp, health and stamina with their maximums,
 * offence, defence, flags and per-weapon familiarity. inherentMaxHealth is kept apart from
 * maxHealth; CharacterStat.CreateCharacterAbility starts both at the same value.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace BlackSurvival.Model
{
    public class CharacterAbility
    {
        [JsonProperty("lvl")]
        public int level;

        [JsonProperty("exp")]
        public float exp;

        [JsonProperty("hp")]
        public float health;

        [JsonProperty("mhp")]
        public float maxHealth;

        [JsonProperty("ihp")]
        public float inherentMaxHealth;

        [JsonProperty("sp")]
        public float stamina;

        [JsonProperty("msp")]
        public float maxStamina;

        [JsonProperty("atk")]
        public float offence;

        [JsonProperty("dfn")]
        public float defence;

        [JsonProperty("dead")]
        public bool isDead;

        [JsonProperty("iau")]
        public bool isAlreadyUsed;

        [JsonProperty("fam")]
        public List<FamiliarityStatus> familiarities;

        /// <summary>
        /// Returns the weapon with the highest totalFamiliarity, or NONE and 0 when the list is
        /// null or empty. The first entry is taken even when its value is zero or negative, because
        /// weaponType starts as NONE; later ties keep the earlier entry, so BLADE 5, GUN 8, BOW 8
        /// gives GUN and 8.
        /// </summary>
        public void GetTopFamiliarity(out WeaponType weaponType, out float familiarity)
        {
            weaponType = WeaponType.NONE;
            familiarity = 0f;
            if (familiarities == null)
            {
                return;
            }

            foreach (FamiliarityStatus status in familiarities)
            {
                if (weaponType == WeaponType.NONE || status.totalFamiliarity > familiarity)
                {
                    weaponType = status.weaponType;
                    familiarity = status.totalFamiliarity;
                }
            }
        }
    }
}
