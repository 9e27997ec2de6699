/*
 * Renders one shop or reward card: a goods image from an atlas sprite or a texture, a name, tags,
 * a background frame and one extra line showing a price, an amount or a label. Each public Set
 * method first calls Reset, which binds child widgets through Init, reactivates the card and
 * clears every part, then draws the goods and the extra line for that entry point. RenderGoods
 * caches the goods and its web-resource key, so while the card is enabled an update for that key
 * from WebResourceUpdater redraws the image. Skin and announce goods are drawn through a masked
 * material that is built once per card and destroyed with it.
 */
using BlackSurvival.Model;
using BlackSurvival.Resource;
using UnityEngine;

public class LobbyGoodsCard : MonoBehaviour
{
    private UITexture uiTexture;

    private UISprite uiSprite;

    private Tag tags;

    private Bg bg;

    /// <summary>
    /// Size bounds passed to Clamp on the image widgets after they are sized pixel-perfect.
    /// </summary>
    private readonly Vector2 MIN_SIZE = new Vector2(80f, 50f);

    private readonly Vector2 MAX_SIZE = new Vector2(220f, 284f);

    private PriceLabel priceLabel;

    private UILabel nameLabel;

    private UILabel descLabel;

    private ArchTweenButton archTweenButton;

    /// <summary>
    /// Full UV rect, restored by Reset so a skin crop does not carry over to the next goods.
    /// </summary>
    private readonly Rect DEFAULT_RECT = new Rect(0f, 0f, 1f, 1f);

    /// <summary>
    /// Sub-region of a skin texture shown on character cards; CreateCharacterRect also passes these
    /// same numbers to the mask material's _UVRect properties. Worked example: U runs from 0.129 to
    /// 0.849 and V from 0.04 to 0.97.
    /// </summary>
    private readonly Rect SKIN_RECT = new Rect(0.129f, 0.04f, 0.72f, 0.93f);

    /// <summary>
    /// Created on first use by CreateCharacterRect, reused by later renders and destroyed in
    /// OnDestroy.
    /// </summary>
    private Material mat;

    private Shader shader;

    private Texture2D maskTex;

    /// <summary>
    /// Reset sets this to NONE and CheckPurchaseAble sets PURCHASE_ABLE or ALREADY_HAVE; SetProduct
    /// reads it right after that check.
    /// </summary>
    private State state;

    /// <summary>
    /// Computed by RenderGoods and compared against keys reported by WebResourceUpdater.
    /// </summary>
    private string resourceKey;

    /// <summary>
    /// Last goods given to RenderGoods, possibly null; it is redrawn when a matching web-resource
    /// update arrives.
    /// </summary>
    private Goods goodsCache;

    public enum State
    {
        NONE,
        PURCHASE_ABLE,
        ALREADY_HAVE,
        NO_PERMISSION
    }

    /// <summary>
    /// Loads the shader and mask texture once, because CreateCharacterRect needs both when it
    /// builds the material.
    /// </summary>
    private void Awake()
    {
        shader = Shader.Find("Unlit/Transparent Masked");
        maskTex = Resources.Load<Texture2D>("Character/256");
    }

    /// <summary>
    /// Clears stale content, then subscribes; the bool cast skips a missing or destroyed singleton.
    /// Pairing with OnDisable keeps handlers from stacking across enable cycles.
    /// </summary>
    protected void OnEnable()
    {
        Reset();
        if ((bool)SingletonMonoBehaviour<WebResourceUpdater>.Instance)
        {
            SingletonMonoBehaviour<WebResourceUpdater>.Instance.OnWebResourceUpdate += OnUpdateWebResource;
        }
    }

    protected void OnDisable()
    {
        if ((bool)SingletonMonoBehaviour<WebResourceUpdater>.Instance)
        {
            SingletonMonoBehaviour<WebResourceUpdater>.Instance.OnWebResourceUpdate -= OnUpdateWebResource;
        }
    }

    /// <summary>
    /// The material made with new Material belongs only to this card, so it is destroyed here.
    /// </summary>
    private void OnDestroy()
    {
        if (mat != null)
        {
            Destroy(mat);
            mat = null;
        }
    }

    /// <summary>
    /// Redraws only the image, name, background and key; tags, price and labels are left as they
    /// were.
    /// </summary>
    private void OnUpdateWebResource(string key)
    {
        if (resourceKey == key)
        {
            RenderGoods(goodsCache);
        }
    }

