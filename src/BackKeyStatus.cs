public enum BackKeyStatus
{
    NONE = 0,      // 뒤로가기 비활성화

    CLOSE,    // 창 닫기
    CANCEL, // 반응 취소
    CONFIRM,// 다시 묻기
    SUICIDE,// 메시지 박스 자살 nTalk 호출
    QUIT    // 게임 종료
}
