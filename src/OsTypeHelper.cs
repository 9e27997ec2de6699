public static class OsTypeHelper
{
    public static OsType GetOsType()
    {
#if UNITY_EDITOR_WIN
        return OsType.OS_WINDOW;
#elif UNITY_EDITOR_OSX
        return OsType.OS_WINDOW;
#elif UNITY_ANDROID
        return OsType.ANDROID;
#elif UNITY_IOS
        return OsType.IOS;
#else
        return OsType.OS_WINDOW;
#endif
    }
}
