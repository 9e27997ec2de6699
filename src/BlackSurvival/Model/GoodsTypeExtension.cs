/*
 * Extension helpers for GoodsType. GetAmountType tells how a quantity of the goods is measured,
 * and GetName builds a localized display name from the enum name.
 */
namespace BlackSurvival.Model
{
    public static class GoodsTypeExtension
    {
        /// <summary>
        /// 타입별 수량 타입을 반환.
        /// </summary>
        public static AmountType GetAmountType(this GoodsType goodsType)
        {
            // Every listed type maps to COUNT, PERIOD_DAYS or PERSIST. Stock such as ASSET, TICKET
            // or PACK is counted. POTENTIAL_SKILL, BOOSTER_DURATION and MEMBERSHIP use
            // PERIOD_DAYS. Characters, skins, furniture, backgrounds, ANNOUNCE and LANTERN use
            // PERSIST. Any type without a case falls through to AmountType.NONE.
            switch (goodsType)
            {
                case GoodsType.ASSET:
                    return AmountType.COUNT;
                case GoodsType.CHARACTER:
                    return AmountType.PERSIST;
                case GoodsType.CHARACTER_MAXGRADE:
                    return AmountType.PERSIST;
                case GoodsType.CHARACTER_SKIN:
                    return AmountType.PERSIST;
                case GoodsType.LIVE2D_SKIN:
                    return AmountType.PERSIST;
                case GoodsType.LIVE2D_SKIN_TICKET:
                    return AmountType.PERSIST;
                case GoodsType.POTENTIAL_SKILL:
                    return AmountType.PERIOD_DAYS;
                case GoodsType.TICKET:
                    return AmountType.COUNT;
                case GoodsType.BOOSTER:
                    return AmountType.COUNT;
                case GoodsType.BOOSTER_DURATION:
                    return AmountType.PERIOD_DAYS;
                case GoodsType.SUPPLY_BOX:
                    return AmountType.COUNT;
                case GoodsType.MEMBERSHIP:
                    return AmountType.PERIOD_DAYS;
                case GoodsType.INSTANT:
                    return AmountType.COUNT;
                case GoodsType.PACK:
                    return AmountType.COUNT;
                case GoodsType.ROULETTE:
                    return AmountType.COUNT;
                case GoodsType.FURNITURE:
                    return AmountType.PERSIST;
                case GoodsType.BACKGROUND:
                    return AmountType.PERSIST;
                case GoodsType.ANNOUNCE:
                    return AmountType.PERSIST;
                case GoodsType.LANTERN:
                    return AmountType.PERSIST;
            }

            return AmountType.NONE;
        }

        public static string GetName(this GoodsType goodsType)
        {
            // The key is the enum name under GoodsType/Name, so TICKET looks up
            // GoodsType/Name/TICKET, and renaming a member changes its key.
            return LocalizationDB.Dynamic(string.Format("GoodsType/Name/{0}", goodsType.ToString()));
        }
    }
}
