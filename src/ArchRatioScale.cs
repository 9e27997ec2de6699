/*
 * Scales the object on one axis to fit a 1280×720 design to the screen's aspect ratio. On
 * 2340×1080, 1.78/2.17 is below 1, so x scales by 2.17/1.78 ≈ 1.22; on a 4:3 screen, y scales by
 * about 1.33.
 */
using UnityEngine;

public class ArchRatioScale : MonoBehaviour
{
	private int width = 1280;
	private int height = 720;
	void OnEnable()
	{
		float ratioX = (float)width / (float)height;
		float ratioY = (float)Screen.width / Screen.height;
		float inverseRatioX = ratioX / ratioY;
		if (inverseRatioX < 1f)
		{
			float inverseRatioY = ratioY / ratioX;
			gameObject.transform.localScale = new Vector3(inverseRatioY, 1f);
		}
		else
		{
			float inverseRatioY = inverseRatioX / 1;
			gameObject.transform.localScale = new Vector3(1f, inverseRatioY);
		}
	}
}
