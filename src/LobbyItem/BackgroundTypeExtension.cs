namespace LobbyItem 
{
    public static class BackgroundTypeExtension
    {
        const string default_bg = "Shop_Bg";
        const string forest_bg = "ForestBg";
        const string powcamp_bg = "PowCampBg";

        public static string GetSpriteName(this BackgroundType type)
        {
            switch (type)
            {
                case BackgroundType.DEFAULT:
                    return default_bg;
                case BackgroundType.POWCAMP:
                    return powcamp_bg;
                case BackgroundType.FOREST:
                    return forest_bg;
            }

            return string.Empty;
        }
    }
}
