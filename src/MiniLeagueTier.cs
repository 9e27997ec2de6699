/// <summary>
/// 미니리그 티어
/// </summary>
public enum MiniLeagueTier
{
    NONE = 0,		// 임시부여필요한   티어

    READY = 1,		// 준비

    STABLE = 2,		// 안정

    ANXIOUS = 3,		// 불안

    STIMULUS = 4,		// 자극

    RAGE = 5,		// 분노

    MAD = 6,		// 광기
}
