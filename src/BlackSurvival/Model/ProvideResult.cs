/*
 * Carries the outcome of granting something to the player. It holds the character, skin, inventory
 * goods or roulette goods given, a duplicate flag, and a credit bonus rate.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace BlackSurvival.Model
{
    public class ProvideResult
    {
        [JsonProperty("ch")]
        public Character character;

        [JsonProperty("cs")]
        public CharacterSkin characterSkin;

        [JsonProperty("ig")]
        public InvenGoods invenGoods;

        [JsonProperty("rg")]
        public RouletteGoods rouletteGoods;

        [JsonProperty("dup")]
        public bool isDuplication;

        [JsonProperty("cbr")]
        public float creditBonusRate;

        /// <summary>
        /// Nested results of the same type, so one response can hold several grants. The field is
        /// null when the key is absent.
        /// </summary>
        [JsonProperty("rs")]
        public List<ProvideResult> results;
    }
}
