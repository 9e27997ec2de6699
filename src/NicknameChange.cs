/*
 * Runs the nickname-change purchase flow for a lobby screen. OnClickShowNickNamePopUp shows the
 * product's price in an input popup, and confirming it runs OnClickNickNameChange, which checks
 * the typed name locally in a fixed order. A name that passes goes to CheckExistNickName, a
 * coroutine on the parent MonoBehaviour that asks the server whether the name is free. If it is, a
 * confirmation calls BuyNickName, which sends the change and stores the nickname the server
 * returns. Most failures show an error whose callback reopens the input popup, so the player
 * returns to entry.
 */
using UnityEngine;
using System.Collections;
using BlackSurvival;
using BlackSurvival.Model;

public class NicknameChange {

    /// <summary>
    /// This class is not a MonoBehaviour, so coroutines run on parent; they stop if parent's
    /// GameObject is deactivated.
    /// </summary>
    MonoBehaviour parent;

	public NicknameChange(MonoBehaviour parent)
    {
        this.parent = parent;
    }
	public void OnClickShowNickNamePopUp(){
        ProductName productName = ProductName.NICKNAME_CHANGE;
        var product = GameDB.product.Find(ProductConfig.GetProductId(productName));


        // The displayed price is floored (99.9 shows 99) and is replaced by the promotion's sale
        // price when a promotion exists for the product id.
        int price = Mathf.FloorToInt(product.price);
        if (Lobby_Product_Manager.inst.IsExistPromotion(product.productId))
            price = Mathf.FloorToInt((float)Lobby_Product_Manager.inst.GetPromotion(product.productId).getSalePrice(product));

        ArchLogger.Debug("{0} {1} {2}", product.productId, product.price, product.purchaseMethod);

        // The confirm closure captures product, so OnClickNickNameChange receives the same product
        // that was priced here.
        PopUpControl.inst.NicknameChangePopup(UIInput.KeyboardType.Default,
            LocalizationDB.Dynamic("닉네임 변경"),
            LocalizationDB.Dynamic("변경할 이름을 입력해주세요."),
            price, product.purchaseMethod,
            ImageAtlasType.PRODUCT,
            ProductConfig.GetSpriteName(productName),
            "확인", false,
            () => { OnClickNickNameChange(product); }, null
            );
    }

    public void OnClickNickNameChange(Product product)
    {
        // While the player waits for a match, only the blocking popup is shown.
        if (Lobby_Panel<Lobby_WaitingMatch>.Instance.IsWaiting())
        {
            Lobby_Panel<Lobby_WaitingMatch>.Instance.ShowBlockingPopUp();
            return;
        }

        string changeName = PopUpControl.inst.GetInputValue();

        if (product == null)
        {
            ArchLogger.Error("[Lobby_Tab_Shop_Items] nickName product is null");
            return;
        }

        // If gems are short, the player is offered the shop tab; that button closes all popup
        // panels before switching.
        if (Lobby.inst.user.PlayUser.gem < product.price)
        {
            string message = LocalizationDB.Dynamic("보석부족");
            PopUpControl.inst.CustomSimplePopup(ButtonCountType.TWO, PopupTitleType.DEFAULT, LocalizationDB.Dynamic("알림"), message, "구매하기", "취소",
                () =>
                {
                    Singleton<LobbyPanelManager>.inst.closeAllPopupPanel();
                    Lobby_Panel<Lobby_MainMenu>.inst.ShowContainer(ContainerTab.Shop, 1);
                }, null);
            return;
        }


        // The checks run in this order and the first failure wins; only the invalid-character and
        // forbidden-word checks also clear the input field.
        if (StringUtil.IsIncludedLineFeed(changeName))
        {
            string shortErrorTitle = LocalizationDB.Dynamic("불가능한 닉네임");
            string shortErrorMessage = LocalizationDB.Dynamic("개행문자 입력은 불가능합니다.");
            PopUpControl.inst.Error(shortErrorTitle, shortErrorMessage, new EventDelegate.Callback(this.OnClickShowNickNamePopUp));
            return;
        }


        if (!StringUtil.IsVaildStr(changeName))
        {
            PopUpControl.inst.ClearInput();

            string shortErrorTitle = LocalizationDB.Dynamic("불가능한 닉네임");
            string shortErrorMessage = LocalizationDB.Dynamic("특수문자나 공백은 불가능합니다.");
            PopUpControl.inst.Error(shortErrorTitle, shortErrorMessage, new EventDelegate.Callback(this.OnClickShowNickNamePopUp));
            return;
        }

        if (SingletonMonoBehaviour<SwearWordManager>.Instance.IsSwearWordNickName(changeName))
        {
            PopUpControl.inst.ClearInput();
            PopUpControl.inst.Error(LocalizationDB.Dynamic("경고"),
                LocalizationDB.Dynamic("닉네임에 금지 단어가 포함되어 있습니다."),
                new EventDelegate.Callback(this.OnClickShowNickNamePopUp));
            return;
        }


        // Length counts UTF-16 chars, so a one-character name stops here.
        if (changeName.Length < 2)
        {
            PopUpControl.inst.Error(LocalizationDB.Dynamic("글자수 미만"), LocalizationDB.Dynamic("최소 2글자 이상\\n 닉네임을 설정해주세요."), new EventDelegate.Callback(this.OnClickShowNickNamePopUp));
            return;
        }

        if (StringUtil.IsOverSizeANSI(changeName, 16))
        {
            PopUpControl.inst.Error(LocalizationDB.Dynamic("글자수 초과"), LocalizationDB.Dynamic("닉네임은 최대 8글자 입니다."), new EventDelegate.Callback(this.OnClickShowNickNamePopUp));
            return;
        }

        if (StringUtil.IsIncludedSpaceChar(changeName))
        {
            string shortErrorTitle = LocalizationDB.Dynamic("불가능한 닉네임");
            string shortErrorMessage = LocalizationDB.Dynamic("닉네임에 공백은 불가능합니다.");
            PopUpControl.inst.Error(shortErrorTitle, shortErrorMessage, new EventDelegate.Callback(this.OnClickShowNickNamePopUp));
            return;
        }

        // Equals is an ordinal, case-sensitive comparison, and a match is rejected without a
        // server call.
        if (changeName.Equals(Lobby.inst.user.PlayUser.nickname))
        {
            PopUpControl.inst.Error(LocalizationDB.Dynamic("존재하는 닉네임"), LocalizationDB.Dynamic("사용하고 있는 닉네임입니다."), new EventDelegate.Callback(() => this.OnClickShowNickNamePopUp()));
            return;
        }

        //닉네임 서버 체크 로직

        parent.StartCoroutine(CheckExistNickName(changeName));
    }

