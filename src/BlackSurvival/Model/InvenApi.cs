/*
 * Builds inventory requests: a GET for all goods or for one GoodsType, and a POST that saves the
 * active state of a list of goods.
 */
using System.Collections.Generic;
using BlackSurvival.Model;
using Valvador.Http;

namespace BlackSurvival.Model
{
}

public static class InvenApi
{
    public class InvenResult
    {
        public List<InvenGoods> invenGoodsList;

        public InvenResult()
        {

        }
    }
    #region Requests

    public static HttpRequest Inven()
    {
        var url = ApiConstants.Url("/inven");
        return HttpRequestFactory.Get(url);
    }

    public static HttpRequest Inven(GoodsType goodsType)
    {
        var url = ApiConstants.Url("/inven/{0}", goodsType);
        return HttpRequestFactory.Get(url);
    }

    public static HttpRequest SaveInven(List<InvenGoods> invenGoodsList)
    {
        var url = ApiConstants.Url("/inven/updateActive");
        // Removes entries with num 0 from the caller's own list before it is posted, so the list
        // that was passed in is changed as well.
        invenGoodsList.RemoveAll(x => x.num == 0);
        return HttpRequestFactory.Post(url, invenGoodsList);
    }
    #endregion
}
