/*
 * Manages the supply-box cards of the match-ready view and keeps the user's gem balance and the
 * lobby's supply purchase price in step with the checked cards. Init resets the lobby's
 * selected-ID list and price, then makes each card free, priced in gems, or counted from owned
 * inventory. Each click handler works out a gem delta and passes it to ApplyData. ApplyData
 * applies the delta, recomputes the total price, refreshes the summary through the ready view and
 * relabels the select-all button. UpdateSupply copies the checked product IDs into the lobby, and
 * Clear reverses the gem change when leaving without matching.
 */
using UnityEngine;
using System.Collections.Generic;
using Valvador.Http;
using BlackSurvival.Model;

public class LobbyReadySupply : MonoBehaviour {
    public List<LobbyReadyCard> supplyList;
    /// <summary>
    /// Set by Init. ApplyData calls back into it to refresh the summary, so Init must run before
    /// any click handler.
    /// </summary>
    LobbyReadyView readyView;
    public UILabel labelItemAllButton;

    public void Init(LobbyReadyView readyView)
    {
        this.readyView = readyView;
        labelItemAllButton.text = LocalizationDB.Dynamic("보급상자 모두 선택");

        InitSupplyList();

    }

    public void Clear()
    {
        // Passes the negated running purchase price to UpdateGem, which reverses the gem changes
        // ApplyData made for checked priced cards. This happens only while the lobby is not
        // matching.
        if (!Lobby.inst.lobby.IsMatcing)
        {
            Lobby.inst.user.UpdateGem(-Lobby.inst.lobby.SupplyBoxPurchasePrice);
        }        
        
    }

    void InitSupplyList()
    {
        // 보급상자 ID 리스트 초기화
        if (Lobby.inst.lobby.SupplyIdList == null)
        {
            Lobby.inst.lobby.SupplyIdList = new List<string>();
        }
        if (Lobby.inst.lobby.SupplyIdList != null)
        {
            Lobby.inst.lobby.SupplyIdList.Clear();
        }
        Lobby.inst.lobby.SupplyBoxPurchasePrice = 0;

        // 초식리그인 경우 보급상자 화면 텍스트 변경 작업
        if (Lobby.inst.user.PlayUser.league.IsHerbivoreLeague())
        {
            // In a herbivore league every card is free and of count type, so prices and inventory
            // are not consulted.
            foreach (LobbyReadyCard card in supplyList)
            {
                card.Init(false, LobbyReadyCard.PurchaseType.count, LocalizationDB.Dynamic("무료"), string.Empty);
            }
        }
        else
        {
            foreach (LobbyReadyCard card in supplyList)
            {
                Product product = GameDB.product.FindSupplyBox(card.subType);
                card.Init(false, LobbyReadyCard.PurchaseType.price, product.price.ToString(), product.purchaseMethod.GetSpriteName());
            }

            //보급상자 갯수
            List<InvenGoods> invenSupplyList = Lobby.inst.inven.GetInvenGoodsList(GoodsType.SUPPLY_BOX);

            if (invenSupplyList != null && invenSupplyList.Count > 0)
            {
                // Every inventory entry is tested against every card. A card whose box is owned
                // switches from gem price to count type and shows the owned amount instead of a
                // price.
                foreach (InvenGoods inven in invenSupplyList)
                {
                    foreach (LobbyReadyCard card in supplyList)
                    {
                        if (inven.IsHaveGoods(card.subType))
                        {
                            card.SetPurchaseType(LobbyReadyCard.PurchaseType.count);
                            card.SetAsset(LocalizationDB.StringFormat("보유 {0}", inven.amount), string.Empty);
                        }
                    }
                }
            }
        }
    }

    public void OnClickSupplyItem(LobbyReadyCard item)
    {
        // Looked up first so a priced card can add or remove its cost. Count-type cards override
        // it to zero.
        int price = (int)GameDB.product.FindSupplyBox(item.subType).price;

        if (item.GetPurchaseType() == LobbyReadyCard.PurchaseType.count)
        {
            price = 0;
            bool isApply = !item.GetCheck();
            UpdateSupplyCount(item, isApply);
            item.SetCheck(isApply);
        }
        else
        {
            if (item.GetCheck())
            {
                // Unchecking a priced card yields a negative delta (a 30-gem box gives -30), so
                // ApplyData moves the balance back by the same amount.
                price = -price;
                item.SetCheck(false);
            }
            else
            {
                // When the balance is below the price, the card stays unchecked and ApplyData is
                // skipped. The popup's confirm action closes the big popup and opens the shop tab.
                if (Lobby.inst.user.PlayUser.gem < price)
                {
                    PopUpControl.inst.CustomSimplePopup(ButtonCountType.TWO,
                       PopupTitleType.DEFAULT,
                       LocalizationDB.Dynamic("알림"),
                       LocalizationDB.Dynamic("보석부족"),
                       "구매하기", "취소",
                       () =>
                       {
                           Lobby_Panel<BigPopupControl>.inst.OnClickClose();
                           Lobby_Panel<Lobby_MainMenu>.inst.ShowContainer(ContainerTab.Shop, 1);
                       },
                        null);
                    return;

                }
                item.SetCheck(true);
            }
        }

        ApplyData(price);
    }

