/*
 * Holds one screen resolution option, builds a label such as 1280x720 followed by the localized
 * mode name, compares itself with another option or with raw values, and applies itself through
 * Screen.SetResolution.
 */
using UnityEngine;
using System;

public class ArchResolutionModel 
{
	public bool isFullScreen;
	public bool isSelected;
	public int width;
	public int height;

	/// <summary>
	/// Both texts are localized once, when the instance is created, not each time GetDesc runs.
	/// </summary>
	string windowModeDesc = LocalizationDB.Dynamic("창 모드");
	string fullScreenDesc = LocalizationDB.Dynamic("전체 화면");
	
	public string GetDesc()
	{
		if (isFullScreen)
		{
			return string.Format("{0}x{1}({2})", width, height, fullScreenDesc);
		} 
		
		return string.Format("{0}x{1}({2})", width, height, windowModeDesc);
	}

	/// <summary>
	/// Equal only when width, height and the full-screen flag all match; isSelected is not
	/// compared.
	/// </summary>
	public bool IsSame(ArchResolutionModel resoultion)
	{
		if (resoultion.width != this.width) {
			return false;
		}

		if (resoultion.height != this.height) {
			return false;
		}

		if (resoultion.isFullScreen != this.isFullScreen) {
			return false;
		}

		return true;
	}

	public bool IsSame(int width, int heghit, bool isFullScreen)
	{
		if (width != this.width) {
			return false;
		}
		
		if (heghit != this.height) {
			return false;
		}
		
		if (isFullScreen != this.isFullScreen) {
			return false;
		}
		
		return true;
	}

	public void SetResolution(Action<ArchResolutionModel> callback)
	{
		// The callback runs right after the request, before Unity has switched the resolution at
		// the end of the frame.
		Screen.SetResolution(width, height, isFullScreen);
		Cursor.lockState = CursorLockMode.None;
		if (callback != null) {
			callback(this);
		}
	}
}
