/*
 * Binds one mailbox row to a Mail record and turns clicks on it into popups. Init finds the child
 * widgets and loads two atlases, then fills the new-mail flag, type icon, age and expiry texts and
 * title, and wires the confirm button. A click takes either the notice path or the reward path,
 * and each popup's callbacks go back through the owning LobbyMailListView to mark the mail read,
 * delete it or claim its reward. SetContents fills mailTitle and mailContent, and every popup
 * method reads them, so Init must have run before any click.
 */
using System;
using BlackSurvival.Model;
using UnityEngine;

public class LobbyMailItem : MonoBehaviour
{
    private Mail mail;
    private string mailTitle = string.Empty;
    private string mailContent = string.Empty;
    private LobbyMailListView mailListView;

    private GameObject newIcon;

    private ArchTweenButton confirmButton;
    private UILabel title;
    private UILabel create;
    private UILabel expired;
    private UILabel mailType;
    private UISprite mailTypeSprite;

    UIAtlas atlasLobby;
    UIAtlas atlasCommon;

    private const string LETTER_IDENTIFIER = "BP001";
    private const string ICON_GIFTBOX = "Lobby_Mail_Icon_Giftbox";
    private const string COMMON_MAIL_ICON = "Common_Mail_Icon_01";
    private const string COMMON_ICON_DOCUMENT = "Common_Icon_Document";
    private const string COMMON_MAIL_ICON_LETTER = "Common_Mail_Icon_Letter";

    private const float iconStandardSize = 70f;

    /// <summary>
    /// Widgets are bound before the Set* calls because every one of those calls writes into them.
    /// Clearing onClick first stops handlers from stacking when a row object is initialised again
    /// for another mail.
    /// </summary>
    public void Init(Mail mail, LobbyMailListView mailListView)
    {
        newIcon = transform.Find("Icon/IsNew").gameObject;         
        confirmButton = GameUtil.Bind<ArchTweenButton>(transform, "ConfirmButton");
        title = GameUtil.Bind<UILabel>(transform, "TitleLabel");
        create = GameUtil.Bind<UILabel>(transform, "CreateLabel");
        expired = GameUtil.Bind<UILabel>(transform, "ExpiredLabel");
        mailType = GameUtil.Bind<UILabel>(transform, "Icon/mailTypeLabel");
        mailTypeSprite = GameUtil.Bind<UISprite>(transform, "Icon");
        atlasLobby = Resources.Load("Atlas/LobbyUI", typeof(UIAtlas)) as UIAtlas;
        atlasCommon = Resources.Load("Atlas/Common", typeof(UIAtlas)) as UIAtlas;

        confirmButton.onClick.Clear();
        this.mail = new Mail();
        this.mail = mail;
        this.mailListView = mailListView;

        SetStatus();
        SetType();
        SetCreateTimeText();
        SetExpiredTimeText();
        SetContents();
        SetButton();
    }

    public long GetItemNum()
    {
        return mail.mailNum;
    }

    /// <summary>
    /// Every status other than READ, not just UNREAD, shows the new marker.
    /// </summary>
    private void SetStatus()
    {
        if (mail.status == MailStatus.READ)
        {
            newIcon.SetActive(false);
        }
        else
        {
            newIcon.SetActive(true);
        }
    }

