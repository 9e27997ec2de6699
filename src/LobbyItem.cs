/*
 * Builds and refreshes a lobby card that shows either an atlas sprite (shop items, potentials) or
 * a cropped texture under a masked shader (skins, monsters), over a background chosen by
 * BackgroundType. Every Create method begins with reset, which blanks the labels, restores the
 * full UV rect and points the sprite back at the default atlas, so a pooled card carries nothing
 * forward. It then sets the background, the image and the bottom labels. The chainable methods add
 * tags, discounts, frames, fade text and the click handler, and the material made in setRect is
 * released in OnDestroy.
 */
using System;
using UnityEngine;
using System.Linq;
using BlackSurvival.Model;

public class LobbyItem : MonoBehaviour
{
    const string GEM_ICON = "Common_Gem";
    const string GOLD_ICON = "Common_Icon_Gold";
    public enum BackgroundType
    {
        DEFAULT,
        POWCAMP,
        FOREST
    }

    Shader skin_shader;
    Texture2D maskTex;
    Material mat;

    public UISprite background;
    public GameObject fade;
    public UILabel fadeLabel;
    public UITexture textureObject;
    public UISprite spriteObject;
    public UISprite frame_add;
    public LobbyItemTop top;
    public LobbyItemBottom bottom;
    public UIButton uiButton;

    UIDragScrollView dragScrollView;

    private readonly Vector2 shopsize = new Vector2(220f, 284f);
    /// <summary>
    /// UV rects are fractions of the texture: resetRect shows all of it, while monsterRect and
    /// SKIN_RECT crop it; for example, SKIN_RECT samples x from 0.129 to 0.849 and y from 0.04 to
    /// 0.97.
    /// </summary>
    private readonly Rect resetRect = new Rect(0, 0, 1, 1);
    private readonly Rect monsterRect = new Rect(0.21f, 0.13f, 0.638f, 0.826f);
    private readonly Rect SKIN_RECT = new Rect(0.129f, 0.04f, 0.720f, 0.93f);

    #region AtlasTest
    /// <summary>
    /// The atlases are loaded lazily on first use and cached in static fields, so every LobbyItem
    /// shares one instance of each.
    /// </summary>
    static UIAtlas _potentialAtlas;
    private static UIAtlas potentialAtlas
    {
        get {
            if(_potentialAtlas == null)
            {
                _potentialAtlas = Resources.Load<UIAtlas>("Atlas/PotentialIcons");
            }
            return _potentialAtlas;
        }
    }

    static UIAtlas _defaultAtlas;
    private static UIAtlas defaultAtlas
    {
        get
        {
            if (_defaultAtlas == null)
            {
                _defaultAtlas = Resources.Load<UIAtlas>("Atlas/LobbyUI_4th");
            }
            return _defaultAtlas;
        }
    }

    #endregion
    /// <summary>
    /// Adds drag-scroll linked to the parent scroll view, plus a collider so drags reach the card;
    /// the shader and mask are fetched once for setRect.
    /// </summary>
    void Awake()
    {
        dragScrollView = gameObject.AddComponent<UIDragScrollView>();
        skin_shader = Shader.Find("Unlit/Transparent Masked");
        maskTex = Resources.Load<Texture2D>("Character/256");

        // 스크롤 뷰와 연결
        if (dragScrollView != null)
        {
            dragScrollView.scrollView = NGUITools.FindInParents<UIScrollView>(transform);
            NGUITools.AddWidgetCollider(gameObject);
        }
    }

    public LobbyItem CreateShopItemCard(string itemName, UIAtlas atlas, string itemSprite, string itemDesc, string price, string priceIcon, bool isPurchased)
    {
        //reset
        reset();

        //set
        setBackground(BackgroundType.DEFAULT);
        setSprite(itemSprite, atlas);

        top.activeItem(string.Empty);
        // Price rule: with no icon the price is plain text; with an icon, a price of "0" or empty
        // becomes the localized "구매 불가" text with no icon.
        if(string.IsNullOrEmpty(priceIcon))
        {
            bottom.active(price, itemName).addDesc(itemDesc);
        }
        else if(price != "0" && !string.IsNullOrEmpty(price))
        {
            bottom.active(price, itemName).addDesc(itemDesc).addIcon(priceIcon);
        }
        else
        {
            bottom.active(LocalizationDB.Dynamic("구매 불가"), itemName).addDesc(itemDesc);
        }
        // Purchased items get the fade overlay and a grayscale texture.
        fade.SetActive(isPurchased);
        setTextureGrayScale(isPurchased);

        return this;
    }

