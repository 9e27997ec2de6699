/*
 * Holds one action log row that shows either a plain text label, or a name label with an emote
 * sprite in place of the text; Init must run before either setter.
 */
using UnityEngine;

public class ActionLogObject : MonoBehaviour
{
    UILabel message;
    UILabel macro;
    UISprite emoji;

    public void Init()
    {
        message = gameObject.GetComponent<UILabel>();
        macro = GameUtil.Bind<UILabel>(gameObject.transform, "Macro");
        emoji = GameUtil.Bind<UISprite>(gameObject.transform, "Macro/Sprite");
    }

    public void SetLog(string message)
    {
        macro.gameObject.SetActive(false);
        this.message.text = message;
    }

    public void SetEmojiLog(string name, string spriteName)
    {
        macro.gameObject.SetActive(true);

        message.text = string.Empty;
        macro.text = name;
        emoji.spriteName = spriteName;
    }
}
