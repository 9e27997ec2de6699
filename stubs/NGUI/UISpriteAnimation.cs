// Stand-in for NGUI's UISpriteAnimation: with blank atlases there are no frames to show, so a non-looping play ends on the next frame.
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
	public string namePrefix = "";
	public bool loop = true;
	public bool EndActive;

	private bool mActive = true;

	public bool isPlaying
	{
		get { return mActive; }
	}

	public void Play()
	{
		mActive = true;
	}

	public void Pause()
	{
		mActive = false;
	}

	private void Update()
	{
		if (!mActive || loop)
			return;
		mActive = false;
		if (EndActive)
			gameObject.SetActive(false);
	}
}
