/*
 * Builds a popup made only of buttons, one per text given, with no title, message or image.
 */
using BlackSurvival.Model;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class OnlyButtonPopup : PopupBuilder
{
    public OnlyButtonPopup(params string[] buttonTexts)
        :  base(
            ButtonCountType.NONE,
            string.Empty,
            string.Empty,
            string.Empty)
    {
        // Order is kept, so the first text becomes the first button. A call with no texts gives an
        // empty button list.
        var list = buttonTexts.ToList<string>();
        popup.SetButton(GetButtons(list));
    }

    public override void Show(Transform content_parent, Transform button_parent, Transform tooltip_parent, bool isException)
    {
        // Only button_parent is used here; the content and tooltip parents are not passed on.
        popup.CreateOnlyButtons(button_parent, callbacks,isException);
    }

    private List<PopupButtonInfo> GetButtons(List<string> buttons)
    {
        var result = new List<PopupButtonInfo>();

        for(int i=0;i< buttons.Count;i++)
        {
            result.Add(new PopupButtonInfo(
                PopupButtonStyle.POSITIVE_SMALL,
                buttons[i],
                string.Empty,
                string.Empty
                ));
        }

        return result;
    }
}
