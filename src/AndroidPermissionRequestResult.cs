/*
 * Holds one parsed permission result. JsonUtility fills the public fields, Status casts RawStatus,
 * and the bridge sets NeverAskAgain.
 */
using System;

[Serializable]
public class AndroidPermissionRequestResult
{
	public string Permission;
	public int RawStatus;
	public ArchAndroidPermissions.NativeAndroidPermissionStatus Status
	{
		get { return (ArchAndroidPermissions.NativeAndroidPermissionStatus)RawStatus; }
	}
	/// <summary>
	/// This is a property, so JSON parsing leaves it false.
	/// </summary>
	public bool NeverAskAgain { get; set; }
} 