    /// <summary>
    /// Binds each child widget once; the null checks make repeated calls cheap. Because Reset calls
    /// this first, the public Set methods work even before OnEnable.
    /// </summary>
    private void Init()
    {
        if (uiTexture == null)
        {
            uiTexture = base.transform.Bind<UITexture>("Texture");
            uiTexture.mainTexture = null;
        }

        if (uiSprite == null)
        {
            uiSprite = base.transform.Bind<UISprite>("Sprite");
            uiSprite.spriteName = string.Empty;
        }

        if (tags == null)
        {
            tags = new Tag(base.transform.Bind<Transform>("Tag"));
        }

        if (bg == null)
        {
            bg = new Bg(base.transform.Bind<Transform>("Frame"));
        }

        if (priceLabel == null)
        {
            priceLabel = base.transform.Bind<PriceLabel>("Price");
        }

        if (descLabel == null)
        {
            descLabel = base.transform.Bind<UILabel>("Desc");
        }

        if (nameLabel == null)
        {
            nameLabel = base.transform.Bind<UILabel>("Name");
        }

        if (archTweenButton == null)
        {
            archTweenButton = GetComponent<ArchTweenButton>();
        }
    }

    /// <summary>
    /// Order matters: Reset, then goods and tag, then CheckPurchaseAble sets state. A purchasable
    /// product gets the fade overlay and price, an owned one gets the owned label, and
    /// NO_PERMISSION draws nothing extra.
    /// </summary>
    public void SetProduct(Product product)
    {
        Reset();
        RenderGoods(product.goods);
        RenderTag(product.goods.goodsType);

        if (CheckPurchaseAble(product))
        {
            bg.SetFade(true);
            RenderPrice(product);
        }

        switch (state)
        {
            case State.ALREADY_HAVE:
                RenderAlreadyHave();
                break;
            case State.NO_PERMISSION:
                break;
        }
    }

    /// <summary>
    /// Shows the goods amount in the description line, with no price or ownership check.
    /// </summary>
    public void SetGoods(Goods goods)
    {
        Reset();
        RenderGoods(goods);
        RenderTag(goods.goodsType);
        RenderAmount(goods);
    }

    /// <summary>
    /// Same goods rendering as SetGoods, but the description line shows the roulette limit label
    /// instead of an amount.
    /// </summary>
    public void SetRouletteGoods(RouletteGoods rouletteGoods)
    {
        Reset();
        RenderGoods(rouletteGoods);
        RenderTag(rouletteGoods.goodsType);
        RenderLimitType(rouletteGoods);
    }

    /// <summary>
    /// Clears earlier handlers so exactly one delegate is attached. archTweenButton is only bound
    /// by Init, so a Set call or OnEnable must come before this.
    /// </summary>
    public void SetOnClick(EventDelegate ed)
    {
        archTweenButton.onClick.Clear();
        archTweenButton.onClick.Add(ed);
    }

    /// <summary>
    /// Restores every part to a hidden or default state, including the texture's UV rect and
    /// material, so nothing from the previous goods leaks into the next render.
    /// </summary>
    private void Reset()
    {
        Init();
        if (!base.gameObject.activeSelf)
        {
            base.gameObject.SetActive(true);
        }

        tags.Reset();
        bg.Reset();
        priceLabel.gameObject.SetActive(false);
        descLabel.gameObject.SetActive(false);
        uiTexture.gameObject.SetActive(false);
        uiTexture.uvRect = DEFAULT_RECT;
        uiTexture.material = null;
        uiSprite.gameObject.SetActive(false);
        nameLabel.text = string.Empty;
        state = State.NONE;
    }

