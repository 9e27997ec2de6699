/// <summary>
/// GM 기능의 대결 종류
/// </summary>
public enum GMFightType
{
    None = 0,   // 대결안함
    Fight = 1,  // 맨손 대결
    Trap,       // 함정 대결
}
