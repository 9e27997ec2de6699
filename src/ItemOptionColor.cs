/// <summary>
/// item option string 색상 
/// </summary>
public enum ItemOptionColor
{

    NONE = 0,
    NORMAL = 1, // 표준
    ADVANTAGE = 2, // 장점
    DISADVANTAGE = 3, // 단점

}
