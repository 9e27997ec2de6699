/*
 * Builds the season roulette's prize preview, which splits the goods into six groups filled with
 * clickable cards. ShowPreview runs InitPreview before LoadPreviewItems. InitPreview binds the
 * scroll view and group transforms once. LoadPreviewItems puts the pmf goods into lists by type,
 * sorts some of the lists, renders cards and repositions the tables. Existing child cards are
 * reused, and new cards are created only when a group has more goods than cards. Clicking a card
 * opens the purchase popup for that goods.
 */
using BlackSurvival.Model;
using UnityEngine;

public class MysteryPCGachaPreview : MonoBehaviour
{
	#region 상수
	/// <summary>
	/// These are the keys of previewGroup. Some differ from the child names they are bound to:
	/// Skin_01 maps to LimitSkin and Live2DTicket_01 maps to Skin.
	/// </summary>
	const string SKIN_01 = "Skin_01";
	const string LIVE2D_TICKET_01 = "Live2DTicket_01";
	const string BACKGROUND = "Background";
	const string FURNITURE = "Furniture";
	const string ANNOUNCE = "Announce";
	const string LANTERN = "Lantern";
	#endregion

	#region 프라이빗 필드

	System.Collections.Generic.Dictionary<string, Transform> previewGroup;
	UIScrollView scrollView;
	Transform previewRoot;
	GameObject previewCardPrefab;

	#endregion

	/// <summary>
	/// UI 구성요소 세팅함
	/// * Show(Activate)
	/// </summary>
	public void ShowPreview()
	{
		InitPreview();
		gameObject.SetActive(true);

		LoadPreviewItems();
	}

	/// <summary>
	/// Close
	/// </summary>
	public void HidePreview()
	{
		gameObject.SetActive(false);
	}

	void InitPreview()
	{
		// A null previewGroup means nothing is bound yet; scrollView and previewRoot are bound in
		// the same block.
		if (previewGroup == null)
		{
			scrollView = GameUtil.Bind<UIScrollView>(transform, "ScrollView");
			previewRoot = GameUtil.Bind<Transform>(transform, "ScrollView/Items");
			previewGroup = new System.Collections.Generic.Dictionary<string, Transform>();
			previewGroup.Add(SKIN_01, GameUtil.Bind<Transform>(previewRoot, "LimitSkin"));
			previewGroup.Add(LIVE2D_TICKET_01, GameUtil.Bind<Transform>(previewRoot, "Skin"));
			previewGroup.Add(BACKGROUND, GameUtil.Bind<Transform>(previewRoot, "Bg"));
			previewGroup.Add(FURNITURE, GameUtil.Bind<Transform>(previewRoot, FURNITURE));
			previewGroup.Add(ANNOUNCE, GameUtil.Bind<Transform>(previewRoot, ANNOUNCE));
			previewGroup.Add(LANTERN, GameUtil.Bind<Transform>(previewRoot, LANTERN));
		}
	}

	void LoadPreviewItems()
	{
		RouletteData rouletteData = GameDB.product.FindRouletteData(RouletteType.SEASON_ROULETTE.ToString());

		System.Collections.Generic.List<RouletteGoods> skin01List = new System.Collections.Generic.List<RouletteGoods>();
		System.Collections.Generic.List<RouletteGoods> skin02List = new System.Collections.Generic.List<RouletteGoods>();
		System.Collections.Generic.List<RouletteGoods> backgroundList = new System.Collections.Generic.List<RouletteGoods>();
		System.Collections.Generic.List<RouletteGoods> furnitureList = new System.Collections.Generic.List<RouletteGoods>();
		System.Collections.Generic.List<RouletteGoods> announceList = new System.Collections.Generic.List<RouletteGoods>();
		System.Collections.Generic.List<RouletteGoods> lanternList = new System.Collections.Generic.List<RouletteGoods>();

		foreach (var roulettePmf in rouletteData.pmf)
		{
			// A season-limited LIVE2D_SKIN joins the character skins in the first group, and any
			// other LIVE2D_SKIN goes to the second group. Types without a case, such as
			// LIVE2D_SKIN_TICKET, are not shown.
			switch (roulettePmf.goods.goodsType)
			{
				case GoodsType.LIVE2D_SKIN:
					if (roulettePmf.goods.seasonLimit)
					{
						skin01List.Add(roulettePmf.goods);
					}
					else
					{
						skin02List.Add(roulettePmf.goods);
					}
					break;
				case GoodsType.CHARACTER_SKIN:
					skin01List.Add(roulettePmf.goods);
					break;
				case GoodsType.BACKGROUND:
					backgroundList.Add(roulettePmf.goods);
					break;
				case GoodsType.FURNITURE:
					furnitureList.Add(roulettePmf.goods);
					break;
				case GoodsType.ANNOUNCE:
					announceList.Add(roulettePmf.goods);
					break;
				case GoodsType.LANTERN:
					lanternList.Add(roulettePmf.goods);
					break;
			}
		}

		// Only these three lists are sorted; the others keep pmf order.
		skin01List.Sort(SortFunc);
		backgroundList.Sort(SortFunc);
		lanternList.Sort(SortFunc);

		RenderGoodsCard(previewGroup[SKIN_01], skin01List);
		RenderGoodsCard(previewGroup[LIVE2D_TICKET_01], skin02List);
		RenderGoodsCard(previewGroup[BACKGROUND], backgroundList);
		RenderGoodsCard(previewGroup[FURNITURE], furnitureList);
		RenderGoodsCard(previewGroup[ANNOUNCE], announceList);
		RenderGoodsCard(previewGroup[LANTERN], lanternList);

		PreviewReposition();
	}

