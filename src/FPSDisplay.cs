/*
 * Shows a smoothed frame time and frame rate on an NGUI label every frame, averaging frame times
 * with a 0.1 exponential weight.
 */
using UnityEngine;

public class FPSDisplay : MonoBehaviour
{
	float deltaTime = 0.0f;
	float msec = 0.0f;
	float fps = 0.0f;
	public UILabel label;
	
	void Update()
	{
		deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
		msec = deltaTime * 1000.0f;
		fps = 1.0f / deltaTime;

		if(label != null)
			label.text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
	}
}