    private void SetType()
    {

        // A NONE mail returns here with label and sprite untouched. SetButton also skips it, so
        // its button gets no callback.
        if (mail.type is MailType.NONE)
        {
            ArchLogger.Log("[MailItem] type is none");
            return;
        }
        // The label is read after SetMailNoticeType, so it shows whatever type that call leaves on
        // the mail.
        mail.SetMailNoticeType();
        mailType.text = mail.type.GetMailTypeLabel();

        // With no attachment the generic lobby mail icon is used whatever the type, and goods are
        // never touched.
        if(mail.attachment == null)
        {
            ArchLogger.Log("[MailItem] attachment is null");
            mailTypeSprite.atlas = atlasLobby;
            mailTypeSprite.spriteName = COMMON_MAIL_ICON;
            mailTypeSprite.MakePixelPerfect();
            return;
        }

        Goods goods = mail.attachment.goods;

        // Only REWARD mails show their goods. ASSET goods use their own sprite, other goods use
        // the gift box from the common atlas, and non-reward mails keep the generic icon.
        if (mail.type != MailType.REWARD)
        {
            mailTypeSprite.atlas = atlasLobby;
            mailTypeSprite.spriteName = COMMON_MAIL_ICON;
            mailTypeSprite.MakePixelPerfect();
        }
        else if (goods.goodsType == GoodsType.ASSET)
        {
            mailTypeSprite.atlas = mail.attachment.goods.GetSpriteAtlas();
            mailTypeSprite.spriteName = mail.attachment.goods.GetSpriteName();
            mailTypeSprite.MakePixelPerfect();
            // The width is fixed at 70 and the height follows the sprite's aspect ratio. For
            // example, an aspect of 1.4 gives (int)(70 / 1.4) = 50.
            mailTypeSprite.SetDimensions(70, (int)(iconStandardSize / mailTypeSprite.aspectRatio));
        }
        else 
        {
            mailTypeSprite.atlas = atlasCommon;
            mailTypeSprite.spriteName = ICON_GIFTBOX;
            mailTypeSprite.MakePixelPerfect();
        }
    }

    /// <summary>
    /// Only the largest unit the age exceeds is shown, taken from that unit's component. For
    /// example, 1 day 5 hours shows "1" with the Day text, 90 minutes shows Hours = 1, and 45
    /// seconds shows the Soon text. Each lower branch is reached only when the span is under the
    /// larger unit, so its component equals the whole count in that unit.
    /// </summary>
    private void SetCreateTimeText()
    {
        DateTime createDtm = mail.createDtm;
        TimeSpan createdSpan = DateTime.Now - createDtm;
        string mailSenderName = string.Empty;

        // The sender text comes from the attached goods, or falls back to a localized notice
        // string when there is no attachment.
        if(mail.attachment != null)
        {
            mailSenderName = mail.attachment.goods.GetMailTypeDesc();
        }
        else
        {
            mailSenderName = LocalizationDB.Dynamic("메일공지");
        }

        if (createdSpan > TimeSpan.FromDays(1d))
        {
            create.text = $"{createdSpan.Days}{LocalizationDB.MailCreateTime("Day")}  {mailSenderName}";
        }
        else if (createdSpan > TimeSpan.FromHours(1d))
        {
            create.text = $"{createdSpan.Hours}{LocalizationDB.MailCreateTime("Hour")}  {mailSenderName}";
        }
        else if (createdSpan > TimeSpan.FromMinutes(1d))
        {
            create.text = $"{createdSpan.Minutes}{LocalizationDB.MailCreateTime("Min")}  {mailSenderName}";
        }
        else
        {
            create.text = $"{LocalizationDB.MailCreateTime("Soon")}  {mailSenderName}";
        }
    }

    /// <summary>
    /// This uses the same unit ladder as the age, but counts forward to expireDtm and fills the
    /// number into a localized format string. A mail that has already expired has a negative span
    /// and lands on the Soon text.
    /// </summary>
    private void SetExpiredTimeText()
    {
        DateTime expireDtm = mail.expireDtm;
        TimeSpan expireddSpan = expireDtm - DateTime.Now;

        if (expireddSpan > TimeSpan.FromDays(1d))
        {
            expired.text = string.Format(LocalizationDB.MailExpireTime("Day"), expireddSpan.Days);
        }
        else if (expireddSpan > TimeSpan.FromHours(1d))
        {
            expired.text = string.Format(LocalizationDB.MailExpireTime("Hour"), expireddSpan.Hours);
        }
        else if (expireddSpan > TimeSpan.FromMinutes(1d))
        {
            expired.text = string.Format(LocalizationDB.MailExpireTime("Min"), expireddSpan.Minutes);
        }
        else
        {
            expired.text = $"{LocalizationDB.MailExpireTime("Soon")}";
        }
    }