    /// <summary>
    /// Null goods are cached as null and leave the card in its reset state. The art resource type
    /// picks the sprite path or the texture path.
    /// </summary>
    private void RenderGoods(Goods goods)
    {
        goodsCache = goods;
        if (goods == null)
        {
            return;
        }

        GoodsResource goodsResource = goods.ResourceMeta();
        nameLabel.text = goods.GetName();
        switch (goodsResource.GetArtResourceType())
        {
            case ArtResourceType.Sprite:
                uiSprite.gameObject.SetActive(true);
                uiSprite.atlas = Resources.Load<UIAtlas>(goodsResource.GetAtlas());
                uiSprite.spriteName = goodsResource.GetSprite();
                uiSprite.MakePixelPerfect();
                uiSprite.Clamp(MIN_SIZE, MAX_SIZE);
                uiSprite.Clamp(Vector2.one, MAX_SIZE);
                break;
            case ArtResourceType.Texture:
                uiTexture.gameObject.SetActive(true);
                uiTexture.mainTexture = null;
                // A Live2D ticket shows its thumbnail over the ticket background, raised 39 units;
                // other textures stay centered. The cast requires the ticket and background
                // resource metas to be ThumbnailGoodsResource.
                if (goods.goodsType == GoodsType.LIVE2D_SKIN_TICKET)
                {
                    uiTexture.mainTexture = ((ThumbnailGoodsResource)goodsResource).GetThumTexture();
                    bg.SetTicketBg(true);
                    uiTexture.transform.localPosition = new Vector3(0f, 39f, 0f);
                }
                else if (goods.goodsType == GoodsType.BACKGROUND)
                {
                    uiTexture.mainTexture = ((ThumbnailGoodsResource)goodsResource).GetThumTexture();
                    uiTexture.transform.localPosition = Vector3.zero;
                }
                else
                {
                    uiTexture.mainTexture = goodsResource.GetTexture();
                    uiTexture.transform.localPosition = Vector3.zero;
                }

                uiTexture.MakePixelPerfect();
                uiTexture.Clamp(MIN_SIZE, MAX_SIZE);
                uiTexture.Clamp(Vector2.one, MAX_SIZE);
                break;
        }

        // Skin and announce goods switch to the full-card masked image; CreateCharacterRect
        // overrides the clamped size with 218 by 282.
        switch (goods.goodsType)
        {
            case GoodsType.CHARACTER_SKIN:
            case GoodsType.LIVE2D_SKIN:
                bg.SetBG(Bg.BGType.POWCAMP);
                CreateCharacterRect();
                break;
            case GoodsType.ANNOUNCE:
                bg.SetBG(Bg.BGType.ITEM);
                CreateCharacterRect();
                break;
        }

        resourceKey = GameDB.webResource.GetResourceKey(goods.goodsType, goods.subType);
    }

    /// <summary>
    /// The mask texture is set only when the material is created, but the UV floats are set on
    /// every call. MarkAsChanged makes NGUI redraw the widget with the new material and UVs.
    /// </summary>
    private void CreateCharacterRect()
    {
        uiTexture.SetDimensions(218, 282);
        uiTexture.uvRect = SKIN_RECT;
        if (mat == null)
        {
            mat = new Material(shader);
            mat.SetTexture("_Mask", maskTex);
        }

        mat.SetFloat("_UVRectX", SKIN_RECT.x);
        mat.SetFloat("_UVRectY", SKIN_RECT.y);
        mat.SetFloat("_UVRectWidth", SKIN_RECT.width);
        mat.SetFloat("_UVRectHeight", SKIN_RECT.height);
        uiTexture.material = mat;
        uiTexture.MarkAsChanged();
    }

    /// <summary>
    /// Ownership rules by type: furniture, backgrounds, announces and lanterns are owned when the
    /// inventory holds them; a ticket when its skin has Live2D active; a skin when owned; a Live2D
    /// skin only when both owned and active. Any other type counts as purchasable.
    /// </summary>
    private bool CheckPurchaseAble(Product product)
    {
        switch (product.goods.goodsType)
        {
            case GoodsType.FURNITURE:
            case GoodsType.BACKGROUND:
            case GoodsType.ANNOUNCE:
            case GoodsType.LANTERN:
                if (IsHaveGoods(product.goods))
                {
                    state = State.ALREADY_HAVE;
                    return false;
                }

                break;
            case GoodsType.LIVE2D_SKIN_TICKET:
            {
                // Matches by the skin enum's name, so subType must hold that exact name; Find
                // returns null when nothing matches, which counts as not owned.
                CharacterSkin ticketSkin = MonoBehaviourInstance<Lobby_Product_Manager>.inst.GetOwnSkins.Find((CharacterSkin x) => x.characterSkinType.ToString() == product.goods.subType);
                if (ticketSkin != null && ticketSkin.activeLive2D)
                {
                    state = State.ALREADY_HAVE;
                    return false;
                }

                break;
            }
            case GoodsType.CHARACTER_SKIN:
            {
                CharacterSkin ownedSkin = MonoBehaviourInstance<Lobby_Product_Manager>.inst.GetOwnSkins.Find((CharacterSkin x) => x.characterSkinType.ToString() == product.goods.subType);
                if (ownedSkin != null && ownedSkin.owned)
                {
                    state = State.ALREADY_HAVE;
                    return false;
                }

                break;
            }
            case GoodsType.LIVE2D_SKIN:
            {
                CharacterSkin characterSkin = MonoBehaviourInstance<Lobby_Product_Manager>.inst.GetOwnSkins.Find((CharacterSkin x) => x.characterSkinType.ToString() == product.goods.subType);
                if (characterSkin != null && characterSkin.owned && characterSkin.activeLive2D)
                {
                    state = State.ALREADY_HAVE;
                    return false;
                }

                break;
            }
        }

        state = State.PURCHASE_ABLE;
        return true;
    }

