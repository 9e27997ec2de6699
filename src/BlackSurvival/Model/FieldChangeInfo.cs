/*
 * Carries restricted-area updates. The lists hold field types that are already restricted and ones
 * that will be restricted. They come with per-field remaining counts, a countdown in seconds, a
 * step number and night state. The player's ability, weapon and attack and defence values are
 * bundled in as well. Health and stamina arrive as a nested CharacterStatUpdate, whose fields use
 * short JSON keys.
 */
using System.Collections.Generic;
using Newtonsoft.Json;


namespace BlackSurvival.Model
{
    public class CharacterStatUpdate
    {
        [JsonProperty("hea")]
        public float health;

        [JsonProperty("mht")]
        public float maxHealth;

        [JsonProperty("sta")]
        public float stamina;

        [JsonProperty("msm")]
        public float maxStamina;
    }

    public class RestrictFieldInfo
    {
        public List<int> restrictedFieldTypes;

        public List<int> willRestrictFieldTypes;

        public Dictionary<int, int> remainRestrictionCounts;

        public int randomBoxField;

        /// <summary>
        /// Nullable, so the payload can leave this field unset and it stays null rather than taking
        /// the value 0.
        /// </summary>
        public int? wicklineField;

        public int fieldRestrictRemainSec;

        public int restrictionFieldStep;
        
        public CharacterAbility characterAbility;
        
        public CharacterStatUpdate characterStatUpdate;
        
        public bool isNight;
        
        public WeaponType weaponType;
        
        public float weaponIncreaseValue;

        public float weaponValue;
        
        public float characterOffence;
        
        public float characterDefence;
    }
}
