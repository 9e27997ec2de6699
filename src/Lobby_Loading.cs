/*
 * Shows the lobby loading overlay by setting the alpha of the shade and spinner sprites.
 * ShowDelayLoadingImg reveals them after a delay through a named coroutine, and
 * CancelShowLoadingImg stops that coroutine and hides both.
 */
using UnityEngine;

public class Lobby_Loading : MonoBehaviour
{
	public UISprite sprShade;
	public UISprite sprSpinner;


	public void ShowLoadingPanel(bool isShowImg)
	{
		if (isShowImg)
		{
			sprShade.alpha = 0.65f;
			sprSpinner.alpha = 0.67f;
		}
		else
		{
			sprShade.alpha = 0.0f;
			sprSpinner.alpha = 0.0f;
		}
	}

	public void ShowDelayLoadingImg(float _delayTime)
	{
		// Stopping first leaves only one pending delay.
		StopCoroutine("DelayLoadingImg");
		StartCoroutine("DelayLoadingImg", _delayTime);
	}

	System.Collections.IEnumerator DelayLoadingImg(float _delayTime)
	{
		yield return new WaitForSeconds(_delayTime);
		ShowLoadingPanel(true);
	}

	public void CancelShowLoadingImg()
	{
		StopCoroutine("DelayLoadingImg");
		ShowLoadingPanel(false);
	}
}
