/*
 * Holds the lobby's cached shop data (new products, general and user promotions, purchase
 * histories, owned characters and skins, and today's purchases) and exposes it through getters
 * that stay null until a matching fetch succeeds. Each Update method turns on the loading overlay,
 * sends a ProductApi request through RequestDelegate, turns the overlay off in the response,
 * replaces the cached lists, raises its event and then runs the caller's callback. PurchaseItem
 * picks the promotion that applies, checks the price against the user's currency, and sends either
 * a normal or a promotion purchase. Both purchase paths end in ProcessPurchaseResult, which
 * updates the inventory and records daily items locally.
 */
using System.Collections.Generic;
using BlackSurvival.Model;

/// <summary>
/// 상점에서 거래되는 상품 (캐릭터, 스킨, 재화 등)
/// </summary>
public class Lobby_Product_Manager : MonoBehaviourInstance<Lobby_Product_Manager> {
    /// <summary>
    /// Each event is raised only after a successful fetch and before the callback. UpdateAllProduct
    /// raises only OnUpdateAllProduct, even though it also replaces the new-product and promotion
    /// lists.
    /// </summary>
    public delegate void UpdateNewProductsHandler();
    public event UpdateNewProductsHandler OnUpdateNewProducts;
    public delegate void UpdatPromotionsHandler();
    public event UpdatPromotionsHandler OnUpdatePromotions;
    public delegate void UpdatePurchaseHistoriesHandler();
    public event UpdatePurchaseHistoriesHandler OnUpdatePurchaseHistories;
    public delegate void UpdateAllProductHandler();
    public event UpdateAllProductHandler OnUpdateAllProduct;
    /// <summary>
    /// These lists are replaced as a whole on each successful fetch, never merged, so a reference
    /// taken earlier keeps pointing at the old data.
    /// </summary>
    private List<BlackSurvival.Model.NewProduct> newProducts;
    /// <summary>
    /// Filled from outside through UpdateTodayPurchaseHistory and appended to after a successful
    /// daily-item purchase, so the daily limit holds before the server list is fetched again.
    /// </summary>
    private List<PurchaseHistory> todaysPurchaseHistory;
    private List<BlackSurvival.Model.Promotion> promotions;
    private List<BlackSurvival.Model.Promotion> userPromotions;
    private List<PurchaseHistory> purchaseHistories;
    private List<BlackSurvival.Model.Character> ownCharacters;
    private List<BlackSurvival.Model.CharacterSkin> ownCharacterSkins;

    /// <summary>
    /// The getters return the cached list itself, so a caller that changes it also changes this
    /// manager's state.
    /// </summary>
    public List<PurchaseHistory> GetTodayPurchaseHistory {
        get {
            return this.todaysPurchaseHistory;
        }
    }
    /// <summary>
    /// 신규상품 목록 가져오기
    /// </summary>
    /// <returns>The new products.</returns>
    public List<BlackSurvival.Model.NewProduct> GetNewProducts {
        get {
            return this.newProducts;
        }
    }
    /// <summary>
    /// 모든 프로모션 정보 가져오기
    /// </summary>
    /// <returns>The all promotion.</returns>
    public List<BlackSurvival.Model.Promotion> GetAllPromotion {
        get {
            return this.promotions;
        }
    }
    /// <summary>
    /// 구매이력 가져오기
    /// </summary>
    /// <returns>The purchase histories.</returns>
    public List<PurchaseHistory> GetPurchaseHistories {
        get {
            return this.purchaseHistories;
        }
    }
    /// <summary>
    /// 보유 중인 캐릭터 목록 가져오기
    /// </summary>
    /// <returns>The own characters.</returns>
    public List<BlackSurvival.Model.Character> GetOwnCharacters {
        get {
            return this.ownCharacters;
        }
    }
    /// <summary>
    /// 보유 중인 스킨 목록 가져오기
    /// </summary>
    /// <returns>The own skins.</returns>
    public List<BlackSurvival.Model.CharacterSkin> GetOwnSkins {
        get {
            return this.ownCharacterSkins;
        }
    }
    /// <summary>
    /// 유저가 받은 프로모션 목록 가져오기
    /// </summary>
    public List<BlackSurvival.Model.Promotion> GetUserPromotions {
        get {
            return this.userPromotions;
        }
    }

