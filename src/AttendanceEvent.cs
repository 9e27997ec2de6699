/*
 * Describes an attendance event read from server JSON, with its id, the days left until it
 * expires, and its rewards keyed by integer.
 */
using BlackSurvival.Model;
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 출결 이벤트 데이터
/// </summary>
public class AttendanceEvent
{
    [JsonProperty(PropertyName = "eid")]
    public readonly int eventId;

    [JsonProperty(PropertyName = "exp")]
    public readonly int daysToExpiration;

    [JsonProperty(PropertyName = "rwd")]
    public readonly Dictionary<int, Goods> rewards;
}
