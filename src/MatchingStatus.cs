/// <summary>
/// Matching페이지 상태
/// </summary>
public enum MatchingStatus
{
    /// <summary>
    /// 매칭관 입장전 Idle 상태
    /// </summary>
    Idle,

    /// <summary>
    /// 매칭관에 매칭중인 상태
    /// </summary>
    Matching,

    /// <summary>
    /// 매칭 성공한 상태 
    /// </summary>
    Matched,

    /// <summary>
    /// 매칭 성공한 유저들 입장 대기 중
    /// </summary>
    WaitingExit,

    /// <summary>
    /// 매칭관 만료.
    /// 초반 세팅 이후, ReConnect 취소를 한 이후에 대한 상태
    /// </summary>
    Exited,
}
