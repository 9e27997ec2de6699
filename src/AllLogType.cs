/// <summary>
/// <para>신규 로그, 이모지 타입 정의</para>
/// <para>주의!) 추가 -> 0 Copy</para>
/// <para>주의!) 0이 로그로 예약</para>
/// </summary>
public enum AllLogType
{
    LOG = 0,     // 로그
    EMOJI = 1,    // 이모지
}
