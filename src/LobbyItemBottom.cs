/*
 * Manages a card's bottom text area: a top label, a main price or name label with an optional
 * currency icon, a struck-through sub label for an old value, and an extra label for descriptions.
 * active always resets before setting text. The chainable addIcon, addDesc and modify then adjust
 * that state, so they must be called after active.
 */
using UnityEngine;

public class LobbyItemBottom : MonoBehaviour
{
    public UILabel label;
    public UILabel addLabel;
    public UILabel secondLabel;
    public UISprite icon;
    public UILabel subLabel;

    const int DESC_FONT_SIZE = 18;
    const int DEFAULT_FONT_SIZE = 24;

    private Vector2 default_secondLabel_pos;
    private Vector2 default_subLabel_pos;

    private Vector2 icon_secondLabel_pos;
    private Vector2 icon_subLabel_pos;

    /// <summary>
    /// Saves the labels' authored y positions; x is 0 without an icon and 15 with one, which makes
    /// room for the icon.
    /// </summary>
    void Awake()
    {
        default_secondLabel_pos = new Vector2(0, secondLabel.transform.localPosition.y);
        default_subLabel_pos = new Vector2(0, subLabel.transform.localPosition.y);

        icon_secondLabel_pos = new Vector2(15, secondLabel.transform.localPosition.y); ;
        icon_subLabel_pos = new Vector2(15, subLabel.transform.localPosition.y);
    }

    public LobbyItemBottom active(string mainLabel, string topLabel)
    {
        reset();
        return SetLabel(mainLabel, topLabel);
    }

    /// <summary>
    /// 라벨 설정하기
    /// </summary>
    /// <param name="mainLabel"></param>
    /// <param name="topLabel"></param>
    private LobbyItemBottom SetLabel(string mainLabel, string topLabel)
    {
        label.text = topLabel;
        secondLabel.text = mainLabel;
        this.secondLabel.transform.localPosition = default_secondLabel_pos;
        this.subLabel.transform.localPosition = default_subLabel_pos;

        return this;
    }

    /// <summary>
    /// 스킨 구매로 이동하는 라벨 설정하기
    /// </summary>
    /// <param name="text"></param>
    public void activeLock(string text)
    {
        active(text, label.text);
        subLabel.gameObject.SetActive(false);
        secondLabel.transform.localPosition = default_secondLabel_pos;
        subLabel.transform.localPosition = default_subLabel_pos;
        icon.gameObject.SetActive(false);
    }

    /// <summary>
    /// 라벨 설정하기
    /// </summary>
    /// <param name="mainLabel"></param>
    public LobbyItemBottom modify(string mainLabel)
    {
        if(subLabel.gameObject.activeSelf == false) return this;

        addSubLabel(secondLabel.text);
        secondLabel.text = mainLabel;

        return this;
    }

    public void addSubLabel(string text)
    {
        if(string.IsNullOrEmpty(text))
        {
            subLabel.text = text;
        }
        else
        {
            subLabel.text = string.Format("[s]{0}[-]", text);
        }
    }

    public LobbyItemBottom addIcon(string spriteName)
    {
        // ResizeFreely lets the main label grow to fit beside the icon; reset later restores
        // ShrinkContent and 208x26.
        secondLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
        if (string.IsNullOrEmpty(spriteName))
        {
            icon.gameObject.SetActive(false);
            secondLabel.transform.localPosition = default_secondLabel_pos;
            subLabel.transform.localPosition = default_subLabel_pos;
            return this;
        }

        icon.gameObject.SetActive(true);
        icon.spriteName = spriteName;

        secondLabel.transform.localPosition = icon_secondLabel_pos;
        subLabel.transform.localPosition = icon_subLabel_pos;

        return this;
    }


    /// <summary>
    /// Empty text changes nothing; otherwise the current top text moves to addLabel, and label
    /// shows the description at the smaller font size.
    /// </summary>
    public LobbyItemBottom addDesc(string desc)
    {
        if(string.IsNullOrEmpty(desc))
        {
            return this;
        }

        addLabel.gameObject.SetActive(true);
        addLabel.text = label.text;
        label.text = desc;
        label.fontSize = DESC_FONT_SIZE;

        return this;
    }

    public void reset()
    {
        secondLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
        secondLabel.SetDimensions(208, 26);
        label.text = string.Empty;
        label.fontSize = DEFAULT_FONT_SIZE;
        secondLabel.text = string.Empty;
        icon.gameObject.SetActive(false);
        subLabel.text = string.Empty;
        addLabel.text = string.Empty;
        addLabel.gameObject.SetActive(false);
        subLabel.gameObject.SetActive(true);
        secondLabel.transform.localPosition = default_secondLabel_pos;
        subLabel.transform.localPosition = default_subLabel_pos;
    }
}
