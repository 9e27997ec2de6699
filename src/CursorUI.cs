/*
 * A guide cursor that moves and fades by tweens, with a caption and a click handshake. ClickReady
 * arms it, clears the clicked flag and starts a ping-pong pulse. The next left mouse press seen in
 * Update, or a direct OnClick call, disarms it, resets the scale and flashes the effect sprite.
 * ClickEnd is then polled to see whether the click happened.
 */
using UnityEngine;

public class CursorUI : MonoBehaviour
{
	private UISprite cursor;
	private UISprite effect;
	private UILabel caption;

	private bool isWaitingClick = false;
	private bool isClicked = false;

	private const float FadeTime = 0.3f;
	private const float EffectTime = 0.5f;

	void Awake()
	{
		cursor = GameUtil.Bind<UISprite>(transform, "Spr_Cursor");
		effect = GameUtil.Bind<UISprite>(transform, "Spr_Effect");
		caption = GameUtil.Bind<UILabel>(transform, "Label_Caption");

		// The effect sprite starts fully transparent; it becomes visible only while PlayEffect
		// fades it from 1 to 0.
		effect.alpha = 0;
		caption.text = string.Empty;
	}

	void Update()
	{
		if (isWaitingClick && Input.GetMouseButtonDown(0))
		{
			OnClick();
		}
	}

	public void Move(float x, float y, float duration)
	{
		EffectControl.Play_Position(gameObject, duration, new Vector3(x, y, 0));
	}

	public void SetCaption(string text)
	{
		caption.text = text;
	}

	public void ClickReady()
	{
		isClicked = false;
		isWaitingClick = true;
		EffectControl.Play_Scale_From_To(cursor.gameObject, EffectTime, 100, 80, UITweener.Style.PingPong);
	}

	public void OnClick()
	{
		// Calls made while the cursor is not armed are ignored, so the effect plays once per
		// ClickReady.
		if (isWaitingClick == false)
		{
			return;
		}

		isWaitingClick = false;
		isClicked = true;
		// A zero-length tween from 100% to 100% replaces the ping-pong on the same TweenScale
		// component, which stops the pulse at normal size.
		EffectControl.Play_Scale_From_To(cursor.gameObject, 0, 100, 100);
		PlayEffect();
	}

	public bool ClickEnd()
	{
		return isClicked;
	}

	public void PlayEffect()
	{
		EffectControl.Play_Alpha_From_To(effect.gameObject, EffectTime, 1, 0);
	}

	public void SetAlpha(float alpha)
	{
		EffectControl.Play_Alpha(gameObject, FadeTime, alpha);
	}
}