    /// <summary>
    /// 보유 중인 스킨 목록 세팅 (스킨 구매시 사용)
    /// </summary>
    public void SetOwnSkins(List<BlackSurvival.Model.CharacterSkin> ownCharacterSkins) {
        // Replaces the reference directly; the list passed in becomes the cache.
        this.ownCharacterSkins = ownCharacterSkins;
    }

    /// <summary>
    /// 유저가 받은 프로모션 목록 세팅 (프로모션 구매시 기간 만료된 프로모션 삭제용)
    /// </summary>
    public void SetUserPromotions(List<BlackSurvival.Model.Promotion> userPromotions) {
        this.userPromotions = userPromotions;
    }
    /// <summary>
    /// Overwrites the whole list, including any entries added locally by AddTodayPurchaseHistory.
    /// </summary>
    public void UpdateTodayPurchaseHistory(List<PurchaseHistory> histories) {
        this.todaysPurchaseHistory = histories;
    }

    /// <summary>
    /// Creates the list on first use; the added entry carries only productId, which is the only
    /// field IsPurchasableDailyItem compares.
    /// </summary>
    private void AddTodayPurchaseHistory(string productId) {
        if ( this.todaysPurchaseHistory == null ) {
            this.todaysPurchaseHistory = new List<PurchaseHistory>( );
        }

        PurchaseHistory history = new PurchaseHistory( );
        history.productId = productId;
        this.todaysPurchaseHistory.Add( history );
    }

    public bool IsPurchasableDailyItem(string productId) {
        // A null list or no matching entry means the item can be bought. Entries are compared with
        // productId.Equals, so each entry's productId must be non-null.
        if ( this.todaysPurchaseHistory != null && this.todaysPurchaseHistory.Exists( x => x.productId.Equals( productId ) ) ) {
            //서버 등록 이후 구매 내역에 포함 되어있는 경우
            return false;
        }

        return true;
    }

    /// <summary>
    /// 전체상품 중 1주일 내에 신규 등록된 상품 리스트를 얻어오는 API 함수
    /// </summary>
    public void UpdateNewProduct(System.Action<ProductApi.NewProductResult> callback) {
        // LoadingOff is the first step of the response handler, so the overlay is cleared on both
        // the error and the success path.
        LobbyUIManager.inst.LoadingOn( null, 0.5f );

        Valvador.Http.HttpRequest request = ProductApi.newProducts( );
        RequestDelegate.request<ProductApi.NewProductResult>( request, delegate (RequestDelegateError err, ProductApi.NewProductResult res) {
            LobbyUIManager.inst.LoadingOff( null );

            // On error the failure is only logged and the callback is not called, unlike
            // UpdateAllProduct, which passes null.
            if ( err != null ) {
                ArchLogger.Error( err.message );
                return;
            } else {
                this.newProducts = res.newProduct;
                if ( OnUpdateNewProducts != null ) {
                    OnUpdateNewProducts( );
                }

                if ( callback != null ) {
                    callback( res );
                }
            }
        } );
    }

    /// <summary>
    /// 전체상품 정보 얻어오는 API 함수
    /// </summary>
    public void UpdateAllProduct(System.Action<ProductApi.ProductAllResult> callback) {
        LobbyUIManager.inst.LoadingOn( null, 0.5f );

        Valvador.Http.HttpRequest request = ProductApi.ProductAll( );
        RequestDelegate.request<ProductApi.ProductAllResult>( request, delegate (RequestDelegateError err, ProductApi.ProductAllResult res) {
            LobbyUIManager.inst.LoadingOff( null );

            // Here the callback gets null on failure, so callers must check the argument before
            // using it.
            if ( err != null ) {
                ArchLogger.Error( err.message );
                if ( callback != null ) {
                    callback( null );
                }
                return;
            } else {
                // Six caches are replaced together from one response; todaysPurchaseHistory is
                // left as it was.
                this.newProducts = res.newProduct;
                this.promotions = res.promotions;
                this.userPromotions = res.userPromotions;
                this.purchaseHistories = res.purchaseHistories;
                this.ownCharacters = res.ownCharacters;
                this.ownCharacterSkins = res.ownSkins;

                if ( OnUpdateAllProduct != null ) {
                    OnUpdateAllProduct( );
                }

                if ( callback != null ) {
                    callback( res );
                }
            }
        } );
    }

