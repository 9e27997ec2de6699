/*
 * A player's progress on one quest, deserialized from JSON; the expiry is read through a
 * microsecond epoch converter.
 */
using System;
using BlackSurvival.Model;
using Newtonsoft.Json;

public class QuestProgress
{
    [JsonProperty("qpi")]
    public long questProgressId;

    [JsonProperty("qi")]
    public int questId;

    [JsonProperty("rt")]
    public QuestRenewalType renewalType;

    [JsonProperty("pg")]
    public int progress;

    [JsonProperty("clr")]
    public bool cleared;

    [JsonProperty("rwd")]
    public bool rewarded;

    [JsonProperty("exp")]
    public bool expired;

    [JsonProperty("ed"), JsonConverter(typeof(MicrosecondEpochConverter))]
    public DateTime expireDtm;

    [JsonIgnore]
    public bool IsComplete
    {
        // True only when the quest is cleared and its reward is neither claimed nor expired.
        get { return cleared && !rewarded && !expired; }
    }

    public DateTime getExpireDtmAsUTC()
    {
        // Returns the expiry shifted by the hours ApiConstants reports, leaving the stored value
        // unchanged.
        return expireDtm.AddHours(ApiConstants.GetTimeZoneOffsetHour());
    }
}
