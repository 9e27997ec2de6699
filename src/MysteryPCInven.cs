/*
 * Shows the player's inventory goods in a wrap-content list with up to five entries per row.
 * OnShow fetches the goods, splits them with ItemGroup.CreateList, and sets a row callback that
 * first resets each row's LobbyItemGroup.
 */
using UnityEngine;
using System.Collections.Generic;
using BlackSurvival.Model;

public class MysteryPCInven : ContainerSubView
{
	public ArchWrapContent archWrapContent;

	class ItemGroup
	{
		public List<InvenGoods> invenGoodsList = new List<InvenGoods>();

		/// <summary>
		/// Splits the list into consecutive groups of five. For example, 12 items give groups of 5,
		/// 5 and 2, and an empty list gives no groups.
		/// </summary>
		public static List<ItemGroup> CreateList(List<InvenGoods> rawList)
		{
			List<ItemGroup> itemGroups = new List<ItemGroup>();
			ItemGroup itemGroup = null;

			for (int i = 0; i < rawList.Count; ++i)
			{
				if (itemGroup == null)
				{
					itemGroup = new ItemGroup();
					itemGroups.Add(itemGroup);
				}

				itemGroup.invenGoodsList.Add(rawList[i]);

				if (itemGroup.invenGoodsList.Count >= 5)
				{
					itemGroup = null;
				}
			}

			return itemGroups;
		}
	}

	protected override void OnInit()
	{

	}

	protected override void OnShow()
	{
		ArchLogger.DebugHighlight("MysteryPCInven OnShow");
		gameObject.SetActive(true);

		List<InvenGoods> invenGoodsList = Lobby.inst.inven.GetInvenGoodsList();

		// The wrap content calls this for each shown row, passing that row's transform and its
		// ItemGroup.
		archWrapContent.onUpdateItem = (UnityEngine.Transform obj, object item) =>
		{
			LobbyItemGroup lobbyItemGroup = obj.GetComponent<LobbyItemGroup>();
			lobbyItemGroup.ResetAll();

			LobbyItem[] lobbyItems = lobbyItemGroup.GetItems();

			ItemGroup itemGroup = (ItemGroup)item;

			for (int i = 0; i < itemGroup.invenGoodsList.Count; ++i)
			{
			}
		};

		archWrapContent.SetItemList(ItemGroup.CreateList(invenGoodsList));
	}

	protected override void OnClose()
	{
		gameObject.SetActive(false);
	}
}
