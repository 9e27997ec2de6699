/*
 * Describes a monster on the map as sent in JSON: its current health, its Monster data, its
 * character status and the list of FieldItem it drops.
 */
namespace BlackSurvival.Model
{
    using Newtonsoft.Json;
    using System.Collections.Generic;    

    public class FieldMonster
    {
        [JsonProperty(PropertyName = "hel")]
        public float health;

        [JsonProperty(PropertyName = "mon")]
        public Monster monster;

        [JsonProperty(PropertyName = "dis")]
        public List<FieldItem> dropItems;
         
        [JsonProperty(PropertyName = "stt")]
        public CharacterStatus Status;
    }
}