    public void OnClickSupplyItemAll()
    {
        int price = 0;
        if (Lobby.inst.user.PlayUser.league.IsHerbivoreLeague())
        {
            bool isAllCheck = supplyList.Exists(x => !x.GetCheck()) ? true : false;
            foreach (var item in supplyList)
            {
                item.SetCheck(isAllCheck);
            }
        }
        else
        {
            // True when at least one card is unchecked, meaning this click selects. Otherwise
            // every card is already checked and the click clears them all.
            bool isAllCheck = supplyList.Exists(x => !x.GetCheck());
            if (isAllCheck)
            {
                int allThePrice = 0;
                foreach (var item in supplyList)
                {
                    if (item.GetPurchaseType() == LobbyReadyCard.PurchaseType.count)
                    {
                        UpdateSupplyCount(item, true);
                        item.SetCheck(isAllCheck);
                    }
                    else
                    {
                        // Sums the prices of all priced cards, checked or not, for the balance
                        // test. For example, cards of 30 (checked) and 50 (unchecked) test the
                        // balance against 80.
                        allThePrice += (int)GameDB.product.FindSupplyBox(item.subType).price;
                    }

                }
                if (Lobby.inst.user.PlayUser.gem < allThePrice)
                {
                    PopUpControl.inst.CustomSimplePopup(ButtonCountType.TWO,
                       PopupTitleType.DEFAULT,
                       LocalizationDB.Dynamic("알림"),
                       LocalizationDB.Dynamic("보석부족"),
                       "구매하기", "취소",
                       () =>
                       {
                           Lobby_Panel<BigPopupControl>.inst.OnClickClose();
                           Lobby_Panel<Lobby_MainMenu>.inst.ShowContainer(ContainerTab.Shop, 1);
                       },
                        null);
                    return;
                }
                foreach (var item in supplyList)
                {
                    if (item.GetPurchaseType() == LobbyReadyCard.PurchaseType.count)
                        continue;
                    // Only cards not yet checked add to the delta. In the 30/50 example the price
                    // ends at 50, and the 30 already applied is not added again.
                    if(item.GetCheck() == false)
                    {
                        item.SetCheck(isAllCheck);
                        price += (int)GameDB.product.FindSupplyBox(item.subType).price;
                    }
                }
                
            }
            else
            {
                foreach (var item in supplyList)
                {
                    if (item.GetPurchaseType() == LobbyReadyCard.PurchaseType.count)
                    {
                        UpdateSupplyCount(item, false);
                    }
                    else
                    {
                        price -= (int)GameDB.product.FindSupplyBox(item.subType).price;
                    }
                    item.SetCheck(isAllCheck);
                }
            }
        }

        ApplyData(price);
    }

    /// <summary>
    /// Changes only the displayed owned count: the inventory amount, minus one when the card is
    /// being selected, so the label shows what would remain. Herbivore leagues skip it.
    /// </summary>
    void UpdateSupplyCount(LobbyReadyCard item, bool isApply)
    {
        if (Lobby.inst.user.PlayUser.league.IsHerbivoreLeague())
        {
            return;
        }

        List<InvenGoods> invenSupplyList = Lobby.inst.inven.GetInvenGoodsList(GoodsType.SUPPLY_BOX);
        if (invenSupplyList.Exists(x => x.subType == item.subType))
        {
            var goods = invenSupplyList.Find(x => x.subType == item.subType);
            int haveSupplyBox = goods.amount;
            if (isApply)
            {
                haveSupplyBox--;
            }           
            item.SetAsset(LocalizationDB.StringFormat("보유 {0}", haveSupplyBox), string.Empty);
        }
    }

    /// <summary>
    /// Rebuilds SupplyBoxPurchasePrice from zero rather than adjusting it. It therefore equals the
    /// summed prices of checked priced cards, and stays zero in a herbivore league.
    /// </summary>
    void ApplyData(int price)
    {
        Lobby.inst.user.UpdateGem(price);
        Lobby.inst.lobby.SupplyBoxPurchasePrice = 0;
        foreach (LobbyReadyCard card in supplyList)
        {
            if (card.GetCheck() == true)
            {
                if (card.GetPurchaseType() == LobbyReadyCard.PurchaseType.count)
                    continue;
                if (!Lobby.inst.user.PlayUser.league.IsHerbivoreLeague())
                {
                    Product product = GameDB.product.FindSupplyBox(card.subType);
                    Lobby.inst.lobby.SupplyBoxPurchasePrice += (int)product.price;
                }
            }
        }
        readyView.UpdateDesc();
        // The button reads select-all while any card is unchecked, and deselect-all once every
        // card is checked.
        if(supplyList.Exists(x => !x.GetCheck()))
        {
            labelItemAllButton.text = LocalizationDB.Dynamic("보급상자 모두 선택");
        }
        else
        {
            labelItemAllButton.text = LocalizationDB.Dynamic("보급상자 모두 해제");
        }
    }

    public void UpdateSupply()
    {
        Lobby.inst.lobby.SupplyIdList.Clear();
        foreach (var item in supplyList)
        {
            if(item.GetCheck() == true)
            {
                Lobby.inst.lobby.SupplyIdList.Add(item.productId);
            }
        }
    }
}
