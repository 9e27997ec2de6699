/*
 * Always authenticated, and finishes each fetch at once with a token that carries
 * ApiConstants.connectEmail as both the player ID and the authorizationCode.
 */
using System.Collections.Generic;
using Valvador.Http;

public class AuthTokenAcquirer_Email : AuthTokenAcquirer
{
	public AuthTokenAcquirer_Email()
		: base(AuthProvider.EMAIL)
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
			callback(true, string.Empty);
		}
	}

	protected override void FetchTokenInternal()
	{
		// The address is read when the fetch runs, so the token reflects whatever
		// ApiConstants.connectEmail holds at that moment.
		Finish(null, new AuthToken_Email(ApiConstants.connectEmail));
	}

	public class AuthToken_Email : AuthToken
	{
		public readonly string email;

		public AuthToken_Email(string email)
		{
			this.email = email;
		}

		public string GetPlayerId()
		{
			return email;
		}

		public Dictionary<string, object> GetAttributesMap()
		{
			Dictionary<string, object> dict = new Dictionary<string, object>();
			dict.Add("authorizationCode", email);
			return dict;
		}
	}
}
