/*
 * Builds a popup that shows a code as its single message line above a text field, using the base
 * class's confirm and cancel buttons. Show creates the field without an image and keeps it so
 * FindInput can return it.
 */
using BlackSurvival.Model;
using System.Collections.Generic;
using UnityEngine;

public class RandomCodePopup : PopupBuilder
{
    /// <summary>
    /// Null until Show runs.
    /// </summary>
    UIInput input;

    public RandomCodePopup
       (
        ButtonCountType buttonCount,
        string title,
        string randomCode,
        UIInput.KeyboardType keyboardType,
        string confirm = "확인",
        string cancel = "취소")
        : base(buttonCount, title, confirm, cancel)
    {
        popup.SetButton(GetButtons(string.Empty, string.Empty));
        // The code is passed in as the message and shown at default_font_size.
        popup.SetSubstance(GetSubstances(randomCode, string.Empty, string.Empty));
        popup.SetInput(GetInput(keyboardType));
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

    public override List<PopupSubstanceInfo> GetSubstances(string message1, string message2, string icon = "")
    {
        return new List<PopupSubstanceInfo>()
        {
            new PopupSubstanceInfo(message1, default_font_size)
        };
    }

    public override PopupInputInfo GetInput(UIInput.KeyboardType keyboardType)
    {
        // This local shares the field's name, but it holds only the input settings, not the
        // UIInput widget.
        PopupInputInfo input = new PopupInputInfo(keyboardType);
        return input;
    }

    public override UIInput FindInput()
    {
        return input;
    }
}
