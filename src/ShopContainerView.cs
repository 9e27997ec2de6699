/*
 * Drives the lobby shop panel. It binds five sections (recommend, in-app purchase, item, skin and
 * potential) under shared scroll views. Each Show method hides every section through ResetView,
 * records selectedCategory, then fills only its own section from GameDB product data and
 * Lobby_Product_Manager state. RequestData loads the server skin list and refreshes product data
 * in parallel, and card clicks lead to purchase popups whose results end in OnPurchased, which
 * alerts and calls RefreshView. The recommend section also runs a self-restarting banner carousel
 * coroutine and schedules reloads for when a banner's promotion ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using BlackSurvival.Model;
using Valvador.Http;
using UnityEngine;
using Random = UnityEngine.Random;

// ShopContainerView의 main logic
public class ShopContainerView : ContainerView
{
    /// <summary>
    /// Dictionary keys for lobbyIapGroups and lobbyItemGroups; InitIapView and InitItemView tie
    /// each key to one bound LobbyItemGroup.
    /// </summary>
    private static readonly string ACCESS_CODE_01 = "AccessCode_01";
    private static readonly string GOLD_01 = "Gold_01";
    private static readonly string GEM_01 = "Gem_01";
    private static readonly string GEM_02 = "Gem_02";
    private static readonly string ITEM = "Item";
    private static readonly string ITEM2 = "Item2";
    private static readonly string GOLD_BOOSTER = "GoldBooster";
    private static readonly string EXP_BOOSTER = "ExpBooster";

    private UnityEngine.Transform iapView;
    /// <summary>
    /// Keyed by ACCESS_CODE_01, GEM_01, GEM_02 and GOLD_01, built once in InitIapView and read by
    /// InitIAPItems.
    /// </summary>
    private Dictionary<string, LobbyItemGroup> lobbyIapGroups;

    private UnityEngine.Transform itemView;
    private Dictionary<string, LobbyItemGroup> lobbyItemGroups;

    /// <summary>
    /// Keys for the two row-group lists in lobbyPotentialGroups, one list for owned skills and one
    /// for skills not owned.
    /// </summary>
    private static readonly string POTENTIAL_HAVE = "potentialHave";
    private static readonly string POTENTIAL_NO_HAVE = "potentialNoHave";
    private UnityEngine.Transform potentialView;
    /// <summary>
    /// Both lists are sized in InitPotentialView so that each can hold every potential product.
    /// </summary>
    private Dictionary<string, List<LobbyItemGroup>> lobbyPotentialGroups;
    /// <summary>
    /// Set by ShowPotentialView from the server response; RenderPotential and OnClickPotentialItem
    /// read it to decide owned state.
    /// </summary>
    private List<UserPotentialSkill> ownPotentialList;

    private UITable haveTable;
    private UITable noHaveTable;

    /// <summary>
    /// All POTENTIAL_SKILL products from GameDB, loaded once in InitPotentialView and split by
    /// ownership in InitPotentials.
    /// </summary>
    private List<Product> products;
    
    private UnityEngine.Transform recommendView;
    /// <summary>
    /// shopBannerList and bannerDotList are cleared together and grow by one entry each per banner
    /// in RenderShopBanner, so they stay the same length; SetActiveBanner indexes both with the
    /// same i.
    /// </summary>
    private List<ShopBanner> shopBannerList = new List<ShopBanner>();
    private List<GameObject> bannerDotList = new List<GameObject>();
    private Transform bannerContainer;
    private Transform dailyProductContainer;
    /// <summary>
    /// Row groups for the recommend categories; UpdateData clears these lists and refills them each
    /// time the section is shown.
    /// </summary>
    private List<LobbyItemGroup> dailyProductGroupList = new List<LobbyItemGroup>();
    private Transform newProductContainer;
    private List<LobbyItemGroup> newProductGroupList = new List<LobbyItemGroup>();
    private Transform saleCharacterContainer;
    private List<LobbyItemGroup> saleCharacterGroupList = new List<LobbyItemGroup>();
    private Transform saleSkinContainer;
    private List<LobbyItemGroup> saleSkinGroupList = new List<LobbyItemGroup>();
    private Transform dailyProductCategory;
    private Transform newProductCategory;
    private Transform saleCharacterCategory;
    private Transform saleSkinCategory;
    /// <summary>
    /// Remaining-time labels for the character and skin sale categories, filled by GetDuration in
    /// UpdateData.
    /// </summary>
    private UILabel characterSaleTime;
    private UILabel skinSaleTime;

    /// <summary>
    /// Public so it can be set on the component; InitTouch sets maxSwipeTime to 3 seconds.
    /// </summary>
    public TouchGesture.GestureSettings GestureSetting;
    private TouchGesture touch;
    
    /// <summary>
    /// Unity names an instantiated object after its prefab plus "(Clone)", so this matches the
    /// banners CreateShopBanner makes; InitTouch hands it to the swipe checker.
    /// </summary>
    private static readonly string BannerName = "ShopBanner(Clone)";
    /// <summary>
    /// Dot layout: every dot sits at this local y, and consecutive dots are this far apart on x;
    /// see InitShopBenner.
    /// </summary>
    private static readonly float BANNER_DOT_HEIGHT = -124f;
    private static readonly float BANNER_DOT_GAP = 24f;
    /// <summary>
    /// Seconds without a banner change before RunBanner advances to the next banner.
    /// </summary>
    private static readonly float BANNER_COOLTIME = 5f;
    private static readonly float BANNER_REVISION = 2f;
    /// <summary>
    /// Seconds since the banner last changed. RunBanner counts it up and OnClickBannerNextPage
    /// resets it to zero, so a swipe restarts the 5-second wait.
    /// </summary>
    private float bannerTimer;
    /// <summary>
    /// Index into shopBannerList of the banner shown; OnClickBannerNextPage wraps it around both
    /// ends.
    /// </summary>
    private int currentBannerIndex;
    /// <summary>
    /// Bound to the daily category's Time label; UpdateData points it at the next day boundary.
    /// </summary>
    private ExpiredTimeLabel dailyItemSaleTime;

    /// <summary>
    /// Cards per row. Group counts are a ceiling division by this: 12 products need 12 / 5 = 2 rows
    /// plus one more for the remainder of 2, so 3 rows. The wrap view also converts row indices to
    /// list offsets with it.
    /// </summary>
    private static readonly int ITEM_COLUMN_COUNT = 5;
    
    /// <summary>
    /// ShowCategory receives these integer values and casts them, so they must stay in step with
    /// the tabs registered in viewIndexer.
    /// </summary>
    public enum ShopState
    {
        RECOMMEND = 0,
        IAP = 1,
        ITEM = 2,
        SKIN = 3,
        POTENTIAL = 4
    }

    // skin
    private ArchComboBox comboBox;
    private UIWrapContent uiWrapContent;
    /// <summary>
    /// filteredSkinList is the list the wrap view pages through; skinList is the server list minus
    /// default skins, loaded by RequestData.
    /// </summary>
    private List<CharacterSkin> filteredSkinList = new List<CharacterSkin>();
    private List<CharacterSkin> skinList;

    /// <summary>
    /// Tab button per state, filled on the first Init only. ShowCategory uses it both to check that
    /// a state is known and to ask whether its tab is pushed.
    /// </summary>
    private Dictionary<ShopState, ArchTabButton> viewIndexer = new Dictionary<ShopState, ArchTabButton>();

    /// <summary>
    /// Sprite names used as the price icon on cards bought with gems or gold; IAP and unbuyable
    /// prices use an empty icon name.
    /// </summary>
    private static readonly string GEM_ICON = "Common_Gem";
    private static readonly string GOLD_ICON = "Common_Icon_Gold";

    /// <summary>
    /// scrollView hosts the recommend, IAP, item and potential sections, and wrapScrollView hosts
    /// only the skin grid. scrollViewDragger is pointed at whichever one is active, so drags on the
    /// shared dragger scroll the right view.
    /// </summary>
    private UIScrollView scrollView;
    private UIScrollView wrapScrollView;
    private UIDragScrollView scrollViewDragger;

    private NicknameChange nicknameChange;

    #region Unity Methods
    /// <summary>
    /// Init runs on every enable, so each binding below is guarded by a null check and only the
    /// first call binds. Handlers are added here and removed in OnDisable, so each enable adds one
    /// subscription per event.
    /// </summary>
    private void OnEnable()
    {
        Init();
        
        // Either singleton may be absent, in which case the subscription is skipped.
        // OnUpdatePromotions makes the current section redraw through RefreshView.
        if (MonoBehaviourInstance<Lobby_InAppPurchaseResult>.inst != null)
        {
            MonoBehaviourInstance<Lobby_InAppPurchaseResult>.inst.onPurchased += OnPurchased;
        }

        if (MonoBehaviourInstance<Lobby_Product_Manager>.inst != null)
        {
            MonoBehaviourInstance<Lobby_Product_Manager>.inst.OnUpdatePromotions += RefreshView;
        }
    }

    /// <summary>
    /// Mirrors OnEnable. Without it, the handlers would stay registered on the singletons after
    /// this view is disabled.
    /// </summary>
    private void OnDisable()
    {
        if (MonoBehaviourInstance<Lobby_InAppPurchaseResult>.inst != null)
        {
            MonoBehaviourInstance<Lobby_InAppPurchaseResult>.inst.onPurchased -= OnPurchased;
        }

        if (MonoBehaviourInstance<Lobby_Product_Manager>.inst != null)
        {
            MonoBehaviourInstance<Lobby_Product_Manager>.inst.OnUpdatePromotions -= RefreshView;
        }
    }
    #endregion
    
    /// <summary>
    /// Binds everything the sections need. scrollView and wrapScrollView must be bound before the
    /// five section Init calls, because those calls look up their children under these views.
    /// </summary>
    private void Init()
    {
        // A new NicknameChange is created on each Init, so on every enable;
        // OnClickShowNickNamePopUp forwards to it.
        nicknameChange = new NicknameChange(this);
        
        if (scrollView == null)
        {
            scrollView = GameUtil.Bind<UIScrollView>(transform, "Table/ScrollView");
        }

        if (wrapScrollView == null)
        {
            wrapScrollView = GameUtil.Bind<UIScrollView>(transform, "Table/WrapScrollView");
        }

        // Filled only when empty. Repeated enables therefore do not call Dictionary.Add with keys
        // that already exist, which would throw.
        if (viewIndexer.Count <= 0)
        {
            viewIndexer.Add(ShopState.RECOMMEND, GameUtil.Bind<ArchTabButton>(transform, "Tab/Recommend"));
            viewIndexer.Add(ShopState.IAP, GameUtil.Bind<ArchTabButton>(transform, "Tab/IAP"));
            viewIndexer.Add(ShopState.ITEM, GameUtil.Bind<ArchTabButton>(transform, "Tab/Item"));
            viewIndexer.Add(ShopState.SKIN, GameUtil.Bind<ArchTabButton>(transform, "Tab/Skin"));
            viewIndexer.Add(ShopState.POTENTIAL, GameUtil.Bind<ArchTabButton>(transform, "Tab/Potential"));
        }

        if (scrollViewDragger == null)
        {
            scrollViewDragger = GameUtil.Bind<UIDragScrollView>(transform, "Table/ScrollViewDragger");
        }
        
        // InitRecommendView also starts the swipe check and RunBanner coroutines, so each Init
        // starts one of each.
        InitRecommendView();
        InitIapView();
        InitItemView();
        InitSkinView();
        InitPotentialView();
    }

    /// <summary>
    /// Runs two requests in parallel through ArchAsync and hands the caller's callback to Excute.
    /// The skin branch reports true when the server answers without error; the product branch
    /// reports true when UpdateAllProduct yields a non-null result.
    /// </summary>
    protected override void RequestData(Action<bool> callback = null)
    {
        ArchAsync.Parallel(
            cb =>
            {
                HttpRequest req = CharacterApi.skins();
                RequestDelegate.request(req, delegate (RequestDelegateError err, CharacterApi.SkinsResult res) {
                    // On error the branch reports false, and skinList keeps its previous value.
                    if (err != null)
                    {
                        ArchLogger.Error(err.message);
                        cb.Invoke(false);
                        return;
                    }

                    // NOTE: SERVER의 default skin를 filter하고 보여준다.
                    skinList = res.skins.FindAll(x => !GameDB.character.IsDefaultSkin(x.characterSkinType));
                    cb.Invoke(true);
                });
            },
            cb =>
            {
                MonoBehaviourInstance<Lobby_Product_Manager>.inst.UpdateAllProduct(result =>
                {
                    cb.Invoke(result != null);
                });
            }
            
        ).Excute(callback);
    }
    
    /// <summary>
    /// Every Show method calls this first so that only its own section stays visible. It hides both
    /// scroll views and then each section's root; ResetSkinView also clears the combo box
    /// selection.
    /// </summary>
    private void ResetView()
    {
        scrollView.gameObject.SetActive(false);
        wrapScrollView.gameObject.SetActive(false);

        ResetRecommendView();
        ResetIapView();
        ResetItemView();
        ResetSkinView();
        ResetPotentialView();
    }

    /// <summary>
    /// Entry point by state number. If the tab for that state is already pushed, the section is
    /// shown directly; otherwise this only pushes the tab button and shows nothing itself. Unknown
    /// numbers are ignored because the ContainsKey check guards everything.
    /// </summary>
    public override void ShowCategory(int state)
    {
        if (viewIndexer.ContainsKey((ShopState)state))
        {
            if (viewIndexer[(ShopState)state].IsPushed())
            {
                switch (state)
                {
                    case (int) ShopState.RECOMMEND:
                        ShowRecommendView();
                        break;
                    case (int) ShopState.IAP:
                        ShowIapView();
                        break;
                    case (int) ShopState.ITEM:
                        ShowItemView();
                        break;
                    case (int) ShopState.SKIN:
                        ShowSkinView();
                        break;
                    case (int)ShopState.POTENTIAL:
                        ShowPotentialView();
                        break;
                }
            }
            else
            {
                viewIndexer[(ShopState)state].PushButton();
            }
        }
    }

    /// <summary>
    /// Tab callback that dispatches on the button's optionText. These strings must match the option
    /// text set on each tab; any other text does nothing.
    /// </summary>
    public void OnTabChange(ButtonProperty buttonProperty)
    {
        switch (buttonProperty.optionText)
        {
            case "Recommend":
                ShowRecommendView();
                break;
            case "IAP":
                ShowIapView();
                break;
            case "Item":
                ShowItemView();
                break;
            case "Skin":
                ShowSkinView();
                break;
            case "Potential":
                ShowPotentialView();
                break;
        }
    }

    #region Character

    /// <summary>
    /// Character purchase from the recommend section; optionNumber carries the character number set
    /// by RenderRecommendCategory. A character the player already owns (trial characters excluded,
    /// see IsOwnCharacter) only gets an alert.
    /// </summary>
    private void OnClickCharacter(ButtonProperty buttonProperty)
    {
        if (IsOwnCharacter(buttonProperty.optionNumber))
        {
            PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("이미 보유중인 캐릭터입니다."));
            return;
        }

        // Looks up the gem-priced product for the character. The price text is the floored price;
        // under a promotion it becomes the struck-through list price followed by the sale price,
        // for example "[s]300[/s] 240".
        Product product = GameDB.product.FindCharacter(buttonProperty.optionNumber, PurchaseMethod.GEM);
        CharacterClassData character = GameDB.character.Find(buttonProperty.optionNumber);

        string price = Mathf.FloorToInt(product.price).ToString();
        if (MonoBehaviourInstance<Lobby_Product_Manager>.inst.IsExistPromotion(product.productId))
        {
            Promotion promotion = MonoBehaviourInstance<Lobby_Product_Manager>.inst.GetPromotion(product.productId);
            price = $"[s]{price}[/s] {promotion.getSalePrice(product)}";
        }
        
        // The confirm action buys with gems and routes the result to OnPurchased.
        PopUpControl.inst.PurcharseCustomSpritePopup
        (
            LocalizationDB.Dynamic("캐릭터"),
            Korean.ReplaceJosa(LocalizationDB.StringFormat("{0}(을)를 구매하시겠습니까?", LocalizationDB.CharacterSkinName(character.defaultSkinCode))),
            string.Empty,
            price,
            PurchaseMethod.GEM,
            "Lobby_Shop_Characterpack_Icon",
            ImageAtlasType.PRODUCT,
            () => { MonoBehaviourInstance<Lobby_Product_Manager>.inst.PurchaseItem(product, (result) => { OnPurchased(result); }, true); },
            21
        );
    }
    #endregion

    #region Item
    /// <summary>
    /// Binds the item section and its two row groups once: ITEM maps to LobbyItemGroup_1 and ITEM2
    /// to LobbyItemGroup_2.
    /// </summary>
    private void InitItemView()
    {
        if (itemView == null)
        {
            itemView = GameUtil.Bind<UnityEngine.Transform>(scrollView.transform, "Item");
        }

        if (lobbyItemGroups == null)
        {
            lobbyItemGroups = new Dictionary<string, LobbyItemGroup>();
            lobbyItemGroups.Add(ITEM, GameUtil.Bind<LobbyItemGroup>(itemView.transform, "LobbyItemGroup_1"));
            lobbyItemGroups.Add(ITEM2, GameUtil.Bind<LobbyItemGroup>(itemView.transform, "LobbyItemGroup_2"));
        }
    }

    private void ResetItemView()
    {
        itemView.gameObject.SetActive(false);
    }

    /// <summary>
    /// Switches to the item section. The UITable is repositioned after the cards are filled so the
    /// layout reflects which cards are active, and the scroll view then returns to its start.
    /// </summary>
    private void ShowItemView()
    {
        selectedCategory = (int)ShopState.ITEM;
        ResetView();

        scrollView.gameObject.SetActive(true);
        itemView.gameObject.SetActive(true);
        scrollViewDragger.scrollView = scrollView;

        InitItems();

        UITable itemTable = itemView.GetComponent<UITable>();
        if (itemTable != null)
        {
            itemTable.Reposition();
        }
        scrollView.ResetPosition();
    }

    /// <summary>
    /// The first row holds five fixed products and the second only the nickname change. The order
    /// in each array decides which card slot gets which product.
    /// </summary>
    private void InitItems()
    {
        RenderItemRow(lobbyItemGroups[ITEM], new ProductName[]
        {
            ProductName.EXPERT_RESEARCH_SUPPORT,
            ProductName.RESEARCH_SUPPORT,
            ProductName.REVIVE_1000,
            ProductName.ACCESS_CODE_10,
            ProductName.ACCESS_CODE_100
        });
        RenderItemRow(lobbyItemGroups[ITEM2], new ProductName[]
        {
            ProductName.NICKNAME_CHANGE
        });
    }

    /// <summary>
    /// Fills a row by walking its card slots and the product list together, stopping at whichever
    /// ends first; the ITEM2 row gets one product, so only its first slot is touched. Slots beyond
    /// the list are left as they were. Each filled card's click passes the product id in optionText
    /// to OnClickItem.
    /// </summary>
    private void RenderItemRow(LobbyItemGroup itemGroup, ProductName[] productArray)
    {
        var itemEnumerator = itemGroup.GetItems().GetEnumerator();
        var productEnumerator = productArray.GetEnumerator();

        while (itemEnumerator.MoveNext() && productEnumerator.MoveNext())
        {
            var item = (LobbyItem) itemEnumerator.Current;
            var productName = (ProductName) productEnumerator.Current;

            // The two membership products get a value tag of "x5" or "x4.5" over a localized
            // label, and no daily-purchase check.
            if (productName == ProductName.EXPERT_RESEARCH_SUPPORT || productName == ProductName.RESEARCH_SUPPORT)
            {
                StringBuilder value = new StringBuilder();
                value.Append(productName == ProductName.EXPERT_RESEARCH_SUPPORT ? "x5\n" : "x4.5\n");
                value.Append(LocalizationDB.Dynamic("가치"));
                RenderMembership(item, productName, value.ToString());
            }
            else
            {
                // Other products render as purchased when IsPurchasableDailyItem reports false for
                // their id.
                RenderProduct(item, productName, MonoBehaviourInstance<Lobby_Product_Manager>.inst.IsPurchasableDailyItem(ProductConfig.GetProductId(productName)));
            }

            item.SetOnClickEvent(OnClickItem, ProductConfig.GetProductId(productName));
        }

        itemGroup.Reposition();
    }

    /// <summary>
    /// Shared click handler for item, IAP and daily cards and for banners; optionText carries the
    /// product id. The price shown is floored, and is replaced by the floored promotion sale price
    /// when a promotion exists. CheckPurchaseable then decides, possibly after a server round trip,
    /// whether a popup opens.
    /// </summary>
    private void OnClickItem(ButtonProperty buttonProperty)
    {
        Product product = GameDB.product.Find(buttonProperty.optionText);
        ProductName productName = ProductConfig.GetProductName(product.productId);
        
        int price = Mathf.FloorToInt(product.price);
        if (MonoBehaviourInstance<Lobby_Product_Manager>.inst.IsExistPromotion(product.productId))
        {
            price = Mathf.FloorToInt((float)MonoBehaviourInstance<Lobby_Product_Manager>.inst.GetPromotion(product.productId).getSalePrice(product));
        }

        CheckPurchaseable(productName, isPurchasable =>
        {
            if (!isPurchasable)
            {
                ArchLogger.Log($"[ShopContainerView.OnClickItem] CheckPurchaseable == false");
                return;
            }

            // Gold, gem and bear-point products open the in-game purchase popup and buy through
            // Lobby_Product_Manager. IAP products show the store's localized price and buy through
            // Lobby_InAppPurchase. Any other purchase method opens nothing.
            switch (product.purchaseMethod)
            {
                case PurchaseMethod.GOLD:
                case PurchaseMethod.GEM:
                case PurchaseMethod.BEARPOINT:
                    PopUpControl.inst.PurcharseCustomSpritePopup
                    (
                        ProductConfig.GetLocalizationName(productName),
                        Korean.ReplaceJosa(string.Format(ProductConfig.GetLocalizationPopupDesc(productName), product.goods.amount)),
                        string.Empty,
                        price,
                        product.purchaseMethod,
                        ProductConfig.GetSpriteName(productName),
                        ImageAtlasType.PRODUCT,
                        () => { MonoBehaviourInstance<Lobby_Product_Manager>.inst.PurchaseItem(product, OnPurchased, true); },
                        21
                    );
                    break;
                case PurchaseMethod.IAP:
                    // The two membership products use popup detail type 18; everything else uses
                    // 21.
                    int detailType21Or18 = productName == ProductName.EXPERT_RESEARCH_SUPPORT || productName == ProductName.RESEARCH_SUPPORT ? 18 : 21;
                    
                    // Only the expert membership gets the popup variant with a tooltip line.
                    if (productName == ProductName.EXPERT_RESEARCH_SUPPORT)
                    {
                        PopUpControl.inst.PurchaseTooltipPopup
                        (
                            ProductConfig.GetLocalizationName(productName),
                            Korean.ReplaceJosa(string.Format(ProductConfig.GetLocalizationPopupDesc(productName), product.goods.amount)),
                            string.Empty,
                            MonoBehaviourInstance<Lobby_InAppPurchase>.inst.GetLocalizedPrice(product.productId, price),
                            product.purchaseMethod,
                            ProductConfig.GetSpriteName(productName),
                            ImageAtlasType.PRODUCT,
                            ProductConfig.GetLocalizationPopupTooltip(productName),
                            () => { MonoBehaviourInstance<Lobby_InAppPurchase>.inst.PurchaseItem(product.productId); },
                            detailType21Or18
                        );
                    }
                    else
                    {
                        PopUpControl.inst.PurcharseCustomSpritePopup
                        (
                            ProductConfig.GetLocalizationName(productName),
                            Korean.ReplaceJosa(string.Format(ProductConfig.GetLocalizationPopupDesc(productName), product.goods.amount)),
                            string.Empty,
                            MonoBehaviourInstance<Lobby_InAppPurchase>.inst.GetLocalizedPrice(product.productId, price),
                            product.purchaseMethod,
                            ProductConfig.GetSpriteName(productName),
                            ImageAtlasType.PRODUCT,
                            () => { MonoBehaviourInstance<Lobby_InAppPurchase>.inst.PurchaseItem(product.productId); },
                            detailType21Or18
                        );
                    }
                    break;
            }
        });
    }

    #endregion

    #region Skin

    // OnClickSkin 클릭시 스킨 구매 popup이 뜸.
    private void OnClickSkin(ButtonProperty buttonProperty)
    {
        // optionNumber is the skin type set by RenderSkinRow or RenderRecommendCategory; the big
        // popup reports its purchase back through OnPurchased.
        var purchaseViewPopup = Lobby_Panel<BigPopupControl>.inst.GetBigPopupInst<PurchaseView>();
        purchaseViewPopup.SetCharacterSkin(buttonProperty.optionNumber, OnPurchased);
        purchaseViewPopup.Open();
    }
    
    /// <summary>
    /// Purchase result handler for every path in the shop, and a null result is ignored. When the
    /// granted skin belongs to the lobby's current entering character, product data is reloaded
    /// first and the entering character is replaced with the freshly loaded owned record. The
    /// success alert's close action redraws through RefreshView.
    /// </summary>
    private void OnPurchased(ProductApi.PurchaseResult res)
    {
        if (res != null)
        {
            if (res.provideResult.characterSkin != null && res.provideResult.characterSkin.characterClass == Lobby.inst.lobby.EnterCharacter.characterClass)
            {
                MonoBehaviourInstance<Lobby_Product_Manager>.inst.UpdateAllProduct(result =>
                {
                    Character character = MonoBehaviourInstance<Lobby_Product_Manager>.inst.GetOwnCharacters
                        .Find(x => x.characterClass == res.provideResult.characterSkin.characterClass);
                    
                    Lobby.inst.lobby.UpdateEnterCharacter(character);
                });
            }
           
            PopUpControl.inst.Alert(LocalizationDB.Dynamic("상품 구매 성공"), RefreshView);
        }
    }
    
    /// <summary>
    /// Logs selectedCategory and calls ShowBack. Each Show method sets selectedCategory before
    /// drawing, so it holds the section last shown.
    /// </summary>
    private void RefreshView()
    {
        ArchLogger.DebugHighlight($"[ShopContainerView.RefreshView]this.selectedCateogory = {selectedCategory}");
        ShowBack();
    }

    /// <summary>
    /// Builds a standard card for one product. A daily item that cannot be bought again shows a
    /// purchased label with no icon and the owned state. Otherwise price and icon depend on the
    /// purchase method: the store-localized price for IAP, the raw price with a gem or gold icon,
    /// or an unbuyable label for NONE. Other methods leave both empty.
    /// </summary>
    private void RenderProduct(LobbyItem item, ProductName productName, bool isPurchasableDailyItem)
    {
        ArchLogger.DebugHighlight($"[Shop********* product id ] {ProductConfig.GetProductId(productName)}");
        Product product = GameDB.product.Find(ProductConfig.GetProductId(productName));

        string price = string.Empty;

        string iconString = string.Empty;

        bool isOwn = false;
       
        if (isPurchasableDailyItem == false)
        {
            iconString = string.Empty;
            price = LocalizationDB.Dynamic("구매완료");
            isOwn = true;
        }
        else
        {
            switch (product.purchaseMethod)
            {
                case PurchaseMethod.IAP:
                    price = MonoBehaviourInstance<Lobby_InAppPurchase>.inst.GetLocalizedPrice(ProductConfig.GetProductId(productName), Mathf.FloorToInt(product.price));
                    break;
                case PurchaseMethod.GEM:
                    iconString = GEM_ICON;
                    price = product.price.ToString();
                    break;
                case PurchaseMethod.GOLD:
                    iconString = GOLD_ICON;
                    price = product.price.ToString();
                    break;
                case PurchaseMethod.NONE:
                    iconString = string.Empty;
                    price = LocalizationDB.Dynamic("구매불가");
                    break;
            }
        }

        item.CreateShopItemCard
        (
            ProductConfig.GetLocalizationName(productName),
            ProductConfig.GetAtlas(productName),
            ProductConfig.GetSpriteName(productName),
            ProductConfig.GetLocalizationDesc(productName),
            price,
            iconString,
            isOwn
        );
        item.gameObject.SetActive(true);
    }

    /// <summary>
    /// Chooses price and icon the same way as RenderProduct but without the daily check, and adds
    /// the value tag passed in. Membership cards are never marked owned here.
    /// </summary>
    private void RenderMembership(LobbyItem item, ProductName productName, string value)
    {
        Product product = GameDB.product.Find(ProductConfig.GetProductId(productName));

        string price = string.Empty;
        string iconString = string.Empty;
      
        switch (product.purchaseMethod)
        {
            case PurchaseMethod.IAP:
                price = MonoBehaviourInstance<Lobby_InAppPurchase>.inst.GetLocalizedPrice(ProductConfig.GetProductId(productName), Mathf.FloorToInt(product.price));
                break;
            case PurchaseMethod.GEM:
                iconString = GEM_ICON;
                price = product.price.ToString();
                break;
            case PurchaseMethod.GOLD:
                iconString = GOLD_ICON;
                price = product.price.ToString();
                break;
            case PurchaseMethod.NONE:
                iconString = string.Empty;
                price = LocalizationDB.Dynamic("구매불가");
                break;
        }

        bool isOwn = false;
        
        item.CreateShopItemCard
        (
            ProductConfig.GetLocalizationName(productName),
            ProductConfig.GetAtlas(productName),
            ProductConfig.GetSpriteName(productName),
            ProductConfig.GetLocalizationDesc(productName),
            price,
            iconString,
            isOwn).AddValueTag(value);
        item.gameObject.SetActive(true);
    }
    
     /// <summary>
     /// Character card for the recommend section. An unknown product id gets a faded placeholder
     /// card titled with the id and showing the texture for skin 0.
     /// </summary>
     private void RenderCharacter(LobbyItem item, string productId)
     {
         Product product = GameDB.product.Find(productId);

         if (product == null)
         {
             item.CreateShopSkinCard(productId, GameDB.character.GetSkinTexture(0), string.Empty, string.Empty);
             item.fade.SetActive(true);
             return;
         }

         Promotion promotion = MonoBehaviourInstance<Lobby_Product_Manager>.inst.GetPromotion(product.productId);

         // The product's goods subtype is the character number; the character's name and default
         // skin texture make up the card.
         CharacterClassData character = GameDB.character.Find(product.goods.GetIntSubType());

         string localizedName = character.Name;
         
         Texture2D texture2d = character.DefaultSkin;
         
         string price = string.Empty;
         bool isOwn = IsOwnCharacter(character.characterNum);
         string iconString = string.Empty;

         // Unlike RenderProduct, prices here are floored to whole numbers. IAP has no case, so it
         // keeps an empty price and icon.
         switch (product.purchaseMethod)
         {
             case PurchaseMethod.GEM:
                 iconString = GEM_ICON;
                 price = Mathf.FloorToInt(product.price).ToString();
                 break;
             case PurchaseMethod.GOLD:
                 iconString = GOLD_ICON;
                 price = Mathf.FloorToInt(product.price).ToString();
                 break;
             case PurchaseMethod.NONE:
                 iconString = string.Empty;
                 price = LocalizationDB.Dynamic("구매불가");
                 break;
         }

         // Bottom states are applied in this order: buyable when not owned, unbuyable when the
         // method is NONE, owned when already owned.
         item.CreateShopSkinCard
             (
                 localizedName,
                 texture2d,
                 price,
                 iconString
             )
             .CheckBottom(isOwn == false, string.Empty, true)
             .CheckBottom(product.purchaseMethod == PurchaseMethod.NONE, LocalizationDB.Dynamic("구매불가"), true)
             .CheckBottom(isOwn, LocalizationDB.Dynamic("보유중"), false);

         // A promotion always adds the discount tag, but the sale price is shown only when the
         // character is not owned. A 20 percent promotion on an owned character therefore shows
         // the tag without a discounted price.
         if (promotion != null)
         {
             item.AddTag(promotion.discountPercent);
             if (isOwn == false)
             {
                 item.AddDiscount(Mathf.FloorToInt((float)promotion.getSalePrice(product)));
             }
         }
     }

    /// <summary>
    /// Skin card used by both the skin grid and the recommend section. An unknown skin product gets
    /// a faded placeholder titled with the skin type number.
    /// </summary>
    private void RenderSkin(LobbyItem item, CharacterSkin characterSkin)
    {
        Product product = GameDB.product.FindCharacterSkin(characterSkin.characterSkinType);

        if (product == null)
        {
            item.CreateShopSkinCard(characterSkin.characterSkinType.ToString(), GameDB.character.GetSkinTexture(0), string.Empty, string.Empty);
            item.fade.SetActive(true);
            return;
        }

        Promotion promotion = MonoBehaviourInstance<Lobby_Product_Manager>.inst.GetPromotion(product.productId);

        string localizedName = LocalizationDB.CharacterSkinName(characterSkin.characterSkinType);
        Texture2D textureSkin = GameDB.character.GetSkinTexture(characterSkin.characterSkinType);

        string price = string.Empty;
        bool isOwn = IsOwnCharacter(characterSkin.characterClass);
        bool isSkinOwn = characterSkin.owned;
        string iconString = string.Empty;

        // Here any method other than gem or gold counts as unbuyable, where RenderProduct only has
        // an explicit NONE case.
        switch (product.purchaseMethod)
        {
            case PurchaseMethod.GEM:
                iconString = GEM_ICON;
                price = Mathf.FloorToInt(product.price).ToString();
                break;
            case PurchaseMethod.GOLD:
                iconString = GOLD_ICON;
                price = Mathf.FloorToInt(product.price).ToString();
                break;
            default:
                iconString = string.Empty;
                price = LocalizationDB.Dynamic("구매불가");
                break;
        }

        // A skin with a nonzero parentSkin needs that parent among the owned skins, and
        // isNoParentSkin is true when the parent is missing. A parentSkin of zero means the skin
        // has no parent.
        var skinData = GameDB.character.FindSkinData(characterSkin.characterSkinType);
        var isNoParentSkin = skinData.parentSkin != 0 && !MonoBehaviourInstance<Lobby_Product_Manager>.inst.GetOwnSkins.Exists(x => x.characterSkinType == skinData.parentSkin);
       
        // Bottom states are applied in order: character owned, character missing (only when the
        // skin is not owned either), parent skin missing, not gem-priced, and skin owned. Only
        // gem-priced skins count as buyable.
        item.CreateShopSkinCard
        (
            localizedName,
            textureSkin,
            price,
            iconString
        ).CheckBottom(isOwn, string.Empty, false)
        .CheckBottom(isOwn == false && isSkinOwn == false, LocalizationDB.Dynamic("캐릭터 미보유"), true)
        .CheckBottom(isNoParentSkin, LocalizationDB.Dynamic("스킨 미보유"), true)
        .CheckBottom(product.purchaseMethod != PurchaseMethod.GEM, LocalizationDB.Dynamic("구매불가"), true)
        .CheckBottom(characterSkin.owned, LocalizationDB.Dynamic("보유중"), true);

        // The tag shows whenever there is a promotion, but the sale price appears only when the
        // player owns the character and not the skin.
        if (promotion != null)
        {
            item.AddTag(promotion.discountPercent);
            if (isOwn && isSkinOwn == false)
            {
                item.AddDiscount(Mathf.FloorToInt((float)promotion.getSalePrice(product)));
            }
        }
    }

    #endregion

    #region Recommend
    /// <summary>
    /// Binds the recommend section's containers, category headers and time labels under scrollView,
    /// each only once. The three time labels sit under CategoryTag_0, CategoryTag_2 and
    /// CategoryTag_3.
    /// </summary>
    private void InitRecommendView()
    {
        if (recommendView == null)
        {
            recommendView = GameUtil.Bind<UnityEngine.Transform>(scrollView.transform, "Recommend");
        }

        if (bannerContainer == null)
        {
            bannerContainer = GameUtil.Bind<UnityEngine.Transform>(recommendView.transform, "BannerList/List");
        }

        if (dailyProductContainer == null)
        {
            dailyProductContainer = GameUtil.Bind<UnityEngine.Transform>(recommendView.transform, "DailyProductContainer");
        }

        if (newProductContainer == null)
        {
            newProductContainer = GameUtil.Bind<UnityEngine.Transform>(recommendView.transform, "NewProductContainer");
        }

        if (saleCharacterContainer == null)
        {
            saleCharacterContainer = GameUtil.Bind<UnityEngine.Transform>(recommendView.transform, "SaleCharacterContainer");
        }

        if (saleSkinContainer == null)
        {
            saleSkinContainer = GameUtil.Bind<UnityEngine.Transform>(recommendView.transform, "SaleSkinContainer");
        }

        if (dailyProductCategory == null)
        {
            dailyProductCategory = GameUtil.Bind<UnityEngine.Transform>(recommendView.transform, "CategoryTag_0");
        }

        if (newProductCategory == null)
        {
            newProductCategory = GameUtil.Bind<UnityEngine.Transform>(recommendView.transform, "CategoryTag_1");
        }

        if (saleCharacterCategory == null)
        {
            saleCharacterCategory = GameUtil.Bind<UnityEngine.Transform>(recommendView.transform, "CategoryTag_2");
        }

        if (saleSkinCategory == null)
        {
            saleSkinCategory = GameUtil.Bind<UnityEngine.Transform>(recommendView.transform, "CategoryTag_3");
        }

        if (characterSaleTime == null)
        {
            characterSaleTime = GameUtil.Bind<UILabel>(saleCharacterCategory, "Time");
        }

        if (skinSaleTime == null)
        {
            skinSaleTime = GameUtil.Bind<UILabel>(saleSkinCategory, "Time");
        }
        
        if (dailyItemSaleTime == null)
        {
            dailyItemSaleTime = GameUtil.Bind<ExpiredTimeLabel>(recommendView.transform, "CategoryTag_0/Time");
        }

        // These run on every call, so each call starts another swipe-check coroutine and another
        // RunBanner.
        InitTouch();
        StartCoroutine(RunBanner());
    }

    /// <summary>
    /// Banner auto-advance loop. It waits in 0.1-second steps until bannerTimer reaches
    /// BANNER_COOLTIME, advances one banner, then starts a fresh copy of itself.
    /// OnClickBannerNextPage zeroes bannerTimer, so a swipe at 3 seconds moves the next automatic
    /// change to 5 seconds after the swipe.
    /// </summary>
    private IEnumerator RunBanner()
    {
        while(bannerTimer < BANNER_COOLTIME)
        {
            yield return new WaitForSeconds(0.1f);
            bannerTimer += 0.1f;
        }
        
        OnClickBannerNextPage(1);   

        StartCoroutine(RunBanner());
    }
    
    /// <summary>
    /// Reuses a TouchGesture already on the banner container, or adds one, so repeated calls do not
    /// stack components.
    /// </summary>
    private void InitTouch()
    {
        GestureSetting.maxSwipeTime = 3.0f;
        if (touch == null)
        {
            if (bannerContainer.GetComponent<TouchGesture>() != null)
            {
                touch = bannerContainer.GetComponent<TouchGesture>();
            }
            else
            {
                touch = bannerContainer.gameObject.AddComponent<TouchGesture>();
            }
        }

        // The first callback advances to the next banner and the second goes back one; both play
        // the slide sound.
        StartCoroutine(touch.CheckHorizontalSwipes(BannerName, () =>
        {
            OnClickBannerNextPage(1);
            SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_SLIDE);
        }, () =>
        {
            OnClickBannerNextPage(-1);
            SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_SLIDE);
        }));
    }

    /// <summary>
    /// Moves the carousel and zeroes the auto-advance timer. The index wraps at both ends: with 3
    /// banners, 2 + 1 becomes 0 and 0 - 1 becomes 2. SetActiveBanner then shows only the banner at
    /// the new index.
    /// </summary>
    public void OnClickBannerNextPage(int direction)
    {
        bannerTimer = 0f;
        
        currentBannerIndex += direction;

        if (currentBannerIndex < 0)
        {
            currentBannerIndex = shopBannerList.Count - 1;
        }
        else if (currentBannerIndex >= shopBannerList.Count)
        {
            currentBannerIndex = 0;
        }
        
        SetActiveBanner();
    }

    private void ResetRecommendView()
    {
        recommendView.gameObject.SetActive(false);
    }

    /// <summary>
    /// Order matters here: UpdateData prepares the row group lists, and the Init calls after it
    /// fill them. The table is repositioned only after every category is filled.
    /// </summary>
    private void ShowRecommendView()
    {
        selectedCategory = (int)ShopState.RECOMMEND;
        ResetView();

        scrollView.gameObject.SetActive(true);
        recommendView.gameObject.SetActive(true);
        scrollViewDragger.scrollView = scrollView;

        UpdateData();
        InitShopBenner();
        InitDailyItem();
        InitNewProduct();
        InitSaleCharacter();
        InitSaleSkin();

        UITable recommendTable = recommendView.GetComponent<UITable>();
        if (recommendTable != null)
        {
            recommendTable.Reposition();
        }
        scrollView.ResetPosition();
    }

    /// <summary>
    /// Rebuilds the banner carousel from scratch. The old banner and dot objects are destroyed and
    /// both lists cleared, then banners are added in a fixed order and sorted by each banner's
    /// order number.
    /// </summary>
    private void InitShopBenner()
    {
        NGUITools.DestroyChildren(bannerContainer);
        shopBannerList.Clear();
        bannerDotList.Clear();

        // 시작 프로모션
        RenderShopBanner(ProductName.BEGINNERS_PACK, MonoBehaviourInstance<Lobby_Product_Manager>.inst.IsPurchasedProduct(ProductConfig.GetProductId(ProductName.BEGINNERS_PACK)));

        // 캐릭터팩 보유 캐릭터 검사
        bool isAllOwnChracter = true;
        // The character pack banner is flagged as owned when the pack was bought, or when every
        // goods entry in the pack is a five-star, non-trial character the player owns. Any other
        // goods kind counts as not owned, because IsHaveFiveStartCharacter returns false for it.
        if (!MonoBehaviourInstance<Lobby_Product_Manager>.inst.IsPurchasedProduct(ProductConfig.GetProductId(ProductName.CHARACTER_PACK)))
        {
            Product product = GameDB.product.Find(ProductConfig.GetProductId(ProductName.CHARACTER_PACK));
            PackData packData = GameDB.product.FindPackData(product.goods.subType);

            if (packData.goodsList.Exists(x => !IsHaveFiveStartCharacter(x)))
            {
                isAllOwnChracter = false;
            }
        }

        RenderShopBanner(ProductName.CHARACTER_PACK, isAllOwnChracter);

        // 캐릭터 신규 팩 보유 캐릭터/ 스킨 검사 
        bool isAllOwnSkin = true;
        // The new-character-pack banner is added only when that pack is in the new-products list.
        // Its flag stays true if at least one goods entry is an owned character or an owned skin,
        // and turns false only when none is.
        if (MonoBehaviourInstance<Lobby_Product_Manager>.inst.GetNewProducts != null)
        {
            if (MonoBehaviourInstance<Lobby_Product_Manager>.inst.GetNewProducts.Exists(x => x.productId == ProductConfig.GetProductId(ProductName.NEW_CHARACTER_PACK)))
            {
                Product product = GameDB.product.Find(ProductConfig.GetProductId(ProductName.NEW_CHARACTER_PACK));
                PackData packData = GameDB.product.FindPackData(product.goods.subType);

                if (!packData.goodsList.Exists(x => IsOwnCharacter(Convert.ToInt32(x.subType)) || IsOwnSkin(x)))
                {
                    isAllOwnSkin = false;
                }

                RenderShopBanner(ProductName.NEW_CHARACTER_PACK, isAllOwnSkin);
            }
        }

        // 세일팩 리스트
        List<Product> salePackList = GameDB.product.FindAllByType(GoodsType.PACK);
        // Sale packs get a banner only while they have a promotion and are one of the three
        // league-up packs. Their flag comes from the purchase history, not from
        // IsPurchasedProduct.
        foreach (Product product in salePackList)
        {
            if (MonoBehaviourInstance<Lobby_Product_Manager>.inst.GetPromotion(product.productId) != null)
            {
                if (product.productId == ProductConfig.GetProductId(ProductName.LEAGUE_UP_WOLF)
                    || product.productId == ProductConfig.GetProductId(ProductName.LEAGUE_UP_LION)
                    || product.productId == ProductConfig.GetProductId(ProductName.LEAGUE_UP_BEAR))
                {
                    bool isPurchasedProductReal =
                        MonoBehaviourInstance<Lobby_Product_Manager>.inst.GetPurchaseHistories.Exists(x =>
                            x.productId == product.productId);
                    RenderShopBanner(ProductConfig.GetProductName(product.productId), isPurchasedProductReal);
                }
            }
        }
        
        // For each banner whose promotion has an end time still in the future, a Refresh coroutine
        // is scheduled 2 seconds after that end; 3600 seconds left schedules a reload at 3602
        // seconds. The end time is shifted by ApiConstants.GetTimeZoneOffsetHour() hours before it
        // is compared with UtcNow.
        for (var i = 0; i < shopBannerList.Count; i++)
        {
            Product product = GameDB.product.Find(ProductConfig.GetProductId(shopBannerList[i].productName));
            if (product != null)
            {
                Promotion promotion = MonoBehaviourInstance<Lobby_Product_Manager>.inst.GetPromotion(product.productId);
                if (promotion != null)
                {
                    if (promotion.endDtm.HasValue)
                    {
                        DateTime endDtm = promotion.endDtm ?? DateTime.Now;
                        DateTime saleEndTime = endDtm.AddHours(ApiConstants.GetTimeZoneOffsetHour());
                        TimeSpan timeLeft = saleEndTime - DateTime.UtcNow;
                        
                        if (timeLeft.TotalSeconds > 0)
                        {
                            StartCoroutine(Refresh((float)timeLeft.TotalSeconds + 2.0f));
                        }
                    }
                }
            }
        }

        // Dots carry no banner data, so sorting only the banners still leaves one dot per banner
        // index.
        shopBannerList.Sort((x, y) => x.GetOrderNum().CompareTo(y.GetOrderNum()));
        
        SetActiveBanner();
        
        // Dots are centred on x = 0 by x = -12 * (n - 1) + 24 * i, where 12 is half of
        // BANNER_DOT_GAP. With 3 banners the dots sit at -24, 0 and 24.
        for (var i = 0; i < shopBannerList.Count; i++)
        {
            var x = -12.0f * (shopBannerList.Count - 1) + BANNER_DOT_GAP * i;
            
            bannerDotList[i].transform.localPosition = new Vector3(x, BANNER_DOT_HEIGHT);
        }
        
    }

    /// <summary>
    /// Activates only the banner at currentBannerIndex and the Inner child of its dot. Every banner
    /// with a timed promotion gets its end time, shifted by the offset hours. If the index falls
    /// outside the list, no banner is shown.
    /// </summary>
    private void SetActiveBanner()
    {
        for (var i = 0; i < shopBannerList.Count; i++)
        {
            var isActive = (i == currentBannerIndex) ? true : false;
            shopBannerList[i].gameObject.SetActive(isActive);

            Product product = GameDB.product.Find(ProductConfig.GetProductId(shopBannerList[i].productName));
            if (product != null)
            {
                Promotion promotion = MonoBehaviourInstance<Lobby_Product_Manager>.inst.GetPromotion(product.productId);
                if (promotion != null)
                {
                    if (promotion.endDtm.HasValue)
                    {
                        var endDtm = promotion.endDtm ?? DateTime.Now;
                        var endDtmHour = endDtm.AddHours(ApiConstants.GetTimeZoneOffsetHour());
                        
                        shopBannerList[i].SetExpiredTime(endDtmHour);
                    }  
                }
            }
            
            bannerDotList[i].transform.Find("Inner").gameObject.SetActive(isActive);
        }
        
    }
    
    /// <summary>
    /// Waits until just after a promotion ends, reloads all product data, then rebuilds and
    /// re-shows the recommend section from the reloaded data.
    /// </summary>
    private IEnumerator Refresh(float waitForSec)
    {
        yield return new WaitForSeconds(waitForSec);
        
        MonoBehaviourInstance<Lobby_Product_Manager>.inst.UpdateAllProduct(result =>
        {
            StopCoroutine("RunBanner");
            InitRecommendView();
            ShowRecommendView();
        });
    }

    /// <summary>
    /// Prepares the row group lists for the recommend categories. Each category's group count is
    /// the ceiling of its product count over ITEM_COLUMN_COUNT; existing child groups, inactive
    /// ones included, are reused and only the shortfall is created. A category header is hidden
    /// when its list is empty.
    /// </summary>
    private void UpdateData()
    {
        // daily product
        dailyProductGroupList.Clear();
        // The daily category gets one newly created group on every call; InitDailyItem fills three
        // of its slots.
        dailyProductGroupList.Add(CreateLobbyItemGroup(dailyProductContainer));
        newProductCategory.gameObject.SetActive(true);
        
        // Countdown target is the start of tomorrow in local time plus the offset hours from
        // ApiConstants.
        DateTime endOfDay = DateTime.Today.AddDays(1).AddHours(ApiConstants.GetTimeZoneOffsetHour());
        if (dailyItemSaleTime != null)
        {
            dailyItemSaleTime.setDateTime(endOfDay);
        }
        
        // new product
        newProductGroupList.Clear();
        if (MonoBehaviourInstance<Lobby_Product_Manager>.inst.GetNewProducts != null)
        {
            var newProducts = MonoBehaviourInstance<Lobby_Product_Manager>.inst.GetNewProducts;
            // Property pattern: true only when the list is non-null and has at least one element.
            if (newProducts is {Count: > 0})
            {
                var lobbyItemGroupCount = newProducts.Count / ITEM_COLUMN_COUNT;
                if (newProducts.Count % ITEM_COLUMN_COUNT > 0)
                {
                    lobbyItemGroupCount += 1;
                }

                // GetComponentsInChildren(true) includes inactive groups, so groups from earlier
                // visits are reused. With 3 existing groups and 7 new products (2 groups needed),
                // nothing is created and all 3 stay in the list.
                newProductGroupList.AddRange(newProductContainer.GetComponentsInChildren<LobbyItemGroup>(true));
                for (var i = newProductGroupList.Count; i < lobbyItemGroupCount; i++)
                {
                    newProductGroupList.Add(CreateLobbyItemGroup(newProductContainer));
                }

                newProductCategory.gameObject.SetActive(true);
            }
            else
            {
                newProductCategory.gameObject.SetActive(false);
            }
        }

        // saleCharacter
        saleCharacterGroupList.Clear();
        if (MonoBehaviourInstance<Lobby_Product_Manager>.inst.GetAllPromotion != null)
        {
            // Keeps promotions whose product is a character; promotions with no GameDB product are
            // dropped.
            var newProducts = MonoBehaviourInstance<Lobby_Product_Manager>.inst.GetAllPromotion.FindAll(promotion =>
            {
                Product product = GameDB.product.Find(promotion.productId);
                if (product != null)
                {
                    return product.goods.goodsType.Equals(GoodsType.CHARACTER);
                }

                return false;
            });
            if (newProducts is {Count: > 0})
            {
                var lobbyItemGroupCount = newProducts.Count / ITEM_COLUMN_COUNT;
                if (newProducts.Count % ITEM_COLUMN_COUNT > 0)
                {
                    lobbyItemGroupCount += 1;
                }

                saleCharacterGroupList.AddRange(saleCharacterContainer.GetComponentsInChildren<LobbyItemGroup>(true));
                for (var i = saleCharacterGroupList.Count; i < lobbyItemGroupCount; i++)
                {
                    saleCharacterGroupList.Add(CreateLobbyItemGroup(saleCharacterContainer));
                }

                // The header shows the time left for the first matching promotion only, read
                // through endDtm.Value.
                characterSaleTime.text = GetDuration(newProducts[0].endDtm.Value);
                saleCharacterCategory.gameObject.SetActive(true);
            }
            else
            {
                saleCharacterCategory.gameObject.SetActive(false);
            }
        }

        // saleSkin
        saleSkinGroupList.Clear();
        if (MonoBehaviourInstance<Lobby_Product_Manager>.inst.GetAllPromotion != null)
        {
            // Same pass as the character one, for skin promotions.
            var newProducts = MonoBehaviourInstance<Lobby_Product_Manager>.inst.GetAllPromotion.FindAll(promotion =>
            {
                Product product = GameDB.product.Find(promotion.productId);
                if (product != null)
                {
                    return product.goods.goodsType.Equals(GoodsType.CHARACTER_SKIN);
                }

                return false;
            });
            if (newProducts is {Count: > 0})
            {
                var lobbyItemGroupCount = newProducts.Count / ITEM_COLUMN_COUNT;
                if (newProducts.Count % ITEM_COLUMN_COUNT > 0)
                {
                    lobbyItemGroupCount += 1;
                }

                saleSkinGroupList.AddRange(saleSkinContainer.GetComponentsInChildren<LobbyItemGroup>(true));
                for (var i = saleSkinGroupList.Count; i < lobbyItemGroupCount; i++)
                {
                    saleSkinGroupList.Add(CreateLobbyItemGroup(saleSkinContainer));
                }

                skinSaleTime.text = GetDuration(newProducts[0].endDtm.Value);
                saleSkinCategory.gameObject.SetActive(true);
            }
            else
            {
                saleSkinCategory.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Fills the daily category with three fixed daily products in slot order. Each card shows as
    /// purchased once that day's purchase is used.
    /// </summary>
    private void InitDailyItem()
    {
        // 일일 아이템
        if (dailyProductGroupList.Count > 0)
        {
            // find all lobby item
            var items = FindAllLobbyItems(dailyProductGroupList);

            ProductName[] productArray = new ProductName[]
            {
                ProductName.DAILY_ACCESS_CODE_10,
                ProductName.DALIY_CHARACTER_EXP,
                ProductName.DALIY_GOLD_1000
            };

            var itemToProductEnumerator = productArray.GetEnumerator();
            var itemCounter = 0;
            while (itemToProductEnumerator.MoveNext())
            {
                var productName = (ProductName) itemToProductEnumerator.Current;
                // Items are indexed directly, so the daily group must have at least three cards.
                RenderProduct(items[itemCounter], productName, MonoBehaviourInstance<Lobby_Product_Manager>.inst.IsPurchasableDailyItem(ProductConfig.GetProductId(productName)));
                items[itemCounter].SetOnClickEvent(OnClickItem, ProductConfig.GetProductId(productName));
                itemCounter += 1;
            }
        }

        var table = dailyProductContainer.GetComponent<UITable>();
        if (table != null)
        {
            table.Reposition();
        }
        scrollView.ResetPosition();

        // The first time this runs, it marks daily items as seen and asks the main menu to update
        // its shop badge.
        if (!GlobalData.IsReadDailyItem())
        {
            GlobalData.SaveNewDailyItem(true);
            Lobby_Panel<Lobby_MainMenu>.inst.UpdateShopwNewIcon();
        }
    }

    /// <summary>
    /// Fills the new-product category with product ids in GetNewProducts order, into the groups
    /// UpdateData sized for that list.
    /// </summary>
    private void InitNewProduct()
    {
        if (newProductGroupList.Count > 0)
        {
            // find all lobby item
            var items = FindAllLobbyItems(newProductGroupList);

            List<string> productList = new List<string>();
            if (MonoBehaviourInstance<Lobby_Product_Manager>.inst.GetNewProducts != null)
            {
                MonoBehaviourInstance<Lobby_Product_Manager>.inst.GetNewProducts.ForEach(x => productList.Add(x.productId));
            }

            RenderRecommendCategory(items, productList);
        }

        var table = newProductContainer.GetComponent<UITable>();
        if (table != null)
        {
            table.Reposition();
        }
        scrollView.ResetPosition();
    }

    /// <summary>
    /// Renders character promotions, in GetAllPromotion order, into the groups UpdateData sized for
    /// them.
    /// </summary>
    public void InitSaleCharacter()
    {
        if (saleCharacterGroupList.Count > 0)
        {
            // find all lobby item
            var items = FindAllLobbyItems(saleCharacterGroupList);

            List<string> productList = new List<string>();
            if (MonoBehaviourInstance<Lobby_Product_Manager>.inst.GetAllPromotion != null)
            {
                MonoBehaviourInstance<Lobby_Product_Manager>.inst.GetAllPromotion.ForEach(promotion =>
                {
                    var product = GameDB.product.Find(promotion.productId);
                    if (product.goods.goodsType == GoodsType.CHARACTER)
                    {
                        productList.Add(product.productId);
                    }
                });
            }

            RenderRecommendCategory(items, productList);
        }

        var table = saleCharacterContainer.GetComponent<UITable>();
        if (table != null)
        {
            table.Reposition();
        }

        scrollView.ResetPosition();
    }

    /// <summary>
    /// Renders skin promotions, in GetAllPromotion order, into the groups UpdateData sized for
    /// them.
    /// </summary>
    private void InitSaleSkin()
    {
        if (saleSkinGroupList.Count > 0)
        {
            // find all lobby item
            var items = FindAllLobbyItems(saleSkinGroupList);

            List<string> productList = new List<string>();
            if (MonoBehaviourInstance<Lobby_Product_Manager>.inst.GetAllPromotion != null)
            {
                MonoBehaviourInstance<Lobby_Product_Manager>.inst.GetAllPromotion.ForEach(promotion =>
                {
                    var product = GameDB.product.Find(promotion.productId);
                    if (product.goods.goodsType == GoodsType.CHARACTER_SKIN)
                    {
                        productList.Add(product.productId);
                    }
                });
            }

            RenderRecommendCategory(items, productList);
        }

        var table = saleSkinContainer.GetComponent<UITable>();
        if (table != null)
        {
            table.Reposition();
        }

        scrollView.ResetPosition();
    }

    /// <summary>
    /// Resets each group, then flattens their cards in group order. With groups of five, card n is
    /// slot n % 5 of group n / 5.
    /// </summary>
    private List<LobbyItem> FindAllLobbyItems(List<LobbyItemGroup> groupList)
    {
        var list = new List<LobbyItem>();
        foreach (var lobbyItemGroup in groupList)
        {
            lobbyItemGroup.ResetAll();
            list.AddRange(lobbyItemGroup.GetItems());
        }

        return list;
    }
    
    /// <summary>
    /// Renders products into consecutive cards, and counter advances only for the three handled
    /// goods kinds, so a product of any other kind takes no card and leaves no gap. Skins are
    /// looked up in skinList by skin type. Skin and character clicks pass the subtype number;
    /// potential clicks pass the product id.
    /// </summary>
    private void RenderRecommendCategory(List<LobbyItem> items, List<string> productId)
     {
         var counter = 0;
         for (var i =0; i < productId.Count; i++)
         {
             var product = GameDB.product.Find(productId[i]);
             if (product.goods.goodsType == GoodsType.CHARACTER_SKIN)
             {
                 RenderSkin(items[counter], skinList.Find(x => x.characterSkinType == product.goods.GetIntSubType()));
                 items[counter].gameObject.SetActive(true);
                items[counter].SetOnClickEvent(OnClickSkin, string.Empty, product.goods.GetIntSubType());
                 counter += 1;
             }
             else  if (product.goods.goodsType == GoodsType.POTENTIAL_SKILL)
             {
                 RenderPotential(items[counter], product);
                 items[counter].gameObject.SetActive(true);
                 items[counter].SetOnClickEvent(OnClickPotentialItem, product.productId);
                 counter += 1;
             }
             else if (product.goods.goodsType == GoodsType.CHARACTER)
             {
                 RenderCharacter(items[counter], product.productId);
                 items[counter].gameObject.SetActive(true);
                 items[counter].SetOnClickEvent(OnClickCharacter, string.Empty, product.goods.GetIntSubType());
                 counter += 1;
             }
         }
     }
    
    /// <summary>
    /// Creates a banner and its dot together so both lists grow by one. Every banner click goes to
    /// OnClickItem.
    /// </summary>
    private void RenderShopBanner(ProductName productName, bool isPurchasedProduct)
    {
        ShopBanner banner = CreateShopBanner(bannerContainer);
        shopBannerList.Add(banner);
        
        GameObject bannerDot = CreateBannerDot(bannerContainer);
        bannerDotList.Add(bannerDot);
        
        banner.SetProduct(productName, isPurchasedProduct);
        banner.SetOnClickEvent(OnClickItem);
    }
    #endregion

    #region Skin
    /// <summary>
    /// Binds the combo box and the wrap content once, then rebuilds the filter entries.
    /// </summary>
    private void InitSkinView()
    {
        if (comboBox == null)
        {
            comboBox = GameUtil.Bind<ArchComboBox>(transform, "Table/ComboBox");
        }

        if (uiWrapContent == null)
        {
            uiWrapContent = GameUtil.Bind<UIWrapContent>(wrapScrollView.transform, "WrapContent");
        }

        ComboBoxInit();
    }

    /// <summary>
    /// Rebuilds the four filter entries; each entry replaces filteredSkinList, sorts it and calls
    /// UpdateView. Without a Lobby_Product_Manager it returns early, since the filters read owned
    /// skins and promotions from it.
    /// </summary>
    private void ComboBoxInit()
    {
        if (MonoBehaviourInstance<Lobby_Product_Manager>.inst == null)
        {
            ArchLogger.Error("[ShopContainterView.Skin.ComboBoxInit] Lobby_Product_Manager is null");
            return;
        }
       
        comboBox.Init();
        comboBox.SetMaxRow(4);

        // Sort keys for the full list, in priority order: unowned skins first, then gem-priced
        // before others, then skins of owned characters, then skins whose parent is owned or
        // absent, then skin type. An unowned gem skin of an owned character sorts before an
        // unowned gem skin of a character the player lacks.
        comboBox.AddItem(LocalizationDB.Dynamic("전체 보기"), new Action(() =>
        {
            // 전체 보기
            filteredSkinList.Clear();
            filteredSkinList.AddRange(skinList);

            filteredSkinList.Sort((x, y) =>
            {
                var ret = (x.owned ? 1 : 0).CompareTo(y.owned ? 1 : 0);

                var xProduct = GameDB.product.FindCharacterSkin(x.characterSkinType);
                var yProduct = GameDB.product.FindCharacterSkin(y.characterSkinType);

                var xIcon = xProduct.purchaseMethod != PurchaseMethod.GEM ? 1 : 0;
                var yIcon = yProduct.purchaseMethod != PurchaseMethod.GEM ? 1 : 0;
                ret = ret != 0 ? ret : xIcon.CompareTo(yIcon);

                var xOwned = IsOwnCharacter(x.characterClass) ? 0 : 1;
                var yOwned = IsOwnCharacter(y.characterClass) ? 0 : 1;
                ret = ret != 0 ? ret : xOwned.CompareTo(yOwned);

                var xParent = x.parentSkin != 0 && MonoBehaviourInstance<Lobby_Product_Manager>.inst.GetOwnSkins.Exists(_ => _.characterSkinType == x.parentSkin) == false ? 1 : 0;
                var yParent = y.parentSkin != 0 && MonoBehaviourInstance<Lobby_Product_Manager>.inst.GetOwnSkins.Exists(_ => _.characterSkinType == y.parentSkin) == false ? 1 : 0;
                ret = ret != 0 ? ret : xParent.CompareTo(yParent);

                ret = ret != 0 ? ret : x.characterSkinType.CompareTo(y.characterSkinType);

                return ret;
            });

            UpdateView();
            
        }));
        comboBox.AddItem(LocalizationDB.Dynamic("구입할 수 있는 스킨만 보기"), new Action(() =>
        {
            // 구입할 수 있는 스킨만 보기
            filteredSkinList.Clear();
            // Keeps only skins the player can buy now: character owned, skin not owned,
            // gem-priced, and parent skin owned when there is one.
            filteredSkinList = skinList.FindAll(skin =>
            {
                var product = GameDB.product.FindCharacterSkin(skin.characterSkinType);

                if (IsOwnCharacter(skin.characterClass) && skin.owned == false &&
                    product.purchaseMethod == PurchaseMethod.GEM)
                {
                    var skinData = GameDB.character.FindSkinData(skin.characterSkinType);
                    if (skinData.parentSkin != 0 && MonoBehaviourInstance<Lobby_Product_Manager>.inst.GetOwnSkins.Exists(x =>
                            x.characterSkinType == skinData.parentSkin) == false)
                    {
                        return false;
                    }

                    return true;
                }

                return false;
            });

            filteredSkinList.Sort(CharacterSkinSortRule);

            UpdateView();
        }));
        comboBox.AddItem(LocalizationDB.Dynamic("보유하고 있는 스킨만 보기"), new Action(() =>
        {
            // 보유하고 있는 스킨만 보기
            filteredSkinList.Clear();
            // Built from the owned-skins list instead of skinList, with default skins removed.
            filteredSkinList = MonoBehaviourInstance<Lobby_Product_Manager>.inst.GetOwnSkins.FindAll(skin => GameDB.character.IsDefaultSkin(skin.characterSkinType) == false);

            filteredSkinList.Sort(CharacterSkinSortRule);

            UpdateView();
        }));
        comboBox.AddItem(LocalizationDB.Dynamic("세일하고 있는 스킨만 보기"), new Action(() =>
        {
            // 세일하고 있는 스킨만 보기
            filteredSkinList.Clear();
            // Keeps skins whose product has any promotion.
            filteredSkinList = skinList.FindAll(skin =>
            {
                var product = GameDB.product.FindCharacterSkin(skin.characterSkinType);
                var promotion = MonoBehaviourInstance<Lobby_Product_Manager>.inst.GetPromotion(product.productId);
                return promotion != null ? true : false;
            });

            filteredSkinList.Sort(CharacterSkinSortRule);

            UpdateView();
        }));
    }

    /// <summary>
    /// Orders skins by skin type number only; ret starts at 0, so the type comparison always
    /// decides.
    /// </summary>
    private static int CharacterSkinSortRule(CharacterSkin x, CharacterSkin y)
    {
        var ret = 0;

        ret = ret != 0 ? ret : x.characterSkinType.CompareTo(y.characterSkinType);

        return ret;
    }

    /// <summary>
    /// Hides the combo box and clears its selection, so ShowSkinView's SelectItem(0) starts from no
    /// selection.
    /// </summary>
    private void ResetSkinView()
    {
        comboBox.gameObject.SetActive(false);
        comboBox.tool.SelectItem(null);
    }

    /// <summary>
    /// The skin section uses wrapScrollView and the combo box instead of scrollView. Entry 0 is the
    /// full-list filter, added first in ComboBoxInit.
    /// </summary>
    private void ShowSkinView()
    {
        selectedCategory = (int)ShopState.SKIN;
        ResetView();

        comboBox.gameObject.SetActive(true);
        wrapScrollView.gameObject.SetActive(true);
        scrollViewDragger.scrollView = wrapScrollView;

        comboBox.tool.SelectItem(0);
    }

    /// <summary>
    /// Configures UIWrapContent to page through filteredSkinList. Rows use non-positive indices, so
    /// maxIndex is 0 and minIndex is -(Count - 1) / 5: 12 skins give -2, meaning rows 0, -1 and -2.
    /// An empty list gives 0, a single row whose cards RenderSkinRow hides.
    /// </summary>
    private void UpdateView()
    {
        uiWrapContent.cullContent = false;
        uiWrapContent.maxIndex = 0;
        uiWrapContent.minIndex = -(filteredSkinList.Count - 1) / ITEM_COLUMN_COUNT;
        // Row realIndex maps to list offset -realIndex * 5, so row -2 starts at skin 10.
        uiWrapContent.onInitializeItem = (go, wrapIndex, realIndex) =>
        {
            var group = go.GetComponent<LobbyItemGroup>();
            if (group != null)
            {
                RenderSkinRow(group, -realIndex * ITEM_COLUMN_COUNT);
            }
        };

        // Re-sorts and repositions the row children so the new index range and callback apply,
        // then returns the scroll view to its start.
        uiWrapContent.SortAlphabetically();
        wrapScrollView.ResetPosition();
    }

    /// <summary>
    /// page is the list offset of the row's first card and advances by one per card. Cards past the
    /// end of the list, or at a negative offset, are hidden. Each shown card's click passes the
    /// skin type as optionNumber.
    /// </summary>
    private void RenderSkinRow(LobbyItemGroup itemGroup, int page)
    {
        var itemArray = itemGroup.GetItems();
        for (var i = 0; i < itemArray.Length; i++)
        {
            if (page < 0 || filteredSkinList.Count <= page)
            {
                itemArray[i].gameObject.SetActive(false);
            }
            else
            {
                itemArray[i].gameObject.SetActive(true);
                var characterSkin = filteredSkinList[page];
                RenderSkin(itemArray[i], characterSkin);
                itemArray[i].SetOnClickEvent(OnClickSkin, string.Empty, characterSkin.characterSkinType);
            }

            page += 1;
        }
    }
    #endregion

    #region IAP

    /// <summary>
    /// Binds the IAP section and its four row groups once. The gem rows are LobbyItemGroup_1 and
    /// LobbyItemGroup_2, and gold is LobbyItemGroup_3.
    /// </summary>
    private void InitIapView()
    {
        if (iapView == null)
        {
            iapView = GameUtil.Bind<UnityEngine.Transform>(scrollView.transform, "IAP");
        }

        if (lobbyIapGroups == null)
        {
            lobbyIapGroups = new Dictionary<string, LobbyItemGroup>();
            lobbyIapGroups.Add(ACCESS_CODE_01, GameUtil.Bind<LobbyItemGroup>(iapView.transform, "LobbyItemGroup_0"));
            lobbyIapGroups.Add(GEM_01, GameUtil.Bind<LobbyItemGroup>(iapView.transform, "LobbyItemGroup_1"));
            lobbyIapGroups.Add(GEM_02, GameUtil.Bind<LobbyItemGroup>(iapView.transform, "LobbyItemGroup_2"));
            lobbyIapGroups.Add(GOLD_01, GameUtil.Bind<LobbyItemGroup>(iapView.transform, "LobbyItemGroup_3"));
        }
    }

    private void ResetIapView()
    {
        iapView.gameObject.SetActive(false);
    }

    /// <summary>
    /// The store must be initialised before prices can be shown. If it is not yet, initialisation
    /// is started and the section is drawn from its callback.
    /// </summary>
    private void ShowIapView()
    {
        if (MonoBehaviourInstance<Lobby_InAppPurchase>.inst == null)
        {
            ArchLogger.Error("[ShopContainerView.IAP.ShowIapView] Lobby_InAppPurchase is null");
            return;
        }

        if (MonoBehaviourInstance<Lobby_InAppPurchase>.inst.IsInitialise())
        {
            SetIapView();
        }
        else
        {
            // The callback records a custom exception report whenever Lobby.inst exists, before
            // the initialisation result is checked. If initialisation still failed, an error popup
            // sends the player back to the title scene.
            MonoBehaviourInstance<Lobby_InAppPurchase>.inst.Initialise(() =>
            {
                if (Lobby.inst != null)
                {
                    Singleton<ArchFabric>.inst.logCustomException("UnibillInitFailed",
                        string.Format("nickName = {0}, userNum = {1}, currentTime = {2}, reason: Unibiller.Initialised is false.",
                            Lobby.inst.user.PlayUser.nickname, Lobby.inst.user.PlayUser.userNum, DateTime.Now.ToString()));
                }

                if (!MonoBehaviourInstance<Lobby_InAppPurchase>.inst.IsInitialise())
                {
                    PopUpControl.inst.Error(LocalizationDB.Dynamic("알림"), LocalizationDB.Dynamic("가격 정보를 가져오는데 실패하였습니다."), GlobalData.LoadTitleScene);
                    return;
                }

                SetIapView();
            });
        }
    }

    private void SetIapView()
    {
        selectedCategory = (int)ShopState.IAP;
        ResetView();

        scrollView.gameObject.SetActive(true);
        iapView.gameObject.SetActive(true);
        scrollViewDragger.scrollView = scrollView;

        InitIAPItems();

        UITable iapTable = iapView.GetComponent<UITable>();
        if (iapTable != null)
        {
            iapTable.Reposition();
        }
        scrollView.ResetPosition();
    }

    /// <summary>
    /// The access-code row gets an empty list, so RenderItemRow touches no card and only
    /// repositions the group.
    /// </summary>
    private void InitIAPItems()
    {
        RenderItemRow(lobbyIapGroups[ACCESS_CODE_01], new ProductName[] { });
        RenderItemRow(lobbyIapGroups[GOLD_01], new ProductName[]
        {
            ProductName.GOLD_5600,
            ProductName.GOLD_31500,
            ProductName.GOLD_70000,
            ProductName.GOLD_154000
        });
        RenderItemRow(lobbyIapGroups[GEM_01], new ProductName[]
        {
            ProductName.GEM_250,
            ProductName.GEM_500,
            ProductName.GEM_1200,
            ProductName.GEM_2500,
            ProductName.GEM_6500
        });
        RenderItemRow(lobbyIapGroups[GEM_02], new ProductName[]
        {
            ProductName.GEM_14000
        });
    }

    /// <summary>
    /// Decides whether a purchase may go ahead and reports true or false through callback. A daily
    /// item already bought today fails at once. Membership products wait for a fresh inventory from
    /// the server; every other case is decided locally.
    /// </summary>
    private void CheckPurchaseable(ProductName productName, Action<bool> callback)
    {
        if (MonoBehaviourInstance<Lobby_Product_Manager>.inst.IsPurchasableDailyItem(ProductConfig.GetProductId(productName)) == false)
        {
            PopUpControl.inst.Error
            (
                LocalizationDB.Dynamic("실패"), 
                LocalizationDB.Dynamic("하루에 한번만 구매가능한 상품입니다.")
            );
            
            if (callback != null)
            {
                callback(false);
            }
            
            return;
        }
    
        var isPurchasable = true;
    
        switch (productName)
        {
            // For membership the callback is invoked from the inventory response, so the case
            // returns instead of breaking; falling through would also run the final callback and
            // report twice.
            case ProductName.RESEARCH_SUPPORT:
            case ProductName.EXPERT_RESEARCH_SUPPORT:
                
                MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOn();
                HttpRequest req = InvenApi.Inven();
                RequestDelegate.request(req, (RequestDelegateError err, InvenApi.InvenResult res) => {
                    // Turned off first, so the loading overlay closes whether or not the request
                    // fails.
                    MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOff();
                    if (err != null)
                    {
                        ArchLogger.Error(err.message);
                        if (callback != null)
                        {
                            callback(false);
                        }
                        return;
                    }
                    // The lobby inventory is replaced with the server list before the membership
                    // is looked up.
                    Lobby.inst.inven.Replace(res.invenGoodsList);
    
                    MembershipType membershipType = productName == ProductName.RESEARCH_SUPPORT ? MembershipType.STANDARD : MembershipType.PREMIUM;
                    
                    InvenGoods goods = Lobby.inst.inven.GetInvenGoods(GoodsType.MEMBERSHIP, membershipType.ToString());
                    if (goods == null)
                    {
                        isPurchasable = true;
                    }
                    else
                    {
                        // Adds 30 days to the current expiry and refuses when the result is 60 or
                        // more days from now. With 35 days left that gives 65 and is refused; with
                        // 25 days left it gives 55 and is allowed. Having no membership in the
                        // inventory is allowed.
                        DateTime futureDateTime = goods.expireDtm + TimeSpan.FromDays(30);
                        TimeSpan difference = futureDateTime - DateTime.Now;
    
                        if (difference.TotalDays >= 60.0)
                        {
                            isPurchasable = false;
                            ArchLogger.Log("[ShopContainerView.CheckPurchasable] not purchasable : {0} / TotalDays = {1}", membershipType, difference.TotalDays.ToString());
                            PopUpControl.inst.Error(LocalizationDB.Dynamic("실패"), LocalizationDB.Dynamic("최대 60일을 초과하여 구매할 수 없습니다."));
                        }
                    }
                    
                    if (callback != null)
                    {
                        callback(isPurchasable);
                    }
                    return;
                });
                return;
            // Nickname change opens its own popup and reports false, so OnClickItem opens no
            // purchase popup.
            case ProductName.NICKNAME_CHANGE:
                OnClickShowNickNamePopUp();
                isPurchasable = false;
                break;
            // Revive items are refused in the herbivore league and the booster items outside it;
            // each refusal shows an alert and reports false.
            case ProductName.REVIVE_1000:
                if (Lobby.inst.user.IsHerbivoreLeague)
                {
                    PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("초식리그는 보조 연구원 아이템\\n 구매가 불가능합니다."));
                    isPurchasable = false;
                }
                break;
            
            case ProductName.LEAGUE_RANK_BOOSTER_TIME_24H:
            case ProductName.LEAGUE_RANK_BOOSTER_TIME_240H:
                if (!Lobby.inst.user.IsHerbivoreLeague)
                {
                    PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("육식리그는 경험치 부스터 아이템\\n 구매가 불가능합니다."));
                    isPurchasable = false;
                }
                break;
            
            case ProductName.LEAGUE_RANK_BOOSTER_GAME_10:
            case ProductName.LEAGUE_RANK_BOOSTER_GAME_100:
                if (!Lobby.inst.user.IsHerbivoreLeague)
                {
                    PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("육식리그는 경험치 부스터 아이템\\n 구매가 불가능합니다."));
                    isPurchasable = false;
                }
                break;
        }
    
        if (callback != null)
        {
            callback(isPurchasable);
        }
    }
    #endregion
    #region Potential
    /// <summary>
    /// Binds the potential section once and pre-creates row groups. The owned and not-owned tables
    /// each get enough rows for every potential product, since either one may hold all of them; 12
    /// products give 3 rows in each.
    /// </summary>
    private void InitPotentialView()
    {
        if (potentialView == null)
        {
            potentialView = GameUtil.Bind<UnityEngine.Transform>(scrollView.transform, "Potential");
        }

        if (haveTable == null)
        {
            haveTable = GameUtil.Bind<UITable>(potentialView.transform, "HaveList");
        }
        
        if (noHaveTable == null)
        {
            noHaveTable = GameUtil.Bind<UITable>(potentialView.transform, "NoHaveList");
        }

        if (lobbyPotentialGroups == null)
        {
            lobbyPotentialGroups = new Dictionary<string, List<LobbyItemGroup>>();
            lobbyPotentialGroups.Add(POTENTIAL_HAVE, new List<LobbyItemGroup>());
            lobbyPotentialGroups.Add(POTENTIAL_NO_HAVE, new List<LobbyItemGroup>());
            
            UnityEngine.Transform haveContainer = haveTable.transform;
            UnityEngine.Transform noHaveContainer = noHaveTable.transform;

            products = GameDB.product.FindAllByType(GoodsType.POTENTIAL_SKILL);
            
            int rowCount = products.Count / ITEM_COLUMN_COUNT;
            if (products.Count % ITEM_COLUMN_COUNT > 0)
            {
                rowCount += 1;
            }
            
            for (var i = 0; i < rowCount; i++)
            {
                lobbyPotentialGroups[POTENTIAL_HAVE].Add(CreateLobbyItemGroup(haveContainer));
                lobbyPotentialGroups[POTENTIAL_NO_HAVE].Add(CreateLobbyItemGroup(noHaveContainer));
            }
        }
    }

    private void ResetPotentialView()
    {
        potentialView.gameObject.SetActive(false);
    }

    /// <summary>
    /// Fetches the owned potential skills before switching. On a request error nothing changes and
    /// the previous section stays. Only on success does it set selectedCategory, reset the view and
    /// fill both tables.
    /// </summary>
    private void ShowPotentialView()
    {
        HttpRequest req = UserApi.potentialSkillList(Lobby.inst.user.PlayUser.userNum);
        MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOn();
        RequestDelegate.request(req, delegate (RequestDelegateError err, UserApi.PotentialSkillListResult res) {
            // Turned off before the error check so the loading overlay closes on either outcome.
            MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOff();
            if (err != null)
            {
                ArchLogger.Error(err.message);
                return;
            }
            ownPotentialList = res.list;
            selectedCategory = (int)ShopState.POTENTIAL;
            ResetView();

            scrollView.gameObject.SetActive(true);
            potentialView.gameObject.SetActive(true);
            scrollViewDragger.scrollView = scrollView;

            InitPotentials();
            
            // This local haveTable is the section root's UITable and hides the field of the same
            // name; InitPotentials has already repositioned the two inner tables.
            var haveTable = potentialView.GetComponent<UITable>();
            if (haveTable != null)
            {
                haveTable.Reposition();
            }

            scrollView.ResetPosition();
        });
    }

    /// <summary>
    /// Splits products by whether any owned skill's skillId equals the product's
    /// characterSpecialty, keeping GameDB order within each list.
    /// </summary>
    private void InitPotentials()
    {
        List<Product> haveList = new List<Product>();
        List<Product> noHaveList = new List<Product>();
        foreach (Product product in products)
        {
            PotentialSkillData skillData = GameDB.product.FindPotentialSkillData(product.goods.subType);
            // 이미 있으면 있는걸로, 없으면 없는걸로
            if (ownPotentialList.Exists(x => x.skillId == skillData.characterSpecialty))
            {
                haveList.Add(product);
            }
            else
            {
                noHaveList.Add(product);
            }
        }

        // have
        RenderPotentialCategory(lobbyPotentialGroups[POTENTIAL_HAVE], haveList);
        // noHave
        RenderPotentialCategory(lobbyPotentialGroups[POTENTIAL_NO_HAVE], noHaveList);
        haveTable.Reposition();
        noHaveTable.Reposition();
    }

    /// <summary>
    /// Slices products into chunks of ITEM_COLUMN_COUNT, one chunk per row group, so 12 products
    /// become rows of 5, 5 and 2. If the groups run out first, the remaining products are not
    /// rendered. Groups after the last chunk are not visited.
    /// </summary>
    private void RenderPotentialCategory(List<LobbyItemGroup> groupList, List<Product> products)
    {
        var itemGroupEnumerator = groupList.GetEnumerator();
        for (var i = 0; i < products.Count; i += ITEM_COLUMN_COUNT)
        {
            if (itemGroupEnumerator.MoveNext())
            {
                var sliceLength = Mathf.Min(ITEM_COLUMN_COUNT, products.Count - i);
                RenderPotentialRow(itemGroupEnumerator.Current, products.GetRange(i, sliceLength));
            }
            else
            {
                break;
            }
        }
    }

    /// <summary>
    /// Resets the group, then fills cards in step with the products, stopping when either runs out.
    /// </summary>
    private void RenderPotentialRow(LobbyItemGroup itemGroup, List<Product> products)
    {
        var itemEnumerator = itemGroup.GetItems().GetEnumerator();
        var productEnumerator = products.GetEnumerator();

        itemGroup.ResetAll();

        while (itemEnumerator.MoveNext() && productEnumerator.MoveNext())
        {
            var item = (LobbyItem) itemEnumerator.Current;
            var product = productEnumerator.Current;

            RenderPotential(item, product);
            item.SetOnClickEvent(OnClickPotentialItem, product.productId);
            item.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Passes the matching owned record, or null when no owned skill matches.
    /// </summary>
    private void RenderPotential(LobbyItem item, Product product)
    {
        PotentialSkillData skillData = GameDB.product.FindPotentialSkillData(product.goods.subType);
        item.CreateShopPotentialCard(product, skillData, ownPotentialList.Find(x => x.skillId == skillData.characterSpecialty));
    }
    
    /// <summary>
    /// Players below the skill's minimum league, or who already own it, only see the skill
    /// description. Everyone else gets a purchase popup with the floored price, replaced by the
    /// floored promotion price when one exists.
    /// </summary>
    private void OnClickPotentialItem(ButtonProperty buttonProperty)
    {
        Product product = GameDB.product.Find(buttonProperty.optionText);
        PotentialSkillData skillData = GameDB.product.FindPotentialSkillData(product.goods.subType);
        SkillData skill = GameDB.skill.Find(skillData.characterSpecialty);

        int price = Mathf.FloorToInt(product.price);
        if (MonoBehaviourInstance<Lobby_Product_Manager>.inst.IsExistPromotion(product.productId))
        {
            price = Mathf.FloorToInt((float)MonoBehaviourInstance<Lobby_Product_Manager>.inst.GetPromotion(product.productId).getSalePrice(product));
        }

        if (Lobby.inst.user.PlayUser.league < skillData.minimumLeague)
        {
            PopUpControl.inst.AlertNoCallback(skill.GetDesc());
        }
        else if (ownPotentialList.Exists(x => x.skillId == skillData.characterSpecialty))
        {
            PopUpControl.inst.AlertNoCallback(skill.GetDesc());
        }
        else
        {
            var productName = ProductConfig.GetProductName(product.productId);
            PopUpControl.inst.PurcharseCustomSpritePopup
            (
                ProductConfig.GetLocalizationName(productName),
                Korean.ReplaceJosa(skill.GetDesc()),
                Korean.ReplaceJosa(LocalizationDB.StringFormat("{0}(을)를 구매하시겠습니까?", ProductConfig.GetLocalizationName(productName))),
                price,
                product.purchaseMethod,
                ProductConfig.GetSpriteName(productName),
                ImageAtlasType.POTENTIAL,
                () => { MonoBehaviourInstance<Lobby_Product_Manager>.inst.PurchaseItem(product, OnPurchased, true); },
                21
            );
        }
    }
    #endregion
    #region etc

    /// <summary>
    /// Creates an empty row group under parent, at local scale one and the origin. itemCount is set
    /// to ITEM_COLUMN_COUNT before Reposition is called.
    /// </summary>
    private LobbyItemGroup CreateLobbyItemGroup(UnityEngine.Transform parent)
    {
        GameObject go = new GameObject("LobbyItemGroup");
        if (parent != null)
        {
            go.transform.parent = parent;
        }
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = new Vector3(0, 0, 0);

        LobbyItemGroup itemGroup = go.AddComponent<LobbyItemGroup>();
        itemGroup.itemCount = ITEM_COLUMN_COUNT;
        itemGroup.Reposition();
        return itemGroup;
    }
    
    /// <summary>
    /// Instantiates the banner prefab from Resources under parent and leaves it inactive until
    /// SetActiveBanner picks it.
    /// </summary>
    private ShopBanner CreateShopBanner(UnityEngine.Transform parent)
    {
        GameObject go = Instantiate(Resources.Load("PoolPrefab/LobbyPrefab/ShopBanner")) as GameObject;
        if (parent != null)
        {
            go.transform.parent = parent;
        }
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = new Vector3(0, 0, 0);

        go.SetActive(false);
        
        return go.GetComponent<ShopBanner>();
    }

    /// <summary>
    /// Instantiates a dot prefab at the origin; InitShopBenner positions it afterwards.
    /// </summary>
    private GameObject CreateBannerDot(UnityEngine.Transform parent)
    {
        GameObject go = Instantiate(Resources.Load("PoolPrefab/LobbyPrefab/Dot")) as GameObject;
        if (parent != null)
        {
            go.transform.parent = parent;
        }
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;

        return go.gameObject;
    }
    
    /// <summary>
    /// Trial characters do not count as owned.
    /// </summary>
    private bool IsOwnCharacter(int characterClass)
    {
        return MonoBehaviourInstance<Lobby_Product_Manager>.inst.GetOwnCharacters.Exists(x =>
            x.characterClass == characterClass && x.characterPurchaseType != CharacterPurchaseType.TRIAL);
    }

    // 랭크5 성 캐릭터 보유 체크
    private bool IsHaveFiveStartCharacter(Goods goods)
    {
        // Only character goods can match, and the character must be owned, not trial, and
        // five-star.
        if (goods.goodsType != GoodsType.CHARACTER)
        {
            return false;
        }
        
        if (MonoBehaviourInstance<Lobby_Product_Manager>.inst.GetOwnCharacters.Exists(x =>
                x.characterClass == goods.GetIntSubType() 
                && x.characterPurchaseType != CharacterPurchaseType.TRIAL
                && x.characterGrade == CharacterGrade.FIVE_STAR))
        {
            return true;
        }

        return false;
    }

    // 보유 스킨 체크
    private bool IsOwnSkin(Goods goods)
    {
        // Only skin goods can match, by skin type among the owned skins.
        if (goods.goodsType != GoodsType.CHARACTER_SKIN)
        {
            return false;
        }
        
        if (MonoBehaviourInstance<Lobby_Product_Manager>.inst.GetOwnSkins.Exists(x =>
                x.characterSkinType == goods.GetIntSubType()))
        {
            return true;
        }

        return false;
    }
    
    /// <summary>
    /// Formats the time left until dateTime, measured from local now. DateTime.MinValue means no
    /// end time and yields an empty string. With whole days left it shows days and hours (1 day 5
    /// hours 30 minutes shows 1 and 5); under a day it shows hours and minutes.
    /// </summary>
    public string GetDuration(DateTime dateTime)
    {
        if (dateTime == DateTime.MinValue)
            return string.Empty;

        var timeDiff = dateTime.Subtract(DateTime.Now);
        
        string duration;
        if (timeDiff.Days > 0)
        {
            duration = LocalizationDB.StringFormat("{0}일 {1}시간 남음", timeDiff.Days, timeDiff.Hours);
        }
        else
        {
            duration = LocalizationDB.StringFormat("{0}시간 {1}분 남음", timeDiff.Hours, timeDiff.Minutes);
        }

        return duration;
    }

    /// <summary>
    /// Forwards to the NicknameChange created in Init.
    /// </summary>
    public void OnClickShowNickNamePopUp()
    {
        nicknameChange.OnClickShowNickNamePopUp();
    }
    #endregion
}
