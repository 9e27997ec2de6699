/*
 * Builds the two start-up GET requests. The /init reply fills InitResult with the asset download
 * base, the latest bundles, bonus events, and the update and server-check flags. The /serverCheck
 * reply fills ServerCheckResult. The empty constructors let Process create an empty result when
 * rst is missing.
 */
using System.Collections.Generic;
using BlackSurvival.Model;
using Valvador.Http;
namespace BlackSurvival.Model
{
}

public static class InitApi
{
    public class InitResult
    {
        public string assetDownloadUrlBase;
        public List<BonusRewardEvent> bonusRewardEvents;
        public List<AssetBundle> latestAssetBundles;
        public bool updateRecommended;
        public bool serverCheck;
        public string serverCheckMessage;

        public InitResult()
        {

        }
    }

    #region ServerCheckResult Class

    public class ServerCheckResult
    {
        public bool beforeServerCheck;
        public bool serverCheck;

        public ServerCheckResult() { }
    }


    #endregion

    #region Requests
    public static HttpRequest init()
    {
        var url = ApiConstants.Url("/init");
        return HttpRequestFactory.Get(url);
    }

    public static HttpRequest ServerCheck()
    {
        var url = ApiConstants.Url("/serverCheck");
        return HttpRequestFactory.Get(url);
    }

    #endregion
}
