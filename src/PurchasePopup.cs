/*
 * Builds a purchase confirmation popup with an image, two message lines and buttons styled by the
 * purchase method. The constructor stores the method and font size first, then fills button, text,
 * image and title info. Show adds the image under the content parent before creating the popup.
 */
using BlackSurvival.Model;
using System.Collections.Generic;
using UnityEngine;

public class PurchasePopup : PopupBuilder
{
    private PurchaseMethod priceType;

    private int font_size = 21;

    public PurchasePopup
    (
        ButtonCountType buttonCount, 
        string title,
        string message1,
        string message2,
        string price,
        PurchaseMethod priceType, 
        ImageAtlasType imageFormat,
        string spriteName,
        string confirm = "확인", 
        string cancel = "취소",
        int font_size = 21)

        :base(buttonCount, title, confirm, cancel)
    {
        // Must come before GetButtons, which branches on priceType. Left unset, it would hold the
        // enum's default value.
        this.priceType = priceType;
        // Replaces the field's 21 before GetSubstances reads it, so both message lines use the
        // caller's size.
        this.font_size = font_size;
        popup.SetButton(GetButtons(price, priceType.GetSpriteName()));
        popup.SetSubstance(GetSubstances(message1, message2, string.Empty));
        popup.SetImage(GetImage(imageFormat, spriteName));
        // The title info uses NOTITLE whatever title is passed.
        popup.SetTitle(GetTitle(title, PopupTitleType.NOTITLE));
    }

    public override void Show(Transform content_parent, Transform button_parent, Transform tooltip_parent, bool isException)
    {
        popup.AddImage(content_parent)
             .Create(
             content_parent,
             button_parent,
             tooltip_parent,
             callbacks,
            isException);
    }

    public override List<PopupButtonInfo> GetButtons(string option_text, string option_icon)
    {
        var buttons = new List<PopupButtonInfo>();

        // For GEM, confirm and, when buttonCount is above ONE, cancel both use GEM's popup style
        // and show no price. Any other method gets one confirm button carrying the price text and
        // icon, with no cancel.
        if (priceType == PurchaseMethod.GEM)
        {
            buttons.Add(new PopupButtonInfo(
                    priceType.GetPopupStyle(),
                    confirm,
                    string.Empty,
                    string.Empty
            ));

            if (buttonCount > ButtonCountType.ONE)
            {
                buttons.Add(new PopupButtonInfo(
                        priceType.GetPopupStyle(),
                        cancel,
                        string.Empty,
                        string.Empty
                ));
            }
        }

        else
        {
            buttons.Add(new PopupButtonInfo(
                    priceType.GetPopupStyle(),
                    confirm,
                    option_text,
                    option_icon
            ));
        }
        return buttons;
    }

    public override List<PopupSubstanceInfo> GetSubstances(string message1, string message2, string icon = "")
    {
        return new List<PopupSubstanceInfo>()
        {
            new PopupSubstanceInfo(message1, font_size),
            new PopupSubstanceInfo
            (
                message2, 
                font_size
            )
        };
    }
}
