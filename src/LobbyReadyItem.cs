/*
 * Runs the booster pick before a match and keeps the shared state in Lobby.inst.lobby in step with
 * the cards. Init shows every card unchecked with either its owned count or its price.
 * OnClickBoosterItem toggles a card, and ApplyData passes the price change to UpdateGem and
 * recomputes the total of checked price cards. UpdateBooster writes the ids of all checked cards
 * to BoosterIdList. Init must run first, since it creates that list and zeroes the total.
 */
using UnityEngine;
using System.Collections.Generic;
using BlackSurvival.Model;

public class LobbyReadyItem : MonoBehaviour {
    public List<LobbyReadyCard> boosterList;
    LobbyReadyView readyView;

    public void Init(LobbyReadyView readyView)
    {
        this.readyView = readyView;

        InitBoosterList();
    }

    public void Clear()
    {
        // The negated total offsets the amounts ApplyData passed for price cards still checked,
        // e.g. checked cards at 50 and 30 give UpdateGem(-80). Nothing is done while matching.
        if (!Lobby.inst.lobby.IsMatcing)
        {
            Lobby.inst.user.UpdateGem(-Lobby.inst.lobby.BossterPurchasePrice);
        }
    }

    void InitBoosterList()
    {
        if (Lobby.inst.lobby.BoosterIdList == null)
        {
            Lobby.inst.lobby.BoosterIdList = new List<string>();
        }
        Lobby.inst.lobby.BoosterIdList.Clear();
        Lobby.inst.lobby.BossterPurchasePrice = 0;

        foreach (LobbyReadyCard card in boosterList)
        {
            Product product = GameDB.product.Find(card.productId);
            InvenGoods inven = Lobby.inst.inven.GetInvenGoods(GoodsType.BOOSTER, card.subType);
            // Owned boosters show their count with no icon; otherwise the card shows the product
            // price and its purchase-method sprite.
            if (inven != null && inven.amount > 0)
            {
                card.Init(false, LobbyReadyCard.PurchaseType.count, LocalizationDB.StringFormat("보유 {0}", inven.amount), string.Empty);
            }
            else
            {
                card.Init(false, LobbyReadyCard.PurchaseType.price, product.price.ToString(), product.purchaseMethod.GetSpriteName());
            }
        }
    }

    public void OnClickBoosterItem(LobbyReadyCard item)
    {
        int price = (int)GameDB.product.Find(item.productId).price;

        if (item.GetPurchaseType() == LobbyReadyCard.PurchaseType.count)
        {
            // Count cards pass no gem change; only the shown count changes, so ApplyData just
            // recomputes the total.
            price = 0;
            bool isApply = !item.GetCheck();
            UpdateBoosterCount(item, isApply);
            item.SetCheck(isApply);
        }
        else
        {
            if (item.GetCheck())
            {
                // Unchecking passes the negative price, reversing the amount passed when the card
                // was checked.
                price = -price;
                item.SetCheck(false);
            }
            else
            {
                // When gems fall short the card stays unchecked and the return skips ApplyData.
                // Confirming the popup closes the big popup and opens the shop tab.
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

    void UpdateBoosterCount(LobbyReadyCard item, bool isApply)
    {
        InvenGoods goods = Lobby.inst.inven.GetInvenGoods(GoodsType.BOOSTER, item.subType);
        if (goods != null)
        {
            int haveBooster = goods.amount;
            if (isApply)
            {
                // Only the label shows one less while applied; the inventory amount is untouched
                // here. E.g. 3 owned shows 2 when checked.
                haveBooster--;
            }
            item.SetAsset(LocalizationDB.StringFormat("보유 {0}", haveBooster), string.Empty);
        }
    }

    void ApplyData(int price)
    {
        Lobby.inst.user.UpdateGem(price);
        // The total is rebuilt from scratch on each call, so it equals the sum of the checked
        // price cards.
        Lobby.inst.lobby.BossterPurchasePrice = 0;
        foreach (LobbyReadyCard card in boosterList)
        {
            if (card.GetCheck() && card.GetPurchaseType() == LobbyReadyCard.PurchaseType.price)
            {
                Lobby.inst.lobby.BossterPurchasePrice += (int)GameDB.product.Find(card.productId).price;
            }
        }
        readyView.UpdateDesc();
    }

    public void UpdateBooster()
    {
        // Includes checked cards of both purchase types.
        Lobby.inst.lobby.BoosterIdList.Clear();
        foreach (var item in boosterList)
        {
            if (item.GetCheck() == true)
            {
                Lobby.inst.lobby.BoosterIdList.Add(item.productId);
            }
        }
    }
}
