/*
 * Builds a mail popup: a title, an image, a first message line and a description line that can
 * carry an icon sprite, using the base class's confirm and cancel buttons. The two constructors
 * differ in how the image is given: by atlas type alone, or by atlas type plus a UIAtlas. Show
 * adds the image under the content parent and then creates the popup.
 */
using BlackSurvival.Model;
using System.Collections.Generic;
using UnityEngine;

public class MailPopup : PopupBuilder
{
    /// <summary>
    /// Used for the first line only. The description line keeps default_font_size, so the two lines
    /// render at 20 and 25.
    /// </summary>
    private int font_size = 20;

    public MailPopup
    (
        ButtonCountType buttonCount,
        string title, 
        string message1,
        string desc,
        string iconSprite,
        ImageAtlasType imageFormat,
        string spriteName,
        string confirm = "확인",
        string cancel = "취소")

        :base(buttonCount, title, confirm, cancel)
    {
        popup.SetButton(GetButtons(string.Empty, string.Empty));
        // desc and iconSprite become the second substance, so the icon belongs to the description
        // line, not the first line.
        popup.SetSubstance(GetSubstances(message1, desc, iconSprite));
        popup.SetImage(GetImage(imageFormat, spriteName));
        popup.SetTitle(GetTitle(title, PopupTitleType.DEFAULT));
    }
    public MailPopup
    (
        ButtonCountType buttonCount,
        string title,
        string message1,
        string desc,
        string iconSprite,
        ImageAtlasType imageFormat,
        UIAtlas uiAtlas,
        string spriteName,
        string confirm = "확인",
        string cancel = "취소")

        : base(buttonCount, title, confirm, cancel)
    {
        popup.SetButton(GetButtons(string.Empty, string.Empty));
        popup.SetSubstance(GetSubstances(message1, desc, iconSprite));
        popup.SetImage(GetImage(imageFormat, uiAtlas, spriteName));
        popup.SetTitle(GetTitle(title, PopupTitleType.DEFAULT));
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
            new PopupSubstanceInfo(message1, font_size),
            new PopupSubstanceInfo(message2, default_font_size, icon)
        };
    }
}
