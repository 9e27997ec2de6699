/*
 * Base for login-token fetchers, with one subclass per auth provider chosen by Create. FetchToken
 * stores the caller's callback and runs the subclass's FetchTokenInternal; the subclass reports
 * through Finish, which passes the error, this provider and the token to that callback. The base
 * Authenticate and fetch steps do nothing, so without an override no callback is ever invoked.
 */
using System;

public class AuthTokenAcquirer
{
	public delegate void AuthenticateCallback(bool success, string error);

	public delegate void FetchTokenCallback(string error, AuthProvider authProvider, AuthToken token);

	protected readonly AuthProvider authProvider;

	private FetchTokenCallback fetchTokenCallback;

	protected AuthTokenAcquirer(AuthProvider authProvider)
	{
		this.authProvider = authProvider;
	}

	/// <summary>
	/// Any provider without a case throws NotSupportedException; helper is passed only to the
	/// GOOGLE acquirer.
	/// </summary>
	public static AuthTokenAcquirer Create(AuthProvider authProvider, GameInitializeHelper helper = null)
	{
		switch (authProvider)
		{
			case AuthProvider.NONE:
				return new AuthTokenAcquirer_Guest();
			case AuthProvider.GOOGLE:
				return new AuthTokenAcquirer_GooglePlayServerAuth(helper);
			case AuthProvider.APPLE:
				return new AuthTokenAcquirer_AppleGameCenter();
			case AuthProvider.EMAIL:
				return new AuthTokenAcquirer_Email();
			case AuthProvider.DMM:
				return new AuthTokenAcquirer_DMM();
			default:
				throw new NotSupportedException("Not supported auth provider: " + authProvider);
		}
	}

	public virtual bool IsAuthenticated()
	{
		return false;
	}

	public void Authenticate(AuthenticateCallback callback)
	{
		AuthenticateInternal(callback);
	}

	public void FetchToken(FetchTokenCallback callback)
	{
		fetchTokenCallback = callback;
		FetchTokenInternal();
	}

	protected virtual void AuthenticateInternal(AuthenticateCallback callback)
	{
	}

	protected virtual void FetchTokenInternal()
	{
	}

	/// <summary>
	/// The stored callback is cleared before it is called, so a second Finish for the same fetch is
	/// ignored, and a callback that starts a new FetchToken keeps its new callback.
	/// </summary>
	protected void Finish(string error, AuthToken token)
	{
		FetchTokenCallback callback = fetchTokenCallback;
		fetchTokenCallback = null;
		if (callback != null)
		{
			callback(error, authProvider, token);
		}
	}
}
