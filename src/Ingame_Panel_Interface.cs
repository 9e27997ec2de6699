/// <summary>
/// 1. Ingame Panel에 공통적인 요소를 선언
/// 2. Panel.Models.Ingame.Common에 선언되어있는 IngamePanelController, SharedStateManager에서 Ingame_Panel로 사용할 수 있도록 함
/// </summary>
public interface Ingame_Panel_Interface
{
    
    string Name();
    void openPopup();
    void open();
    void close();
    float getAlpha();
    void onfinishedFadeOut();

    bool IsOpened();
    bool IsFading();
    bool IsClosable(); // closeAll 메서드에서 사용됨
    bool IsStaticPanel();
    bool IsBlockBackEvent();
    bool IsInvincible();
}