    private void SetContents()
    {
        // For letter mails the content must be at least four characters followed by digits, or
        // Substring or Convert throws. For example, a content whose tail is "12" gives letterIndex
        // 12 and lookup key "012".
        if (mail.title.Equals(LETTER_IDENTIFIER))
        {
            int letterIndex = Convert.ToInt32(mail.content.Substring(4, mail.content.Length - 4));
            // The sender-letter text is split on '_': part 0 is the key for the title lookup and
            // part 1 becomes the body.
            string npcIndex = LocalizationControl.GetTextData(eTextPath_01.Mail, eTextPath_02.Mail_Sender_Letter, letterIndex.ToString("D3")).Split('_')[0];
            mailTitle = LocalizationControl.GetTextData(eTextPath_01.Mail, eTextPath_02.Mail_Title, npcIndex);
            mailContent = LocalizationControl.GetTextData(eTextPath_01.Mail, eTextPath_02.Mail_Sender_Letter, letterIndex.ToString("D3")).Split('_')[1];
        }
        else
        {
            mailTitle = mail.title;
            mailContent = mail.content;
        }

        title.text = mailTitle;
    }

    private void SetButton()
    {
        if (mail.type is MailType.NONE)
        {
            return;
        }

        // Only PATCH_NOTICE and ETC_NOTICE take the notice handler. REWARD and every other type
        // take the reward handler.
        if(mail.type == MailType.PATCH_NOTICE || mail.type == MailType.ETC_NOTICE)
        {
            confirmButton.SetClickCallback(new EventDelegate(OnNoticeMailClick));
        }
        else
        {
            confirmButton.SetClickCallback(new EventDelegate(OnClickMailReward));
        }
    }

    private void OnNoticeMailClick()
    {
        // An unread notice is marked read through the list view before its popup opens.
        if(mail.status == MailStatus.UNREAD)
        {
            OnClickReadNotice();
        }

        // Patch notices get a two-button popup whose callbacks open the help article and remove
        // the notice. Other notices get one button, and both of its callbacks delete the mail.
        if (mail.type == MailType.PATCH_NOTICE)
        {
            PopUpControl.inst.NoticeMailPopup(ButtonCountType.TWO, mailTitle, mailContent, mail.subTitle, 
                COMMON_ICON_DOCUMENT, ImageAtlasType.LOBBYUI, COMMON_MAIL_ICON,
                OnclickHelpshift, OnClickRemoveNotice);
        }
        else
        {
            PopUpControl.inst.MailPopup(ButtonCountType.ONE, mailTitle, mailContent, mail.subTitle,
                    COMMON_ICON_DOCUMENT, ImageAtlasType.LOBBYUI, COMMON_MAIL_ICON,
                    OnClickRemoveMail, OnClickRemoveMail);
        }
    }

