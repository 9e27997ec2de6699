    /// <summary>
    /// Maps a lobby background type to the name of its sprite: DEFAULT, POWCAMP and FOREST each
    /// have a fixed name, and any other value yields an empty string.
    /// </summary>
    public static class BackgroundTypeExtension
    {
        const string default_bg = "Shop_Bg";
        const string forest_bg = "ForestBg";
        const string powcamp_bg = "PowCampBg";

        public static string GetSpriteName(this LobbyItem.BackgroundType type)
        {
            switch (type)
            {
                case LobbyItem.BackgroundType.DEFAULT:
                    return default_bg;
                case LobbyItem.BackgroundType.POWCAMP:
                    return powcamp_bg;
                case LobbyItem.BackgroundType.FOREST:
                    return forest_bg;
            }

            return string.Empty;
        }
    }
