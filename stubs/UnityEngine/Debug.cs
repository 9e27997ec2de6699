// Stand-in for UnityEngine.Debug: log lines to the console, passed on to Application.logMessageReceived.
using System;

namespace UnityEngine
{
	public class Debug
	{
		public static bool isDebugBuild
		{
			// Unity reports the Development Build setting here, and true in the Editor, while in
			// this stub only this environment variable decides it.
			get { return Environment.GetEnvironmentVariable("ENGINE_DEBUG_BUILD") == "1"; }
		}

		public static void Log(object message)
		{
			Write(message, LogType.Log, Environment.StackTrace);
		}

		public static void LogWarning(object message)
		{
			Write(message, LogType.Warning, Environment.StackTrace);
		}

		public static void LogError(object message)
		{
			Write(message, LogType.Error, Environment.StackTrace);
		}

		public static void LogException(Exception exception)
		{
			Write(exception.GetType().Name + ": " + exception.Message, LogType.Exception, exception.StackTrace ?? "");
		}

		private static void Write(object message, LogType type, string stackTrace)
		{
			string text = message == null ? "Null" : message.ToString();
			if (type == LogType.Log)
				Console.Out.WriteLine(text);
			else
				Console.Error.WriteLine(type + ": " + text + (type == LogType.Exception ? Environment.NewLine + stackTrace : ""));
			Application.RaiseLog(text, stackTrace, type);
		}
	}

	public enum LogType
	{
		Error = 0,
		Assert = 1,
		Warning = 2,
		Log = 3,
		Exception = 4
	}
}
