/*
 * Displays one chat log entry, either as plain message text or, when an emoji name is set, as
 * macro text with an emoji sprite, then replays its alpha tween from a fixed start position. Init
 * must run before SetObject, because it binds the label and sprite widgets.
 */
using UnityEngine;
using DG.Tweening;

using BlackSurvival.Model;

public class ChatObject : MonoBehaviour
{
	UILabel message;
	UILabel macro;
	UISprite emoji;

	const float INIT_POS_Y = -40f;

	public void Init()
	{
		message = GetComponent<UILabel>();
		macro = GameUtil.Bind<UILabel>(this.transform, "Macro");
		emoji = GameUtil.Bind<UISprite>(this.transform, "Macro/Sprite");
	}

	public void SetObject(Observer_ChatLog.ChatLog log)
	{
		if (log.emoji != string.Empty) {
			macro.gameObject.SetActive (true);
			message.text = string.Empty;
			macro.text = log.message;
			emoji.spriteName = log.emoji;
		} else {
			message.text = log.message;
			macro.gameObject.SetActive (false);
		}

		Play();
 	}

	void Play()
	{
		// Stops running DOTween tweens on the transform without completing them, so none of them
		// moves the row after the position reset below.
		transform.DOKill(false);
		transform.localPosition = new Vector3(0f, INIT_POS_Y, 0f);
		GetComponent<TweenAlpha>().ResetToBeginning();
		GetComponent<TweenAlpha>().PlayForward();
	}
}
