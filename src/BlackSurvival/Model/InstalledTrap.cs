/*
 * Describes a placed trap using short JSON keys. ItemData resolves the trap item id through
 * GameDB.item.
 */
using Newtonsoft.Json;

namespace BlackSurvival.Model
{
    public class InstalledTrap
    {
        [JsonProperty("isn")]
        public string installerNickname;

        [JsonProperty("trp")]
        public int trap;

        [JsonProperty("ist")]
        public int installerSkinType;

        /// <summary>
        /// The lookup runs again on every read; nothing is cached.
        /// </summary>
        public ItemData ItemData    { get { return GameDB.item.Find(this.trap); } }
    }
}
