/// <summary>
/// Operating system codes; ETC is 99 and OS_WINDOW shares WINDOWS64's value.
/// </summary>
public enum OsType {

    NONE = 0,
    ANDROID = 1,
    IOS = 2,
    WINDOWS64 = 3,
    WINDOWS_DMM = 4,
    ETC = 99,
    OS_WINDOW = WINDOWS64
}
