public enum DurationType
{
    NONE = 0,      // 해당사항 없음
    AUTO = 1,      // 지속시간이 지나면 자동 종료
    TRIGGER = 2,   // 중지 가능 (수동, 강제)
    INFINITE = 3,  // 무한
    ACTIVE_END = 4 // 사용한 후 강제종료 비활성화 (예:플라스크)
}
