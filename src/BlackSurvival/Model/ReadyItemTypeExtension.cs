/*
 * Provides the icon sprite name and the localized description for each ReadyItemType. NONE has its
 * own generic icon and reads a title text instead of an item description. Values the switches do
 * not list get empty strings.
 */
namespace BlackSurvival.Model
{
    public static class ReadyItemTypeExtension
    {
        /// <summary>
        /// Unlisted values fall out of the switch and return an empty string.
        /// </summary>
        public static string GetSpriteName(this ReadyItemType readyItemType)
        {
            switch(readyItemType)
            {
            case ReadyItemType.NONE:
                return "Lobby_StartOpt_Icon_item";

            case ReadyItemType.OFFENSIVE_SUPPLY_BOX:
                return "Lobby_Shop_StartOpt_Icon__Abox";

            case ReadyItemType.DEFFENSIVE_SUPPLY_BOX:
                return "Lobby_Shop_StartOpt_Icon__Dbox";

            case ReadyItemType.ICE_BOX:
                return "Lobby_Shop_StartOpt_Icon__Ibox";

            case ReadyItemType.LIGHT_LUNCH_BOX:
                return "Lobby_Shop_StartOpt_Icon__Lunch";

            case ReadyItemType.INVENTORY_EXTENDER:
                return "Lobby_Shop_StartOpt_Icon_bag";
            }

            return string.Empty;
        }

        /// <summary>
        /// NONE reads "Ready_Title" from the Lobby_RUI/Dual path. The items read
        /// "&lt;item&gt;_Desc" keys from Lobby_LUI/Shop, and INVENTORY_EXTENDER uses the
        /// "Backpack_Desc" key. Unlisted values return an empty string without any lookup.
        /// </summary>
        public static string GetDesc(this ReadyItemType readyItemType)
        {
            switch(readyItemType)
            {
            case ReadyItemType.NONE:
                return LocalizationControl.GetTextData(eTextPath_01.Lobby_RUI, eTextPath_02.Dual, "Ready_Title");

            case ReadyItemType.OFFENSIVE_SUPPLY_BOX:
                return LocalizationControl.GetTextData(eTextPath_01.Lobby_LUI, eTextPath_02.Shop, "Asupplybox_Desc");

            case ReadyItemType.DEFFENSIVE_SUPPLY_BOX:
                return LocalizationControl.GetTextData(eTextPath_01.Lobby_LUI, eTextPath_02.Shop, "Dsupplybox_Desc");

            case ReadyItemType.ICE_BOX:
                return LocalizationControl.GetTextData(eTextPath_01.Lobby_LUI, eTextPath_02.Shop, "Icebox_Desc");

            case ReadyItemType.LIGHT_LUNCH_BOX:
                return LocalizationControl.GetTextData(eTextPath_01.Lobby_LUI, eTextPath_02.Shop, "Lightlunch_Desc");

            case ReadyItemType.INVENTORY_EXTENDER:
                return LocalizationControl.GetTextData(eTextPath_01.Lobby_LUI, eTextPath_02.Shop, "Backpack_Desc");
            }

            return string.Empty;
        }
    }
}
