/*
 * Sends crash reports and analytics events to Crashlytics and Answers through one shared instance.
 * init hooks Unity's log stream so that each logged message becomes a Crashlytics breadcrumb. The
 * log* methods forward events, and wrapAttributes turns their loose key-value arguments into a
 * dictionary. Every SDK call sits in a try/catch that writes failures to ArchLogger instead of
 * throwing, so reporting never stops game code.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Fabric.Crashlytics;
using Fabric.Answers;


public class ArchFabric : Singleton<ArchFabric>
{
	/// <summary>
	/// These are the event names passed as the first argument of logCustom; ArchLatencyLogger, for
	/// one, reports under Latency.
	/// </summary>
	public static class CustomLog
	{
		public static string InitApp						= "InitApp";
		public static string AssetBundleDownload			= "AssetBundleDownload";
		public static string BattleResumeTitle				= "BattleResumeTitle";
		public static string BattleResumeIngame				= "BattleResumeIngame";
		public static string BattleResult					= "BattleResult";
		public static string BattleLobby					= "BattleLobby";
		public static string AbuseProcessDetected			= "AbuseProcessDetected";
		public static string AbuseSpeedHack					= "AbuseSpeedHack";
		public static string LobbyError						= "LobbyError";
		public static string CommonError					= "CommonError";
		public static string BattleError					= "BattleError";
		public static string BattleDisconnected				= "BattleDisconnected";
		public static string GameMode						= "GameMode";
		public static string GameDB							= "GameDB";
		public static string NewUserEvent					= "NewUserEvent";
		public static string Latency						= "Latency";
		public static string InviteAI						= "InviteAI";
		public static string SelectCDN						= "SelectCDN";
		public static string ChangeCDN						= "ChangeCDN";
		public static string ChangedResultCDN				= "ChangedResultCDN";
		public static string PurchaseResult					= "PurchaseResult";
		public static string MatchingError					= "MatchingError";
		public static string SocketDisconnected				= "SocketDisconnected";
		public static string UnibillInitialize				= "UnibillInitialize";
		public static string UnibillCriticalError			= "UnibillCriticalError";
		public static string UnibillSuccessWithErrors		= "UnibillSuccessWithErrors";
		public static string Adjust							= "Adjust";
	}


	public bool isInitialized = false;


	public ArchFabric() 
	{
		
	}


	public void init()
	{
		// This guard makes init idempotent: a second call would otherwise subscribe logCallback
		// again and log every message twice.
		if (isInitialized) return;
		isInitialized = true;
		Application.logMessageReceived += logCallback;
	}




	/// <summary>
	/// Pairs up a flat argument list as key, value, key, value. For example ("mode", 2, "win",
	/// true) gives {mode: 2, win: true}. An odd count like ("mode", 2, "win") logs a warning and
	/// drops the trailing "win".
	/// </summary>
	private Dictionary<string, object> wrapAttributes(params object[] param)
	{
		Dictionary<string, object> result = new Dictionary<string, object>();

		// A null array yields null, and the SDK calls then receive null as their attributes.
		if (param == null) return null;

		int length = param.Length;
		if (length % 2 > 0) 
		{
			ArchLogger.Warning("[ArchFabric] Argument key-value is not pair");
			--length;
		}

		try 
		{
			for (int i = 0; i < length; i+=2)
			{
				var key = param[i];
				string strKey = string.Empty;
				// Non-string keys are stored under their ToString text, so 7 becomes "7".
				if (key.GetType() != typeof(string)) strKey = key.ToString();
				else strKey = (string)key;

				var value = param[i+1];
				// A repeated key keeps its last value.
				result[strKey] = value;
			}
		}
		catch(Exception e)
		{
			// A null key throws at GetType; the pairs read so far are still returned.
			logException(e);
		}

		return result;
	}


	#region Crashlytics


	/// <summary>
	/// Tags later crash reports with this player. If one SDK call throws, the remaining setters in
	/// the block are skipped.
	/// </summary>
	public void setUserInfo(string id, string name, string email) 
	{
		try 
		{
			Crashlytics.SetUserIdentifier(id);
			Crashlytics.SetUserEmail(email);
			Crashlytics.SetUserName(name);
		}
		catch(Exception e) 
		{
            ArchLogger.Error("[ArchFabric.setUserInfo] error = {0}", e.Message);
		}
	}


	public void logException(Exception e) 
	{
		try 
		{
			Crashlytics.RecordCustomException(e.Message, e.ToString(), e.StackTrace);
		}
		catch(Exception CrashE) 
		{
            ArchLogger.Error("[ArchFabric.logException] error = {0}", CrashE.Message);
		}
	}


	public void logCustomException(string title, string msg)
	{
		try 
		{
			Crashlytics.RecordCustomException(title, msg, string.Empty);
		}
		catch(Exception CrashE) 
		{
			ArchLogger.Error("[ArchFabric.logCustomException] error = {0}", CrashE.Message);
		}
	}
    

	/// <summary>
	/// Receives every Unity log message once init has run. Exceptions add their stack trace as a
	/// second breadcrumb, while other log types send only the message text.
	/// </summary>
	void logCallback(string condition, string stackTrace, LogType logType)
	{
		try
		{
			if (logType == LogType.Exception) 
			{
				Crashlytics.Log(condition);
				Crashlytics.Log(stackTrace);
			}
			else 
			{
				Crashlytics.Log(condition);
			}
		}
		catch(Exception e) 
		{
			ArchLogger.Error("[ArchFabric.logCallback] error = {0}", e.Message);
		}
	}


    #endregion






    #region Answers


    /// <summary>
    /// customAttributes go through wrapAttributes, so they must alternate key and value.
    /// </summary>
    public void logCustom(string log, params object[] customAttributes)
    {
		try 
		{
			Answers.LogCustom(log, wrapAttributes(customAttributes));
		}
		catch(Exception CrashE) 
		{
			ArchLogger.Error("[ArchFabric.logCustom] error = {0}", CrashE.Message);
		}
	}


	public void logLevelStart(string levelName, params object[] customAttributes)
	{
		try 
		{
			Answers.LogLevelStart(levelName, wrapAttributes(customAttributes));
		}
		catch(Exception CrashE) 
		{
            ArchLogger.Error("[ArchFabric.LogLevelStart] error = {0}", CrashE.Message);
		}
	}


	public void logLevelEnd(string levelName, bool isSuccess, params object[] customAttributes)
	{
		try 
		{
			// The score argument is always 0; only pass or fail and the attributes vary.
			Answers.LogLevelEnd(levelName, 0, isSuccess, wrapAttributes(customAttributes));
		}
		catch(Exception e) 
		{
            ArchLogger.Error("[ArchFabic.logLevelEnd] eror = {0}", e.Message);
		}
	}


	public void logLogin(string loginMethod, bool isSuccess, params object[] customAttributes)
	{
		try
		{
			Answers.LogLogin(loginMethod, isSuccess, wrapAttributes(customAttributes));
		}
		catch(Exception CrashE) 
		{
            ArchLogger.Error("[ArchFabric.logLogin] error = {0}", CrashE.Message);
		}
	}


	public void logSignUp(string signUpMethod, bool isSuccess, params object[] customAttributes)
	{
		try
		{
			Answers.LogSignUp(signUpMethod, isSuccess, wrapAttributes(customAttributes));
		}
		catch(Exception CrashE) 
		{
            ArchLogger.Error("[ArchFabric.logSignUp] error = {0}", CrashE.Message);
		}
	}


	public void logPurchase(decimal price, string currency, bool success, string itemName, string itemType, string itemId, params object[] customAttributes)
	{
		try 
		{
			Answers.LogPurchase(price, currency, success, itemName, itemType, itemId, wrapAttributes(customAttributes));
		}
		catch(Exception CrashE) 
		{
            ArchLogger.Error("[ArchFabric.logPurchase] error = {0}", CrashE.Message);
		}
	}


    #endregion
}
