/*
 * Builds battle requests: query the running battle for its host, seat key and room key; fetch the
 * battle result; report a hacking suspicion; and ask whether a game can start now, answered with a
 * time range.
 */
using System;
using BlackSurvival.Model;
using Valvador.Http;

public static class BattleApi
{
    public class BattleRunningResult
    {
        public bool isChatRestricted;
        public string battleHost;
        public bool isStarted;
        public string battleSeatKey;
        public string roomKey;
        public BattleRunningResult()
        {

        }
    }
    public class BattleRewardResult
    {
        public BattleResult battleResult;
        public BattleRewardResult()
        {

        }
    }

    public static HttpRequest BattleRunning()
    {
        var url = ApiConstants.Url("/battle/running/request");
        return HttpRequestFactory.Get(url);
    }
    
    public static HttpRequest BattleReward()
    {
        var url = ApiConstants.Url("/battle/result");
        return HttpRequestFactory.Get(url);
    }

    public class BattleEnterableResult
    {
        public BattleTime timeRange;
        public BattleEnterableResult()
        {

        }
    }


    public static HttpRequest DoubtHacking(bool isRooted, int maxAbuseTick)
    {
        // bool.ToString gives True or False, so it is lowercased; e.g. true and 30 give
        // /battle/doubtHacking/true/30. The path is formatted here first and then passed to
        // ApiConstants.Url.
        var url = string.Format("/battle/doubtHacking/{0}/{1}",isRooted.ToString().ToLower(),maxAbuseTick);
        UnityEngine.Debug.Log(url);
        url = ApiConstants.Url(url);
        return HttpRequestFactory.Put(url);
    }

    public static HttpRequest IsEnterableBetaMode()
    {
        var url = ApiConstants.Url("/battle/decisionStartGame");
        return HttpRequestFactory.Get(url);
    }
}
