/*
 * Describes a product shown as new for a time window. The start and end times are read as
 * microsecond epoch values. IsWithinPeriod checks that start <= now < end against local time,
 * which matches the converter's local-time output; the start is inclusive and the end exclusive.
 */
using System;
using Newtonsoft.Json;

namespace BlackSurvival.Model
{
    public class NewProduct
    {
        [JsonProperty("pid")]
        public string productId;

        [JsonProperty("sd"), JsonConverter(typeof(MicrosecondEpochConverter))]
        public DateTime startDtm;

        [JsonProperty("ed"), JsonConverter(typeof(MicrosecondEpochConverter))]
        public DateTime endDtm;

        public bool IsWithinPeriod()
        {
            DateTime now = DateTime.Now;
            return startDtm <= now && now < endDtm;
        }
    }
}
