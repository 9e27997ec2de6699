/*
 * Holds the shard number, session key and app version. Create fills the first two from its
 * arguments and the version from BsConstants.appVersion.
 */
namespace BlackSurvival.Model
{
	public class Session
	{
		public int shardNum;

		public string sessionKey;

		public string appVersion;

		public static Session Create(int shardNum, string sessionKey)
		{
			Session session = new Session();
			session.shardNum = shardNum;
			session.sessionKey = sessionKey;
			session.appVersion = BsConstants.appVersion;
			return session;
		}
	}
}
