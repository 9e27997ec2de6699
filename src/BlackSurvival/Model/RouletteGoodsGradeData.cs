/*
 * Holds display data for a roulette goods grade: its name key, sort order, credit value and three
 * HTML colour strings. Each colour getter parses its string on every call and falls back to white.
 * The grade name is looked up in LocalizationDB under "roulette_grade/<grade>".
 */
using Newtonsoft.Json;
using UnityEngine;

namespace BlackSurvival.Model
{
    public class RouletteGoodsGradeData
    {
        [JsonProperty("grd")]
        public readonly string grade;

        [JsonProperty("ord")]
        public readonly int order;

        [JsonProperty("cr")]
        public readonly int credit;

        [JsonProperty("lc")]
        public readonly string labelColor;

        [JsonProperty("bc")]
        public readonly string borderColor;

        [JsonProperty("gc")]
        public readonly string glowColor;

        public int GetOrder()
        {
            return order;
        }

        public string GetGradeName()
        {
            return LocalizationDB.Dynamic(string.Format("roulette_grade/{0}", grade));
        }

        /// <summary>
        /// Returns white when the string is null, empty or not something ColorUtility can parse,
        /// such as "#FF0000" or a named colour. Because of this fallback, a missing colour never
        /// throws.
        /// </summary>
        private static Color ParseColor(string html)
        {
            Color color;
            if (!string.IsNullOrEmpty(html) && ColorUtility.TryParseHtmlString(html, out color))
            {
                return color;
            }

            return Color.white;
        }

        /// <summary>
        /// Color converts implicitly to Color32, so the label colour comes back with 0-255 byte
        /// channels instead of 0-1 floats.
        /// </summary>
        public Color32 GetLabelColor()
        {
            return ParseColor(labelColor);
        }

        public Color GetBorderColor()
        {
            return ParseColor(borderColor);
        }

        public Color GetGlowColor()
        {
            return ParseColor(glowColor);
        }
    }
}
