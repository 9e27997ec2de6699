/// <summary>
/// Guest acquirer under AuthProvider.NONE: it is always authenticated, and each fetch finishes at
/// once with a new AuthToken_Guest keyed to the device identifier.
/// </summary>
public class AuthTokenAcquirer_Guest : AuthTokenAcquirer
{
    public AuthTokenAcquirer_Guest()
        : base(AuthProvider.NONE)
    {
    }

    public override bool IsAuthenticated()
    {
        return true;
    }

    protected override void AuthenticateInternal(AuthTokenAcquirer.AuthenticateCallback callback)
    {
        if (callback != null)
        {
            callback.Invoke(true, string.Empty);
        }
    }

    protected override void FetchTokenInternal()
    {
        Finish(null, new AuthToken_Guest());
    }
}
