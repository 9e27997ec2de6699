/*
 * Copies the rendered screen into a new RGB texture and assigns it to a UI texture.
 */
using System.Collections;
using UnityEngine;

public class ScreenCapture : MonoBehaviour
{
	public int width;
	public int height;

	public void Capture(UITexture target)
	{
		StartCoroutine(CaptureAtEndOfFrame(target));
	}

	IEnumerator CaptureAtEndOfFrame(UITexture target)
	{
		// Pixels are read only after rendering finishes, hence the end-of-frame wait.
		yield return new WaitForEndOfFrame();

		Texture2D texture = new Texture2D(width, height, TextureFormat.RGB24, false);
		texture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		texture.Apply();
		target.mainTexture = texture;
	}
}
