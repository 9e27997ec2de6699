/*
 * Maps a robot's installer nickname from the short JSON key "isn".
 */
using Newtonsoft.Json;

namespace BlackSurvival.Model
{
    public class InstalledRobot
    {
        [JsonProperty("isn")]
        public string installerNickname;
    }
}