    /// <summary>
    /// 구매이력 정보 얻어오는 API 함수
    /// </summary>
    public void UpdateProductHistory(System.Action<ProductApi.PurchaseHistoryResult> callback) {
        LobbyUIManager.inst.LoadingOn( null, 0.5f );

        Valvador.Http.HttpRequest request = ProductApi.productsHistory( );
        RequestDelegate.request<ProductApi.PurchaseHistoryResult>( request, delegate (RequestDelegateError err, ProductApi.PurchaseHistoryResult res) {
            LobbyUIManager.inst.LoadingOff( null );

            // As in UpdateNewProduct, a failure is logged and the callback is skipped.
            if ( err != null ) {
                ArchLogger.Error( err.message );
                return;
            } else {
                this.purchaseHistories = res.purchaseHistories;
                if ( OnUpdatePurchaseHistories != null ) {
                    OnUpdatePurchaseHistories( );
                }

                if ( callback != null ) {
                    callback( res );
                }
            }
        } );
    }

    /// <summary>
    /// 프로모션 정보 얻어오는 API 함수
    /// </summary>
    public void UpdatePromotions(System.Action<ProductApi.PromotionResult> callback = null) {
        LobbyUIManager.inst.LoadingOn( null, 0.5f );

        Valvador.Http.HttpRequest request = ProductApi.PromotionInfo( );
        RequestDelegate.request<ProductApi.PromotionResult>( request, delegate (RequestDelegateError err, ProductApi.PromotionResult res) {
            LobbyUIManager.inst.LoadingOff( null );

            // A failure only logs; userPromotions is not touched by this fetch, so GetPromotion
            // still checks the older user list first.
            if ( err != null ) {
                ArchLogger.Error( err.message );
                return;
            } else {
                this.promotions = res.promotions;
                if ( OnUpdatePromotions != null ) {
                    OnUpdatePromotions( );
                }

                if ( callback != null ) {
                    callback( res );
                }
            }
        } );
    }


