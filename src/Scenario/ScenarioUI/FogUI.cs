/*
 * Fades or tints its own game object over a given time by passing alpha or colour to
 * EffectControl.
 */
using UnityEngine;

namespace Scenario.ScenarioUI
{
	public class FogUI : MonoBehaviour
	{
		public void FogAlpha(float alpha, float time)
		{
			EffectControl.Play_Alpha(gameObject, time, alpha);
		}

		public void FogColor(Color color, float time)
		{
			EffectControl.Play_Color(gameObject, time, color);
		}
	}
}
