/*
 * Wraps static calls into the native plugin class for permission status, requests and rationale
 * checks, always passing the activity read from the root activity class. Status comes back as a
 * plain int cast to an enum. Request results are not returned by these methods; they arrive later
 * through the bridge's callback.
 */
using UnityEngine;

public class ArchAndroidPermissions {
	/// <summary>
	/// Full Android permission names, passed unchanged to the plugin.
	/// </summary>
	public const string GET_ACCOUNTS = "android.permission.GET_ACCOUNTS";
	public const string READ_EXTERNAL_STORAGE = "android.permission.READ_EXTERNAL_STORAGE";
	public const string WRITE_EXTERNAL_STORAGE = "android.permission.WRITE_EXTERNAL_STORAGE";
	public const string READ_CONTACTS = "android.permission.READ_CONTACTS";
	public const string ACCESS_COARSE_LOCATION = "android.permission.ACCESS_COARSE_LOCATION";
	public const string ACCESS_FINE_LOCATION = "android.permission.ACCESS_FINE_LOCATION";
	public const string ACCESS_NETWORK_STATE = "android.permission.ACCESS_NETWORK_STATE";
	public const string ACCESS_WIFI_STATE = "android.permission.ACCESS_WIFI_STATE";
	public const string CAMERA = "android.permission.CAMERA";
	public const string GET_TASKS = "android.permission.GET_TASKS";
	public const string INTERNET = "android.permission.INTERNET";
	public const string READ_PHONE_STATE = "android.permission.READ_PHONE_STATE";
	public const string SEND_SMS = "android.permission.SEND_SMS";

	public class PermissionGroups
	{
		public const string CALENDAR = "android.permission-group.CALENDAR";
		public const string CAMERA = "android.permission-group.CAMERA";
		public const string CONTACTS = "android.permission-group.CONTACTS";
		public const string LOCATION = "android.permission-group.LOCATION";
		public const string MICROPHONE = "android.permission-group.MICROPHONE";
		public const string PHONE = "android.permission-group.PHONE";
		public const string SENSORS = "android.permission-group.SENSORS";
		public const string SMS = "android.permission-group.SMS";
		public const string STORAGE = "android.permission-group.STORAGE";
	}

	/// <summary>
	/// Values match Android's own grant codes, so the plugin's raw ints can be cast directly.
	/// </summary>
	public enum NativeAndroidPermissionStatus {
		PERMISSION_GRANTED = 0,
		PERMISSION_DENIED = -1,
	}

	/// <summary>
	/// The int from getPermissionStatus is cast straight to this enum. An int outside these values
	/// becomes an unnamed enum value rather than an error.
	/// </summary>
	public enum StatusResponse {
		PLATFORM_NOT_SUPPORTED = -1,
		PERMISSION_RESPONSE_GRANTED = 0,
		PERMISSION_RESPONSE_PROVIDE_RATIONALE = 1,
		PERMISSION_RESPONSE_CAN_REQUEST = 2,
		Success = PERMISSION_RESPONSE_GRANTED,
	}

	/// <summary>
	/// Only the class handle is disposed here; the returned activity object is not, so the caller
	/// holds it.
	/// </summary>
	AndroidJavaObject GetArchActivity()
	{
		using (var actClass = new AndroidJavaClass("com.brinovan.utils.ArchUnityActivity"))
		{
			return actClass.GetStatic<AndroidJavaObject>("activity");
		}
	}

	public StatusResponse GetAndroidPermissionStatus(string permission) 
	{
		using(var pluginClass = new AndroidJavaClass ("com.brinovan.utils.UnityInterface"))
		{
			// A returned 2 maps to PERMISSION_RESPONSE_CAN_REQUEST, and 1 maps to
			// PERMISSION_RESPONSE_PROVIDE_RATIONALE.
			using (var activity = GetArchActivity())
				return (StatusResponse)pluginClass.CallStatic<int>("getPermissionStatus", activity, permission);
		}
	}

	public void RequestAndroidPermissions(string[] permissions) 
	{
		using(var pluginClass = new AndroidJavaClass ("com.brinovan.utils.UnityInterface"))
		{
			// Nothing is returned; results are later delivered to AndroidPermissionCallback on the
			// bridge.
			using (var activity = GetArchActivity())
				pluginClass.CallStatic("requestPermission", activity, permissions);
		}
	}

	/// <summary>
	/// The bridge reads false here after a denial as a refusal that must not be asked again.
	/// </summary>
	public bool GetAndroidShouldShowPermissionRationale(string permission)
	{
		using (AndroidJavaObject unityActivity = GetArchActivity())
		using (var pluginClass = new AndroidJavaClass("com.brinovan.utils.UnityInterface"))
		{
			return pluginClass.CallStatic<bool>("shouldShowRequestPermissionRationale", unityActivity, permission);
		}
	}
}