    /// <summary>
    /// 구입 
    /// 2019.07.29
    /// isCheckCurrency는 락커에서 레벨로 unlock 할 수 있는 캐릭터를 체크하기 위함
    /// </summary>
    public void PurchaseItem(BlackSurvival.Model.Product product, System.Action<ProductApi.PurchaseResult> callback, bool isCheckCurrency = true) {
        // Purchases are refused while a match wait is running; the blocking popup is shown
        // instead.
        if ( Lobby_Panel<Lobby_WaitingMatch>.Instance.IsWaiting() ) {
            Lobby_Panel<Lobby_WaitingMatch>.Instance.ShowBlockingPopUp();
            return;
        }

        if ( product == null ) {
            ArchLogger.Error( "[Lobby_Product_Manager.PurchaseItem] productConfigData is null" );
            return;
        }

        // GetPromotion checks the user's own promotions before the general ones, so a user
        // promotion sets the price when both exist.
        BlackSurvival.Model.Promotion promotion = GetPromotion( product.productId );

        // With a promotion the sale price comes from the promotion; otherwise product.price is
        // narrowed to int by the cast.
        int price = promotion != null ? promotion.getSalePrice( product ) : ( int )product.price;

        // Passing false skips every currency check and leaves the server to accept or reject the
        // purchase. Methods not listed below are never checked here.
        if ( isCheckCurrency ) {
            // For GEM and GOLD a two-button popup is shown; its confirm action closes all popups,
            // closes the big popup and opens the Shop container at index 1.
            if ( product.purchaseMethod == PurchaseMethod.GEM &&
                !Lobby.inst.user.IsEnoughCurrency( product.purchaseMethod, price ) ) {
                PopUpControl.inst.CustomSimplePopup( ButtonCountType.TWO, PopupTitleType.DEFAULT, LocalizationDB.Dynamic( "알림" ), LocalizationDB.Dynamic( "보석부족" ), "구매하기", "취소",
                    ( ) => {
                        LobbyPanelManager.inst.closeAllPopupPanel( );
                        Lobby_Panel<BigPopupControl>.inst.OnClickClose( );
                        Lobby_Panel<Lobby_MainMenu>.inst.ShowContainer( ContainerTab.Shop, 1 );
                    }
                );
                return;
            }

            if ( product.purchaseMethod == PurchaseMethod.GOLD &&
                !Lobby.inst.user.IsEnoughCurrency( product.purchaseMethod, price ) ) {
                PopUpControl.inst.CustomSimplePopup( ButtonCountType.TWO, PopupTitleType.DEFAULT, LocalizationDB.Dynamic( "알림" ), LocalizationDB.Dynamic( "금화부족" ), "구매하기", "취소",
                    ( ) => {
                        LobbyPanelManager.inst.closeAllPopupPanel( );
                        Lobby_Panel<BigPopupControl>.inst.OnClickClose( );
                        Lobby_Panel<Lobby_MainMenu>.inst.ShowContainer( ContainerTab.Shop, 1 );
                    }
                );
                return;
            }

            // The remaining currencies show a single-button alert with no follow-up action, and
            // the purchase stops.
            if ( product.purchaseMethod == PurchaseMethod.BEARPOINT &&
                !Lobby.inst.user.IsEnoughCurrency( product.purchaseMethod, price ) ) {
                PopUpControl.inst.AlertNoCallback( LocalizationDB.Dynamic( "포인트부족" ) );
                return;
            }

            if ( product.purchaseMethod == PurchaseMethod.ACCESS_CODE &&
                !Lobby.inst.user.IsEnoughCurrency( product.purchaseMethod, price ) ) {
                PopUpControl.inst.AlertNoCallback( LocalizationDB.Dynamic( "액세스코드부족" ) );
                return;
            }

            if ( product.purchaseMethod == PurchaseMethod.MILEAGE &&
                !Lobby.inst.user.IsEnoughCurrency( product.purchaseMethod, price ) ) {
                PopUpControl.inst.AlertNoCallback( LocalizationDB.Dynamic( "마일리지부족" ) );
                return;
            }

            if ( product.purchaseMethod == PurchaseMethod.CREDIT &&
                !Lobby.inst.user.IsEnoughCurrency( product.purchaseMethod, price ) ) {
                PopUpControl.inst.AlertNoCallback( LocalizationDB.Dynamic( "크레딧부족" ) );
                return;
            }
        }

        // The promotion path also sends the promotion's type and id so the server charges the
        // promoted price.
        if ( promotion == null )
            PurchaseNormalItem( product.productId, callback );
        else
            PurchasePromotionItem( product.productId, promotion.promotionType, promotion.promotionId, callback );
    }

    /// <summary>
    /// Differs from PurchasePromotionItem only in the request it builds; both hand the response to
    /// ProcessPurchaseResult.
    /// </summary>
    private void PurchaseNormalItem(string productId, System.Action<ProductApi.PurchaseResult> callback) {
        LobbyUIManager.inst.LoadingOn( null, 0.5f );

        Valvador.Http.HttpRequest request = ProductApi.purchase( productId );
        RequestDelegate.request<ProductApi.PurchaseResult>( request, delegate (RequestDelegateError err, ProductApi.PurchaseResult res) {
            LobbyUIManager.inst.LoadingOff( null );
            ProcessPurchaseResult( productId, err, res, callback );
        } );
    }

    private void PurchasePromotionItem(string productId, int promotionType, int promotionId, System.Action<ProductApi.PurchaseResult> callback) {
        LobbyUIManager.inst.LoadingOn( null, 0.5f );

        Valvador.Http.HttpRequest request = ProductApi.purchasePromotion( productId, promotionType, promotionId );
        RequestDelegate.request<ProductApi.PurchaseResult>( request, delegate (RequestDelegateError err, ProductApi.PurchaseResult res) {
            LobbyUIManager.inst.LoadingOff( null );
            ProcessPurchaseResult( productId, err, res, callback );
        } );
    }

