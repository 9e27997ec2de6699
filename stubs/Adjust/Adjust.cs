// Stand-in for the Adjust SDK (com.adjust.sdk): tracked events are written to the console log.
using UnityEngine;

namespace com.adjust.sdk
{
	public class Adjust : MonoBehaviour
	{
		public static void trackEvent(string eventToken)
		{
			Debug.Log("[Adjust] trackEvent " + eventToken);
		}
	}
}
