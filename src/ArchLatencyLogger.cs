/*
 * Measures request round-trip time. Save stamps the send time of a request id, and Check, on the
 * reply, turns the elapsed seconds into a bucket label and milliseconds and reports both to
 * ArchFabric under the Latency event. Pending ids live in a shared map, so Check reports only ids
 * that Save recorded.
 */
using System;
using System.Collections.Generic;

using UnityEngine;


public static class ArchLatencyLogger
{
	public static long		id				= 0;
	public static float		startingTime	= 0;
	
	
	private static readonly string systemLanguage;
	private static readonly Dictionary<long, float> sendTimeMap;


	static ArchLatencyLogger() 
	{
		systemLanguage = Application.systemLanguage.ToString();
		sendTimeMap = new Dictionary<long, float>();
	}
	
	
	public static void Save(long rid)
	{
	    try 
		{
			sendTimeMap[rid] = Time.realtimeSinceStartup;
		}
		catch (Exception e)
		{
			ArchLogger.Exception(e);
		}
	}


	public static void Check(long rid)
	{
		try 
		{
			_Check(rid);
		}
		catch (Exception e)
		{
			ArchLogger.Exception(e);
		}
	}


	private static void _Check(long rid)
	{
		float checkingTime = 0;
		if (!sendTimeMap.TryGetValue(rid, out checkingTime)) return;

		// Removing the entry means a second Check for the same id reports nothing.
		sendTimeMap.Remove(rid);
        float latency = Time.realtimeSinceStartup - checkingTime;

		string section = "Unknown";
		// Each bucket is an upper bound: 0.25 s falls in "300m" and is reported as 250 ms.
		if (latency < 0.05f)			section = "50m";
		else if (latency < 0.1f)		section = "100m";
		else if (latency < 0.3f)		section = "300m";
		else if (latency < 0.7f)		section = "700m";
		else if (latency < 1)			section = "1000m";
		else if (latency < 1.5f)		section = "1500m";
		else if (latency < 2)			section = "2000m";
		else							section = "over 2s";

		int latencyMS = Mathf.RoundToInt(latency * 1000);

		ArchLogger.DebugHighlight("[ArchLatencyLogger_{3}] rid: {0}, latency: {1}, section: {2}", rid, latencyMS, section, systemLanguage);
        ArchFabric.inst.logCustom(ArchFabric.CustomLog.Latency,	"Section_" + systemLanguage, section, "Latency_" + systemLanguage, latencyMS);
	}
}