    /// <summary>
    /// On error the callback gets null before the error popup appears. On success it plays the
    /// purchase sound, applies the returned inventory goods, records daily items, and only then
    /// calls the callback.
    /// </summary>
    private void ProcessPurchaseResult(string productId, RequestDelegateError err, ProductApi.PurchaseResult res, System.Action<ProductApi.PurchaseResult> callback) {
        if ( err != null ) {
            ArchLogger.Error( err.message );
            if ( callback != null ) {
                callback( null );
            }
            PopUpControl.inst.Error( LocalizationDB.Dynamic( "실패" ), err.message );
        } else {
            SoundManager.Instance.GetFx( ).PlaySoundFX( SoundFXType.UI_BTN_PURCHASE );
            Lobby.inst.inven.Update( res.provideResult.invenGoods );

            // Only the three daily product ids are recorded locally; other purchases leave
            // todaysPurchaseHistory unchanged.
            if ( IsDailySaleItem( productId ) )
                AddTodayPurchaseHistory( productId );

            if ( callback != null ) {
                callback( res );
            }
        }
    }

    private bool IsDailySaleItem(string productId) {
        // Each configured id is compared with Equals, so ProductConfig.GetProductId must return a
        // non-null string for all three names.
        if ( ProductConfig.GetProductId( ProductName.DAILY_ACCESS_CODE_10 ).Equals( productId ) ||
            ProductConfig.GetProductId( ProductName.DALIY_CHARACTER_EXP ).Equals( productId ) ||
             ProductConfig.GetProductId( ProductName.DALIY_GOLD_1000 ).Equals( productId ) ) {
            return true;
        }

        return false;
    }

    public bool IsNewProduct(string productId) {
        // With no fetched list nothing counts as new. A matching product also has to pass
        // IsWithinPeriod.
        if ( this.newProducts == null ) {
            return false;
        }

        BlackSurvival.Model.NewProduct product = this.newProducts.Find( ( data ) => {
            return data.productId == productId;
        } );

        if ( product != null && product.IsWithinPeriod( ) ) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 해당 상품이 프로모션 중인지 확인
    /// </summary>
    public bool IsExistPromotion(string productId) {
        // True exactly when GetPromotion finds a match in either promotion list.
        return !( GetPromotion( productId ) == null );
    }

    /// <summary>
    /// 해당 상품에 적용중인 프로모션 정보 얻어오기
    /// </summary>
    public BlackSurvival.Model.Promotion GetPromotion(string productId) {
        // The first user promotion with a matching productId wins; the general list is checked
        // only when there is none.
        if ( this.userPromotions != null ) {
            BlackSurvival.Model.Promotion promotion = this.userPromotions.Find( ( data ) => {
                return data.productId == productId;
            } );
            if ( promotion != null ) {
                return promotion;
            }
        }

        if ( this.promotions != null ) {
            BlackSurvival.Model.Promotion promotion = this.promotions.Find( ( data ) => {
                return data.productId == productId;
            } );
            if ( promotion != null ) {
                return promotion;
            }
        }

        return null;
    }

    /// <summary>
    /// 유저가 이미 구매한 상품 확인 (일괄 구매 불가능한 상품 체크)
    /// </summary>
    public bool IsPurchasedProduct(string productId) {
        // Any single history entry with the same productId counts as purchased; a null list means
        // not purchased.
        if ( this.purchaseHistories == null ) {
            return false;
        }

        PurchaseHistory history = this.purchaseHistories.Find( ( data ) => {
            return data.productId == productId;
        } );

        if ( history == null ) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 해당 스킨을 라이브2D 버전으로 착용했는지 확인
    /// </summary>
    /// <returns><c>true</c>, if active 2 d was ised, <c>false</c> otherwise.</returns>
    public bool IsActiveLive2D(int skin) {
        // Returns the activeLive2D flag of the first owned skin of that type, and false when the
        // skin is not owned or skins were never loaded.
        if ( this.ownCharacterSkins == null ) {
            return false;
        }

        if ( this.ownCharacterSkins.Exists( ( data ) => {
            return data.characterSkinType == skin;
        } ) ) {
            BlackSurvival.Model.CharacterSkin characterSkin = this.ownCharacterSkins.Find( ( data ) => {
                return data.characterSkinType == skin;
            } );

            return characterSkin.activeLive2D;
        }

        return false;
    }
}
