/*
 * Holds the player's in-game snapshot, read from JSON under short keys. It carries the field
 * character, field and mode codes, night and observer flags, the average league, field-restriction
 * progress, status sets and effects, and lists of other players' information. Apart from one
 * accessor pair, every member is a public field that deserialization fills directly.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace BlackSurvival.Model
{
    public class MyInfoData
    {
        [JsonProperty("fc")]
        public FieldCharacter fieldCharacter;

        [JsonProperty("ft")]
        public int fieldType;

        [JsonProperty("ngt")]
        public bool isNight;

        [JsonProperty("obs")]
        public bool isObserverMode;

        [JsonProperty("mod")]
        public int mode;

        [JsonProperty("mis")]
        public int memoryItemSize;

        [JsonProperty("avl")]
        public League avgLeague;

        [JsonProperty("rfs")]
        public int restrictionFieldStep;

        [JsonProperty("rft")]
        public List<int> restrictedFieldTypes;

        [JsonProperty("wrf")]
        public List<int> willRestrictFieldTypes;

        /// <summary>
        /// Seconds remaining, kept as a float taken straight from the payload.
        /// </summary>
        [JsonProperty("frs")]
        public float fieldRestrictRemainSec;

        [JsonProperty("rrc")]
        public Dictionary<int, int> remainRestrictionCounts;

        [JsonProperty("fss")]
        public List<FieldStatusSet> fieldStatusSet;

        [JsonProperty("ste")]
        public List<StatusEffect> statusEffects;

        [JsonProperty("ali")]
        public List<EnemyInfomation> allInformations;

        [JsonProperty("obi")]
        public List<ObservePlayerInfo> observeInfos;

        /// <summary>
        /// This field has no JsonProperty and is private, so Json.NET's default settings leave it
        /// untouched. Only SetChatRestricted changes it, and it stays false until then.
        /// </summary>
        private bool chatRestricted;

        public bool GetChatRestricted()
        {
            return chatRestricted;
        }

        public void SetChatRestricted(bool chatRestricted)
        {
            this.chatRestricted = chatRestricted;
        }
    }
}
