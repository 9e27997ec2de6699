/*
 * Carries one character's final match result, read from JSON under short keys. It holds the
 * nickname and skin, rank, damage and kill totals, and what killed the character. It also holds
 * the level, the best-familiarity weapon, attack and defence, equipped gear and a Live2D flag.
 */
namespace BlackSurvival.Model
{
    using Newtonsoft.Json;

    public class FieldCharacterStatus
    {
        [JsonProperty(PropertyName = "unn")]
        public string userNickname;

        [JsonProperty(PropertyName = "ast")]
        public int activeCharacterSkinType;

        [JsonProperty(PropertyName = "rnk")]
        public int rank;

        [JsonProperty(PropertyName = "srk")]
        public int showRank;

        [JsonProperty(PropertyName = "tdc")]
        public float totalDamageToCharacter;

        [JsonProperty(PropertyName = "tdm")]
        public float totalDamageToMonster;

        [JsonProperty(PropertyName = "ckc")]
        public int characterKillCount;

        [JsonProperty(PropertyName = "mkc")]
        public int monsterKillCount;

        [JsonProperty(PropertyName = "knk")]
        public string killerNickname;

        [JsonProperty(PropertyName = "kmc")]
        public int killerMonsterClass;

        [JsonProperty(PropertyName = "drr")]
        public DeadReasonResult deadReasonResult;

        [JsonProperty(PropertyName = "lvl")]
        public FieldCharacterLevel fieldCharacterLevel;

        [JsonProperty(PropertyName = "bfw")]
        public WeaponType bestFamiliarityWeaponType;

        [JsonProperty(PropertyName = "bft")]
        public float bestFamiliarity;
        
        /// <summary>
        /// The value is read from the JSON key sop, whose letters do not match the field name.
        /// </summary>
        [JsonProperty(PropertyName = "sop")]
        public int leagueBorder;
		
		[JsonProperty(PropertyName = "atk")]
		public int offence;
		
		[JsonProperty(PropertyName = "dfn")]
		public int defence;

        /// <summary>
        /// Deserialized as a full Equipments object, so the same slot lookups and ammunition
        /// queries can be run on this character's final gear.
        /// </summary>
        [JsonProperty(PropertyName = "eqp")]
        public Equipments equipments;

		[JsonProperty(PropertyName = "l2d")]
		public bool activeLive2D;
    }
}
