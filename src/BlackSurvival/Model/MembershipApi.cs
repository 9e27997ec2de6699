/*
 * Builds the GET for /membership. The reply carries the available gem count under the JSON name
 * ersAvailableGem, which is mapped to availableGem.
 */
using BlackSurvival.Model;
using Valvador.Http;
using Newtonsoft.Json;

namespace BlackSurvival.Model
{
}

public class MembershipApi
{
    #region Result Class

    public class ResultAvailableGem
    {
        [JsonProperty("ersAvailableGem")]
        public int availableGem;
    }
    #endregion

    #region Requests

    public static HttpRequest GetAvailableGem()
    {
        var url = ApiConstants.Url("/membership");
        return HttpRequestFactory.Get(url);
    }


    #endregion
}
