/*
 * Fills a shop banner from the ShopBannerConfig entry for a product. Init binds child labels,
 * texture and buy-button parts by name. It runs both in Awake and at the start of SetProduct, so
 * SetProduct works even before Awake. SetProduct sets texture, texts and colors, then puts the buy
 * button in one of two states: a gray disabled state for owned products, or a priced state. The
 * price comes from GameDB with any promotion sale price, and the button is styled by purchase
 * method. SetOnClickEvent replaces the click handler, and GetOrderNum gives a sort key that is -1
 * while hidden or unconfigured.
 */
using UnityEngine;
using System;
using BlackSurvival.Model;

public class ShopBanner : MonoBehaviour
{
    /// <summary>
    /// IAP and gem buttons use the same color.
    /// </summary>
    private static readonly Color32 IAP_BUTTON = new Color32(0xAB, 0x5C, 0xE3, 0xFF);
    private static readonly Color32 GEM_BUTTON = new Color32(0xAB, 0x5C, 0xE3, 0xFF);
    private static readonly Color32 GOLD_BUTTON = new Color32(0xF7, 0x94, 0x44, 0xFF);
    private static readonly Color32 GRAY_BUTTON = new Color32(0xBA, 0xBA, 0xBA, 0xFF);

    /// <summary>
    /// Sprite names set on buttonIcon for gem and gold prices.
    /// </summary>
    private const string GEM = "Common_Icon_Gem";
    private const string GOLD = "Common_Icon_Gold";

    private ShopBannerConfig config;

    private UITexture texture;
    private UILabel titleLabel;
    private UILabel promotionLabel;
    private UILabel descLabel;
    private UILabel tagLabel;
    private UILabel price;
    private UILabel timer;
    private UILabel worth;
    private ArchTweenButton buyButton;
    private UISprite buttonBg;
    private UISprite buttonIcon;
    private ButtonProperty buttonProperty;
    private BoxCollider2D buttonCollider;

    public ProductName productName { get; set; }

    protected void Awake()
    {
        Init();
    }

    /// <summary>
    /// Each field is bound only while it is null, so repeated calls only fill gaps. price,
    /// buttonBg, buttonIcon, buttonProperty and buttonCollider are looked up under buyButton, so
    /// BuyButton has to bind first.
    /// </summary>
    private void Init()
    {
        if (titleLabel == null)
        {
            titleLabel = GameUtil.Bind<UILabel>(transform, "Title");
        }
        if (promotionLabel == null)
        {
            promotionLabel = GameUtil.Bind<UILabel>(transform, "Promotion");
        }
        if (descLabel == null)
        {
            descLabel = GameUtil.Bind<UILabel>(transform, "Desc");
        }
        if (tagLabel == null)
        {
            tagLabel = GameUtil.Bind<UILabel>(transform, "Tag");
        }
        if (timer == null)
        {
            timer = GameUtil.Bind<UILabel>(transform, "Timer");
        }
        if (worth == null)
        {
            worth = GameUtil.Bind<UILabel>(transform, "Worth");
        }
        if (texture == null)
        {
            texture = GetComponent<UITexture>();
        }
        if (buyButton == null)
        {
            buyButton = GameUtil.Bind<ArchTweenButton>(transform, "BuyButton");
        }
        if (price == null)
        {
            price = GameUtil.Bind<UILabel>(buyButton.transform, "Label");
        }
        if (buttonBg == null)
        {
            buttonBg = GameUtil.Bind<UISprite>(buyButton.transform, "Bg");
        }
        if (buttonIcon == null)
        {
            buttonIcon = GameUtil.Bind<UISprite>(buyButton.transform, "Icon");
        }
        if (buttonProperty == null)
        {
            buttonProperty = buyButton.GetComponent<ButtonProperty>();
        }
        if (buttonCollider == null)
        {
            buttonCollider = buyButton.GetComponent<BoxCollider2D>();
        }
    }

    /// <summary>
    /// Only shows the timer; the Timer object must carry an ExpiredTimeLabel, which receives the
    /// date.
    /// </summary>
    public void SetExpiredTime(DateTime dateTime)
    {
        if (timer == null)
        {
            return;
        }

        timer.gameObject.SetActive(true);
        timer.GetComponent<ExpiredTimeLabel>().setDateTime(dateTime);
    }

