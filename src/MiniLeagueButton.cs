/*
 * Shows the mini league summary on a lobby button. While enabled, it listens for user
 * initialization, which requests the current mini league from the server. It also listens for mini
 * league updates, which redraw the button, and the request result is passed back through the event
 * manager's UpdateMiniLeague. Three states are drawn: locked, not joined, and joined with tier,
 * reward badge, rank and points.
 */
using BlackSurvival.Model;
using Valvador.Http;
using UnityEngine;

public class MiniLeagueButton : MonoBehaviour
{
    public UISprite iconTier;
    public UILabel tierDesc;
    public UILabel centerDesc;
    public UILabel rankDesc;
    public GameObject newIcon;
    public GameObject iconLock;

    private void Awake()
    {

    }

    private void OnEnable()
    {
        Lobby.inst.eventManager.OnInitUser += RequestMiniLeague;
        Lobby.inst.eventManager.OnUpdateMiniLeague += UpdateMiniLeague;
    }

    private void OnDisable()
    {
        Lobby.inst.eventManager.OnInitUser -= RequestMiniLeague;
        Lobby.inst.eventManager.OnUpdateMiniLeague -= UpdateMiniLeague;
    }

    public void UpdateMiniLeague(MiniLeague miniLeague)
    {
        ArchLogger.DebugHighlight("[MiniLeagueButton.UpdateMiniLeague]");
        // Herbivore league users and users still in league placement see a locked, greyed READY
        // icon with empty text, whatever miniLeague holds.
        if (Lobby.inst.user.IsHerbivoreLeague || Lobby.inst.lobby.IsAssigningLeague)
        {
            ArchLogger.DebugHighlight("[MiniLeagueButton.UpdateMiniLeague] IsHerbivoreLeague = {0} / IsAssigningLeague = {1}", Lobby.inst.user.IsHerbivoreLeague, Lobby.inst.lobby.IsAssigningLeague);

            newIcon.SetActive(false);
            iconLock.SetActive(true);

            iconTier.spriteName = MiniLeagueTier.READY.GetSpriteName();
            iconTier.color = new Color32(150, 150, 150, 255);

            centerDesc.text = string.Empty;
            tierDesc.text = string.Empty;
            rankDesc.text = string.Empty;
            return;
        }

        iconLock.SetActive(false);
        // Removes the grey tint left by the locked state, because the same icon sprite is reused
        // across states.
        iconTier.color = new Color32(255, 255, 255, 255);

        // A null league, or a leagueUser without a groupId, means the user has not joined; the
        // icon shows READY with a join prompt.
        if (miniLeague == null || miniLeague.leagueUser.groupId == null)
        {
            ArchLogger.DebugHighlight("[MiniLeagueButton.UpdateMiniLeague] enter");

            newIcon.SetActive(false);
            iconTier.spriteName = MiniLeagueTier.READY.GetSpriteName();

            centerDesc.text = LocalizationDB.Dynamic("모의 실험에 참가해주세요.");
            tierDesc.text = string.Empty;
            rankDesc.text = string.Empty;
        }
        else
        {
            ArchLogger.DebugHighlight("[MiniLeagueButton.UpdateMiniLeague] tier = " + miniLeague.leagueUser.tier.ToString() + " / rank = " + miniLeague.myEntry.rank + " / point = " + miniLeague.myEntry.point);

            newIcon.SetActive(miniLeague.group.IsExistReward());
            iconTier.spriteName = miniLeague.group.tier.GetSpriteName();

            centerDesc.text = string.Empty;
            tierDesc.text = miniLeague.group.tier.GetStepDesc();
            // The rank part is the localized rank text followed by the point count in parentheses,
            // so rank 3 with 120 points ends in " (120)".
            rankDesc.text = LocalizationDB.StringFormat("{0}위", new object[] { miniLeague.myEntry.rank }) + string.Format(" ({0})", miniLeague.myEntry.point);
        }
    }

    private void RequestMiniLeague()
    {
        LobbyUIManager.inst.LoadingOn(null, 0.5f);

        HttpRequest request = MiniLeagueApi.GetCurrentLeague();

        RequestDelegate.request(request, (RequestDelegateError err, MiniLeagueApi.GetCurrentLeagueResult res) =>
        {
            // The loading indicator is hidden before the error check, so it closes on both success
            // and failure.
            LobbyUIManager.inst.LoadingOff(null);

            if (err != null)
            {
                ArchLogger.Error(err.message);

                return;
            }

            Lobby.inst.eventManager.UpdateMiniLeague(res.miniLeague);
        });
    }
}
