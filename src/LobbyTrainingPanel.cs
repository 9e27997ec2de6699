/*
 * Training menu panel that turns a mode button name into a play mode and opens the matching view.
 * Single and private modes set PlayMode and open the matching ready popup; tutorial and practice
 * set SCENARIO and open the training view with a fixed scenario code. While the panel is open the
 * back key is bound to ReturnBack, and OnClose unbinds it.
 */
using BlackSurvival;
using BlackSurvival.Model;
using UnityEngine;

public class LobbyTrainingPanel : Lobby_Panel<LobbyTrainingPanel>
{
    const string SINGLE_MODE = "Mode_Single";
    const string PRIVATE_MODE = "Mode_Private";
    const string TUTORIAL_MODE = "Mode_Tutorial";
    const string PRACTICE_MODE = "Mode_Practice";

    public UITexture tutorial_tex;
    public UITexture practice_tex;
    public UITexture single_tex;
    public UITexture private_tex;

    protected override void _Awake()
    {
        SetOption(Options.Closable);
    }

    protected override void OnStart()
    {
        // Card textures are loaded by name through the asset bundle manager once, at start.
        this.tutorial_tex.mainTexture = GetTexture("Tutorial_cut");
        this.practice_tex.mainTexture = GetTexture("Practice_cut");
        this.single_tex.mainTexture = GetTexture("Single_cut");
        this.private_tex.mainTexture = GetTexture("Private_cut");
    }

    protected override void OnOpen()
    {
        // 백버튼 바인딩
        if (MonoBehaviourInstance<BackKeyControl>.inst != null)
        {
            // Bound only when the back key control exists; OnClose clears it under the same check.
            MonoBehaviourInstance<BackKeyControl>.inst.SetReturnAction(ReturnBack);
        }
    }

    protected override void OnClose()
    {
        if (MonoBehaviourInstance<BackKeyControl>.inst != null)
        {
            MonoBehaviourInstance<BackKeyControl>.inst.ClearReurnAction();
        }
    }

    public void ReturnBack()
    {
        // Restores the static panels and the main menu's previous container before closing this
        // panel.
        Singleton<LobbyPanelManager>.inst.openAllStaticPanel();
        Lobby_Panel<Lobby_MainMenu>.inst.ShowBackContainer();
        this.close();
    }

    // mode에 따라서 진입.
    public void OnClick(string name)
    {
        // Every name except the tutorial needs a living character, unknown names too: a dead
        // character clicking "Mode_Tutorial" passes, while "Mode_Single" or an unrecognised name
        // shows the alert and returns.
        if (!name.Equals(TUTORIAL_MODE) && !IsAliveCharacter())
        {
            return;
        }

        switch (name)
        {
            case SINGLE_MODE:
                // PlayMode is set on the lobby before the popup opens.
                Lobby.inst.lobby.PlayMode = PlayMode.AI;
                Lobby_Panel<BigPopupControl>.inst.open(BigPopupCategory.MatchingReadyView);
                break;
            case PRIVATE_MODE:
                Lobby.inst.lobby.PlayMode = PlayMode.HIDDEN;
                Lobby_Panel<BigPopupControl>.inst.open(BigPopupCategory.MatchingReadyView);
                break;
            case TUTORIAL_MODE:
                Lobby.inst.lobby.PlayMode = PlayMode.SCENARIO;

                // Tutorial and practice reuse the same training view instance and differ only in
                // the scenario code set before Open.
                var tutorialView = Lobby_Panel<BigPopupControl>.inst.GetBigPopupInst<TraningView>();
                tutorialView.SetScenarioCode(10101);
                tutorialView.Open();
                break;
            case PRACTICE_MODE:
                Lobby.inst.lobby.PlayMode = PlayMode.SCENARIO;

                var practiceView = Lobby_Panel<BigPopupControl>.inst.GetBigPopupInst<TraningView>();
                practiceView.SetScenarioCode(20001);
                practiceView.Open();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 부활 안된 캐릭터의 경우 에러메세지 뿌려준다.
    /// </summary>
    /// <returns></returns>
    private bool IsAliveCharacter()
    {
        // The alert is shown here, so callers only need to return on false.
        if (Lobby.inst.lobby.EnterCharacter.IsDead())
        {
            PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("회복 단계부터\\n출전이 가능합니다."));
            return false;
        }

        return true;
    }

    private Texture2D GetTexture(string tex_name)
    {
        return SingletonMonoBehaviour<AssetBundleManager>.Instance.DynamicLoadForm<Texture2D>(tex_name);
    }
}
