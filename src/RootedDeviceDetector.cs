/*
 * Judges whether the device is rooted by two stateless static checks. The first looks for su
 * binaries at fixed paths, and the second asks the which command for su. A separate helper returns
 * the raw output of ps.
 */
using System.IO;
using System.Diagnostics;

public class RootedDeviceDetector
{
	public RootedDeviceDetector() {
	}
	
	public static bool isRooted() {
		checkSU();

		// The path check runs first, and the shell probe runs only if no listed path exists.
		return checkRootOwnedPaths() || checkSU();
	}
	
	private static bool checkRootOwnedPaths() {
		string[] paths = { "/system/app/Superuser.apk", "/sbin/su", "/system/bin/su", 
		"/system/xbin/su", "/data/local/xbin/su", "/data/local/bin/su",
		"/system/sd/xbin/su", "/system/bin/failsafe/su", "/data/local/su" };
		
		foreach(string path in paths) {
			FileInfo fileInfo = new FileInfo(path);
			if (fileInfo.Exists)
				return true;
		}
		
		return false;
	}
	
	private static bool checkSU() {
		Process proc = new Process();
		proc.StartInfo.UseShellExecute = false;
		proc.StartInfo.RedirectStandardOutput = true;
		proc.StartInfo.FileName = "/system/xbin/which";
		proc.StartInfo.Arguments = "su";
		
		try {
			// If which is missing or can't start, the probe reports false instead of throwing.
			proc.Start();
		}
		catch (System.Exception) {
			proc.Dispose();
			return false;
		}
		
		var response = proc.StandardOutput.ReadToEnd();
		proc.WaitForExit();
		
		proc.Dispose();
		// Any output from which counts as su being found.
		if (string.IsNullOrEmpty(response))
			return false;
		
		return true;
	}
	
	public static string getProcessList() {
		Process proc = new Process();
		proc.StartInfo.UseShellExecute = false;
		proc.StartInfo.RedirectStandardOutput = true;
		proc.StartInfo.FileName = "/system/bin/ps";
		// Unlike checkSU, a failed start here is not caught, so the exception reaches the caller.
		proc.Start();
		
		var response = proc.StandardOutput.ReadToEnd();
		proc.WaitForExit();
		
		proc.Dispose();
		return response;
	}
}
