/// <summary>
/// 무술 숙련도
/// </summary>
public enum MasteryType
{

    None = 0,       // 0
    Mastery_GUN,    // 총기
    Mastery_BLADE,  // 도검
    Mastery_THROW,  // 투척
    Mastery_PUNCH,  // 권투
    Mastery_BOW,    // 활
    Mastery_BLUNT,  // 둔기
    Mastery_STAB,   // 찌르기
    Mastery_RANDOM, // 랜덤
    Mastery_ALL,    // 전체
}
