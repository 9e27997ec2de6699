// Stand-in for the Google Play Games plugin (GooglePlayGames, GooglePlayGames.BasicApi): nobody is signed in.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
	public enum CommonStatusCodes
	{
		Success = 0,
		SignInRequired = 4
	}

	public class Achievement
	{
		public bool IsIncremental { get; set; }

		public bool IsUnlocked { get; set; }
	}

	public struct PlayGamesClientConfiguration
	{
		private readonly bool requireGooglePlus;

		private PlayGamesClientConfiguration(bool requireGooglePlus)
		{
			this.requireGooglePlus = requireGooglePlus;
		}

		public class Builder
		{
			public PlayGamesClientConfiguration Build(bool requireGooglePlus)
			{
				return new PlayGamesClientConfiguration(requireGooglePlus);
			}
		}
	}
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		private static PlayGamesPlatform instance;

		private readonly PlayGamesClientConfiguration configuration;
		private readonly PlayGamesLocalUser user;
		private readonly Dictionary<string, Achievement> achievements = new Dictionary<string, Achievement>();
		private bool authenticated;

		private PlayGamesPlatform(PlayGamesClientConfiguration configuration)
		{
			this.configuration = configuration;
			user = new PlayGamesLocalUser(this);
		}

		public static bool DebugLogEnabled { get; set; }

		public static PlayGamesPlatform Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new PlayGamesPlatform(new PlayGamesClientConfiguration.Builder().Build(false));
				}
				return instance;
			}
		}

		public static PlayGamesPlatform InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			instance = new PlayGamesPlatform(configuration);
			return instance;
		}

		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser
		{
			get { return user; }
		}

		public bool IsAuthenticated()
		{
			return authenticated;
		}

		/// <summary>
		/// Nothing here ever sets authenticated to true, so the callback always gets false and a
		/// message, where the real plugin starts a Google sign-in.
		/// </summary>
		public void Authenticate(Action<bool, string> callback)
		{
			Log("Authenticate: not signed in");
			if (callback != null)
			{
				callback(authenticated, authenticated ? string.Empty : "not signed in");
			}
		}

		public void SignOut()
		{
			authenticated = false;
			achievements.Clear();
		}

		/// <summary>
		/// Always answers SignInRequired with a null code; the real plugin can return a code once a
		/// player is signed in.
		/// </summary>
		public void GetServerAuthCode(Action<CommonStatusCodes, string> callback)
		{
			if (callback != null)
			{
				callback(CommonStatusCodes.SignInRequired, null);
			}
		}

		/// <summary>
		/// Gives null for every id because nothing here adds entries to the dictionary.
		/// </summary>
		public Achievement GetAchievement(string achievementId)
		{
			Achievement achievement;
			achievements.TryGetValue(achievementId, out achievement);
			return achievement;
		}

		public void ReportProgress(string achievementId, double progress, Action<bool> callback)
		{
			Log("ReportProgress " + achievementId + ": not signed in");
			if (callback != null)
			{
				callback(false);
			}
		}

		public void IncrementAchievement(string achievementId, int steps, Action<bool> callback)
		{
			Log("IncrementAchievement " + achievementId + ": not signed in");
			if (callback != null)
			{
				callback(false);
			}
		}

		/// <summary>
		/// Only logs; the real plugin opens the achievements screen.
		/// </summary>
		public void ShowAchievementsUI()
		{
			Log("ShowAchievementsUI: not signed in");
		}

		private static void Log(string message)
		{
			if (DebugLogEnabled)
			{
				Debug.Log("[PlayGamesPlatform] " + message);
			}
		}

		private class PlayGamesLocalUser : ILocalUser
		{
			private readonly PlayGamesPlatform platform;

			public PlayGamesLocalUser(PlayGamesPlatform platform)
			{
				this.platform = platform;
			}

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
				get { return platform.IsAuthenticated(); }
			}

			public void Authenticate(Action<bool, string> callback)
			{
				platform.Authenticate(callback);
			}
		}
	}
}
