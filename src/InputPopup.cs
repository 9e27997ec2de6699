/*
 * Builds a popup with a title, an optional message line and a text field. It keeps the created
 * UIInput so callers can read it through FindInput after Show. Unlike the input popups that add an
 * image, it creates only the field.
 */
using BlackSurvival.Model;
using System.Collections.Generic;
using UnityEngine;

public class InputPopup : PopupBuilder
{
    /// <summary>
    /// Assigned only in Show, so FindInput returns null before that.
    /// </summary>
    protected UIInput input;

    public InputPopup
    (
        ButtonCountType buttonCount,
        string title,
        string message,
        UIInput.KeyboardType keyboadType,
        string confirm = "확인",
        string cancel = "취소")

        : base(buttonCount, title, confirm, cancel)
    {
        // These are the base buttons: confirm, plus cancel when buttonCount is above ONE.
        popup.SetButton(GetButtons(string.Empty, string.Empty));
        // A null or empty message gives SetSubstance null instead of a list holding one empty
        // line.
        if (string.IsNullOrEmpty(message))
        {
            popup.SetSubstance(null);
        }
        else
        {
            popup.SetSubstance(GetSubstances(message, string.Empty, string.Empty));
        }
        popup.SetInput(GetInput(keyboadType));
        popup.SetTitle(GetTitle(title, PopupTitleType.DEFAULT));
    }

    public override void Show(Transform content_parent, Transform button_parent, Transform tooltip_parent, bool isException)
    {
        input = popup.CreateWithInput(
             content_parent,
             button_parent,
             callbacks,
             isException);
    }

    public override PopupInputInfo GetInput(UIInput.KeyboardType keyboardType)
    {
        PopupInputInfo inputInfo = new PopupInputInfo(keyboardType);
        return inputInfo;
    }

    public override List<PopupSubstanceInfo> GetSubstances(string message1, string message2, string icon)
    {
        return new List<PopupSubstanceInfo>()
        {
            new PopupSubstanceInfo(message1, default_font_size)
        };
    }

    public override UIInput FindInput()
    {
        return input;
    }
}
