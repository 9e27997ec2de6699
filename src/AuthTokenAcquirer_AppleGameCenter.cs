/*
 * Acquirer for AuthProvider.APPLE in which every step reports an unsupported platform.
 * IsAuthenticated logs an error and returns false, authentication fails with a message, and
 * fetching finishes with that message and no token.
 */
using System.Collections.Generic;

public class AuthTokenAcquirer_AppleGameCenter : AuthTokenAcquirer
{
	public AuthTokenAcquirer_AppleGameCenter()
		: base(AuthProvider.APPLE)
	{
	}

	public override bool IsAuthenticated()
	{
		ArchLogger.Error("Not supported platform");
		return false;
	}

	protected override void AuthenticateInternal(AuthTokenAcquirer.AuthenticateCallback callback)
	{
		// With no callback there is nothing to report to, so it returns silently.
		if (callback == null)
		{
			return;
		}
		callback(false, "Not supported platform");
	}

	protected override void FetchTokenInternal()
	{
		Finish("Not supported platform", null);
	}

	/// <summary>
	/// Wraps a verification signature and passes its fields on as attributes. playerId is sent
	/// twice, under authorizationCode and under playerId.
	/// </summary>
	public class AuthToken_AppleGameCenter : AuthToken
	{
		public readonly ArchIosGameCenter.VerificationSignature vs;
		public AuthToken_AppleGameCenter(ArchIosGameCenter.VerificationSignature vs)
		{
			this.vs = vs;
		}

		public string GetPlayerId()
		{
			return this.vs.playerId;
		}

		public Dictionary<string, object> GetAttributesMap()
		{
			Dictionary<string, object> dict = new Dictionary<string, object>();
			dict.Add("authorizationCode", this.vs.playerId);
			dict.Add("publicKeyUrl", this.vs.publicKeyUrl);
			dict.Add("signature", this.vs.signature);
			dict.Add("salt", this.vs.salt);
			dict.Add("timestamp", this.vs.timestamp);
			dict.Add("playerId", this.vs.playerId);
			return dict;
		}
	}
}
