/*
 * Unity-side bridge to the native plugin. It forwards permission queries and requests to an
 * ArchAndroidPermissions instance made in Awake, and opens settings, toasts and share through
 * static plugin calls. Permission results come back as one string, split on '|', parsed per item,
 * marked for never ask again and raised to subscribers as a single list.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArchAndroidLibsBridge : SingletonMonoBehaviour<ArchAndroidLibsBridge>
{
	public const string ROOT_ACTIVITY_NAME = "com.brinovan.utils.ArchUnityActivity";
	public const string UNITY_INTERFACE_CLASSNAME = "com.brinovan.utils.UnityInterface";

	/// <summary>
	/// The event is static, so subscribers outlive any instance until OnDestroy clears them.
	/// </summary>
	public static event System.Action<List<AndroidPermissionRequestResult>> OnAndroidPermissionCallback;

	public enum ToastDuration {
		SHORT = 0,
		LONG = 1,
	}

	ArchAndroidPermissions archAndroidPermissions;
	/// <summary>
	/// Permission calls rely on the instance created here, so they must come after Awake.
	/// </summary>
	void Awake() {
		archAndroidPermissions = new ArchAndroidPermissions();
	}

	void OnDestroy() {
		// Clearing drops every subscriber, including ones added for other instances.
		OnAndroidPermissionCallback = null;
	}

	#region Permissions

	public ArchAndroidPermissions.StatusResponse GetAndroidPermissionStatus(string permission)
	{
		return archAndroidPermissions.GetAndroidPermissionStatus(permission);
	}

	public void RequestAndroidPermissions(string[] permissions)
	{
		archAndroidPermissions.RequestAndroidPermissions(permissions);
	}
	#endregion

	#region Native utilities
	// On Android, you can direct the user to the App Settings menu
	/// <summary>
	/// Opens the app settings.
	/// </summary>
	public void GotoAppSettings() 
	{
		using (var actClass = new AndroidJavaClass(ROOT_ACTIVITY_NAME))
		{
			using (var unityInterface = new AndroidJavaClass(UNITY_INTERFACE_CLASSNAME)) 
			{
				using (var activity = actClass.GetStatic<AndroidJavaObject>("activity"))
				{
					unityInterface.CallStatic("gotoAppSettings", activity);
				}
			}
		}
	}

	/// <summary>
	/// http://developer.android.com/reference/android/widget/Toast.html#makeText
	/// </summary>
	/// <param name="message">Message.</param>
	/// <param name="duration">Duration.</param>
	public void ShowToast(string message, ToastDuration duration)
	{
		using (var actClass = new AndroidJavaClass(ROOT_ACTIVITY_NAME))
		{
			using (var unityInterface = new AndroidJavaClass(UNITY_INTERFACE_CLASSNAME)) 
			{
				using (var activity = actClass.GetStatic<AndroidJavaObject>("activity"))
				{
					// The enum is sent as its int, 0 for SHORT and 1 for LONG.
					unityInterface.CallStatic("showToast", activity, message, (int)duration);
				}
			}
		}
	}

	public void Share(string handline, string subject, string text)
	{
		using (var actClass = new AndroidJavaClass(ROOT_ACTIVITY_NAME))
		{
			using (var unityInterface = new AndroidJavaClass(UNITY_INTERFACE_CLASSNAME)) 
			{
				using (var activity = actClass.GetStatic<AndroidJavaObject>("activity"))
				{
					// Only the three strings are passed to the plugin here, not the activity.
					unityInterface.CallStatic("share", handline, subject, text);
				}
			}
		}
	}
	#endregion

	#region plugin callbacks, do not modify any code in this section

	public void AndroidPermissionCallback(string jsonMsg)
	{
		Debug.Log("ArchAndroidPermissions - Response received from requesting native permissions: " + jsonMsg);

		// With no subscribers, the message is only logged and never parsed.
		if (OnAndroidPermissionCallback != null)
		{
			List<AndroidPermissionRequestResult> liResults = new List<AndroidPermissionRequestResult>();

			// Each '|'-separated part is one JSON object. For example, two requested permissions
			// give two parts and two results, in the order received.
			string[] arrRequest = jsonMsg.Split('|');
			foreach (string itemJsonObj in arrRequest)
			{
				// Only the Permission and RawStatus fields are read from each part.
				AndroidPermissionRequestResult requestResult = JsonUtility.FromJson<AndroidPermissionRequestResult>(itemJsonObj);

				// Mark NeverAskAgain if the user declined and shouldShowRequestPermissionRationale is false
				if (requestResult.Status == ArchAndroidPermissions.NativeAndroidPermissionStatus.PERMISSION_DENIED &&
					!archAndroidPermissions.GetAndroidShouldShowPermissionRationale(requestResult.Permission))
				{
					requestResult.NeverAskAgain = true;
				}
				liResults.Add(requestResult);
			}
			// Subscribers get one call with the whole list, not one call per permission.
			OnAndroidPermissionCallback(liResults);
		}
	}
	#endregion
}
