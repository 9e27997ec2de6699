/*
 * Pairs an area type with a skill id, read from the JSON keys ftp and ski.
 */
namespace BlackSurvival.Model
{
    using Newtonsoft.Json;
	 
    public class FieldTypeStatus
    {
        [JsonProperty(PropertyName = "ftp")]
        public int fieldType;

        [JsonProperty(PropertyName = "ski")]
        public int skillId;
    }
}
