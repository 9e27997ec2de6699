public enum NormalMatchingMode
{
    None = 0,       // 0 : 입장 실패
    Normal1,        // 1 : 10초   
    Normal2,        // 2 : 20초  
    Normal3,        // 3 : 30초  
    Normal4,        // 4 : 40초  
    Normal5,        // 5 : 50초  
}
