/*
 * Maps each PurchaseMethod currency to the UI pieces shown with a price: the popup button style,
 * the currency icon sprite and a format template for the amount. Each method is a single switch
 * with a fallback for values it does not list.
 */
namespace BlackSurvival.Model
{
    public static class PurcharseMethodExtension
    {
        /// <summary>
        /// Only GOLD and NONE have their own styles. Every other value, including BEARPOINT,
        /// ACCESS_CODE, MILEAGE and CREDIT, falls through to the gem button style.
        /// </summary>
        public static PopupButtonStyle GetPopupStyle(this PurchaseMethod purchaseMethod)
        {
            switch(purchaseMethod)
            {
            case PurchaseMethod.GOLD:
                return PopupButtonStyle.BUY_GOLD_BUTTON;

            case PurchaseMethod.NONE:
                return PopupButtonStyle.POSITIVE_SMALL;

            default:
                return PopupButtonStyle.BUY_GEM_BUTTON;
            }
        }

        /// <summary>
        /// NONE and any other unlisted value return an empty sprite name.
        /// </summary>
        public static string GetSpriteName(this PurchaseMethod purchaseMethod)
        {
            switch(purchaseMethod)
            {
            case PurchaseMethod.GOLD:
                return "Common_Icon_Gold";

            case PurchaseMethod.GEM:
                return "Common_Icon_Gem";

            case PurchaseMethod.BEARPOINT:
                return "Common_Icon_BearPoint";

            case PurchaseMethod.ACCESS_CODE:
                return "Common_Icon_Accesscode";

            case PurchaseMethod.MILEAGE:
                return "Common_Icon_Mileage";

            case PurchaseMethod.CREDIT:
                return "Common_Icon_Credit";

            default:
                return string.Empty;
            }
        }

        /// <summary>
        /// This returns a composite format template with a {0} placeholder. GOLD and GEM share one
        /// localized template and BEARPOINT has its own. Every other value gets the bare "{0}", so
        /// formatting it with 30 yields just "30".
        /// </summary>
        public static string GetCountName(this PurchaseMethod purchaseMethod)
        {
            switch(purchaseMethod)
            {
            case PurchaseMethod.GOLD:
            case PurchaseMethod.GEM:
                return LocalizationDB.Dynamic("{0}개");

            case PurchaseMethod.BEARPOINT:
                return LocalizationDB.Dynamic("{0}점");

            default:
                return "{0}";
            }
        }
    }
}
