/*
 * Builds a popup with a title, an image and two message lines, using the base class's confirm and
 * cancel buttons. Three constructors pick the image source: an ImageAtlasType, a UIAtlas, or both,
 * each routed to the matching GetImage overload. Every constructor fills button, text, image and
 * title info in the same order. Show then adds the image under the content parent before creating
 * the popup.
 */
using BlackSurvival.Model;
using System.Collections.Generic;
using UnityEngine;

public class ImagePopup : PopupBuilder
{
    /// <summary>
    /// Field initializers run before the base constructor, so this 22 is already set when the
    /// constructor body calls GetSubstances.
    /// </summary>
    int font_size = 22;

    public ImagePopup
    (
        ButtonCountType buttonCount,
        PopupTitleType titleType,
        string title, 
        string message1,
        string message2, 
        ImageAtlasType imageFormat, 
        string spriteName, 
        string confirm = "확인", 
        string cancel = "취소")

        :base(buttonCount, title, confirm, cancel)
    {
        popup.SetButton(GetButtons(string.Empty,string.Empty));
        popup.SetSubstance(GetSubstances(message1, message2, string.Empty));
        popup.SetImage(GetImage(imageFormat, spriteName));
        popup.SetTitle(GetTitle(title, titleType));
    }

    public ImagePopup
    (
        ButtonCountType buttonCount,
        PopupTitleType titleType,
        string title,
        string message1,
        string message2,
        UIAtlas atlas,
        string spriteName,
        string confirm = "확인",
        string cancel = "취소")

        : base(buttonCount, title, confirm, cancel)
    {
        popup.SetButton(GetButtons(string.Empty, string.Empty));
        popup.SetSubstance(GetSubstances(message1, message2, string.Empty));
        popup.SetImage(GetImage(atlas, spriteName));
        popup.SetTitle(GetTitle(title, titleType));
    }

    public ImagePopup
    (
        ButtonCountType buttonCount,
        PopupTitleType titleType,
        string title,
        string message1,
        string message2,
        ImageAtlasType imageFormat,
        UIAtlas atlas,
        string spriteName,
        string confirm = "확인",
        string cancel = "취소")

        : base(buttonCount, title, confirm, cancel)
    {
        popup.SetButton(GetButtons(string.Empty, string.Empty));
        popup.SetSubstance(GetSubstances(message1, message2, string.Empty));
        // The three-argument GetImage builds PopupImageInfo from both the atlas type and the
        // atlas.
        popup.SetImage(GetImage(imageFormat, atlas, spriteName));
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

    /// <summary>
    /// Both lines use font_size, which is 22, rather than the base default of 25, and neither line
    /// carries an icon.
    /// </summary>
    public override List<PopupSubstanceInfo> GetSubstances(string message1, string message2, string icon = "")
    {
        return new List<PopupSubstanceInfo>()
        {
            new PopupSubstanceInfo(message1, font_size),
            new PopupSubstanceInfo(message2, font_size)
        };
    }
}
