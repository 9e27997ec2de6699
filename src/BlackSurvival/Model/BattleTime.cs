/*
 * Holds a battle's entry window, with start and expiry times read from microsecond epoch values,
 * plus a flag for whether entry is open.
 */
using System;
using Newtonsoft.Json;

namespace BlackSurvival.Model
{
    public class BattleTime
    {
        [JsonProperty("stm")]
        [JsonConverter(typeof(MicrosecondEpochConverter))]
        public readonly DateTime startTime;

        [JsonProperty("etm")]
        [JsonConverter(typeof(MicrosecondEpochConverter))]
        public readonly DateTime expireTime;

        [JsonProperty("csm")]
        public readonly bool isEnterable;

        public BattleTime() { }


        /// <summary>
        /// Both checks always run, so when the flag is off and the time is also outside the window,
        /// desc ends with the time message. The result is true only when both checks pass.
        /// </summary>
        public bool IsEnterableTime(out string desc)
        {
            desc = String.Empty;

            bool value = true;

            if(!isEnterable)
            {
                value = false;
                desc = LocalizationDB.Dynamic("입장이 불가능합니다.");
                ArchLogger.DebugHighlight("[BattleTime] Status is not enterable");
            }

            // Compares against local DateTime.Now. The bounds are inclusive, so a time exactly at
            // startTime or expireTime counts as inside.
            if(DateTime.Now < startTime || DateTime.Now > expireTime)
            {
                value = false;
                desc = LocalizationDB.StringFormat("입장 가능한 시간이 아니에요.");
                ArchLogger.DebugHighlight( DateTime.Now.ToString() );
                ArchLogger.DebugHighlight("[BattleTime] Time is not enterable in range {0} ~ {1}", startTime, expireTime);
            }

            return value;
            
        }
    }
}
