/*
 * Adds extension methods that look up a goods item's resource metadata by its goodsType and
 * subType through GoodsResource.Get.
 */
using UnityEngine;
using BlackSurvival.Resource;

namespace BlackSurvival.Model
{
    public static class GoodsExtend
    {
        public static GoodsResource ResourceMeta(this Goods goods)
        {
            return GoodsResource.Get(goods.goodsType, goods.subType);
        }

        /// <summary>
        /// Uses an `as` cast, so it returns null when the resource found is not a T.
        /// </summary>
        public static T ResourceMeta<T>(this Goods goods) where T : GoodsResource
        {
            return GoodsResource.Get(goods.goodsType, goods.subType) as T;
        }
    }
}
