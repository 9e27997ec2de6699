/*
 * Extension methods on RouletteRewardType that turn a reward type into the sprite name and
 * localized label text the UI shows for it. They can be called directly on a reward's type value.
 */
namespace BlackSurvival.Model
{
	public static class RouletteRewardExtension
	{
		public static string GetSpriteName(this RouletteRewardType rouletteRewardType)
		{
			// NONE and the four supply box types share one item icon; any unlisted value yields an
			// empty string.
			switch (rouletteRewardType)
			{
			case RouletteRewardType.NONE:
				return "Lobby_StartOpt_Icon_item";
			case RouletteRewardType.OFFENSIVE_SUPPLY_BOX:
				return "Lobby_StartOpt_Icon_item";
			case RouletteRewardType.DEFFENSIVE_SUPPLY_BOX:
				return "Lobby_StartOpt_Icon_item";
			case RouletteRewardType.ICE_BOX:
				return "Lobby_StartOpt_Icon_item";
			case RouletteRewardType.LIGHT_LUNCH_BOX:
				return "Lobby_StartOpt_Icon_item";
			case RouletteRewardType.GEM:
				return "Lobby_Shop_Item_GMIP002";
			case RouletteRewardType.GOLD:
				return "Lobby_Shop_Item_GDGM002";
			case RouletteRewardType.CHARACTER:
				return "Lobby_Shop_Characterpack_Icon";
			default:
				return string.Empty;
			}
		}

		public static string StringFormatProductName(this RouletteRewardType rouletteRewardType)
		{
			// Returns a localized format string whose {0} is left for the caller to fill;
			// CHARACTER and unlisted values fall to default and return an empty string.
			switch (rouletteRewardType)
			{
			case RouletteRewardType.NONE:
			case RouletteRewardType.OFFENSIVE_SUPPLY_BOX:
			case RouletteRewardType.DEFFENSIVE_SUPPLY_BOX:
			case RouletteRewardType.ICE_BOX:
			case RouletteRewardType.LIGHT_LUNCH_BOX:
				return LocalizationDB.Dynamic("보급상자 3종 각 {0}개씩");
			case RouletteRewardType.GEM:
				return LocalizationDB.Dynamic("보석 {0}개");
			case RouletteRewardType.GOLD:
				return LocalizationDB.Dynamic("금화 {0}개");
			default:
				return string.Empty;
			}
		}
	}
}
