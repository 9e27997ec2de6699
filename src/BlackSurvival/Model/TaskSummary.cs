/*
 * A per-task summary read from JSON: the task number plus the cleared and playable flags, under
 * the keys tn, clr and pla.
 */
using Newtonsoft.Json;

namespace BlackSurvival.Model
{
    public class TaskSummary
    {
        [JsonProperty("tn")]
        public int taskNum;

        [JsonProperty("clr")]
        public bool cleared;

        [JsonProperty("pla")]
        public bool playable;
    }
}