	/// <summary>
	/// Season-limited goods come first, because true compares greater than false and y is compared
	/// to x. Higher grade order comes next.
	/// </summary>
	int SortFunc(RouletteGoods x, RouletteGoods y)
	{
		int result = 0;
		result = y.seasonLimit.CompareTo(x.seasonLimit);
		result = result == 0 ? y.rouletteGoodsGrade.GetOrder().CompareTo(x.rouletteGoodsGrade.GetOrder()) : result;

		return result;
	}

	void RenderGoodsCard(Transform t, System.Collections.Generic.List<RouletteGoods> goodsList)
	{
		System.Collections.Generic.List<LobbyGoodsCard> lobbyGoodsCard = new System.Collections.Generic.List<LobbyGoodsCard>(t.GetComponentsInChildren<LobbyGoodsCard>());

		// Creates cards until there are as many as goods. For example, 3 existing cards and 5
		// goods create 2 new cards.
		for (int i = lobbyGoodsCard.Count; i < goodsList.Count; ++i)
		{
			lobbyGoodsCard.Add(CreatePreviewCard(t).GetComponent<LobbyGoodsCard>());
		}

		System.Collections.Generic.List<LobbyGoodsCard>.Enumerator iterator = lobbyGoodsCard.GetEnumerator();
		System.Collections.Generic.List<RouletteGoods>.Enumerator goodsIterator = goodsList.GetEnumerator();

		// Pairs cards with goods in order and stops when either list runs out.
		while (iterator.MoveNext() && goodsIterator.MoveNext())
		{
			LobbyGoodsCard card = iterator.Current;
			RouletteGoods goods = goodsIterator.Current;
			card.SetRouletteGoods(goods);

			// goods is declared inside the loop, so each click handler captures its own goods.
			card.SetOnClick(new EventDelegate(new EventDelegate.Callback(() => 
			{
				PurchaseView purchaseView = Lobby_Panel<BigPopupControl>.inst.GetBigPopupInst<PurchaseView>();
				purchaseView.SetGoods(goods);
				Lobby_Panel<BigPopupControl>.inst.open(BigPopupCategory.PurchaseView);
			})));
		}
	}

	/// <summary>
	/// The prefab is loaded from Resources once and cached. Adding UIDragScrollView lets drags that
	/// start on a card move the scroll view.
	/// </summary>
	GameObject CreatePreviewCard(Transform parent)
	{
		if (previewCardPrefab == null)
		{
			previewCardPrefab = Resources.Load<GameObject>("PoolPrefab/LobbyPrefab/LobbyGoodsCard");
		}

		GameObject previewCard = GameObject.Instantiate<GameObject>(previewCardPrefab);
		previewCard.transform.parent = parent;
		previewCard.transform.localScale = Vector3.one;
		previewCard.transform.localPosition = new Vector3(0, 0, 0);
		previewCard.AddComponent<UIDragScrollView>();
		return previewCard;
	}

	/// <summary>
	/// Group tables are laid out before the root table, because the root's layout depends on the
	/// size of each group. The scroll view then returns to its start.
	/// </summary>
	void PreviewReposition()
	{
		System.Collections.Generic.Dictionary<string, Transform>.Enumerator pGroup = previewGroup.GetEnumerator();

		while (pGroup.MoveNext())
		{
			UITableReposition(pGroup.Current.Value);
		}

		UITableReposition(previewRoot);

		scrollView.ResetPosition();
	}

	/// <summary>
	/// Transforms that have no UITable are skipped.
	/// </summary>
	void UITableReposition(Transform t)
	{
		UITable table = t.GetComponent<UITable>();

		if (table != null)
		{
			table.Reposition();
		}
	}
}
