/*
 * Lists the products bought with mileage in rows of up to five cards, sorted by goods type and
 * then by product ID. Clicking a card opens the purchase view with OnPurchased as its callback. On
 * success an alert is shown, then all products are refreshed, the lobby's entered character is
 * updated if the new skin belongs to it, and OnShow rebuilds the list.
 */
using System.Collections.Generic;
using BlackSurvival.Model;

public class MysteryPCMileage : ContainerSubView
{
	public ArchWrapContent archWrapContent;

	class ProductGroup
	{
		public List<Product> productList = new List<Product>();

		/// <summary>
		/// Splits the list into groups of five in order. For example, 7 products give groups of 5
		/// and 2.
		/// </summary>
		public static List<ProductGroup> CreateList(List<Product> rawList)
		{
			List<ProductGroup> productGroups = new List<ProductGroup>();
			ProductGroup productGroup = null;

			for (int i = 0; i < rawList.Count; ++i)
			{
				if (productGroup == null)
				{
					productGroup = new ProductGroup();
					productGroups.Add(productGroup);
				}

				productGroup.productList.Add(rawList[i]);

				if (productGroup.productList.Count >= 5)
				{
					productGroup = null;
				}
			}

			return productGroups;
		}
	}

	protected override void OnShow()
	{
		gameObject.SetActive(true);

		List<Product> productList = GameDB.product.products.FindAll(x => x.purchaseMethod == PurchaseMethod.MILEAGE);

		productList.Sort(SortFunc);

		archWrapContent.onUpdateItem = (UnityEngine.Transform obj, object item) =>
		{
			LobbyGoodsCardGroup lobbyGoodsCardGroup = obj.GetComponent<LobbyGoodsCardGroup>();
			lobbyGoodsCardGroup.ResetAll();

			LobbyGoodsCard[] lobbyGoodsCards = lobbyGoodsCardGroup.GetItems();

			ProductGroup productGroup = (ProductGroup)item;

			// Card i of the row receives product i, so each row needs at least as many cards as a
			// group's size.
			for (int i = 0; i < productGroup.productList.Count; ++i)
			{
				Product product = productGroup.productList[i];
				LobbyGoodsCard lobbyGoodsCard = lobbyGoodsCards[i];
				lobbyGoodsCard.SetProduct(product);
				// product is declared inside the loop, so each card's click purchases its own
				// product.
				lobbyGoodsCard.SetOnClick(new EventDelegate(new EventDelegate.Callback(() => 
				{
					PurchaseEvent(product);
				})));
			}
		};

		List<ProductGroup> productGroups = ProductGroup.CreateList(productList);
		archWrapContent.SetItemList(productGroups);
	}

	int SortFunc(Product x, Product y)
	{
		int result = 0;
		// A type missing from sortOrder gets -1 and sorts before LIVE2D_SKIN. Equal types are
		// ordered by ascending productId.
		result = sortOrder.FindIndex(t => t == x.goods.goodsType).CompareTo(sortOrder.FindIndex(t => t == y.goods.goodsType));
		result = result == 0 ? x.productId.CompareTo(y.productId) : result;

		return result;
	}

	List<GoodsType> sortOrder = new List<GoodsType>
	{
		GoodsType.LIVE2D_SKIN,
		GoodsType.CHARACTER_SKIN,
		GoodsType.LIVE2D_SKIN_TICKET,
		GoodsType.BACKGROUND,
		GoodsType.ANNOUNCE,
		GoodsType.LANTERN,
		GoodsType.FURNITURE
	};

	protected override void OnClose()
	{
		gameObject.SetActive(false);
	}

	void PurchaseEvent(Product product)
	{
		PurchaseView purchaseView = Lobby_Panel<BigPopupControl>.inst.GetBigPopupInst<PurchaseView>();
		purchaseView.SetProduct(product, OnPurchased);
		Lobby_Panel<BigPopupControl>.inst.open(BigPopupCategory.PurchaseView);
	}

	void OnPurchased(ProductApi.PurchaseResult res)
	{
		// A null result shows nothing and leaves the list unchanged.
		if (res != null)
		{
			PopUpControl.inst.Alert(LocalizationDB.Dynamic("상품 구매 성공"), () => 
			{
				MonoBehaviourInstance<Lobby_Product_Manager>.inst.UpdateAllProduct(result => 
				{
					// This runs inside the UpdateAllProduct callback so that the owned-character
					// list is already refreshed. The entered character is replaced only when the
					// new skin belongs to it.
					if (res.provideResult.characterSkin != null &&
							res.provideResult.characterSkin.characterClass == Lobby.inst.lobby.EnterCharacter.characterClass)
					{
						Character character = MonoBehaviourInstance<Lobby_Product_Manager>.inst.GetOwnCharacters.Find(x => x.characterClass == res.provideResult.characterSkin.characterClass);
						Lobby.inst.lobby.UpdateEnterCharacter(character);
					}

					// Rebuilds the list from the refreshed product data.
					OnShow();
				});
			});
		}
	}
}
