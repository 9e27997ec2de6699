/*
 * One skin of a character class with its ownership and Live2D state; IsSameChracter compares its
 * class with a given class number.
 */
using Newtonsoft.Json;

namespace BlackSurvival.Model
{
    public class CharacterSkin
    {
        [JsonProperty("cst")]
        public int characterSkinType;

        [JsonProperty("cc")]
        public int characterClass;

        [JsonProperty("ps")]
        public int parentSkin;

        [JsonProperty("own")]
        public bool owned;

        [JsonProperty("al2d")]
        public bool activeLive2D;

        public bool IsSameChracter(int characterClass)
        {
            return this.characterClass == characterClass;
        }
    }
}
