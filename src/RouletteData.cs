/*
 * One roulette definition: its type key, start and end times read from microsecond epochs, and
 * goods with their ratios. ProductDB finds it by type.
 */
using System;
using System.Collections.Generic;
using BlackSurvival.Model;
using Newtonsoft.Json;

public class RouletteData
{
    [JsonProperty("rty")]
    public readonly string rouletteType;

    [JsonProperty("sd"), JsonConverter(typeof(MicrosecondEpochConverter))]
    public readonly DateTime startDtm;

    [JsonProperty("ed"), JsonConverter(typeof(MicrosecondEpochConverter))]
    public readonly DateTime endDtm;

    [JsonProperty("pmf")]
    public readonly List<RoulettePmf> pmf = new List<RoulettePmf>();
}
