/*
 * Holds the player's six currency balances, read from JSON under short keys; User inherits these
 * fields.
 */
using Newtonsoft.Json;

namespace BlackSurvival.Model
{
    public class UserAsset
    {
        [JsonProperty("gd")]
        public int gold;

        [JsonProperty("gm")]
        public int gem;

        [JsonProperty("bp")]
        public int bearPoint;

        [JsonProperty("ac")]
        public int accessCode;

        [JsonProperty("cr")]
        public int credit;

        [JsonProperty("ml")]
        public int mileage;

        /// <summary>
        /// Overwrites all six balances with the argument's values, so a User or a plain UserAsset
        /// from a response can refresh them. A null argument throws NullReferenceException.
        /// </summary>
        public void updateAsset(UserAsset userAsset)
        {
            this.gold = userAsset.gold;
            this.gem = userAsset.gem;
            this.bearPoint = userAsset.bearPoint;
            this.accessCode = userAsset.accessCode;
            this.credit = userAsset.credit;
            this.mileage = userAsset.mileage;
        }
    }
}
