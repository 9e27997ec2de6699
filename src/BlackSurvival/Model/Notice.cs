/*
 * Holds a notice read from JSON: its id, its type and locale, a large image with its hash, a
 * byte-sized button value, and two buttons. Each button has its own text, link information and X/Y
 * position as floats. The class has no logic, so each field is exactly what the payload carried,
 * or its default when a key is missing.
 */
using Newtonsoft.Json;

namespace BlackSurvival.Model
{
    public class Notice
    {
        [JsonProperty("id")]
        public int id;

        [JsonProperty("tp")]
        public NoticeType type;

        [JsonProperty("lc")]
        public string locale;

        [JsonProperty("bsi")]
        public string bigSizeImage;

        [JsonProperty("ih")]
        public string imageHash;

        [JsonProperty("bv")]
        public byte buttonValue;

        [JsonProperty("fbt")]
        public string firstButtonInText;

        [JsonProperty("sbt")]
        public string secondButtonInText;

        [JsonProperty("fbl")]
        public string linkInformationButtonFirst;

        [JsonProperty("sbl")]
        public string linkInformationButtonSecond;

        [JsonProperty("fbx")]
        public float posXButtonFirst;

        [JsonProperty("fby")]
        public float posYButtonFirst;

        [JsonProperty("sbx")]
        public float posXButtonSecond;

        [JsonProperty("sby")]
        public float posYButtonSecond;
    }
}
