/*
 * Builds a keyboard cursor map over the tree navigator's item dictionary. An invisible default
 * node leads down or right into a category node that pairs each item-type tab with its sub-type
 * checkboxes. Down from there is a paged list of eight search result slots, whose paging calls the
 * target list's previous and next page methods. InitNodes builds this graph and GetDefaultNode
 * gives its starting point.
 */
using System.Collections.Generic;
using UnityEngine;
using BlackSurvival.Model;


// 테스트 스크립트.
public class NavigatorCursorController : BaseCursorController
{
	/// <summary>
	/// The field initializer reads the navigator singleton when the controller is constructed, so
	/// the navigator must already exist.
	/// </summary>
	private CursorNode defaultNode = new CursorNode(Ingame_TreeNavigator.inst.transform);

	public NavigatorCursorController() : base() { }

	protected override void InitNodes()
	{
		// The entry node draws no cursor; it only routes the first key press into the panel.
		this.defaultNode.invisibleCursor = true;

		CategoryCursorNode category = new CategoryCursorNode(Ingame_TreeNavigator.inst.transform);


		// Each node binds a child found by path under the navigator, so these paths must match the
		// panel hierarchy.
		CursorNode btnItemType_01 = new CursorNode(Ingame_TreeNavigator.inst.transform.Bind("select/Dictionary/items/btns_itemType/btnItemType_01"));
		CursorNode btnItemType_02 = new CursorNode(Ingame_TreeNavigator.inst.transform.Bind("select/Dictionary/items/btns_itemType/btnItemType_02"));
		CursorNode btnItemType_03 = new CursorNode(Ingame_TreeNavigator.inst.transform.Bind("select/Dictionary/items/btns_itemType/btnItemType_03"));
		CursorNode btnItemType_04 = new CursorNode(Ingame_TreeNavigator.inst.transform.Bind("select/Dictionary/items/btns_itemType/btnItemType_04"));

		// The numbered variables set the cursor order, not the object names: the second weapon
		// stop binds Check_Weapon_6 and the third binds Check_Weapon_4.
		CursorNode Check_Weapon_1 = new CursorNode(Ingame_TreeNavigator.inst.transform.Bind("select/Dictionary/items/check_itemSubType/check_weapon/Check_Weapon_1/Collider"));
		CursorNode Check_Weapon_2 = new CursorNode(Ingame_TreeNavigator.inst.transform.Bind("select/Dictionary/items/check_itemSubType/check_weapon/Check_Weapon_6/Collider"));
		CursorNode Check_Weapon_3 = new CursorNode(Ingame_TreeNavigator.inst.transform.Bind("select/Dictionary/items/check_itemSubType/check_weapon/Check_Weapon_4/Collider"));
		CursorNode Check_Weapon_4 = new CursorNode(Ingame_TreeNavigator.inst.transform.Bind("select/Dictionary/items/check_itemSubType/check_weapon/Check_Weapon_8/Collider"));
		CursorNode Check_Weapon_5 = new CursorNode(Ingame_TreeNavigator.inst.transform.Bind("select/Dictionary/items/check_itemSubType/check_weapon/Check_Weapon_5/Collider"));
		CursorNode Check_Weapon_6 = new CursorNode(Ingame_TreeNavigator.inst.transform.Bind("select/Dictionary/items/check_itemSubType/check_weapon/Check_Weapon_2/Collider"));
		CursorNode Check_Weapon_7 = new CursorNode(Ingame_TreeNavigator.inst.transform.Bind("select/Dictionary/items/check_itemSubType/check_weapon/Check_Weapon_7/Collider"));
		CursorNode Check_Weapon_8 = new CursorNode(Ingame_TreeNavigator.inst.transform.Bind("select/Dictionary/items/check_itemSubType/check_weapon/Check_Weapon_12/Collider"));

		CursorNode Check_Armor_1 = new CursorNode(Ingame_TreeNavigator.inst.transform.Bind("select/Dictionary/items/check_itemSubType/check_armor/Check_Armor_2/Collider"));
		CursorNode Check_Armor_2 = new CursorNode(Ingame_TreeNavigator.inst.transform.Bind("select/Dictionary/items/check_itemSubType/check_armor/Check_Armor_3/Collider"));
		CursorNode Check_Armor_3 = new CursorNode(Ingame_TreeNavigator.inst.transform.Bind("select/Dictionary/items/check_itemSubType/check_armor/Check_Armor_1/Collider"));
		CursorNode Check_Armor_4 = new CursorNode(Ingame_TreeNavigator.inst.transform.Bind("select/Dictionary/items/check_itemSubType/check_armor/Check_Armor_4/Collider"));
		CursorNode Check_Armor_5 = new CursorNode(Ingame_TreeNavigator.inst.transform.Bind("select/Dictionary/items/check_itemSubType/check_armor/Check_Armor_5/Collider"));

		CursorNode Check_Food_1 = new CursorNode(Ingame_TreeNavigator.inst.transform.Bind("select/Dictionary/items/check_itemSubType/check_food/Check_Food_6/Collider"));
		CursorNode Check_Food_2 = new CursorNode(Ingame_TreeNavigator.inst.transform.Bind("select/Dictionary/items/check_itemSubType/check_food/Check_Food_7/Collider"));

		CursorNode Check_Miscellany_1 = new CursorNode(Ingame_TreeNavigator.inst.transform.Bind("select/Dictionary/items/check_itemSubType/check_miscellany/Check_Miscellany_9/Collider"));
		CursorNode Check_Miscellany_2 = new CursorNode(Ingame_TreeNavigator.inst.transform.Bind("select/Dictionary/items/check_itemSubType/check_miscellany/Check_Miscellany_14/Collider"));
		CursorNode Check_Miscellany_3 = new CursorNode(Ingame_TreeNavigator.inst.transform.Bind("select/Dictionary/items/check_itemSubType/check_miscellany/Check_Miscellany_13/Collider"));

		// Each call pairs one type tab with the checkboxes reachable under it, in the order
		// listed.
		category.AddCategory(btnItemType_01, Check_Weapon_1, Check_Weapon_2, Check_Weapon_3, Check_Weapon_4, Check_Weapon_5, Check_Weapon_6, Check_Weapon_7, Check_Weapon_8);
		category.AddCategory(btnItemType_02, Check_Armor_1, Check_Armor_2, Check_Armor_3, Check_Armor_4, Check_Armor_5);
		category.AddCategory(btnItemType_03, Check_Food_1, Check_Food_2);
		category.AddCategory(btnItemType_04, Check_Miscellany_1, Check_Miscellany_2, Check_Miscellany_3);

		// Registers the category node under the tag "category".
		SetTag("category", category);

		
		// 아래는 위 노드에 종속된 상태의 노드들
		
		// 선택 목록을 기록
		List<Transform> itemList = new List<Transform>();
		// The eight result slots in grid order; the page node moves across them and turns pages at
		// the edges through the two callbacks.
		itemList.Add(Ingame_TreeNavigator.inst.transform.Bind("select/Dictionary/items/list/grid/SearchItem_01"));
		itemList.Add(Ingame_TreeNavigator.inst.transform.Bind("select/Dictionary/items/list/grid/SearchItem_02"));
		itemList.Add(Ingame_TreeNavigator.inst.transform.Bind("select/Dictionary/items/list/grid/SearchItem_03"));
		itemList.Add(Ingame_TreeNavigator.inst.transform.Bind("select/Dictionary/items/list/grid/SearchItem_04"));
		itemList.Add(Ingame_TreeNavigator.inst.transform.Bind("select/Dictionary/items/list/grid/SearchItem_05"));
		itemList.Add(Ingame_TreeNavigator.inst.transform.Bind("select/Dictionary/items/list/grid/SearchItem_06"));
		itemList.Add(Ingame_TreeNavigator.inst.transform.Bind("select/Dictionary/items/list/grid/SearchItem_07"));
		itemList.Add(Ingame_TreeNavigator.inst.transform.Bind("select/Dictionary/items/list/grid/SearchItem_08"));

		PageCursorNode list = new PageCursorNode(Ingame_TreeNavigator.inst.transform, itemList, Ingame_TreeNavigator.inst.targetSelectList.SearchBeforePage, Ingame_TreeNavigator.inst.targetSelectList.SearchNextPage);

		// Links are one-way, so up from the list and down from the category are set separately.
		list.LinkNode(CursorMover.UP, category);
		category.LinkNode(CursorMover.DOWN, list);

		// Down or right from the entry lands on the category; up and left have no link.
		defaultNode.LinkNode(CursorMover.DOWN, category);
		defaultNode.LinkNode(CursorMover.RIGHT, category);
	}

	protected override CursorNode GetDefaultNode()
	{
		return defaultNode;
	}
}
