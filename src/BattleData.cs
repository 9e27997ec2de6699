/*
 * Groups the character stance list and the mastery rank list that arrive together in one server
 * JSON payload.
 */
using BlackSurvival.Model;
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

public class BattleData
{
    [JsonProperty(PropertyName = "sts")]
    public readonly List<CharacterStanceData> stances;

    [JsonProperty(PropertyName = "mts")]
    public readonly List<CharacterMasteryRankData> masteryRanks;
}
