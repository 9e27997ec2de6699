/*
 * Lists the products bought with credit in a wrapping list of rows of five, sorted in descending
 * productId order. Clicking a card opens the purchase popup for that product. After a successful
 * purchase, an alert is shown, products are reloaded, the entered character is refreshed if the
 * bought skin belongs to its class, and OnShow rebuilds the list.
 */
using BlackSurvival.Model;
using BlackSurvival.Protocol;
using System;
using System.Collections.Generic;
using UnityEngine;

public class MysteryPCCredit : ContainerSubView
{
    public ArchWrapContent archWrapContent;

    /// <summary>
    /// One row of the wrap list, holding up to five products.
    /// </summary>
    private class ProductGroup
    {
        public List<Product> productList = new List<Product>();

        /// <summary>
        /// Splits rawList in order into groups of five, with the remainder in the last group: 12
        /// products give groups of 5, 5 and 2. An empty list gives no groups.
        /// </summary>
        public static List<ProductGroup> CreateList(List<Product> rawList)
        {
            var ret = new List<ProductGroup>();

            ProductGroup std = null;
            for (int i = 0; i < rawList.Count; ++i)
            {
                if (std == null)
                {
                    std = new ProductGroup();
                    ret.Add(std);
                }

                std.productList.Add(rawList[i]);

                if (std.productList.Count >= 5)
                {
                    // Clearing std makes the next product start a new group.
                    std = null;
                }
            }

            return ret;
        }
    }
    protected override void OnInit()
    {
    }

    protected override void OnShow()
    {
        gameObject.SetActive(true);

        var creditList = GameDB.product.products.FindAll(x => x.purchaseMethod == PurchaseMethod.CREDIT);
        creditList.Sort((x, y) => y.productId.CompareTo(x.productId));
        // Fills one row object. All cards are reset first, then card i gets product i of the
        // group, so cards beyond the group's count stay reset.
        archWrapContent.onUpdateItem = (obj, item) =>
        {
            var cards = obj.GetComponent<LobbyGoodsCardGroup>();
            cards.ResetAll();

            var cardArray = cards.GetItems();
            ProductGroup group = (ProductGroup)item;
            for (int i = 0; i < group.productList.Count; ++i)
            {
                // Copied into a local so each click closure keeps its own product.
                var product = group.productList[i];
                cardArray[i].SetProduct(group.productList[i]);
                cardArray[i].SetOnClick(new EventDelegate(() => 
                {
                    PurchaseEvent(product);
                }));
            }
        };
        archWrapContent.SetItemList(ProductGroup.CreateList(creditList));
    }

    protected override void OnClose()
    {
        gameObject.SetActive(false);
    }

    private void PurchaseEvent(Product product)
    {
        PurchaseView view = Lobby_Panel<BigPopupControl>.inst.GetBigPopupInst<PurchaseView>();

        view.SetProduct(product, OnPurchased);
        Lobby_Panel<BigPopupControl>.inst.open(BigPopupCategory.PurchaseView);
    }

    private void OnPurchased(ProductApi.PurchaseResult res)
    {
        // A null result is ignored.
        if (res != null)
        {
            PopUpControl.inst.Alert(LocalizationDB.Dynamic("상품 구매 성공"), new EventDelegate.Callback(() =>
            {
                MonoBehaviourInstance<Lobby_Product_Manager>.inst.UpdateAllProduct(result =>
                {
                    // Only when the provided skin's class matches the entered character's class is
                    // the owned character of that class looked up and set as entered, after
                    // products have been reloaded.
                    if (res.provideResult.characterSkin != null && res.provideResult.characterSkin.characterClass == Lobby.inst.lobby.EnterCharacter.characterClass)
                    {
                        var character = MonoBehaviourInstance<Lobby_Product_Manager>.inst.GetOwnCharacters.Find(x => x.characterClass == res.provideResult.characterSkin.characterClass);
                        Lobby.inst.lobby.UpdateEnterCharacter(character);
                    }

                    OnShow();
                });
            }));
        }
    }
}
