/*
 * Builds the POST that sends a viewer id and a one-time token to the DMM session check path as
 * key-value parameters.
 */
using BlackSurvival.Model;
using Valvador.Http;

namespace BlackSurvival.Model
{
}

public class DmmApi
{
    #region Request
    public static HttpRequest DmmSessionCheck(string viewerId, string onetimeToken)
    {
        var url = ApiConstants.Url("/dmm/sessionCheck");
        return HttpRequestFactory.Post(url, new KeyValueList("viewer_id", viewerId, "onetime_token", onetimeToken).ToHashtable());
    }
    #endregion
}
