/// <summary>
/// 캐릭터 난이도
/// </summary>
public enum CharacterDifficulty
{
    None,           // DO NOT USE
    Very_Weak,     // 매우 약함
    Weak,          // 약함
    Normal,        // 보통
    Strong,        // 강함
    Very_Strong,       // 매우 강함
}
