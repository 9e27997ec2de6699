/*
 * Shows a transfer code with no buttons: three text lines, the middle one with an icon, and a
 * timer label. Show creates the popup, then starts the PopUpTimer found on the label's GameObject.
 * FindTimerLabel returns that label afterwards.
 */
using BlackSurvival.Model;
using System.Collections.Generic;
using UnityEngine;

public class TransferCodeViewPopup : PopupBuilder
{
    private UILabel timerDesc;

    List<string> messages;

    int fontSize = 20;

    public TransferCodeViewPopup(
        string title,
        string message1,
        string box_message,
        string message3)

        : base(ButtonCountType.NONE, title, string.Empty, string.Empty)
    {
        messages = new List<string>();
        // GetButtons returns null here, so the popup is built with no button info.
        popup.SetButton(GetButtons(string.Empty, string.Empty));
        messages.Add(message1);
        messages.Add(box_message);
        messages.Add(message3);

        popup.SetSubstance(GetSubstances(messages));
        popup.SetTitle(GetTitle(title, PopupTitleType.DEFAULT));
    }

    public override void Show(Transform content_parent, Transform button_parent, Transform tooltip_parent, bool isException)
    {
        timerDesc = popup.CreateWithTimerLabel(
             content_parent,
             button_parent,
             callbacks,
             isException);

        PopUpTimer popTimer = timerDesc.gameObject.GetComponent<PopUpTimer>();
        // Requires a PopUpTimer on the label's GameObject; if none is there, GetComponent gives
        // null and Init throws.
        popTimer.Init(timerDesc, 3f);
    }

    public override List<PopupSubstanceInfo> GetSubstances(List<string> messages)
    {
        var list = new List<PopupSubstanceInfo>();

        // Needs at least two messages. The first is plain, the second gets the "icon" argument,
        // and entries from index 2 on are added plain, so three messages give three lines.
        list.Add(new PopupSubstanceInfo(messages[0], fontSize));
        list.Add(new PopupSubstanceInfo(messages[1], fontSize, "icon"));

        for (int i = 2; i < messages.Count; i++)
        {
            list.Add(new PopupSubstanceInfo(messages[i], fontSize));
        }

        return list;
    }

    public override List<PopupButtonInfo> GetButtons(string option_text,string option_icon)
    {
        return null;
    }

    public override UILabel FindTimerLabel()
    {
        return timerDesc;
    }
}
