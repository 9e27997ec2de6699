/*
 * Exercises item handling in a HIDDEN-mode round driven through GameHost and the Round helpers:
 * searching, taking, using, equipping, dropping, crafting, resting, supply boxes, navigator
 * targets and corpse loot. MoveTo, SearchFindsItem, Gather and OpenCarried form a chain. Gather
 * repeats SearchFindsItem, which starts a new round in the same field when the last one ended.
 * OpenCarried opens the popup on a carried item for the use, drop or craft buttons. Items found
 * while settling are dumped, and each test gives the round up in finally.
 */
using System.Linq;
using BlackSurvival;
using BlackSurvival.Model;
using UnityEngine;
using Xunit;

public class RoundItemTests
{
	/// <summary>
	/// Paths of the in-round panels, addressed by object name.
	/// </summary>
	const string Basic = "UIRoot/Ingame_Basic";
	const string ItemPopup = "UIRoot/Ingame_ItemPopup";
	const string MiniMap = "UIRoot/Ingame_MiniMap";
	const string CharInfo = "UIRoot/Ingame_CharInfo";
	const string MakeItem = "UIRoot/Ingame_MakeItem";
	const string Rest = "UIRoot/Ingame_Rest";
	const string Corpse = "UIRoot/Ingame_Corpse";

