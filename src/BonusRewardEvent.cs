public enum BonusRewardEventTarget
{
    NONE = 0, // 해당사항 없음
    NORMAL = 1, // 일반 (곱연산)
    RANK = 2, // 랭크
    NORMAL_RANK = 3, // 일반 랭크 통합 (합연산)
}

public enum BonusRewardEventType
{
    NONE = 0, // 해당사항 없음
    GOLD = 1,
    BEARPOINT = 2,
    CHARACTER_EXP = 3,
    CREDIT = 4,
}
