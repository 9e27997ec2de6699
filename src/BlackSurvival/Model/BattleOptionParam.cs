/*
 * Options sent with a battle request: ids of products whose purchase failed, goods to spend, and
 * whether to join as an observer.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace BlackSurvival.Model
{
    public class BattleOptionParam
    {
        [JsonProperty("fpi")]
        public List<string> failedProductIds = new List<string>();

        [JsonProperty("ugs")]
        public List<Goods> useGoods = new List<Goods>();

        [JsonProperty("uob")]
        public bool useObserver;

        /// <summary>
        /// Null products are skipped, but useableGoods is copied whole; a null list for either
        /// argument throws.
        /// </summary>
        public static BattleOptionParam createFromProductIds(List<Product> failedProducts, List<Goods> useableGoods)
        {
            BattleOptionParam param = new BattleOptionParam();
            foreach (Product product in failedProducts)
            {
                if (product != null)
                {
                    param.failedProductIds.Add(product.productId);
                }
            }

            param.useGoods.AddRange(useableGoods);
            return param;
        }

        public void SetUseObserver(bool useObserver)
        {
            this.useObserver = useObserver;
        }
    }
}
