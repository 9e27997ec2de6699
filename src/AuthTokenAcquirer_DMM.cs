/*
 * Acquirer for AuthProvider.DMM that treats the player as always signed in. It builds its token
 * from the viewer ID and the one-time token held by DmmManager.
 */
using System.Collections.Generic;
using Valvador.Http;

public class AuthTokenAcquirer_DMM : AuthTokenAcquirer
{
	public AuthTokenAcquirer_DMM()
		: base(AuthProvider.DMM)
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
		// Both values must be non-null, or the fetch finishes with an error and no token; an empty
		// string still passes this check.
		if (DmmManager.Instance.GetViewerId() == null || DmmManager.Instance.GetOnetimeToken() == null)
		{
			Finish("DMM args err", null);
			return;
		}

		Finish(null, new AuthToken_DMM(DmmManager.Instance.GetViewerId(), DmmManager.Instance.GetOnetimeToken()));
	}

	public class AuthToken_DMM : AuthToken
	{
		private string viewerId;
		private string onetimeToken;

		public AuthToken_DMM(string viewerId, string onetimeToken)
		{
			this.viewerId = viewerId;
			this.onetimeToken = onetimeToken;
		}

		public string GetPlayerId()
		{
			return viewerId;
		}

		public Dictionary<string, object> GetAttributesMap()
		{
			Dictionary<string, object> dict = new Dictionary<string, object>();
			dict.Add("authorizationCode", viewerId);
			// The one-time token is nested under authorizationParam as a Hashtable, while the
			// viewer ID doubles as authorizationCode.
			dict.Add("authorizationParam", new KeyValueList(new object[] {
				"onetimeToken", onetimeToken
            }).ToHashtable());
			return dict;
		}
	}
}
