/*
 * Builds sprite names for the user title display: the icon from TitleType, the name background
 * from TitleLevel and the frame from TitleGrade.
 */
using UnityEngine;

public static class TitleEnumExtension
{
    /// <summary>
    /// Several title types share an icon number. For example, SPEAR_OF_NEZHA and LANCER both give
    /// "Lobby_UserTitle_Icon_03". An unmatched type leaves index empty and returns the bare prefix
    /// "Lobby_UserTitle_Icon_", not an empty string as the two methods below do.
    /// </summary>
    public static string GetTitleSpriteName(this TitleType titleType)
    {
        string index = string.Empty;

        switch(titleType)
        {
            case TitleType.HACKING_MASTER: index = "15"; break;
            case TitleType.SPEAR_OF_NEZHA:
            case TitleType.LANCER: index = "03"; break;
            case TitleType.FREE_BULLET_OF_FOREST_KEEPER:
            case TitleType.COWBOY: index = "06"; break;
            case TitleType.FIST_OF_HERCULES:
            case TitleType.BOXER: index = "04"; break;
            case TitleType.CLUB_OF_DAGDA:
            case TitleType.PALADIN: index = "05"; break;
            case TitleType.SWORD_MASTER:
            case TitleType.KNIGHT: index = "02"; break;
            case TitleType.BOW_OF_RAMA:
            case TitleType.BOWMAN: index = "07"; break;
            case TitleType.SHURIKEN_OF_HANZO:
            case TitleType.LOBBER: index = "08"; break;
            case TitleType.EXPLORER: index = "09"; break;
            case TitleType.LICENCE_TO_KILL: index = "14"; break;
            case TitleType.MULTIPLE_PERSONALITY: index = "12"; break;
            case TitleType.WINNER: index = "13"; break;
            case TitleType.FIRST_BLOOD: index = "10"; break;
            case TitleType.VETERAN: index = "11"; break;
        }

        return string.Format("Lobby_UserTitle_Icon_{0}", index);
    }

    /// <summary>
    /// NONE and any unlisted level return an empty string.
    /// </summary>
    public static string GetTitleNameBgSpriteName(this TitleLevel titleLevel)
    {
        switch(titleLevel)
        {
            case TitleLevel.NONE: return string.Empty;
            case TitleLevel.BRONZE: return "Lobby_UserTitleName_Bronze";
            case TitleLevel.SILVER: return "Lobby_UserTitleName_Silver";
            case TitleLevel.GOLD: return "Lobby_UserTitleName_Gold";
        }

        return string.Empty;
    }

    /// <summary>
    /// FOUR and FIVE both use Lobby_UserTitle_Frame04. NONE and any unlisted grade return an empty
    /// string.
    /// </summary>
    public static string GetTitleGradeBgSpriteName(this TitleGrade titleGrade)
    {
        switch(titleGrade)
        {
            case TitleGrade.NONE: return string.Empty;
            case TitleGrade.ONE: return "Lobby_UserTitle_Frame01";
            case TitleGrade.TWO: return "Lobby_UserTitle_Frame02";
            case TitleGrade.THREE: return "Lobby_UserTitle_Frame03";
            case TitleGrade.FOUR: return "Lobby_UserTitle_Frame04";
            case TitleGrade.FIVE: return "Lobby_UserTitle_Frame04";
        }

        return string.Empty;
    }
}