    //중복 닉네임 체크 메서드
    IEnumerator CheckExistNickName(string name)
    {
        // The loading overlay covers the request and is removed before either popup appears.
        LobbyUIManager.inst.LoadingOn(appearTime: 0.5f);
        // The request is disposed when the using block ends, after the popup has been shown.
        using (var req = UserApi.checkExistNickName(name))
        {
            yield return parent.StartCoroutine(req);
            var res = ApiRequestHandler.Process<UserApi.ExistNickNameResult>(req);
            LobbyUIManager.inst.LoadingOff();
            // A null result from Process is shown as the name-taken error, with re-entry offered.
            if (res == null)
            {
                PopUpControl.inst.Error(LocalizationDB.Dynamic("존재하는 닉네임"), LocalizationDB.Dynamic("사용하고 있는 닉네임입니다."), new EventDelegate.Callback(() => this.OnClickShowNickNamePopUp()));
            }
            else
            {
                PopUpControl.inst.TwoButtonAlert(LocalizationDB.Dynamic("닉네임 변경 확인"),
                    Korean.ReplaceJosa(LocalizationDB.StringFormat("{0}(은)는 사용 가능한 닉네임입니다. 변경할까요?", name)),
                    new EventDelegate.Callback(() => BuyNickName(name)));
            }
        }

        yield break;
    }

    //닉네임 구매 메서드
    public void BuyNickName(string name)
    {
        var glsName = name;
        var req = UserApi.modifyShopNickName(glsName);
        // On any error the nickname stays unchanged and the message is logged; only
        // RACK_OF_BEARPOINT also shows a popup that reopens entry.
        RequestDelegate.request<UserApi.NicknameModifyResult>(req, (err, res) =>
        {
            if (err != null)
            {
                if (err.errorType == ErrorType.RACK_OF_BEARPOINT)
                {
                    string message = LocalizationDB.Dynamic("닉네임이 이미 존재합니다.");
                    PopUpControl.inst.Error(LocalizationDB.Dynamic("알림"), message, new EventDelegate.Callback(() => this.OnClickShowNickNamePopUp()));
                }
                ArchLogger.Error(err.message);
                return;
            }

            // The local nickname comes from the server's response rather than the typed name, and
            // is then applied through user.Update.
            Lobby.inst.user.PlayUser.nickname = res.nickname;
            Lobby.inst.user.Update(Lobby.inst.user.PlayUser);

            PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("닉네임 변경 성공"));
        });
    }

}
