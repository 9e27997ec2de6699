public enum MatchingError
{
    InvalidMatchingMode = 2000,     //유효하지 않은 매칭모드 
    AlreadyJoinedMatching = 2001,   //이미 매칭관에 참가한 상태
    EmptyMatchingToken = 2003,      //MatchingToken이 비어있음
    InvalidCommand = 2004,          //유효하지 않은 커멘트
    NotMatchingUser = 2005,         //매칭관에 없음
    Unknown = 5000,                 //알 수 없음
}
