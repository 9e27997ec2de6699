/*
 * Builds GETs for the league and top rankings; both replies share RankingResult, which gives the
 * caller's own entry apart from the list.
 */
using BlackSurvival.Model;
using Valvador.Http;
using System.Collections.Generic;

public static class RankingApi
{
  /// <summary> 同リーグランキング表示  /// </summary>
  public static HttpRequest leagueRankings()
  {
    string url = ApiConstants.Url("/rankings/league");
    return HttpRequestFactory.Get(url);
  }
  /// <summary>  大局ランキング表示  /// </summary>
  public static HttpRequest topRankings()
  {
    string url = ApiConstants.Url("/rankings/top");
    return HttpRequestFactory.Get(url);
  }

  public class RankingResult
  {
    public Ranking myRanking;
    public List<Ranking> rankings;
  }
}
