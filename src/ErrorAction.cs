/// <summary>
///  error와 별개의 이벤트 종류
/// </summary>    
public enum ErrorAction
{
    NONE = 0, // none action    

    LOGIN = 1, // login
    FORCEUPDATE = 2, // force update

    BATTLE_RESUME = 3,

    SERVER_ERROR = 4, //서버 점검 중

    CHECK = 9998,//결과 확인

    UPDATE_REQUIRED = 9999, // update required
}
