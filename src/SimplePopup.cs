using BlackSurvival.Model;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds a text-only popup: a title, one message line, and confirm and cancel buttons. The second
/// button's style is chosen by the constructor, so this class's GetButtons override reads
/// buttonStyle instead of always using the negative style.
/// </summary>
public class SimplePopup : PopupBuilder
{
    /// <summary>
    /// The initializer value applies to the first constructor; the second constructor sets it
    /// before GetButtons runs.
    /// </summary>
    PopupButtonStyle buttonStyle = PopupButtonStyle.NEGATIVE_SMALL;

    public SimplePopup
    (
        ButtonCountType buttonCount,
        PopupTitleType titleType,
        string title, 
        string message, 
        string confirm = "확인", 
        string cancel = "취소")
        : base(buttonCount, title, confirm, cancel)
    { 
        popup.SetButton(GetButtons(string.Empty, string.Empty));
        popup.SetSubstance(GetSubstances(message, string.Empty, string.Empty));
        popup.SetTitle(GetTitle(title, titleType));
    }

    public SimplePopup
    (
        ButtonCountType buttonCount,
        PopupTitleType titleType,
        string title,
        string message,
        bool notCancelButton,
        string confirm = "확인",
        string cancel = "취소")
        : base(buttonCount, title, confirm, cancel)
    {
        // true gives the second button POSITIVE_SMALL and false gives NEGATIVE_SMALL. This matters
        // only when buttonCount is above ONE, since otherwise no second button is made.
        if(notCancelButton)
        {
            buttonStyle = PopupButtonStyle.POSITIVE_SMALL;
        }
        else
        {
            buttonStyle = PopupButtonStyle.NEGATIVE_SMALL;
        }

        popup.SetButton(GetButtons(string.Empty, string.Empty));
        popup.SetSubstance(GetSubstances(message, string.Empty, string.Empty));
        popup.SetTitle(GetTitle(title, titleType));
    }

    public override List<PopupSubstanceInfo> GetSubstances(string message1, string message2, string icon = "")
    {
        return new List<PopupSubstanceInfo>()
        {
            new PopupSubstanceInfo(message1, default_font_size)
        };
    }

    /// <summary>
    /// Confirm is always POSITIVE_SMALL. For example, with buttonCount above ONE and
    /// notCancelButton true, both buttons are POSITIVE_SMALL.
    /// </summary>
    public override List<PopupButtonInfo> GetButtons(string option_text, string option_icon)
    {
        var buttons = new List<PopupButtonInfo>();
        buttons.Add(new PopupButtonInfo(
            PopupButtonStyle.POSITIVE_SMALL,
            confirm,
            string.Empty,
            string.Empty
        ));

        if (buttonCount > ButtonCountType.ONE)
        {
            buttons.Add(new PopupButtonInfo(
                buttonStyle,
                cancel,
                string.Empty,
                string.Empty
            ));
        }

        return buttons;
    }

}
