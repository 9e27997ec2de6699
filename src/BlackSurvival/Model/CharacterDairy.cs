/*
 * A diary record from JSON: diary is cast to RecordName to get its display name, and factor is
 * kept beside it.
 */
using Newtonsoft.Json;

namespace BlackSurvival.Model
{
    public class CharacterDairy
    {
        [JsonProperty("dia")]
        public readonly int diary;

        [JsonProperty("fac")]
        public readonly int factor;

        public string GetRecordString()
        {
            return ((RecordName)diary).GetName();
        }
    }
}
