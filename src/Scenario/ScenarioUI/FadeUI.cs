/*
 * Drives a full-screen fade widget and an eyelid effect made of top and bottom sprites, all
 * through EffectControl calls.
 */
using UnityEngine;

namespace Scenario.ScenarioUI
{
	public class FadeUI : MonoBehaviour
	{
		private UIWidget fade;
		private UIWidget eye;
		private Transform eyeTop;
		private Transform eyeBottom;

		private const float EyeOpenY = 400f;

		void Awake()
		{
			fade = GameUtil.Bind<UIWidget>(transform, "Spr_Fade");
			eye = GameUtil.Bind<UIWidget>(transform, "Eye");
			eyeTop = GameUtil.Bind<Transform>(eye.transform, "Spr_Top");
			eyeBottom = GameUtil.Bind<Transform>(eye.transform, "Spr_Bottom");
		}

		public void Fade(float alpha, float time)
		{
			EffectControl.Play_Alpha(fade.gameObject, time, alpha);
		}

		public void EyeFadeIn(float time)
		{
			eye.alpha = 1;
			// Shows the eye widget first, then closes both lids toward y 0.
			MoveEye(0, time);
		}

		public void EyeFadeOut(float time)
		{
			// Opens the lids but leaves the eye widget's alpha at 1.
			MoveEye(EyeOpenY, time);
		}

		private void MoveEye(float y, float time)
		{
			// Each move starts from the lid's current position; the bottom lid gets the mirrored
			// y, so opening sends the lids to 400 and -400.
			EffectControl.Play_LocalPosition_From_To(eyeTop.gameObject, time, eyeTop.localPosition, new Vector3(0, y, 0), UITweener.Style.Once);
			EffectControl.Play_LocalPosition_From_To(eyeBottom.gameObject, time, eyeBottom.localPosition, new Vector3(0, -y, 0), UITweener.Style.Once);
		}
	}
}
