/*
 * One league row read from JSON keys "lg", "rpl" and "rpu". Its display helpers go through the
 * shared GameDB.league table, so that table must be loaded before they are read.
 */
using BlackSurvival.Model;
using Newtonsoft.Json;

public class LeagueData
{
    [JsonProperty("lg")]
    public readonly League league;

    [JsonProperty("rpl")]
    public readonly int rankPointLowerLimit;

    [JsonProperty("rpu")]
    public readonly int rankPointUpperLimit;

    [JsonIgnore]
    public string name
    {
        get { return league.GetLocalizationName(); }
    }

    [JsonIgnore]
    public string exp_range
    {
        // For non-herbivore leagues both limits go through GetPointFromServer, so the range is
        // shown relative to that base.
        get { return string.Format("{0} ~ {1}", GameDB.league.GetPointFromServer(!league.IsHerbivoreLeague(), rankPointLowerLimit), GameDB.league.GetPointFromServer(!league.IsHerbivoreLeague(), rankPointUpperLimit)); }
    }

    [JsonIgnore]
    public string LevelMarkSprite
    {
        get { return GameDB.league.GetLevelMarkSprite(league); }
    }
}
