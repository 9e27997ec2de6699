/*
 * Maps a quest target to the league type it names: animal targets map one to one, while the other
 * targets map to NONE.
 */
using UnityEngine;
using BlackSurvival.Model;

using LeagueTypeDetail = BlackSurvival.Model.LeagueTypeDetail;

public static class QuestTargetExt
{
	public static LeagueTypeDetail getLeagueType(this QuestTarget target)
    {
		switch (target)
		{
			case QuestTarget.DEPRECATED:
				return LeagueTypeDetail.NONE;
			case QuestTarget.HERBIVOROUS:
				return LeagueTypeDetail.NONE;
			case QuestTarget.CARNIVOROUS:
				return LeagueTypeDetail.NONE;
			case QuestTarget.MOUSE:
				return LeagueTypeDetail.MOUSE;
			case QuestTarget.RABBIT:
				return LeagueTypeDetail.RABBIT;
			case QuestTarget.HORSE:
				return LeagueTypeDetail.HORSE;
			case QuestTarget.BUFFALO:
				return LeagueTypeDetail.BUFFALO;
			case QuestTarget.ELEPHANT:
				return LeagueTypeDetail.ELEPHANT;
			case QuestTarget.FOX:
				return LeagueTypeDetail.FOX;
			// NONE shares the default branch, so any unlisted value also gives NONE.
			case QuestTarget.NONE:
			default:
				return LeagueTypeDetail.NONE;
		}
	}
}
