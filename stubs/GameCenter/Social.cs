// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms: the local user is not signed in.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string userName { get; }

		string id { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		bool authenticated { get; }

		void Authenticate(Action<bool, string> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
	}

	internal class Local : ISocialPlatform
	{
		private readonly LocalUser user = new LocalUser();

		public ILocalUser localUser
		{
			get { return user; }
		}

		private class LocalUser : ILocalUser
		{
			public string userName
			{
				get { return string.Empty; }
			}

			public string id
			{
				get { return string.Empty; }
			}

			public bool authenticated
			{
				get { return false; }
			}

			/// <summary>
			/// Always calls back with false and leaves the user signed out, whereas Unity's own
			/// Local platform signs in a placeholder user.
			/// </summary>
			public void Authenticate(Action<bool, string> callback)
			{
				Debug.Log("[Social] Authenticate: not signed in");
				if (callback != null)
				{
					callback(false, "not signed in");
				}
			}
		}
	}
}

namespace UnityEngine
{
	public static class Social
	{
		private static ISocialPlatform active;

		public static ISocialPlatform Active
		{
			get
			{
				if (active == null)
				{
					active = new Local();
				}
				return active;
			}
			set { active = value; }
		}

		public static ILocalUser localUser
		{
			get { return Active.localUser; }
		}
	}
}
