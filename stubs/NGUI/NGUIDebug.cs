// Stand-in for NGUI's NGUIDebug: keeps the on-screen debug lines (nothing is drawn).
using System.Collections.Generic;
using UnityEngine;

public class NGUIDebug : MonoBehaviour
{
	private static readonly List<string> mLines = new List<string>();

	public static void LogString(string text)
	{
		if (mLines.Count > 20)
			mLines.RemoveAt(0);
		mLines.Add(text);
	}
}
