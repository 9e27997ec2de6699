/*
 * Fills a league display with the icon, level mark, name and point text for one league, or with
 * placeholder content while league placement is still running.
 */
using BlackSurvival.Model;
using Valvador;
using Valvador.Http;
using UnityEngine;

public class LeagueButton : MonoBehaviour
{
    public UISprite leagueIcon;
    public UISprite leagueNumber;
    public UILabel leagueLabel;
    public UILabel leagueRP;

    public void UpdateLeague(League league, int point, bool isAssigningLeague)
    {
        LeagueData leagueData = GameDB.league.Find(league);

        // During placement the league argument is not used, and the remaining-games count is 10
        // minus Lobby.inst.lobby.CarnivorousTenPlay, so a value of 3 shows 7.
        if(isAssigningLeague)
        {
            leagueIcon.spriteName = LeagueExtension.GetIconName(League.NONE);
            leagueNumber.spriteName = string.Empty;
            leagueLabel.text = LocalizationDB.Dynamic("배치중");

            leagueRP.text = LocalizationDB.StringFormat("{0}판 남음", new object[] { 10 - Lobby.inst.lobby.CarnivorousTenPlay });
        }
        else
        {
            leagueIcon.spriteName = league.GetIconName();
            leagueNumber.spriteName = leagueData.LevelMarkSprite;
            leagueLabel.text = leagueData.name;

            // Herbivore leagues label the value as XP and other leagues as RP; GetPointFromServer
            // receives the negated herbivore flag.
            string pointDesc = league.IsHerbivoreLeague() ? "XP : {0}" : "RP : {0}";
            leagueRP.text = string.Format(pointDesc, GameDB.league.GetPointFromServer(!league.IsHerbivoreLeague(), point));
        }
    }
}