    public LobbyItem CreateShopPotentialCard(Product product, PotentialSkillData data, UserPotentialSkill ownInfo = null)
    {
        reset();
        ProductName productName = ProductConfig.GetProductName(product.productId);
        setBackground(BackgroundType.DEFAULT);
        setSprite(ProductConfig.GetSpriteName(productName), potentialAtlas);

        // With ownership info the card shows the owned label and the remaining time. remainTime is
        // in milliseconds, so 90,000,000 gives 1 day 1 hour, 7,200,000 gives 2 hours 0 minutes,
        // and zero or less falls through to the "무기한" text.
        if(ownInfo != null)
        {
            TimeSpan time = TimeSpan.FromMilliseconds(ownInfo.remainTime);
            string text = string.Empty;
            if(time.Days > 0)
            {
                text = LocalizationDB.StringFormat("{0}일 {1}시간 남음", time.Days, time.Hours);
            }
            else if(time.TotalMilliseconds > 0)
            {
                text = LocalizationDB.StringFormat("{0}시간 {1}분 남음", time.Hours, time.Minutes);
            }
            else
            {
                text = LocalizationDB.Dynamic("무기한");
            }

            bottom.active(LocalizationDB.Dynamic("보유중"), ProductConfig.GetLocalizationName(productName));
            bottom.addDesc(text);
        }
        else
        {
            bottom.active(product.price.ToString(), ProductConfig.GetLocalizationName(productName));

            // Players below the product's minimum league see the fade overlay with a league
            // requirement message, but the price and icon are still filled in.
            if(Lobby.inst.user.PlayUser.league < data.minimumLeague)
            {
                fade.SetActive(true);
                fadeLabel.text = LocalizationDB.StringFormat("{0} 리그부터\\n구매 가능", data.minimumLeague.GetLocalizationName());
            }

            // Only GEM and GOLD get a currency icon; any other purchase method leaves the icon
            // hidden from reset.
            switch(product.purchaseMethod)
            {
                case PurchaseMethod.GEM:
                    bottom.addIcon(GEM_ICON);
                break;
                case PurchaseMethod.GOLD:
                    bottom.addIcon(GOLD_ICON);
                break;
            }
            // Shows goods.amount minus 2 days, floored at 1: an amount of 9 gives 7, and any
            // amount of 3 or less gives 1.
            bottom.addDesc(LocalizationDB.StringFormat("{0}일", Mathf.Max(1, product.goods.amount - 2)));
        }

        return this;
    }

    /// <summary>
    /// This overload skips the price checks and always passes priceIcon to addIcon, which hides the
    /// icon when priceIcon is empty.
    /// </summary>
    public LobbyItem CreateShopPotentialCard(string itemName, string itemSprite, string itemDesc, string price, string priceIcon)
    {
        //reset
        reset();

        //set
        setBackground(BackgroundType.DEFAULT);
        setSprite(itemSprite, potentialAtlas);

        top.activeItem(string.Empty);
        bottom.active(price, itemName).addDesc(itemDesc).addIcon(priceIcon);

        return this;
    }

    public LobbyItem CreateShopSkinCard(string skinName, Texture2D tex, string price, string priceIcon)
    {
        //reset
        reset();

        //set
        setBackground(BackgroundType.POWCAMP);
        setTexture(tex);
        setRect(SKIN_RECT);
        // Same price rule as in CreateShopItemCard.
        if (string.IsNullOrEmpty(priceIcon))
        {
            bottom.active(price, skinName);
        }
        else if (price != "0" && !string.IsNullOrEmpty(price))
        {
            bottom.active(price, skinName).addIcon(priceIcon);
        }
        else
        {
            bottom.active(LocalizationDB.Dynamic("구매 불가"), skinName);
        }

        return this;
    }

    public LobbyItem CreateMonsterCard(string monsterName, Texture2D tex)
    {
        reset();

        setBackground(BackgroundType.FOREST);
        setTexture(tex);
        setRect(monsterRect);

        bottom.active(monsterName, string.Empty);

        return this;
    }

    public LobbyItem CheckBottom(bool flag, string text, bool isFade)
    {
        SkinShopNeedCharacterCheck(flag, text, isFade);

        return this;
    }

    public LobbyItem HaveLive2D(bool isLive2D)
    {
        top.activeLive2D(isLive2D);
        return this;
    }

    public LobbyItem AddTag(int percent)
    {
        top.addTag(string.Format("{0}%", percent));
        return this;
    }

    public LobbyItem AddValueTag(string value)
    {
        top.addValueTag(value);
        return this;
    }


    public LobbyItem AddDiscount(int discount)
    {
        bottom.modify(discount.ToString());

        return this;
    }

    public LobbyItem AddColorFrame(Color32 color)
    {
        frame_add.gameObject.SetActive(true);
        frame_add.color = color;
        return this;
    }

    public LobbyItem HideFrame()
    {
        frame_add.gameObject.SetActive(false);
        return this;
    }

    public LobbyItem AddFadeText(string text)
    {
        fadeLabel.text = text;
        return this;
    }

