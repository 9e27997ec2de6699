/*
 * Room screen of the lobby, showing the room character and buttons that open the furniture and
 * background popups. On open it shows the navigation, restores the character toggle, sets the back
 * key to close the screen and closes any popup left open. Closing the furniture popup this way
 * also commits the furniture. On close it hides the character and brings back the top panel, the
 * static panels and the main menu's back container.
 */
using UnityEngine;

public class LobbyRoomView : Lobby_Panel<LobbyRoomView>
{
    public FurniturePopup furniturePopup;
    public BackgroundPopup backgroundPopup;

    [SerializeField]
    private Transform buttonGroup;

    private Transform navi;
    private Transform backPage;
    
    public UILabel characterEnable;
    public LobbyRoomCharacter roomCharacter;

    private bool isShowCharacter;
    private bool isHideUI;

    /// <summary>
    /// Navi and BackPage are found under buttonGroup, which must be assigned in the inspector.
    /// </summary>
    private void Init()
    {
        if (navi == null)
        {
            navi = GameUtil.Bind<Transform>(buttonGroup, "Navi");
        }

        if (backPage == null)
        {
            backPage = GameUtil.Bind<Transform>(buttonGroup, "BackPage");
        }
    }

    protected override void OnOpen()
    {
        Init();
        SetNaviActive(true);
        // isShowCharacter survives between openings, so the character's on/off state is kept.
        ShowCharacter(isShowCharacter);

        if (MonoBehaviourInstance<BackKeyControl>.inst != null)
        {
            MonoBehaviourInstance<BackKeyControl>.inst.SetReturnAction(close);
        }

        if (furniturePopup.IsOpen())
        {
            furniturePopup.Close();
        }

        if (backgroundPopup.IsOpen())
        {
            backgroundPopup.Close();
        }
    }

    public void OpenFuniturePopup()
    {
        furniturePopup.Open();
    }

    public void OpenBackgroundPopup()
    {
        backgroundPopup.Open();
    }

    /// <summary>
    /// Navi must already be bound, so this relies on OnOpen having run Init first.
    /// </summary>
    public void SetNaviActive(bool active)
    { 
        navi.gameObject.SetActive(active);
        backPage.gameObject.SetActive(active);
    }

    protected override void OnClose()
    {
        isHideUI = false;
        ClearCharacter();
        Lobby_Panel<LobbyTopPanel>.inst.open();
        Singleton<LobbyPanelManager>.inst.openAllStaticPanel();
        Lobby_Panel<Lobby_MainMenu>.inst.ShowBackContainer();
    }

    public void OnClickShowCharacter()
    {
        ShowCharacter(!isShowCharacter);
    }

    private void ShowCharacter(bool isShow)
    {
        if (isShow)
        {
            characterEnable.text = "on";
            isShowCharacter = true;
        }
        else
        {
            characterEnable.text = "off";
            isShowCharacter = false;
        }

        roomCharacter.Show(isShowCharacter);
    }

    private void ClearCharacter()
    {
        roomCharacter.Show(false);
        roomCharacter.Clear();
    }

    public void OnClickHideUI(bool isHade)
    {
        // Always passes true, so the argument has no effect and this only hides the navigation.
        HideUI(true);
    }

    public bool IsHideUI()
    {
        return isHideUI;
    }

    public void HideUI(bool isHaide)
    {
        isHideUI = isHaide;
        SetNaviActive(!isHideUI);
    }
}