    private void RenderAlreadyHave()
    {
        descLabel.gameObject.SetActive(true);
        descLabel.text = LocalizationDB.Dynamic("보유중");
    }

    /// <summary>
    /// Any non-null inventory entry for this type and subtype counts as owned.
    /// </summary>
    private bool IsHaveGoods(Goods goods)
    {
        return !(Lobby.inst.inven.GetInvenGoods(goods.goodsType, goods.subType) == null);
    }

    private void RenderTag(GoodsType goodsType)
    {
        switch (goodsType)
        {
            case GoodsType.LIVE2D_SKIN_TICKET:
            case GoodsType.LIVE2D_SKIN:
                tags.SetLiveTag(true);
                break;
        }
    }

    /// <summary>
    /// PriceLabel repositions its icon and text after each setter, so the order of these two lines
    /// does not change the layout.
    /// </summary>
    private void RenderPrice(Product product)
    {
        priceLabel.gameObject.SetActive(true);
        priceLabel.iconName = product.purchaseMethod.GetSpriteName();
        priceLabel.price = product.price.ToString();
    }

    private void RenderAmount(Goods goods)
    {
        descLabel.text = goods.amount.ToString();
        descLabel.gameObject.SetActive(true);
    }

    /// <summary>
    /// A season limit takes precedence over the goods type; both Live2D types get the
    /// special-product label and all others get the general one.
    /// </summary>
    private void RenderLimitType(RouletteGoods rouletteGoods)
    {
        descLabel.gameObject.SetActive(true);
        if (rouletteGoods.seasonLimit)
        {
            descLabel.text = LocalizationDB.Dynamic("기간 한정");
            return;
        }

        switch (rouletteGoods.goodsType)
        {
            case GoodsType.LIVE2D_SKIN:
            case GoodsType.LIVE2D_SKIN_TICKET:
                descLabel.text = LocalizationDB.Dynamic("특별 상품");
                break;
            default:
                descLabel.text = LocalizationDB.Dynamic("일반 상품");
                break;
        }
    }

    /// <summary>
    /// Wraps the Frame children: a fade overlay, the background sprite and the Live2D ticket
    /// background. Reset returns to the item background with the fade and the ticket background
    /// hidden.
    /// </summary>
    private class Bg
    {
        public enum BGType
        {
            POWCAMP,
            ITEM
        }

        private UISprite fade;

        private UISprite bg;

        private UITexture liveTicketBg;

        private const string SHOP_BG = "Shop_Bg";

        private const string POWCAMP_BG = "PowCampBg";

        public Bg(Transform t)
        {
            fade = t.Bind<UISprite>("Fade");
            bg = t.Bind<UISprite>("DefaultBg");
            liveTicketBg = t.Bind<UITexture>("Live2dTicket");
        }

        public void Reset()
        {
            SetBG(BGType.ITEM);
            fade.gameObject.SetActive(false);
            liveTicketBg.gameObject.SetActive(false);
        }

        public void SetBG(BGType bgType)
        {
            switch (bgType)
            {
                case BGType.POWCAMP:
                    bg.spriteName = POWCAMP_BG;
                    break;
                case BGType.ITEM:
                    bg.spriteName = SHOP_BG;
                    break;
            }
        }

        public void SetFade(bool active)
        {
            fade.gameObject.SetActive(active);
        }

        public void SetTicketBg(bool active)
        {
            liveTicketBg.gameObject.SetActive(active);
        }
    }

    /// <summary>
    /// Wraps the Live and LiveTicket markers; RenderTag shows the Live marker for both Live2D goods
    /// types.
    /// </summary>
    private class Tag
    {
        private UISprite live;

        private UISprite liveTicket;

        public Tag(Transform transform)
        {
            live = transform.Bind<UISprite>("Live");
            liveTicket = transform.Bind<UISprite>("LiveTicket");
        }

        public void Reset()
        {
            SetLiveTag(false);
            SetLiveTicketTag(false);
        }

        public void SetLiveTag(bool active)
        {
            live.gameObject.SetActive(active);
        }

        public void SetLiveTicketTag(bool active)
        {
            liveTicket.gameObject.SetActive(active);
        }
    }
}
