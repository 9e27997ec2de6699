/*
 * Wraps one key binding row: the constructor binds its buttons and labels, and the row's selected
 * state is simply whether the FrameButton object is active. Pressing the change button asks the
 * SettingView popup to handle the click and passes a callback that shows the frame; pressing the
 * frame hides it again. SetKey formats and colors the key label, and the category string is only
 * stored so callers can read it back.
 */
using UnityEngine;

public class LobbyKeySettingItem
{
    Transform itemTransform;
    ArchTweenButton changeButton;
    ArchTweenButton frameButton;
    GameObject frame;
    UILabel key;
    UILabel name;

    public const string redColor = "#eb3d3e";
    private string catagory;
    public LobbyKeySettingItem(Transform itemTransform)
    {
        this.itemTransform = itemTransform;
        this.changeButton = GameUtil.Bind<ArchTweenButton>(this.itemTransform, "Button");
        this.frameButton = GameUtil.Bind<ArchTweenButton>(this.itemTransform, "FrameButton");
        this.frame = itemTransform.Find("FrameButton").gameObject;
        this.key = GameUtil.Bind<UILabel>(this.itemTransform, "Button/Key");
        this.name = GameUtil.Bind<UILabel>(this.itemTransform, "Name");

        // Clearing before adding leaves exactly one handler on each button's click list after
        // construction.
        changeButton.onClick.Clear();
        changeButton.onClick.Add(new EventDelegate(() => {
            Lobby_Panel<BigPopupControl>.inst.GetBigPopupInst(BigPopupCategory.SettingView).GetComponent<SettingView>().OnClickItem(() =>
            {
                frame.SetActive(true);
            });
        }));

        frameButton.onClick.Clear();
        frameButton.onClick.Add(new EventDelegate(() => { frame.SetActive(false); }));
    }

    public static LobbyKeySettingItem Create(Transform itemTransform)
    {
        LobbyKeySettingItem item = new LobbyKeySettingItem(itemTransform);
        return item;
    }

    /// <summary>
    /// Colors the label red when the key is the localized unassigned-shortcut text and white
    /// otherwise. Codes containing Alpha are cut to the single character at index 5, so Alpha3
    /// becomes 3; other codes pass through unchanged.
    /// </summary>
    private string RenameKeyCode(string keyCode)
    {
        if (keyCode == LocalizationDB.Dynamic("단축키 미지정"))
        {
            Color redColorResult;
            ColorUtility.TryParseHtmlString(redColor, out redColorResult);
            this.key.color = redColorResult;
        }
        else
        {
            this.key.color = Color.white;
        }

        if (keyCode.Contains("Alpha"))
        {
            return keyCode.Substring(5, 1);
        }

        return keyCode;
    }

    public void SetKey(string key)
    {
        this.key.text = RenameKeyCode(key);
    }

    public void SetName(string name)
    {
        this.name.text = name;
    }

    public void SetFrame(bool value)
    {
        this.frame.SetActive(value);
    }
    public void SetCatagory(string catagory)
    {
        this.catagory = catagory;
    }
    public string GetCatagory()
    {
        return this.catagory;
    }
    public bool isSelected()
    {
        return this.frame.activeSelf;
    }
}
