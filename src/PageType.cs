public enum PageType
{
    NONE = 0,   // 0 : 비활성화 페이지 (숨김)
    LEFT,       // 1 : 왼쪽 페이지    
    RIGHT,      // 2 : 오른쪽 페이지  
    CENTER
}
