/// <summary>
/// InputManager에서 각 State에 따라 Controller를 교체하며 State에 따른 키입력을 처리하기 위한 분류
/// </summary>
public enum IngameState {

    NONE = 0,

    BASIC,    // 기본
    ITEMPOPUP, // 아이템 팝업
    REMAMBER_BOX, // 기억상자
    MAKE_ITEM,
    ALIVE_LIST,
    MINI_MAP,
    STANCE,
    REST,
    CHARACTER,
    BATTLE,
    CORPSE,
    NAVIGATOR,
    CHAT,
    CASTRING,
    ITEM_DIC, // 별도로 존재하는 item 도감용 키컨트롤러
    HACKING,
    GAME_OVER,    
    RESULT,
}
