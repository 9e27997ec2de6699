/// <summary>
/// 일간 미션 종류
/// </summary>
public enum DailyMissionType
{
    None = 0,            // unknown, not impl
    TodayWin = 1,        // 매칭에서 승리 하기
    TodayHighRank = 2,   // 쾌속+ 매칭에서 3등 이내에 진입
    TodayFirstLogin = 3, // 오늘 첫 접속하기
}
