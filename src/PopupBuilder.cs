/*
 * Base class for the popup types. A subclass constructor calls the base constructor, then fills
 * the shared PopupInfos by calling the virtual factory methods for buttons, substances, image,
 * title and input. Show later turns that info into widgets, using the callbacks collected by
 * AddCallback. The defaults here give confirm and cancel buttons and return null for text, input
 * and timer lookups, so a subclass overrides only what its layout needs.
 */
using BlackSurvival.Model;
using System.Collections.Generic;
using UnityEngine;

public class PopupBuilder
{
    protected PopupInfos popup;
    protected string title;
    protected string confirm;
    protected string cancel;
    protected ButtonCountType buttonCount;
    protected ArchButtonClickEvent submitCallback;
    protected List<EventDelegate> callbacks;

    protected const int default_font_size = 25;
    /// <summary>
    /// Leaves popup and callbacks null, so Show and AddCallback need an instance made with the
    /// other constructor.
    /// </summary>
    public PopupBuilder() { }
    public PopupBuilder(ButtonCountType buttonCount, string title, string confirm, string cancel)
    {
        this.popup = new PopupInfos();
        this.callbacks = new List<EventDelegate>();
        this.submitCallback = null;
        this.title = title;
        this.buttonCount = buttonCount;
        this.confirm = confirm;
        this.cancel = cancel;
    }

    public virtual string GetTitle()
    {
        return title;
    }

    public virtual void Show(Transform content_parent, Transform button_parent, Transform tooltipParent, bool isException)
    {
        popup.Create(
            content_parent,
            button_parent,
            tooltipParent,
            callbacks,
            isException);
    }

    /// <summary>
    /// Appends callbacks in argument order and returns this, so calls can be chained. Callbacks
    /// must be added before Show, which passes the list to Create.
    /// </summary>
    public virtual PopupBuilder AddCallback(params EventDelegate[] callback)
    {
        for(int i = 0; i < callback.Length; i++)
        {
            callbacks.Add(callback[i]);
        }
        return this;
    }

    public virtual List<PopupButtonInfo> GetButtons(string option_text,string option_icon)
    {
        var buttons = new List<PopupButtonInfo>();
        buttons.Add(new PopupButtonInfo(
            PopupButtonStyle.POSITIVE_SMALL,
            confirm,
            string.Empty,
            string.Empty
        ));

        // Compares by the enum's declared order: ONE yields [confirm], and any later value yields
        // [confirm, cancel].
        if (buttonCount > ButtonCountType.ONE)
        {
            buttons.Add(new PopupButtonInfo(
                PopupButtonStyle.NEGATIVE_SMALL,
                cancel,
                string.Empty,
                string.Empty
            ));
        }

        return buttons;
    }

    public virtual PopupTooltipInfo GetTooltip(string contents)
    {
        return new PopupTooltipInfo(contents);
    }

    public virtual PopupTitleInfo GetTitle(string title, PopupTitleType titleType)
    {
        return new PopupTitleInfo(title, titleType);
    }

    /// <summary>
    /// Returning null means no text lines, so subclasses with messages override this or the list
    /// overload.
    /// </summary>
    public virtual List<PopupSubstanceInfo> GetSubstances(string message1, string message2, string icon)
    {
        return null;
    }

    public virtual List<PopupSubstanceInfo> GetSubstances(List<string> messages)
    {
        return null;
    }

    public virtual PopupImageInfo GetImage(ImageAtlasType type, string spriteName)
    {
        return new PopupImageInfo(type, spriteName);
    }

    public virtual PopupImageInfo GetImage(UIAtlas uiAtlas, string spriteName)
    {
        return new PopupImageInfo(uiAtlas, spriteName);
    }

    public virtual PopupImageInfo GetImage(ImageAtlasType type, UIAtlas uiAtlas, string spriteName)
    {
        return new PopupImageInfo(type, uiAtlas, spriteName);
    }

    public virtual PopupInputInfo GetInput(UIInput.KeyboardType keyboadType)
    {
        return null;
    }

    /// <summary>
    /// Returns null here; input popups override it to return the UIInput created in their Show.
    /// </summary>
    public virtual UIInput FindInput()
    {
        return null;
    }

    public virtual UILabel FindTimerLabel()
    {
        return null;
    }
}
