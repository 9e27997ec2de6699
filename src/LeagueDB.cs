/*
 * Holds the league table read from JSON under "league" and answers lookups on it: by league, by
 * rank point, the level mark sprite name, and point conversion for display. Each lookup takes the
 * first matching entry in list order.
 */
using System.Collections.Generic;
using BlackSurvival.Model;
using Newtonsoft.Json;

public class LeagueDB
{
    public readonly List<LeagueData> leagueData;

    public LeagueDB()
    {
        leagueData = new List<LeagueData>();
    }

    public LeagueDB(Model model)
    {
        leagueData = model.leagueData ?? new List<LeagueData>();
    }

    public LeagueData Find(League league)
    {
        return leagueData.Find(data => data.league == league);
    }

    public int GetLeagueByPoint(int point)
    {
        // Both limits are inclusive; a point outside every range gives League.NONE.
        LeagueData found = leagueData.Find(data => data.rankPointLowerLimit <= point && point <= data.rankPointUpperLimit);
        return found == null ? (int)League.NONE : (int)found.league;
    }

    public string GetLevelMarkSprite(League league)
    {
        if (league == League.NONE)
        {
            return string.Empty;
        }

        string name = league.ToString();
        // The last character of the enum name picks the sprite, e.g. ELEPHANT1 gives
        // "Common_Main_League_Level_1".
        return string.Format("Common_Main_League_Level_{0}", name[name.Length - 1]);
    }

    public int GetPointFromServer(bool isCarnivorous, int point)
    {
        if (!isCarnivorous)
        {
            return point;
        }

        // Carnivorous points are shown relative to the lower limit of the league after ELEPHANT1,
        // e.g. a lower limit of 1000 turns 1250 into 250. If that league isn't found, the point
        // comes back unchanged.
        LeagueData first = Find(League.ELEPHANT1.NextLeague());
        return first == null ? point : point - first.rankPointLowerLimit;
    }

    public class Model
    {
        [JsonProperty("league")]
        public List<LeagueData> leagueData;
    }
}
