// Stand-in for Fabric's Crashlytics and Answers: reports and events are written to the console.
using System;
using System.Collections.Generic;
using System.Text;

namespace Fabric.Crashlytics
{
	public class Crashlytics
	{
		/// <summary>
		/// Only printed in RecordCustomException's line here; the Crashlytics plugin attaches the
		/// user details to the reports it sends.
		/// </summary>
		private static string userIdentifier;
		private static string userEmail;
		private static string userName;

		public static void SetUserIdentifier(string identifier)
		{
			userIdentifier = identifier;
		}

		public static void SetUserEmail(string email)
		{
			userEmail = email;
		}

		public static void SetUserName(string name)
		{
			userName = name;
		}

		/// <summary>
		/// Printed at once, unlike Crashlytics, which keeps log lines to send with the next crash
		/// or non-fatal report.
		/// </summary>
		public static void Log(string message)
		{
			Console.WriteLine("[Crashlytics] " + message);
		}

		public static void RecordCustomException(string name, string reason, string stackTraceString)
		{
			Console.WriteLine("[Crashlytics] exception " + name + " (user " + userIdentifier + ", " + userName + ", " + userEmail + "): " + reason);
			if (!string.IsNullOrEmpty(stackTraceString))
			{
				Console.WriteLine(stackTraceString);
			}
		}
	}
}

namespace Fabric.Answers
{
	public class Answers
	{
		public static void LogCustom(string eventName, Dictionary<string, object> customAttributes = null)
		{
			Write(eventName, null, customAttributes);
		}

		public static void LogLevelStart(string levelName = null, Dictionary<string, object> customAttributes = null)
		{
			Write("LevelStart", new Dictionary<string, object> { { "levelName", levelName } }, customAttributes);
		}

		public static void LogLevelEnd(string levelName = null, double? score = null, bool? success = null, Dictionary<string, object> customAttributes = null)
		{
			Write("LevelEnd", new Dictionary<string, object> { { "levelName", levelName }, { "score", score }, { "success", success } }, customAttributes);
		}

		public static void LogLogin(string method = null, bool? success = null, Dictionary<string, object> customAttributes = null)
		{
			Write("Login", new Dictionary<string, object> { { "method", method }, { "success", success } }, customAttributes);
		}

		public static void LogSignUp(string method = null, bool? success = null, Dictionary<string, object> customAttributes = null)
		{
			Write("SignUp", new Dictionary<string, object> { { "method", method }, { "success", success } }, customAttributes);
		}

		public static void LogPurchase(decimal? price = null, string currency = null, bool? success = null, string itemName = null, string itemType = null, string itemId = null, Dictionary<string, object> customAttributes = null)
		{
			Write("Purchase", new Dictionary<string, object> { { "price", price }, { "currency", currency }, { "success", success }, { "itemName", itemName }, { "itemType", itemType }, { "itemId", itemId } }, customAttributes);
		}

		private static void Write(string eventName, Dictionary<string, object> fields, Dictionary<string, object> customAttributes)
		{
			StringBuilder line = new StringBuilder("[Answers] ").Append(eventName);
			Append(line, fields);
			Append(line, customAttributes);
			Console.WriteLine(line.ToString());
		}

		private static void Append(StringBuilder line, Dictionary<string, object> attributes)
		{
			if (attributes == null)
			{
				return;
			}
			foreach (KeyValuePair<string, object> attribute in attributes)
			{
				if (attribute.Value != null)
				{
					line.Append(' ').Append(attribute.Key).Append('=').Append(attribute.Value);
				}
			}
		}
	}
}
