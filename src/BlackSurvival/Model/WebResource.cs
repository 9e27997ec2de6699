/*
 * A remote resource entry read from JSON: a resource key, an image string, an integer version and
 * a require flag.
 */
using Newtonsoft.Json;

namespace BlackSurvival.Model
{
    public class WebResource
    {
        [JsonProperty("rk")]
        public string resourceKey;

        [JsonProperty("img")]
        public string img;

        [JsonProperty("ver")]
        public int version;

        [JsonProperty("req")]
        public bool require;
    }
}
