/*
 * Plays a title card that fades in, holds and fades out, with isDoingDirection true while it runs.
 */
using System.Collections;
using UnityEngine;

namespace Scenario.ScenarioUI
{
	public class IntroUI : MonoBehaviour
	{
		private UIWidget titleWidget;
		private UILabel titleLabel;

		[HideInInspector]
		public bool isDoingDirection = false;

		private const float FadeTime = 1.0f;
		private const float ShowTime = 2.0f;

		void Awake()
		{
			titleWidget = GameUtil.Bind<UIWidget>(transform, "Obj_Title");
			titleLabel = GameUtil.Bind<UILabel>(titleWidget.transform, "Label_Title");
			titleWidget.alpha = 0;
		}

		public void SetIntroTitle(string title)
		{
			titleLabel.text = title;
		}

		public void ShowDirecting_Intro()
		{
			// Stopping earlier coroutines lets a repeat call restart the sequence from the
			// beginning.
			StopAllCoroutines();
			StartCoroutine(Directing_Intro());
		}

		IEnumerator Directing_Intro()
		{
			isDoingDirection = true;

			EffectControl.Play_Alpha(titleWidget.gameObject, FadeTime, 1);
			// Waits for the fade plus the hold, so the whole run lasts 1 + 2 + 1 = 4 seconds.
			yield return new WaitForSeconds(FadeTime + ShowTime);

			EffectControl.Play_Alpha(titleWidget.gameObject, FadeTime, 0);
			yield return new WaitForSeconds(FadeTime);

			isDoingDirection = false;
		}
	}
}
