/*
 * Shows short localized monologue lines on a widget that starts fully transparent. The public
 * entry points pick a message from a field type or an event type and pass it to Show. Show cancels
 * any running sequence and starts a coroutine that waits, sets the label, fades in, holds, then
 * fades out.
 */
using System.Collections;
using UnityEngine;

public class Ingame_Monologue : MonoBehaviour
{
	private UIWidget widget;
	private UILabel label;

	private const float FADE_TIME = 0.3f;
	private const float SHOW_TIME = 2.5f;

	void Awake()
	{
		widget = GetComponent<UIWidget>();
		label = GameUtil.Bind<UILabel>(transform, "Label_Text");
		widget.alpha = 0;
	}

	public void ShowMonologue_MoveMap(int fieldType, float delay = 0f)
	{
		if (fieldType == 0)
		{
			Show(LocalizationDB.Dynamic("여기엔 아무것도 없는 것 같아... 다른 곳으로 가볼까?"), delay);
		}
		else
		{
			Show(Korean.ReplaceJosa(string.Format(LocalizationDB.Dynamic("{0}에 도착했어"), LocalizationDB.FieldName(fieldType))), delay);
		}
	}

	public void ShowMonoLogueByType(UserEventType type)
	{
		switch (type)
		{
			case UserEventType.Search_Exp:
				Show(LocalizationDB.Dynamic("뭔가 깨달은 것 같아!"), 0f);
				break;
			case UserEventType.Search_Trap:
				Show(LocalizationDB.Dynamic("으윽... 함정이었어!"), 0f);
				break;
		}
	}

	private void Show(string text, float delay)
	{
		// Stopping coroutines first makes a new message replace a pending or showing one, so two
		// sequences never fight over the label.
		StopAllCoroutines();
		StartCoroutine(ShowMonologue(text, delay));
	}

	private IEnumerator ShowMonologue(string text, float delay)
	{
		if (delay > 0)
		{
			yield return new WaitForSeconds(delay);
		}

		label.text = text;
		EffectControl.Play_Alpha(gameObject, FADE_TIME, 1);
		// The wait covers the fade-in plus the hold, so with the defaults the fade-out starts 2.8
		// seconds after the text is set.
		yield return new WaitForSeconds(FADE_TIME + SHOW_TIME);

		EffectControl.Play_Alpha(gameObject, FADE_TIME, 0);
	}
}
