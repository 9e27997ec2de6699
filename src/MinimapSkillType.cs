public enum MinimapSkillType
{
    None = 0,

    Azael = 1,  //아제르의 눈동자
    PeaceZone = 2,  //평화지대
    NoItemSearchZone = 3,  //아이템 검색 불가 지대
    BurnZone = 4,  //유황지대
    ManlessRobot = 5,  //무인로봇
    HieAndSeek = 6,  //숨바꼭질
    SuperEye = 7,  //슈퍼아이
    Observer_Wickline = 8,  //프레데터(관전자용)
    Filming = 9,  //촬영
    Ready_Filming = 10, //촬영 준비
    Complete_Filming = 11,  //촫영 완료

    RandomBox = 100,   //랜덤상자
}