    /// <summary>
    /// Reuses or adds a ButtonProperty to carry the option values into the callback. Clearing
    /// onClick first keeps repeated calls from stacking handlers, and the sound handler is added
    /// before the callback, so it runs first.
    /// </summary>
    public LobbyItem SetOnClickEvent(ArchButtonClickEvent callback, string optionText = null, int optionNumber = 0)
    {
        var buttonProperty = GetComponent<ButtonProperty>();
        if(buttonProperty == null)
        {
            buttonProperty = gameObject.AddComponent<ButtonProperty>();
        }

        buttonProperty.optionNumber = optionNumber;
        buttonProperty.optionText = optionText;

        if(GetComponent<BoxCollider2D>() == null)
        {
            NGUITools.AddWidgetCollider(gameObject);
        }

        uiButton.onClick.Clear();
        uiButton.onClick.Add(new EventDelegate(()=> 
        {
            SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_POPUP_OPEN);
        }));
        uiButton.onClick.Add(new EventDelegate(() => 
        {
            callback.Invoke(buttonProperty);
        }));

        return this;
    }

    /// <summary>
    /// A true flag applies isFade to the overlay and, if text is non-empty, switches the bottom to
    /// the lock label; a false flag changes nothing.
    /// </summary>
    private void SkinShopNeedCharacterCheck(bool flag, string text, bool isFade)
    {
        if(flag)
        {
            fade.SetActive(isFade);
            if(!string.IsNullOrEmpty(text))
            {
                bottom.activeLock(text);
            }
        }
    }

    private void setBackground(BackgroundType type)
    {
        background.spriteName = type.GetSpriteName();
    }

    private void setTexture(Texture2D texture)
    {
        textureObject.mainTexture = texture;
    }

    private void setRect(Rect rect)
    {
        textureObject.uvRect = rect;

        if (mat == null)
        {
            mat = new Material(skin_shader);
            mat.SetTexture("_Mask", maskTex);
        }

        mat.SetFloat("_UVRectX", textureObject.uvRect.x);
        mat.SetFloat("_UVRectY", textureObject.uvRect.y);
        mat.SetFloat("_UVRectWidth", textureObject.uvRect.width);
        mat.SetFloat("_UVRectHeight", textureObject.uvRect.height);

        textureObject.material = mat;
        textureObject.MarkAsChanged();
    }

    private void setTextureGrayScale(bool gray)
    {
        textureObject.GrayScale(gray);
    }

    /// <summary>
    /// MakePixelPerfect first gives the sprite its native size. Potential icons are then fixed at
    /// 160x160. Other sprites larger than 200 on either side are scaled so their longer side
    /// matches the background's matching side, and every non-potential sprite is then cut to 80%.
    /// For example, 400x250 on a 200-wide background gives scale 0.5 and ends at 160x100, while
    /// 150x100 keeps scale 1 and ends at 120x80.
    /// </summary>
    private void setSprite(string spriteName, UIAtlas atlas)
    {
        spriteObject.atlas = atlas;
        spriteObject.spriteName = spriteName;
        spriteObject.MakePixelPerfect();

        if (atlas.name.Equals("PotentialIcons"))
        {
            spriteObject.SetDimensions(160, 160);
            return;
        }

        float scale = 1;
        if (spriteObject.localSize.x > 200 || spriteObject.localSize.y > 200)
            scale = spriteObject.localSize.x > spriteObject.localSize.y
                ? background.localSize.x / spriteObject.localSize.x
                : background.localSize.y / spriteObject.localSize.y;
        spriteObject.SetDimensions(Mathf.FloorToInt(spriteObject.localSize.x * scale * 0.8f),
            Mathf.FloorToInt(spriteObject.localSize.y * scale * 0.8f));
    }

    private void disposeOfTex()
    {
        if (textureObject.mainTexture != null)
        {
            textureObject.mainTexture = null;
        }
    }

    /// <summary>
    /// setRect(resetRect) restores the full UV range and, on a card's first reset, also creates its
    /// material; the sprite goes back to the default atlas with no sprite name.
    /// </summary>
    public void reset()
    {
        background.spriteName = string.Empty;
        fade.SetActive(false);
        fadeLabel.text = string.Empty;
        setTextureGrayScale(false);
        setRect(resetRect);
        disposeOfTex();
        spriteObject.atlas = defaultAtlas;
        spriteObject.spriteName = string.Empty;
        frame_add.gameObject.SetActive(false);
        top.reset();
        bottom.reset();
        uiButton.onClick.Clear();
    }

    /// <summary>
    /// Destroys the per-card material, which is not freed along with the object.
    /// </summary>
    void OnDestroy()
    {
        if (mat != null)
        {
            Destroy(mat);
            mat = null;
        }
    }
}