    private void OnClickMailReward()
    {
        // A mail without an attachment shows a plain popup with no item sprite and is deleted on
        // either callback.
        if (mail.attachment == null)
        {
            PopUpControl.inst.MailPopup(ButtonCountType.ONE, mailTitle, mailContent, mail.subTitle, 
                string.Empty, ImageAtlasType.LOBBYUI, COMMON_MAIL_ICON,
                OnClickRemoveMail, OnClickRemoveMail);
            return;
        }

        Goods goods = mail.attachment.goods;

        // Letter mails with goods use the letter icon and show the goods name with its amount.
        if (mail.title.Equals(LETTER_IDENTIFIER) && goods != null)
        {
            PopUpControl.inst.MailPopup(ButtonCountType.ONE, mailTitle, mailContent, goods.GetNameWithAmount(), 
                mail.attachment.goods.GetSpriteName(), ImageAtlasType.LOBBYUI, COMMON_MAIL_ICON_LETTER,  
                OnClickGetRewardAndRemoveMail, OnClickGetRewardAndRemoveMail);
        }
        else
        {
            string itemSpriteName = ICON_GIFTBOX;
            string iconSpriteName = ICON_GIFTBOX;
            ImageAtlasType albumAtlasType = ImageAtlasType.LOBBYUI;

            // The goods sprite goes into the item slot for ASSET and into the icon slot for all
            // other types. Only POTENTIAL_SKILL and SUPPLY_BOX switch the album atlas type to
            // PRODUCT. The slot that is not filled keeps the gift box sprite.
            switch (goods.goodsType)
            {
                case GoodsType.ASSET:
                    itemSpriteName = goods.GetSpriteName();
                    break;
                case GoodsType.POTENTIAL_SKILL:
                case GoodsType.SUPPLY_BOX:
                    iconSpriteName = goods.GetSpriteName();
                    albumAtlasType = ImageAtlasType.PRODUCT;
                    break;
                default:
                    iconSpriteName = goods.GetSpriteName();
                    break;
            }

            PopUpControl.inst.MailPopup(ButtonCountType.ONE, mailTitle, mailContent, goods.GetNameWithAmount(), 
                itemSpriteName, albumAtlasType, goods.GetSpriteAtlas(), iconSpriteName, 
                OnClickGetRewardAndRemoveMail, OnClickGetRewardAndRemoveMail);
        }
    }

    void OnClickReadNotice()
    {
        mailListView.Read(mail);
    }

    void OnClickRemoveNotice()
    {
        mailListView.ReceivedNoticeMail(mail);
    }

    /// <summary>
    /// The notice is marked read, then the help article is opened using the mail's publishId. If
    /// the mail field is null, an alert is shown instead.
    /// </summary>
    void OnclickHelpshift()
    {
        //helpshift 상세보기
        OnClickReadNotice();
        if (this.mail == null)
        {
            PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("해당 공지가 없습니다."));
            return;
        }

        Singleton<HelpShiftObject>.inst.OnShowSingleFAQ(this.mail.publishId);
    }

    void OnClickRemoveMail()
    {
        mailListView.Delete(mail);
    }

    public void OnClickGetRewardAndRemoveMail()
    {
        // The lambdas capture this local, so the reward popup shows the mail that was claimed even
        // if the field is later reassigned by another Init.
        Mail mail = this.mail;

        if (mail.status == MailStatus.UNREAD)
        {
            // An unread mail reaches the list view through the great-grandparent transform and
            // passes true. A read mail uses the stored mailListView and passes false. In both
            // cases the reward popup appears only when the callback reports success.
            transform.parent.parent.parent.GetComponent<LobbyMailListView>().ReadAndReward(mail, true, (isSucceed) =>
            {
                if (isSucceed) PopupReceivedReward(mail);
            });
        }
        else
        {
            mailListView.ReadAndReward(mail, false, (isSucceed) =>
            {
                if (isSucceed) PopupReceivedReward(mail);
            });
        }
    }

    /// <summary>
    /// Characters and skins show a fixed character-pack icon and the name alone. All other goods
    /// show the name plus the amount, formatted with the goods' own format string, next to the
    /// goods sprite.
    /// </summary>
    void PopupReceivedReward(Mail mail)
    {
        if (mail.attachment == null)
        {
            return;
        }
        Goods goods = mail.attachment.goods;

        switch (goods.goodsType)
        {
            case GoodsType.CHARACTER:
            case GoodsType.CHARACTER_SKIN:
                PopUpControl.inst.RewardPopup(LocalizationDB.Dynamic("알림"), Korean.ReplaceJosa(LocalizationDB.StringFormat("상품을받았습니다", goods.GetName())), ImageAtlasType.PRODUCT, "Lobby_Shop_Characterpack_Icon");
                break;
            default:
                PopUpControl.inst.RewardPopup(LocalizationDB.Dynamic("알림"), Korean.ReplaceJosa(LocalizationDB.StringFormat("상품을받았습니다", $"{goods.GetName()} {string.Format(goods.GetAmountFmt(), goods.amount)}")), goods.GetSpriteAtlas(), goods.GetSpriteName());
                break;
        }
    }
}
