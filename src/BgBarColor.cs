/// <summary>
/// 배경컬러
/// </summary>
public enum BgBarColor
{    
    NONE = 0,   // 0:None

    RED,    // 1:Red
    BLUE,   // 2:Blue
    YELLOW, // 3:Yellow
}
