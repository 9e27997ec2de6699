/*
 * Asks Android for the GET_ACCOUNTS permission and passes the answer back through a single stored
 * callback. The object survives scene loads and listens to ArchAndroidLibsBridge's permission
 * event from awake until destroy. AskPermission_Accounts stores the callback and sends the
 * request, and OnPermissionCallback later invokes it with true or false.
 */
using System;
using System.Collections.Generic;

public class ArchPermissionChecker : SingletonMonoBehaviour<ArchPermissionChecker>
{
	public Action<bool> callback;
	

	protected override void OnAwakeSingleton()
	{
		DontDestroyOnLoad(gameObject);
		ArchAndroidLibsBridge.OnAndroidPermissionCallback += OnPermissionCallback;
    }

    protected override void OnDestroySingleton()
	{
		ArchAndroidLibsBridge.OnAndroidPermissionCallback -= OnPermissionCallback;
	}


    public void OnPermissionCallback(List<AndroidPermissionRequestResult> requestResults)
	{
		ArchLogger.Debug("OnPermissionCallback");
		if (this.callback == null) 
        {
            ArchLogger.Debug("callback is null");
            return;
        }

		// An empty result list counts as denied.
		if (requestResults.Count == 0) 
        {
            ArchLogger.Debug("result is zeor");
            this.callback (false);
			return;
		}

        // Only the first result is checked, matching the single permission requested.
        AndroidPermissionRequestResult result = requestResults[0];
		if (result.Status == ArchAndroidPermissions.NativeAndroidPermissionStatus.PERMISSION_GRANTED)
		{
            ArchLogger.Debug("permission success");
			this.callback (true);
            return;
        }

        ArchLogger.Debug("permission failed");
        this.callback(false);
    }

	
	public bool HasPermission_Accounts()
	{
		ArchAndroidPermissions.StatusResponse response = SingletonMonoBehaviour<ArchAndroidLibsBridge>.Instance.GetAndroidPermissionStatus("android.permission.GET_ACCOUNTS");

        if (response == ArchAndroidPermissions.StatusResponse.Success)
		{
            ArchLogger.Debug("has permission");
            return true;
		}
        
        ArchLogger.Debug("no permission");
        return false;
	}
	
	
	public void AskPermission_Accounts(Action<bool> callback)
	{
		// A new request replaces any earlier callback, and the callback is not cleared after it
		// runs.
		this.callback = callback;
        ArchLogger.Debug("ask permission");
        SingletonMonoBehaviour<ArchAndroidLibsBridge>.Instance.RequestAndroidPermissions(new string[]{ "android.permission.GET_ACCOUNTS" });
    }
}
