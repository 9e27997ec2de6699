/*
 * Builds a popup with a title, an image from a sprite and one message line, using the base class's
 * confirm and cancel buttons. The two constructors differ only in where the sprite comes from: an
 * ImageAtlasType or a UIAtlas passed in directly. Show adds the image under the content parent and
 * then creates the rest, and nothing is kept for later lookup.
 */
using BlackSurvival.Model;
using System.Collections.Generic;
using UnityEngine;

public class IconImagePopup : PopupBuilder
{
    public IconImagePopup
    (
        ButtonCountType buttonCount,
        PopupTitleType titleType,
        string title, 
        string message,
        ImageAtlasType format, 
        string spriteName,
        string confirm = "확인", 
        string cancel = "취소")
        : base(buttonCount, title, confirm, cancel)
    {
        // There is no override here, so the base GetButtons applies: confirm always, and cancel
        // only when buttonCount is above ONE. The base version does not read the empty arguments.
        popup.SetButton(GetButtons(string.Empty,string.Empty));
        popup.SetSubstance(GetSubstances(message, string.Empty, string.Empty));
        popup.SetImage(GetImage(format, spriteName));
        popup.SetTitle(GetTitle(title, titleType));
    }

    public IconImagePopup
    (
        ButtonCountType buttonCount,
        PopupTitleType titleType,
        string title,
        string message,
        UIAtlas uiAtlas,
        string spriteName,
        string confirm = "확인",
        string cancel = "취소")
        : base(buttonCount, title, confirm, cancel)
    {
        popup.SetButton(GetButtons(string.Empty, string.Empty));
        popup.SetSubstance(GetSubstances(message, string.Empty, string.Empty));
        popup.SetImage(GetImage(uiAtlas, spriteName));
        popup.SetTitle(GetTitle(title, titleType));
    }

    public override void Show(Transform content_parent, Transform button_parent, Transform tooltip_parent, bool isException)
    {
        popup.AddImage(content_parent).Create(
            content_parent,
            button_parent,
            tooltip_parent,
            callbacks,
            isException);
    }

    public override List<PopupSubstanceInfo> GetSubstances(string message1, string message2, string icon)
    {
        return new List<PopupSubstanceInfo>()
        {
            new PopupSubstanceInfo(message1, default_font_size),
        };
    }
}
