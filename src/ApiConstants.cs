/*
 * Holds the client's server settings, read from environment variables when the class is first
 * used, and builds request URLs from them. The root URL is stored without trailing slashes, so
 * each path passed to Url should start with a slash. SetServerUrl replaces the root at run time,
 * and every later Url, url_CDN and GetServerCode call sees the new value.
 */
using System;

public static class ApiConstants
{
	public static bool isSelectedAWS = false;

	public static string connectEmail = Environment.GetEnvironmentVariable("GAME_CONNECT_EMAIL") ?? string.Empty;

	/// <summary>
	/// Stays null when GAME_SERVER_URL is unset, because Trim passes null through; string
	/// concatenation then treats it as empty, so Url returns the bare path.
	/// </summary>
	private static string rootHttpsUrl = Trim(Environment.GetEnvironmentVariable("GAME_SERVER_URL"));

	public static string RootHttpsUrl
	{
		get { return rootHttpsUrl; }
	}

	public static string AppClientVersion
	{
		get { return BsConstants.appVersion; }
	}

	public static string url_CDN
	{
		get
		{
			string cdn = Environment.GetEnvironmentVariable("GAME_CDN_URL");
			if (string.IsNullOrEmpty(cdn))
			{
				cdn = rootHttpsUrl + "/cdn";
			}
			return cdn.TrimEnd('/') + "/";
		}
	}

	public static void SetServerUrl(string url)
	{
		rootHttpsUrl = Trim(url);
	}

	public static string Url(string path, params object[] args)
	{
		if (args == null || args.Length == 0)
		{
			return rootHttpsUrl + path;
		}
		// With arguments the path is a composite format string, so any literal braces in it must
		// be doubled.
		return rootHttpsUrl + string.Format(path, args);
	}

	public static ServerType GetServerCode()
	{
		foreach (ServerType serverType in Enum.GetValues(typeof(ServerType)))
		{
			// Exact string comparison against each server type's URL; no match, including a null
			// root, falls back to LOCAL.
			if (serverType.GetServerURL() == rootHttpsUrl)
			{
				return serverType;
			}
		}
		return ServerType.LOCAL;
	}

	public static double GetTimeZoneOffsetHour()
	{
		return TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalHours;
	}

	private static string Trim(string url)
	{
		return url == null ? null : url.TrimEnd('/');
	}
}
