/*
 * Shows a veteran grade badge through EffectControl: it fades in while the rank sprite scales from
 * 200 to 100, then fades out after ShowTime seconds. Awake makes it invisible at once.
 */
using UnityEngine;
using BlackSurvival.Model;

public class MasteryEffect : MonoBehaviour
{
	private UISprite rankSprite;
	private UILabel rankLabel;

	private const float ScaleTime = 0.3f;
	private const float FadeTime = 0.5f;
	private const float ShowTime = 1.5f;

	void Awake()
	{
		rankSprite = GameUtil.Bind<UISprite>(transform, "Spr_Rank");
		rankLabel = GameUtil.Bind<UILabel>(transform, "Label_Rank");
		EffectControl.Play_Alpha(gameObject, 0, 0);
	}

	public void PlayEffect(VeteranGrade grade)
	{
		rankSprite.spriteName = grade.GetMainRankSprName();
		rankLabel.text = grade.GetColorName();

		// Cancels any pending hide, so a repeat call restarts the full ShowTime.
		CancelInvoke("HideEffect");

		EffectControl.Play_Alpha_From_To(gameObject, FadeTime, 0, 1);
		EffectControl.Play_Scale_From_To(rankSprite.gameObject, ScaleTime, 200, 100);

		// Invoke names the method as a string, so renaming HideEffect breaks the hide.
		Invoke("HideEffect", ShowTime);
	}

	private void HideEffect()
	{
		EffectControl.Play_Alpha(gameObject, FadeTime, 0);
	}
}
