/*
 * Gives a server type's display text and a base URL read from environment variables.
 */
using System;

public static class ServerTypeExtension
{
	public static string GetServerText(this ServerType serverType)
	{
		return serverType.ToString();
	}

	public static string GetServerURL(this ServerType serverType)
	{
		// A server-specific variable wins over the generic GAME_SERVER_URL; trailing slashes are
		// trimmed, and null comes back when neither is set.
		string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL_" + serverType.ToString());
		if (string.IsNullOrEmpty(url))
		{
			url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
		}
		return url == null ? null : url.TrimEnd('/');
	}
}
