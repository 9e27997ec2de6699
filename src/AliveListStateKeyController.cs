/// <summary>
/// Binds the ListScroll scroll view of the Ingame_AliveList panel and registers two actions: while
/// the scroll input is pressed it scrolls by the axis times scrollSpeed, and on key down the close
/// action plays a weak button sound and closes the open panel. CheckState gives ALIVE_LIST while
/// the panel is open and BASIC otherwise, and both callbacks return true so later actions still
/// run.
/// </summary>
class AliveListStateKeyController : BaseKeyController
{
    UIScrollView scrollView;

    float scrollSpeed = 1.0f;

    public AliveListStateKeyController()
    {
        this.scrollView = GameUtil.Bind<UIScrollView>(Ingame_Panel<Ingame_AliveList>.inst.transform, "ListScroll");
        
        DefAction(ArchActionCode.ALIVELIST_SCROLL_VERTICAL, (input) => {
            if(input.isPressed){
                scrollView.Scroll(input.GetAxi()*scrollSpeed);
            }
            return true;
        });

        DefAction(ArchActionCode.ALIVELIST_CLOSE, (input) => {
            if(input.isKeyDown){
                SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN_WEAK);
                Singleton<IngamePanelManager>.inst.closeOpenedPanel();
            }
            return true;
        });
    }

    public override void EnterState(){}

    public override IngameState CheckState()
    {
        if(Ingame_Panel<Ingame_AliveList>.inst.IsOpened()) return IngameState.ALIVE_LIST;
        return IngameState.BASIC;
    }

    public override void ExitState(){}
}
