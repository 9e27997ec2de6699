/*
 * Holds one weapon's familiarity as read from JSON under short keys. It keeps a base part and an
 * added part, and totalFamiliarity sums them on each read without being serialized.
 */
using Newtonsoft.Json;

namespace BlackSurvival.Model
{
    public class FamiliarityStatus
    {
        [JsonProperty("wtp")]
        public WeaponType weaponType;
        [JsonProperty("bfy")]
        public float baseFamiliarity;
        [JsonProperty("afy")]
        public float addFamiliarity;
        [JsonProperty("mrk")]
        public int masteryRank;

        [JsonIgnore]
        public float totalFamiliarity
        {
            get
            {
                return this.baseFamiliarity + this.addFamiliarity;
            }
        }

    }
}
