/*
 * Maps each WoundType to a fixed numeric index and builds the icon sprite name and the status name
 * and description localization keys from it. The body-part label instead uses the enum identifier
 * as its key.
 */
namespace BlackSurvival.Model
{
    public static class WoundTypeExtension
    {
        /// <summary>
        /// This is not an extension method, so it is called by name. Unlisted values return 0,
        /// which gives the icon "S0" and the localization key "0".
        /// </summary>
        public static int GetIndex(WoundType woundType)
        {
            switch(woundType)
            {
            case WoundType.HEAD:
                return 300030;

            case WoundType.CHEST:
                return 300040;

            case WoundType.ARM:
                return 300050;

            case WoundType.LEG:
                return 300060;
            }

            return 0;
        }

        /// <summary>
        /// For example, HEAD gives "S300030".
        /// </summary>
        public static string GetIconSprite(this WoundType woundType)
        {
            return $"S{GetIndex(woundType)}";
        }

        public static string GetPartName(this WoundType woundType)
        {
            // The key is the enum identifier itself, for example "LEG", so renaming a member
            // changes the key looked up.
            return LocalizationControl.GetTextData(eTextPath_01.Game_LUI, eTextPath_02.Status_Window, woundType.ToString());
        }

        public static string GetName(this WoundType woundType)
        {
            return LocalizationControl.GetTextData(eTextPath_01.Concept, eTextPath_02.Status_Name, GetIndex(woundType).ToString());
        }

        public static string GetDesc(this WoundType woundType)
        {
            return LocalizationControl.GetTextData(eTextPath_01.Concept, eTextPath_02.Status_Desc, GetIndex(woundType).ToString());
        }
    }
}