	/// <summary>
	/// Does nothing when the player already stands in the field. Otherwise it makes one move,
	/// asserts that the minimap opens and the move lands within 15 seconds, then settles with found
	/// items dumped.
	/// </summary>
	static void MoveTo(int field)
	{
		if (Ingame.inst.player.currentFieldType == field)
		{
			return;
		}
		GameHost.Send(Basic, "OnClickMoveBtn");
		Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath(MiniMap) != null && EngineHost.FindByPath(MiniMap).activeInHierarchy, 5f), GameHost.Screen());
		GameHost.Send(MiniMap, "OnClickPlace", MiniMap + "/Map/" + field);
		Assert.True(GameHost.RunUntil(() => Ingame.inst.player.currentFieldType == field, 15f), GameHost.Screen());
		Round.Settle("OnClickDumpItem");
	}

	// Searches the area once; true when the item popup opened on what was found (or, when asked, on the round's supply box).
	static bool SearchFindsItem(bool supply = false)
	{
		// An entrant may end the round first: a new round goes on where the searches were.
		if (GlobalData.ModeStatus != GameMode.PLAYING || Ingame.inst.player.GetHealth() <= 0)
		{
			// The field is read before Round.Enter, which gives up and starts a new round, so the
			// searching resumes in the same field.
			int field = Ingame.inst.player.currentFieldType;
			Round.Enter(PlayMode.HIDDEN, "OnClickDumpItem");
			MoveTo(field);
		}
		// Settling and resting first keep the search from being refused for an open popup or low
		// stamina.
		Round.Settle("OnClickDumpItem");
		Round.RestIfTired();
		GameHost.Send(Basic, "OnClickSearch");
		// Waits for whichever comes first: a fight, a corpse, a popup opened on at least one found
		// item, or an ended search with no popup. The 15-second timeout is not asserted.
		GameHost.RunUntil(() => Ingame.inst.game.gameStatus == GameContext.IngameStatus.Battle || Ingame_Panel<Ingame_Corpse>.inst.IsOpened() || (Ingame_Panel<Ingame_ItemPopup>.inst.GetFindItemCount() > 0 && Ingame_Panel<Ingame_ItemPopup>.inst.GetItemPopUpStatus() == ItemPopupStatus.OPENED) || (MonoBehaviourInstance<SearchManager>.inst.GetSequence() == SearchManager.SequenceSearch.None && !Ingame_Panel<Ingame_ItemPopup>.inst.IsOpened()), 15f);
		// True only when the popup is fully opened on found items and its type matches the
		// request. A supply popup with supply false returns false, and that popup is left for the
		// next Settle to dump.
		return Ingame_Panel<Ingame_ItemPopup>.inst.IsOpened() && Ingame_Panel<Ingame_ItemPopup>.inst.GetItemPopUpStatus() == ItemPopupStatus.OPENED && Ingame_Panel<Ingame_ItemPopup>.inst.GetFindItemCount() > 0 && (Ingame_Panel<Ingame_ItemPopup>.inst.GetItemPopupType() == Ingame_ItemPopup.PopupType.SupplyItem) == supply;
	}

	/// <summary>
	/// Returns the first carried stack with that item code, or null when none is carried.
	/// </summary>
	static FieldItem Carried(int itemCode)
	{
		return Ingame.inst.player.inventory.FieldItems.FirstOrDefault(i => i.item == itemCode);
	}

	// Takes what searches of the area find until the wanted items are carried.
	static void Gather(params int[] itemCodes)
	{
		// Stops once every code is carried or after 40 searches; a search that finds an item
		// nobody asked for still takes it.
		for (int i = 0; i < 40 && itemCodes.Any(c => Carried(c) == null); i++)
		{
			if (SearchFindsItem())
			{
				GameHost.Send(ItemPopup, "OnClickGetNewItem");
				// Waits until the popup closes or leaves CALL, then gives the take half a second.
				GameHost.RunUntil(() => !Ingame_Panel<Ingame_ItemPopup>.inst.IsOpened() || Ingame_Panel<Ingame_ItemPopup>.inst.GetItemPopUpStatus() != ItemPopupStatus.CALL, 5f);
				GameHost.RunFor(0.5f);
			}
		}
		// The message lists the codes still missing, e.g. "not found: 32004" when only that one
		// never turned up.
		Assert.True(itemCodes.All(c => Carried(c) != null), "not found: " + string.Join(",", itemCodes.Where(c => Carried(c) == null)) + "\n" + GameHost.Screen());
	}

	// Taps the inventory slot that holds the item, as the player would, opening the item popup on it.
	internal static void OpenCarried(int itemCode)
	{
		Round.Settle("OnClickDumpItem");
		// The slot is zero-based and negative when the item isn't carried; slot 2 maps to the
		// object Inven_03.
		int slot = Ingame_Panel<Ingame_Basic>.inst.GetSelectItemNumber(itemCode);
		Assert.True(slot >= 0, "not carried: " + itemCode);
		GameObject button = EngineHost.FindByPath(Basic + "/Inventory/InvenScroll/Inven_0" + (slot + 1));
		GameHost.Send(Basic, "OnClickHaveItem", button);
		// Success means the popup opened as an Inventory popup, not a found-item one.
		Assert.True(GameHost.RunUntil(() => Ingame_Panel<Ingame_ItemPopup>.inst.IsOpened() && Ingame_Panel<Ingame_ItemPopup>.inst.GetItemPopupType() == Ingame_ItemPopup.PopupType.Inventory, 5f), GameHost.Screen());
	}

	[Fact]
	public void CarriedItemsAreDrunkEquippedUnequippedAndDropped()
	{
		try
		{
			Round.Enter(PlayMode.HIDDEN, "OnClickDumpItem");
			MoveTo(1);
			bool found = false;
			// Up to 20 searches in field 1, until one opens a popup on a found item that is not a
			// supply box.
			for (int i = 0; i < 20 && !found; i++)
			{
				found = SearchFindsItem();
			}
			Assert.True(found, GameHost.Screen());
			// Dumping the found item must leave the inventory count unchanged.
			int carried = Ingame.inst.player.inventory.FieldItems.Count;
			GameHost.Send(ItemPopup, "OnClickDumpItem");
			Assert.True(GameHost.RunUntil(() => Ingame_Panel<Ingame_ItemPopup>.inst.GetItemPopUpStatus() == ItemPopupStatus.SUCCESS && !Ingame_Panel<Ingame_ItemPopup>.inst.IsOpened(), 10f), GameHost.Screen());
			Assert.Equal(carried, Ingame.inst.player.inventory.FieldItems.Count);
			// 32004 is used below and must raise stamina; 101001 is equipped as the weapon.
			Gather(101001, 32004);

			float stamina = Ingame.inst.player.GetStamina();
			OpenCarried(32004);
			GameHost.Send(ItemPopup, "OnClickUseItem");
			Assert.True(GameHost.RunUntil(() => Ingame.inst.player.GetStamina() > stamina, 10f), "stamina " + stamina + " -> " + Ingame.inst.player.GetStamina());

			OpenCarried(101001);
			GameHost.Send(ItemPopup, "OnClickUseItem");
			// Equipping moves the item out of the inventory, so it must be in the weapon slot and
			// no longer carried.
			Assert.True(GameHost.RunUntil(() => Ingame.inst.player.GetEquipedFieldItem(ItemType.WEAPON) != null && Carried(101001) == null, 10f), GameHost.Screen());

			GameHost.Send(Basic, "OnClickMyInfo");
			Assert.True(GameHost.RunUntil(() => Ingame_Panel<Ingame_CharInfo>.inst.IsOpened(), 5f), GameHost.Screen());
			// Equip_1 is selected before unequipping, and the weapon is then expected back in the
			// inventory.
			GameHost.Send(CharInfo, "OnClickEquipedItem", CharInfo + "/Info/Equip_1");
			GameHost.Send(CharInfo, "OnClickUnEquipItem");
			Assert.True(GameHost.RunUntil(() => Ingame.inst.player.GetEquipedFieldItem(ItemType.WEAPON) == null && Carried(101001) != null, 10f), GameHost.Screen());
			// The info panel is closed and given a second before the inventory is tapped again.
			Ingame_Panel<Ingame_CharInfo>.inst.close();
			GameHost.RunFor(1f);

			OpenCarried(101001);
			GameHost.Send(ItemPopup, "OnClickDropItem");
			Assert.True(GameHost.RunUntil(() => Carried(101001) == null && !Ingame_Panel<Ingame_ItemPopup>.inst.IsOpened(), 10f), GameHost.Screen());
		}
		finally
		{
			// Runs even after a failed assert, so the next test's Round.Enter finds the round
			// ended and starts a new one.
			Round.GiveUp();
		}
	}

	[Fact]
	public void ASupplyBoxFoundInTheRoundArrivesInTheInventory()
	{
		try
		{
			// Ends any running round so that Enter starts a new one with a fresh supply field.
			Round.GiveUp();
			Round.Enter(PlayMode.HIDDEN, "OnClickDumpItem");
			int field = 0;
			// Holds the AI entrants and reads the supply field under the server lock; field stays
			// 0 if the callback never runs.
			Round.OnServer(room =>
			{
				Round.HoldEntrants(room);
				field = room.SupplyField;
			});
			MoveTo(field);
			bool found = false;
			for (int i = 0; i < 10 && !found; i++)
			{
				// Only popups of the SupplyItem type count, for up to 10 searches.
				found = SearchFindsItem(true);
			}
			Assert.True(found, GameHost.Screen());
			// The box's code is read from the popup's hand item before Btn_01 takes it.
			int box = Ingame_Panel<Ingame_ItemPopup>.inst.GetHandItem().item;
			GameHost.Tap(ItemPopup + "/ItemFrameBasic/Btn_01");
			Assert.True(GameHost.RunUntil(() => Carried(box) != null, 15f), GameHost.Screen());
		}
		finally
		{
			Round.GiveUp();
		}
	}

	static string Text(string path)
	{
		return EngineHost.FindByPath(path).GetComponent<UILabel>().text;
	}

	// The navigator's list, tapped on its first and then its second item, targets each in turn.
	[Fact]
	public void NavigatorTargetsTheTappedItemOfItsList()
	{
		const string Navigator = "UIRoot/Ingame_TreeNavigator";
		const string Select = Navigator + "/select";
		try
		{
			Round.Enter(PlayMode.HIDDEN, "OnClickDumpItem");
			string first = null;
			// Each pass reopens the select panel, switches to the dictionary list and taps one of
			// its first two entries.
			foreach (string slot in new[] { "SearchItem_01", "SearchItem_02" })
			{
				Round.Settle("OnClickDumpItem");
				GameHost.Send(Navigator, "OnOpenSelectPanel");
				GameHost.Send(Select, "OnClickTypeButton", Select + "/dictionaryButton");
				string item = Text(Select + "/Dictionary/items/list/grid/" + slot + "/Label_Name");
				// On the first pass first is null, so any name passes; on the second pass the name
				// must differ from the first, or the two targets couldn't be told apart.
				Assert.NotEqual(first, item);
				first = item;
				GameHost.Send(Select, "OnClickSearchItem", Select + "/Dictionary/items/list/grid/" + slot);
				// The target label shows the name followed by NGUI's [-] color-reset tag.
				Assert.True(GameHost.RunUntil(() => Text(Navigator + "/target/Label_Name") == item + "[-]", 5f), item + "\n" + GameHost.Screen());
			}
		}
		finally
		{
			Round.GiveUp();
		}
	}

	[Fact]
	public void CraftingMakesTheRecipeAndRefusesWhenAMaterialIsMissing()
	{
		try
		{
			Round.Enter(PlayMode.HIDDEN, "OnClickDumpItem");
			MoveTo(1);
			Gather(101001, 32004);
			// The bread given at the start would make the water's sandwich: it is dropped first.
			OpenCarried(31007);
			GameHost.Send(ItemPopup, "OnClickDropItem");
			Assert.True(GameHost.RunUntil(() => Carried(31007) == null && !Ingame_Panel<Ingame_ItemPopup>.inst.IsOpened(), 10f), GameHost.Screen());

			// Crafting from 32004 alone must be refused with the localized missing-material text,
			// and 32004 must stay carried.
			OpenCarried(32004);
			GameHost.Send(ItemPopup, "OnClickMakeItemPopup");
			Assert.True(GameHost.RunUntil(() => Ingame_Panel<Ingame_MakeItem>.inst.IsOpened() && Ingame_Panel<Ingame_MakeItem>.inst.getAlpha() == 1f, 5f), GameHost.Screen());
			GameHost.Send(MakeItem, "OnClickMakeSelectItem");
			Assert.Contains(LocalizationDB.Dynamic("재료가 부족해"), GameHost.Screen());
			Assert.NotNull(Carried(32004));
			// Tapping the main collider closes the craft panel.
			GameHost.Tap("UIRoot/Ingame_MainCollider");
			Assert.True(GameHost.RunUntil(() => !Ingame_Panel<Ingame_MakeItem>.inst.IsOpened(), 5f), GameHost.Screen());

			// Drops up to three carried stacks of 113001, each time waiting for the count to fall,
			// so the 113001 used below comes from a search.
			for (int i = 0; i < 3 && Carried(113001) != null; i++)
			{
				int carried = Ingame.inst.player.inventory.FieldItems.Count(f => f.item == 113001);
				OpenCarried(113001);
				GameHost.Send(ItemPopup, "OnClickDropItem");
				GameHost.RunUntil(() => !Ingame_Panel<Ingame_ItemPopup>.inst.IsOpened() && Ingame.inst.player.inventory.FieldItems.Count(f => f.item == 113001) < carried, 10f);
			}
			// Up to 20 searches; Any stops at the first one whose FindItem popup holds 113001, so
			// no search follows a match.
			Assert.True(Enumerable.Range(0, 20).Any(i => SearchFindsItem() && Ingame_Panel<Ingame_ItemPopup>.inst.GetItemPopupType() == Ingame_ItemPopup.PopupType.FindItem && Ingame_Panel<Ingame_ItemPopup>.inst.GetHandItem().item == 113001), GameHost.Screen());
			GameHost.Send(ItemPopup, "OnClickMakeItemPopup");
			GameHost.RunFor(1f);
			// After a second the craft panel must be open while the item popup stays OPENED behind
			// it.
			Assert.True(Ingame_Panel<Ingame_MakeItem>.inst.IsOpened() && Ingame_Panel<Ingame_ItemPopup>.inst.GetItemPopUpStatus() == ItemPopupStatus.OPENED, GameHost.Screen());
			GameHost.Send(MakeItem, "OnClickMakeSelectItem");
			// The craft must yield 101101 and leave no 101001 carried.
			Assert.True(GameHost.RunUntil(() => Carried(101101) != null && Carried(101001) == null, 10f), GameHost.Screen());
		}
		finally
		{
			Round.GiveUp();
		}
	}

	[Fact]
	public void RestRecoversStaminaAtTheServersRateAndRefusesABandageWithoutAWound()
	{
		try
		{
			Round.Enter(PlayMode.HIDDEN, "OnClickDumpItem");
			MoveTo(1);
			// Three searches spend stamina so the rest has something to recover; their results are
			// ignored.
			for (int i = 0; i < 3; i++)
			{
				SearchFindsItem();
			}
			Round.Settle("OnClickDumpItem");
			GameHost.Send(Basic, "OnClickRestBtn");
			Assert.True(GameHost.RunUntil(() => Ingame_Panel<Ingame_Rest>.inst.IsOpened() && Ingame_Panel<Ingame_Rest>.inst.getAlpha() == 1f && Ingame_Panel<Ingame_Rest>.inst.GetStaminaTick() == 2f, 5f), GameHost.Screen());

			// The Box_03 choice must be refused with the localized text and start no rest.
			GameHost.Send(Rest, "OnClickStartRest", Rest + "/Box_03");
			Assert.True(GameHost.RunUntil(() => GameHost.Screen().Contains(LocalizationDB.Dynamic("부상상태가 아냐.")), 5f), GameHost.Screen());
			Assert.False(MonoBehaviourInstance<CastingUI>.inst.GetRestStatus());

			float stamina = 0f;
			bool rested = false;
			// Up to three attempts, each ending when stamina rises by 4, the rest stops, or 10
			// seconds pass; the panel is reopened first if it closed.
			for (int attempt = 0; attempt < 3 && !rested; attempt++)
			{
				if (!Ingame_Panel<Ingame_Rest>.inst.IsOpened())
				{
					Round.Settle("OnClickDumpItem");
					GameHost.Send(Basic, "OnClickRestBtn");
					Assert.True(GameHost.RunUntil(() => Ingame_Panel<Ingame_Rest>.inst.IsOpened() && Ingame_Panel<Ingame_Rest>.inst.getAlpha() == 1f, 5f), GameHost.Screen());
				}
				stamina = Ingame.inst.player.GetStamina();
				Assert.True(stamina < Ingame.inst.player.GetMaxStamina(), "stamina " + stamina);
				GameHost.Send(Rest, "OnClickStartRest", Rest + "/Box_01");
				Assert.True(GameHost.RunUntil(() => MonoBehaviourInstance<CastingUI>.inst.GetRestStatus() && !Ingame_Panel<Ingame_Rest>.inst.IsOpened(), 5f), GameHost.Screen());
				GameHost.RunUntil(() => Ingame.inst.player.GetStamina() >= stamina + 4f || !MonoBehaviourInstance<CastingUI>.inst.GetRestStatus(), 10f);
				rested = Ingame.inst.player.GetStamina() >= stamina + 4f;
			}
			Assert.True(rested, "stamina " + stamina + " -> " + Ingame.inst.player.GetStamina());
			// Pressing the rest button again must end the rest.
			GameHost.Send(Basic, "OnClickRestBtn");
			Assert.True(GameHost.RunUntil(() => !MonoBehaviourInstance<CastingUI>.inst.GetRestStatus(), 5f), GameHost.Screen());
		}
		finally
		{
			Round.GiveUp();
		}
	}

	[Fact]
	public void AKilledMonstersDropIsTakenFromItsCorpse()
	{
		try
		{
			Round.Enter(PlayMode.HIDDEN, "OnClickDumpItem");
			MoveTo(6);
			// Up to 40 passes: wait until quiet, then attack in a fight, dump an item popup, or
			// search, until a corpse panel opens. Unlike Round.Settle, this loop leaves the corpse
			// open.
			for (int i = 0; i < 40 && !Ingame_Panel<Ingame_Corpse>.inst.IsOpened(); i++)
			{
				GameHost.RunUntil(Round.Quiet, 10f);
				if (Ingame.inst.game.gameStatus == GameContext.IngameStatus.Battle)
				{
					GameHost.Send(Basic, "OnClickAttack1");
					GameHost.RunUntil(() => Ingame.inst.game.gameStatus != GameContext.IngameStatus.Battle || Ingame_Panel<Ingame_Corpse>.inst.IsOpened(), 10f);
					// A corpse may open shortly after the fight ends, so 2 more seconds are given.
					GameHost.RunUntil(() => Ingame_Panel<Ingame_Corpse>.inst.IsOpened(), 2f);
					continue;
				}
				if (Ingame_Panel<Ingame_ItemPopup>.inst.IsOpened())
				{
					GameHost.Send(ItemPopup, "OnClickDumpItem");
					GameHost.RunUntil(() => !Ingame_Panel<Ingame_ItemPopup>.inst.IsOpened(), 5f);
					continue;
				}
				GameHost.Send(Basic, "OnClickSearch");
				GameHost.RunUntil(() => Ingame.inst.game.gameStatus == GameContext.IngameStatus.Battle || Ingame_Panel<Ingame_ItemPopup>.inst.IsOpened() || MonoBehaviourInstance<SearchManager>.inst.GetSequence() == SearchManager.SequenceSearch.None, 15f);
			}
			Assert.True(Ingame_Panel<Ingame_Corpse>.inst.IsOpened(), GameHost.Screen());
			// Counts the carried 31007 before looting, 0 when none, so the loot shows as a rise.
			int bread = Carried(31007) == null ? 0 : Carried(31007).quantity;

			// Selects the corpse's first slot and takes it; the panel must then close and the
			// count rise.
			GameHost.Send(Corpse, "OnClickHaveItem", Corpse + "/ItemParent/Inven_01");
			GameHost.Send(Corpse, "GetSelectedItem");
			Assert.True(GameHost.RunUntil(() => Carried(31007) != null && Carried(31007).quantity > bread && !Ingame_Panel<Ingame_Corpse>.inst.IsOpened(), 10f), GameHost.Screen());
		}
		finally
		{
			Round.GiveUp();
		}
	}
}
