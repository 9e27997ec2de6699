/*
 * Thin wrappers over Unity's Debug log that add optional string.Format arguments. With no
 * arguments the message is printed as it is (null becomes "Null"), so braces in it need no
 * escaping; with arguments it is treated as a format string. Log and Debug write identically, the
 * two highlight variants wrap the text in rich-text colour tags, and LogTrace prefixes
 * "[class.method]".
 */
using System;
using UnityEngine;

public static class ArchLogger
{
	static string Format(object message, object[] args)
	{
		if (args == null || args.Length == 0)
		{
			return message == null ? "Null" : message.ToString();
		}
		// A null message with arguments formats as an empty string, so the arguments are dropped
		// from the output.
		return string.Format(message == null ? string.Empty : message.ToString(), args);
	}

	public static void Log(object message, params object[] args)
	{
		UnityEngine.Debug.Log(Format(message, args));
	}

	public static void Debug(object message, params object[] args)
	{
		UnityEngine.Debug.Log(Format(message, args));
	}

	public static void DebugHighlight(object message, params object[] args)
	{
		UnityEngine.Debug.Log("<color=yellow>" + Format(message, args) + "</color>");
	}

	public static void DebugRed(object message, params object[] args)
	{
		UnityEngine.Debug.Log("<color=red>" + Format(message, args) + "</color>");
	}

	public static void Warning(object message, params object[] args)
	{
		UnityEngine.Debug.LogWarning(Format(message, args));
	}

	public static void Error(object message, params object[] args)
	{
		UnityEngine.Debug.LogError(Format(message, args));
	}

	public static void Exception(Exception exception)
	{
		UnityEngine.Debug.LogException(exception);
	}

	public static void LogTrace(string className, string methodName, string message, params object[] args)
	{
		UnityEngine.Debug.Log(string.Format("[{0}.{1}] {2}", className, methodName, Format(message, args)));
	}
}
