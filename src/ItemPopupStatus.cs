/// <summary>
/// item popup 상태
/// </summary>
public enum ItemPopupStatus
{

    NONE = 0,
    OPENED = 1,     // OPEN
    CALL = 2,
    SUCCESS = 3,
    FAILED = 4,

}
