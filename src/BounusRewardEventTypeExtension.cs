/*
 * Gives the lobby icon name for each bonus reward event type: gold, character experience,
 * bearpoint and credit. Any other value returns an empty string instead of failing.
 */
using BlackSurvival.Model;

public static class BounusRewardEventTypeExtension
{
    public static string GetIconName(this BonusRewardEventType bonusType)
    {
		switch(bonusType)
        {
			case (BonusRewardEventType.GOLD):
				return "Lobby_Icon_EventGold";
            case (BonusRewardEventType.CHARACTER_EXP):
				return "Lobby_Icon_EventConfidence";
            case (BonusRewardEventType.BEARPOINT):
				return "Lobby_Icon_EventBP";
            case (BonusRewardEventType.CREDIT):
				return "Lobby_Icon_EventCredit";
            default:
				return string.Empty;
        }
    }
}
