/*
 * Builds a popup for buying a preset group: a title, one message line, a text field and a single
 * gold-buy button labelled with the price. Show adds an image under the content parent, creates
 * the text field and keeps it so FindInput can return it.
 */
using BlackSurvival.Model;
using System.Collections.Generic;
using UnityEngine;

public class PurchasePresetGroupPopup : PopupBuilder
{
    /// <summary>
    /// Null until Show assigns it.
    /// </summary>
    protected UIInput input;

    PurchaseMethod purchaseMethod;
    int price;

    public PurchasePresetGroupPopup
    (
        ButtonCountType buttonCount,
        string title,
        string message,
        int price,
        PurchaseMethod purchaseMethod,
        UIInput.KeyboardType keyboadType,
        string confirm = "확인",
        string cancel = "취소")

        : base(buttonCount, title, confirm, cancel)
    {
        // The int price becomes the button's text, so for example 1000 becomes "1000", and
        // purchaseMethod supplies the icon sprite name.
        popup.SetButton(GetButtons(price.ToString(), purchaseMethod.GetSpriteName()));
        popup.SetSubstance(GetSubstances(message, string.Empty, string.Empty));
        popup.SetTitle(GetTitle(title, PopupTitleType.DEFAULT));
        popup.SetInput(GetInput(keyboadType));
    }

    public override void Show(Transform content_parent, Transform button_parent, Transform tooltip_parent, bool isException)
    {
        input = popup.AddImage(content_parent).CreateWithInput(
             content_parent,
             button_parent,
             callbacks,
            isException);
    }

    /// <summary>
    /// Always one BUY_GOLD_BUTTON; buttonCount and the cancel text play no part.
    /// </summary>
    public override List<PopupButtonInfo> GetButtons(string option_text, string option_icon)
    {
        return new List<PopupButtonInfo>()
        {
            new PopupButtonInfo(
                PopupButtonStyle.BUY_GOLD_BUTTON,
                confirm,
                option_text,
                option_icon)
        };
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
