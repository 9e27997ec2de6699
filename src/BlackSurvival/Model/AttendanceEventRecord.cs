/*
 * Attendance event progress as sent by the server under short JSON keys; the expiry time is read
 * through MicrosecondEpochConverter.
 */
using System;
using Newtonsoft.Json;

namespace BlackSurvival.Model
{
    public class AttendanceEventRecord
    {
        [JsonProperty("eid")]
        public int eventId;

        [JsonProperty("ac")]
        public int attendanceCount;

        [JsonProperty("ian")]
        public bool isActivatedNow;

        [JsonProperty("ed"), JsonConverter(typeof(MicrosecondEpochConverter))]
        public DateTime expireDtm;
    }
}
