/*
 * Forwards play and stop requests, with a time scale, to the assigned lantern effect.
 */
using UnityEngine;

public class LampEffect_Test : MonoBehaviour {

	public LanternFX_PlayControl lanternFX;
		
	public void Play(float timeScale)
	{
		lanternFX.Play(timeScale);
	}

	public void Stop()
	{
		lanternFX.Stop();
	}
}
