public enum IngameRequestStates
{
    Unsent = 0,     // 보낸 적이 없는 상태
    Sent,           // 보냈지만 Core 응답 전 상태
    Done,           // 응답 받음            
    Error,          // Communication Error
    TimedOut,       // 지연됨
    Doing = Sent,
}
