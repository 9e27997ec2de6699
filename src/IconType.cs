/// <summary>
/// 아이콘 타입
/// </summary>
public enum IconType
{
    LOG = 0,     // 로그
    EMOJI = 1,   // 이모지
}
