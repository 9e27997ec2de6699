/*
 * Blinks a health warning sprite with EffectControl alpha calls. The sprite starts transparent,
 * ping-pongs between 0 and 1 over BlinkTime while enabled, and goes to 0 when disabled.
 */
using UnityEngine;

namespace Scenario.ScenarioUI
{
	public class AssertUI : MonoBehaviour
	{
		private UISprite healthAssert;

		private const float BlinkTime = 0.5f;

		void Awake()
		{
			healthAssert = GameUtil.Bind<UISprite>(transform, "Spr_Health");
			healthAssert.alpha = 0;
		}

		public void SetHealthAssert(bool enable)
		{
			if (enable)
			{
				EffectControl.Play_Alpha_From_To(healthAssert.gameObject, BlinkTime, 0, 1, UITweener.Style.PingPong);
			}
			else
			{
				EffectControl.Play_Alpha(healthAssert.gameObject, BlinkTime, 0);
			}
		}

		public void Hide()
		{
			// Passes a zero duration, unlike the BlinkTime used in SetHealthAssert.
			EffectControl.Play_Alpha(healthAssert.gameObject, 0, 0);
		}
	}
}
