/*
 * Previews a stat-upgrade effect. Play starts Show, which runs the animation, fades the effect
 * sprite in and then out, and then shows and plays the scale tween. Stop halts the animation and
 * hides and resets each piece so the preview can run again.
 */
using UnityEngine;
using System.Collections;

public class TestPotentialAnim : MonoBehaviour 
{
	public Animation PotentialEffect;

	public TweenScale newScale;
	public UISprite effect;

	void Play()
	{
		StartCoroutine(Show());
	}

	void Stop()
	{
		StopAllCoroutines();
		if (PotentialEffect.isPlaying)
		{
			PotentialEffect.Stop();
			PotentialEffect.gameObject.SetActive(false);
		}

		effect.gameObject.SetActive(false);
		newScale.ResetToBeginning();
		newScale.gameObject.SetActive(false);
		
	}

	/// <summary>
	/// Time from the start: fade-in starts at 0.5 s, fade-out at 1.0 s, the scale object turns on
	/// at 1.2 s and plays at 1.3 s.
	/// </summary>
	IEnumerator Show ()
	{
		PotentialEffect.gameObject.SetActive(true);
		PotentialEffect.Play();

		yield return new WaitForSeconds(0.5f);
		effect.gameObject.SetActive(true);
		EffectControl.Play_Alpha_From_To(effect.gameObject, 0.5f, 0f, 1f, UITweener.Style.Once, null, null, null);

		yield return new WaitForSeconds(0.5f);
		EffectControl.Play_Alpha_From_To(effect.gameObject, 0.3f, 1f, 0f, UITweener.Style.Once, null, null, null);

		yield return new WaitForSeconds(0.2f);
		newScale.gameObject.SetActive(true);

		yield return new WaitForSeconds(0.1f);
		newScale.PlayForward();
	}
}
