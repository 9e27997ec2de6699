/// <summary>
/// 앱의 Native Popup 참조
/// </summary>
public enum PopupContentStyle
{
    /// <summary>
    /// 표시할 컨텐츠 없는 간단한 팝업창
    /// </summary>
    SIMPLE = 0,

    /// <summary>
    /// 단독으로 표시해야 하는 우편 팝업창. 1개 수신
    /// </summary>
    MAIL = 1,

    /// <summary>
    /// 2Layout으로 구현 된 Simple팝업창
    /// </summary>
    TWOLAYOUT = 2,

    /// <summary>
    /// CreatePopup Option 표시용 창
    /// </summary>
    CREATEROOM_OPTION = 3,

    /// <summary>
    /// 인풋창
    /// </summary>
    INPUT = 4,

    /// <summary>
    /// 승급전 시리즈 진입 팝업
    /// </summary>
    PROMOTION = 5,

    /// <summary>
    /// 업적 완료 표시 팝업
    /// </summary>
    ACHIEVEMENT = 6,
}
