/*
 * Fades this object's alpha in each time it is enabled and fades it out on request, keeping
 * isFading true while a tween runs. When a fade-out ends, a one-shot callback runs if one was
 * given; otherwise the object is deactivated.
 */
using System;
using UnityEngine;

public class FadeControl : MonoBehaviour
{
	const float FADE_DURATION = 0.2f;

	public bool isFading = false;

	Action onFinishedFadeOut;

	public bool IsFading
	{
		get { return isFading; }
	}

	void OnEnable()
	{
		isFading = true;
		TweenAlpha tween = TweenAlpha.Begin(gameObject, FADE_DURATION, 1f);
		// Setting both from and value to 0 makes every enable start fully transparent, not at the
		// alpha a previous fade-out left behind.
		tween.from = 0f;
		tween.value = 0f;
		tween.SetOnFinished(OnFinishedFadeIn);
	}

	public void FadeOut(Action onFinished = null)
	{
		// Stored before the inactive check, so the immediate-finish path below still runs this
		// callback.
		onFinishedFadeOut = onFinished;

		if (!gameObject.activeInHierarchy)
		{
			OnFinishedFadeOut();
			return;
		}

		isFading = true;
		TweenAlpha.Begin(gameObject, FADE_DURATION, 0f).SetOnFinished(OnFinishedFadeOut);
	}

	public void FadeInAfterCancelFadeOut()
	{
		onFinishedFadeOut = null;

		// An inactive object is only re-enabled, and OnEnable then runs the fade-in from zero
		// alpha.
		if (!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
			return;
		}

		isFading = true;
		TweenAlpha.Begin(gameObject, FADE_DURATION, 1f).SetOnFinished(OnFinishedFadeIn);
	}

	public void DeActivePopUp()
	{
		gameObject.SetActive(false);
	}

	void OnFinishedFadeIn()
	{
		isFading = false;
	}

	void OnFinishedFadeOut()
	{
		isFading = false;

		// Cleared before the callback is invoked, so a FadeOut called from inside the callback
		// keeps its new callback instead of having it wiped.
		Action callback = onFinishedFadeOut;
		onFinishedFadeOut = null;

		if (callback != null)
		{
			callback();
		}
		else
		{
			DeActivePopUp();
		}
	}
}
