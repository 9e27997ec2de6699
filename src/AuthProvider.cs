/// <summary>
/// <para>primary key:</para> 
/// <para>provider_type</para>
/// <para>provider_id를 갖도록 한다.</para>
/// </summary>
public enum AuthProvider 
{
    // USER_ID = OS_TYPE + AUTH_PROVIDER + 타사 고유값   

    NONE = 0,

    GOOGLE = 1,
    APPLE = 2,
    LINE = 3,
    FACEBOOK = 4,
    LINKEDIN = 5,
    EMAIL = 6,
    DEVICE = 7,
    STEAM = 8,
    DMM = 10
}
