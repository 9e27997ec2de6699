/*
 * Represents a reward bundle as a type, a string subtype and an amount, and turns it into display
 * text and sprite information. Character and skin goods resolve their names through the character
 * database, using the subtype as a numeric code. Every other type reads a localization key built
 * from the type and subtype. The amount text depends on the type's amount kind: a day count,
 * nothing, or a grouped count.
 */
using System;
using BlackSurvival.Resource;
using Newtonsoft.Json;
using UnityEngine;
using BlackSurvival.Model;

public class Goods
{
    [JsonProperty("gt")]
    public GoodsType goodsType;

    [JsonProperty("st")]
    public string subType;

    [JsonProperty("amt")]
    public int amount;

    public Goods()
    {
    }

    public Goods(GoodsType goodsType, string subType, int amount)
    {
        this.goodsType = goodsType;
        this.subType = subType;
        this.amount = amount;
    }

    public int GetIntSubType()
    {
        // Convert.ToInt32 returns 0 for a null subtype and throws FormatException on non-numeric
        // text.
        return Convert.ToInt32(subType);
    }

    public string GetName()
    {
        switch (goodsType)
        {
            case GoodsType.CHARACTER:
            case GoodsType.CHARACTER_MAXGRADE:
                return GameDB.character.GetCharacterName(GetIntSubType());
            case GoodsType.CHARACTER_SKIN:
            case GoodsType.LIVE2D_SKIN:
                return GameDB.character.GetSkinName(GetIntSubType());
        }

        return LocalizationDB.Dynamic(string.Format("Goods/Name/{0}/{1}", goodsType, subType));
    }

    public string GetDesc()
    {
        return LocalizationDB.Dynamic(string.Format("Goods/Desc/{0}/{1}", goodsType, subType));
    }

    public string GetMailTypeDesc()
    {
        return LocalizationDB.Dynamic(string.Format("Goods/MailType/{0}", goodsType));
    }

    public string GetAmountFmt()
    {
        switch (goodsType.GetAmountType())
        {
            case AmountType.PERIOD_DAYS:
                return LocalizationDB.Dynamic("{0}일");
            case AmountType.PERSIST:
                return string.Empty;
        }

        // Default count format with thousands grouping; for example, amount 1500 renders as
        // "x1,500" under an English culture.
        return "x{0:N0}";
    }

    public string GetNameWithAmount()
    {
        // A persistent type has an empty format, so the formatted text is empty and only the name
        // is returned; GetNameWithAmount2Line follows the same rule.
        string amountText = string.Format(GetAmountFmt(), amount);
        if (string.IsNullOrEmpty(amountText))
        {
            return GetName();
        }

        return string.Format("{0} {1}", GetName(), amountText);
    }

    public string GetNameWithAmount2Line()
    {
        string amountText = string.Format(GetAmountFmt(), amount);
        if (string.IsNullOrEmpty(amountText))
        {
            return GetName();
        }

        return string.Format("{0}\n{1}", GetName(), amountText);
    }

    public string GetSpriteName()
    {
        GoodsResource meta = this.ResourceMeta();
        // A non-sprite art resource gives an empty name here and a null atlas from GetSpriteAtlas.
        if (meta.GetArtResourceType() != ArtResourceType.Sprite)
        {
            return string.Empty;
        }

        return meta.GetSprite();
    }

    public UIAtlas GetSpriteAtlas()
    {
        GoodsResource meta = this.ResourceMeta();
        if (meta.GetArtResourceType() != ArtResourceType.Sprite || string.IsNullOrEmpty(meta.GetAtlas()))
        {
            return null;
        }

        return Resources.Load<UIAtlas>(meta.GetAtlas());
    }
}