    public void SetProduct(ProductName productName, bool isPurchasedProduct)
    {
        Init();

        this.productName = productName;

        // With no config, productName is already updated, but the banner keeps its previous
        // content and is not activated.
        var config = ShopBannerConfig.Find(productName);
        if (config == null)
        {
            return;
        }

        this.config = config;

        if (texture != null && !string.IsNullOrEmpty(config.GetTexture()))
        {
            texture.mainTexture = null;
            texture.mainTexture = Resources.Load<Texture2D>(config.GetTexture());
        }

        if (titleLabel != null && !string.IsNullOrEmpty(config.GetTitle()))
        {
            titleLabel.text = config.GetTitle();
            // Colors are applied only when the config has a color set for "title". The key names
            // are passed as they stand.
            if (config.GetColors("title") != null)
            {
                titleLabel.color = config.GetColor("title", "basic");
                titleLabel.gradientTop = config.GetColor("title", "gradientTop");
                titleLabel.gradientBottom = config.GetColor("title", "radientBottom");
                titleLabel.effectColor = config.GetColor("title", "effect");
            }
        }

        if (promotionLabel != null && !string.IsNullOrEmpty(config.GetPromotionString()))
        {
            promotionLabel.text = config.GetPromotionString();
            if (config.GetColors("promotion") != null)
            {
                promotionLabel.color = config.GetColor("promotion", "basic");
                promotionLabel.gradientTop = config.GetColor("promotion", "gradientTop");
                promotionLabel.gradientBottom = config.GetColor("promotion", "radientBottom");
                promotionLabel.effectColor = config.GetColor("promotion", "effect");
            }
        }

        if (descLabel != null && !string.IsNullOrEmpty(config.GetDesc()))
        {
            descLabel.text = config.GetDesc();
        }

        // The tag is shown only when the config has one; otherwise its object is hidden.
        if (tagLabel != null && !string.IsNullOrEmpty(config.GetTag()))
        {
            tagLabel.text = config.GetTag();
            tagLabel.gameObject.SetActive(true);
        }
        else
        {
            tagLabel.gameObject.SetActive(false);
        }

        if (worth != null && !string.IsNullOrEmpty(config.GetWorth()))
        {
            worth.text = config.GetWorth();
            worth.gameObject.SetActive(true);
        }
        else
        {
            worth.gameObject.SetActive(false);
        }

        // An owned product shows a localized purchased label with no icon and a gray background.
        // Its collider is disabled, so the button takes no clicks.
        if (isPurchasedProduct)
        {
            // 구매완료
            price.text = LocalizationDB.Dynamic("구매완료");
            buttonIcon.gameObject.SetActive(false);
            buttonBg.color = GRAY_BUTTON;
            buttonCollider.enabled = false;
        }
        else
        {
            var product = GameDB.product.Find(ProductConfig.GetProductId(productName));
            var promotion = MonoBehaviourInstance<Lobby_Product_Manager>.inst.GetPromotion(product.productId);
            // With a promotion, the sale price from getSalePrice is used. Otherwise product.price
            // is floored, so 4.99 becomes 4.
            int productPrice = promotion == null ? Mathf.FloorToInt(product.price) : promotion.getSalePrice(product);
            // Purchase methods other than these three leave the previous price text, icon and
            // color unchanged.
            switch (product.purchaseMethod)
            {
                case PurchaseMethod.IAP:
                    // For IAP, the price is turned into a store-localized string by
                    // Lobby_InAppPurchase.
                    price.text = MonoBehaviourInstance<Lobby_InAppPurchase>.inst.GetLocalizedPrice(ProductConfig.GetProductId(productName), productPrice);
                    buttonIcon.gameObject.SetActive(false);
                    buttonBg.color = IAP_BUTTON;
                    break;
                case PurchaseMethod.GEM:
                    price.text = productPrice.ToString();
                    buttonIcon.spriteName = GEM;
                    buttonIcon.gameObject.SetActive(true);
                    buttonBg.color = GEM_BUTTON;
                    break;
                case PurchaseMethod.GOLD:
                    price.text = productPrice.ToString();
                    buttonIcon.spriteName = GOLD;
                    buttonIcon.gameObject.SetActive(true);
                    buttonBg.color = GOLD_BUTTON;
                    break;
            }
            // The product id travels to the click handler through buttonProperty.optionText.
            buttonProperty.optionText = product.productId;

            buttonCollider.enabled = true;
        }

        gameObject.SetActive(true);
    }

    public void SetOnClickEvent(ArchButtonClickEvent action)
    {
        if (buyButton != null)
        {
            buyButton.onClick.Clear();
            // Handlers already present are removed; the new one receives buttonProperty, whose
            // optionText identifies the product.
            buyButton.onClick.Add(new EventDelegate(() => action(buttonProperty)));
            buyButton.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Gives -1 while the banner is inactive, or until a SetProduct call has found a config.
    /// </summary>
    public int GetOrderNum()
    {
        if (!this.gameObject.activeSelf || config == null)
        {
            return -1;
        }
        return config.GetOrderNum();
    }
}
