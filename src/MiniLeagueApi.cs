/*
 * Builds mini-league requests for the current league, for joining, and for taking a reward, all
 * sent as GET. Each reply carries the updated MiniLeague, and the reward reply also carries the
 * Goods given. The result classes have implicit public constructors, so Process can create them
 * empty.
 */
using BlackSurvival.Model;
using Valvador.Http;

public static class MiniLeagueApi
{
    #region Result Classes

    public class GetCurrentLeagueResult
    {
        public MiniLeague miniLeague;
    }

    public class JoinResult
    {
        public MiniLeague miniLeague;
    }

    public class TakeRewardResult
    {
        public MiniLeague miniLeague;
        public Goods reward;
    }

    #endregion






    #region Requests

    public static HttpRequest GetCurrentLeague()
    {
        var url = ApiConstants.Url("/miniLeague/current");
        return HttpRequestFactory.Get(url);
    }

    public static HttpRequest Join()
    {
        var url = ApiConstants.Url("/miniLeague/join");
        return HttpRequestFactory.Get(url);
    }

    public static HttpRequest TakeReward()
    {
        var url = ApiConstants.Url("/miniLeague/reward");
        return HttpRequestFactory.Get(url);
    }

    #endregion
}
