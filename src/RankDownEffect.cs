/*
 * Shows the league demotion animation and then updates the result panel. ShowRankDownEffect resets
 * the layout and fills in the old and new league icons and text. After 1.5 s the old icon drops
 * away and the new one slides in, then the confirm button appears and the new icon shakes.
 * OnClickCloseRankDownEffect, clicked or called after 3 s, hides everything but the new icon. It
 * then moves that icon to transChangeIcon and, when done, hides the panel and passes the league to
 * Ingame_Result.
 */
using BlackSurvival.Model;
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class RankDownEffect : MonoBehaviourInstance<RankDownEffect>
{
    protected override void _Awake()
    {
        objConfirmBtn = transform.Find("Btn_RankDown_Confirm").gameObject;
        objBackShade = transform.Find("Spr_Back_Shade").gameObject;
        sprRankIcon_Before = transform.Find("Spr_RankDown_League_Icon_Before").GetComponent<UISprite>();
        sprRankLevelIcon_Before = transform.Find("Spr_RankDown_League_Icon_Before/Spr_RankDown_League_Level_Icon").GetComponent<UISprite>();
        sprRankIcon_After = transform.Find("Spr_RankDown_League_Icon_After").GetComponent<UISprite>();
        sprRankLevelIcon_After = transform.Find("Spr_RankDown_League_Icon_After/Spr_RankDown_League_Level_Icon").GetComponent<UISprite>();
        lbRankDownDesc = transform.Find("Label_RankDown_Desc").GetComponent<UILabel>();
    }

    private void InitBeforeRankDownEffect()
    {
        gameObject.GetComponent<UIPanel>().alpha = 1f;
        // Kills tweens left on the new icon by an earlier run before its position is reset.
        sprRankIcon_After.transform.DOKill();
        sprRankIcon_Before.gameObject.SetActive(true);
        sprRankIcon_After.gameObject.SetActive(true);
        lbRankDownDesc.gameObject.SetActive(true);
        objBackShade.SetActive(true);
        sprRankIcon_Before.transform.localPosition = new Vector2(0, 18f);
        sprRankIcon_After.transform.localPosition = new Vector2(0, 600f);
    }

    public void ShowRankDownEffect()
    {
        InitBeforeRankDownEffect();

        // The current league is the post-demotion one, so the league before demotion is taken as
        // its NextLeague().
        leagueDown_Before = Lobby.inst.user.PlayUser.league.NextLeague();
        leagueDown_After = Lobby.inst.user.PlayUser.league;

        LeagueData leagueDataBefore = GameDB.league.Find(leagueDown_Before);
        LeagueData leagueDataAfter = GameDB.league.Find(leagueDown_After);

        sprRankIcon_Before.spriteName = leagueDown_Before.GetIconName();
        sprRankLevelIcon_Before.spriteName = leagueDataBefore.LevelMarkSprite;
        sprRankIcon_After.spriteName = leagueDown_After.GetIconName();
        sprRankLevelIcon_After.spriteName = leagueDataAfter.LevelMarkSprite;
        lbRankDownDesc.text = LocalizationDB.StringFormat("{0}리그로 강등되었습니다!", leagueDataAfter.name);
        
        StartCoroutine(StarDownLeagueEffect());
    }

    IEnumerator StarDownLeagueEffect()
    {
        yield return new WaitForSeconds(1.5f);

        ShowDownLeague();
    }

    private void ShowDownLeague()
    {
        // The old icon waits 0.2 s, then drops from y 18 to -620 in 0.3 s. The new icon drops from
        // y 600 to 18 in 0.3 s and then calls SlowMovementChangeLeague.
        sprRankIcon_Before.transform.DOLocalMoveY(-620f, 0.3f).SetDelay(0.2f);
        sprRankIcon_After.transform.DOLocalMoveY(18f, 0.3f).OnComplete(SlowMovementChangeLeague);
    }

    private void SlowMovementChangeLeague()
    {
        SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UPGRADE_FAIL);
        objConfirmBtn.gameObject.SetActive(true);

        StartCoroutine("LastMovementChangedLeague");
    }

    IEnumerator LastMovementChangedLeague()
    {
        // Shakes the icon for 3 s with 4 vibrations, then waits that long before closing
        // automatically.
        sprRankIcon_After.transform.DOPunchPosition(new Vector3(-10f, 10f), 3f, 4, 1f, false);

        yield return new WaitForSeconds(3f);

        // The auto-close runs only while the panel is still at full alpha.
        if (gameObject.GetComponent<UIPanel>().alpha == 1.0f)
        {
            OnClickCloseRankDownEffect();
        }
    }

    private void SetActiveFalseObjExceptLeagueMark()
    {
        sprRankIcon_Before.gameObject.SetActive(false);
        lbRankDownDesc.gameObject.SetActive(false);
        objConfirmBtn.gameObject.SetActive(false);
        objBackShade.SetActive(false);
    }

    private void SetBatnStatusAndClosePanel()
    {
        gameObject.GetComponent<UIPanel>().alpha = 0;

        Ingame_Panel<Ingame_Result>.inst.SetLeague(Lobby.inst.user.PlayUser.league, Lobby.inst.lobby.IsAssigningLeague);
        Ingame_Panel<Ingame_Result>.inst.SetEnableButtons();
        Ingame_Panel<Ingame_Result>.inst.IsRankDown = false;
    }

    public void OnClickCloseRankDownEffect()
    {
        // Stopped by name, which matches the string StartCoroutine call, so a manual close cancels
        // the pending auto-close.
        StopCoroutine("LastMovementChangedLeague");
        sprRankIcon_After.transform.DOKill(false);
        SetActiveFalseObjExceptLeagueMark();
        sprRankIcon_After.transform.DOScale(0.85f, 0.85f).SetEase(Ease.OutExpo);
        // The icon shrinks to 0.85 scale over 0.85 s and moves to transChangeIcon's world position
        // over 1 s. When the move ends, the panel is hidden. transChangeIcon is not set in this
        // class.
        sprRankIcon_After.transform.DOMove(transChangeIcon.position, 1f).SetEase(Ease.OutExpo).OnComplete(SetBatnStatusAndClosePanel);
    }

    private GameObject objConfirmBtn;
    private GameObject objBackShade;
    private UISprite sprRankIcon_Before;
    private UISprite sprRankLevelIcon_Before;
    private UISprite sprRankIcon_After;
    private UISprite sprRankLevelIcon_After;
    private UILabel lbRankDownDesc;
    private League leagueDown_Before;
    private League leagueDown_After;
    public UnityEngine.Transform transChangeIcon;
}
