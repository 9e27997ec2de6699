/*
 * Gives the common icon name for the BONUS, BOOSTER and BOOSTER_BONUS types. Any other value
 * returns an empty string instead of failing.
 */
using BlackSurvival.Model;

public static class BoosterIconTypeExtension
{
    public static string GetIconName(this BoosterIconType boosterType)
    {
        switch(boosterType)
        {
            case (BoosterIconType.BONUS):
                return "Common_Icon_Event";
            case (BoosterIconType.BOOSTER):
                return "Common_Icon_Booster";
            case (BoosterIconType.BOOSTER_BONUS):
                return "Common_Icon_BnE";
            default:
                return string.Empty;
        }
    }
}
