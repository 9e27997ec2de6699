/*
 * Opens and closes the emoji picker and sends the chosen emoji through ChattingManager, limiting
 * sends with a counter and a coroutine timer. Each click raises emojiStack. The first click in a
 * window starts StartDelayEmoji, which resets the counter about five seconds later.
 */
using UnityEngine;
using System.Collections;
using BlackSurvival.Model;

public class Ingame_Emoji : MonoBehaviourInstance <Ingame_Emoji>
{
	public GameObject selectEmojiPanel;
	
	private int emojiStack;
	private bool timerIsEnabled;
	private float timer;
	
	public bool IsOpen
	{
		get { return selectEmojiPanel.activeSelf; }
	}
	
	void Awake()
	{
		emojiStack = 0;
		timer = 0f;
		timerIsEnabled = false;
	}
	
	public void CloseSelectEmoji()
	{
		// Fades the panel out through FadeControl when that component is present, without
		// restarting a fade already in progress; otherwise the panel is deactivated at once.
		if(selectEmojiPanel.GetComponent<FadeControl>())
		{
			if(selectEmojiPanel.GetComponent<FadeControl>().IsFading == false)
				selectEmojiPanel.GetComponent<FadeControl>().FadeOut();
		}
		else
		{
			selectEmojiPanel.SetActive(false);
		}
	}
	
	public void OpenSelectEmoji()
	{
		if(!selectEmojiPanel.activeSelf)
		{
			GlobalData.BackKeyStatusInScence = BackKeyStatus.NONE;
			selectEmojiPanel.gameObject.SetActive(true);
		}
		else
		{
			CloseSelectEmoji();
		}
	}

	public void OnClickEmoji(UISprite obj)
	{
		emojiStack++;
        if(emojiStack <= 2 && !timerIsEnabled)
        {
            StartCoroutine(StartDelayEmoji());
        }
        // Two sends are allowed per window. A third click within about five seconds logs a warning
        // and sends nothing.
        if(emojiStack > 2)
        {
			Ingame.inst.state.MakeActionLog(AllLogType.LOG, LocalizationDB.Dynamic("메시지 숫자를 초과했습니다. 잠시 후에 시도해주세요."), string.Empty);
            return;
        }
        else
        {
			// Only this sprite also sends the player's current field type.
			if(obj.spriteName == "Ingame_Chat_Icon_Comeon")
			{
				Ingame_Panel<ChattingManager>.inst.SendEmojiMessage(obj.spriteName, Ingame.inst.player.currentFieldType);
			}
			else
			{
				Ingame_Panel<ChattingManager>.inst.SendEmojiMessage(obj.spriteName);
			}
        }
	}

    IEnumerator StartDelayEmoji()
    {
        timerIsEnabled = true;
        if (emojiStack >= 2) {
            timer = 0f;
        }
        // Adds up frame time until five seconds pass, then clears the counter so a new window can
        // start.
        while (timer <= 5f) {
            timer += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        timer = 0f;
        emojiStack = 0;
        timerIsEnabled = false;
    }
}
