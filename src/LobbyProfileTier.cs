/*
 * Fills two tier panels, current and best, with a league icon, a grade sprite and a point label.
 * InitTier chooses the values, and SetTie writes them into one panel's widgets.
 */
using BlackSurvival.Model;
using UnityEngine;

public class LobbyProfileTier : MonoBehaviour
{
	private UISprite bestTierIcon;

	private UISprite currentTierIcon;

	private UISprite bestTierGrade;

	private UISprite currentTierGrade;

	private UILabel bestTierRp;

	private UILabel currentTierRp;

	private void Awake()
	{
		this.bestTierIcon = GameUtil.Bind<UISprite>(base.transform, "BestTier/Icon");
		this.bestTierGrade = GameUtil.Bind<UISprite>(base.transform, "BestTier/Grade");
		this.bestTierRp = GameUtil.Bind<UILabel>(base.transform, "BestTier/RP");
		this.currentTierIcon = GameUtil.Bind<UISprite>(base.transform, "CurrentTier/Icon");
		this.currentTierGrade = GameUtil.Bind<UISprite>(base.transform, "CurrentTier/Grade");
		this.currentTierRp = GameUtil.Bind<UILabel>(base.transform, "CurrentTier/RP");
	}

	public void InitTier(BattleRecord battleRecord)
	{
		// Herbivore leagues show their points as XP, all other leagues as RP.
		string format = Lobby.inst.user.PlayUser.league.IsHerbivoreLeague() ? "XP : {0}" : "RP : {0}";
		if (Lobby.inst.lobby.IsAssigningLeague)
		{
			// During placement both panels show the NONE league icon, no grade and the games left,
			// for example 10 - 3 played = 7 left.
			this.SetTie(true, League.NONE.GetIconName(), string.Empty, LocalizationDB.StringFormat("배치중 ({0}판 남음)", new object[]
			{
				10 - Lobby.inst.lobby.CarnivorousTenPlay
			}));
			this.SetTie(false, League.NONE.GetIconName(), string.Empty, LocalizationDB.StringFormat("배치중 ({0}판 남음)", new object[]
			{
				10 - Lobby.inst.lobby.CarnivorousTenPlay
			}));
		}
		else
		{
			this.SetTie(true, Lobby.inst.user.PlayUser.league.GetIconName(), GameDB.league.Find(Lobby.inst.user.PlayUser.league).LevelMarkSprite, string.Format(format, GameDB.league.GetPointFromServer(!Lobby.inst.user.PlayUser.league.IsHerbivoreLeague(), Lobby.inst.user.PlayUser.leaguePoint)));
			// A positive best point places the best panel in the league derived from that point;
			// zero or less copies the current league into it.
			if (0 < battleRecord.bestLeaguePoint)
			{
				// A best record is always labelled RP, even when the current league uses XP.
				format = "RP : {0}";
				int leagueByPoint = GameDB.league.GetLeagueByPoint(battleRecord.bestLeaguePoint);
				this.SetTie(false, ((League)leagueByPoint).GetIconName(), GameDB.league.GetLevelMarkSprite((League)leagueByPoint), string.Format(format, GameDB.league.GetPointFromServer(true, battleRecord.bestLeaguePoint)));
			}
			else
			{
				this.SetTie(false, Lobby.inst.user.PlayUser.league.GetIconName(), GameDB.league.Find(Lobby.inst.user.PlayUser.league).LevelMarkSprite, string.Format(format, GameDB.league.GetPointFromServer(!Lobby.inst.user.PlayUser.league.IsHerbivoreLeague(), Lobby.inst.user.PlayUser.leaguePoint)));
			}
		}
	}

	/// <summary>
	/// isCurrent picks the panel to write: true writes the current-tier widgets, false writes the
	/// best-tier widgets.
	/// </summary>
	private void SetTie(bool isCurrent, string tierName, string gradeName, string RP)
	{
		if (isCurrent)
		{
			this.currentTierIcon.spriteName = tierName;
			this.currentTierGrade.spriteName = gradeName;
			this.currentTierRp.text = RP;
		}
		else
		{
			this.bestTierIcon.spriteName = tierName;
			this.bestTierGrade.spriteName = gradeName;
			this.bestTierRp.text = RP;
		}
	}
}
