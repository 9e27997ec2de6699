/*
 * Player model for scenario play that edits the six-slot inventory and the equipment map directly.
 * Every change is pushed through UpdateInventory or UpdateEquipments. Equipment slots are keyed by
 * the item type's integer value. UseItem routes equipable items to EquipItem and consumes food
 * through SubItem, which may call RemoveItem.
 */
using System.Collections.Generic;
using BlackSurvival.Model;

public class ScenarioPlayerContext : PlayerContext
{
	private List<FieldItem> itemList;

	/// <summary>
	/// Starts with empty skill lists and level 1.
	/// </summary>
	public ScenarioPlayerContext(IngameEventManager eventManager)
	{
		this.eventManager = eventManager;
		characterSkillContextList = new List<CharacterSkillContext>();
		itemSkillContextList = new List<ItemSkillContext>();
		ability.level = 1;
	}

	public void SetFieldCharacter(FieldCharacter fieldCharacter)
	{
		this.fieldCharacter = fieldCharacter;
	}

	/// <summary>
	/// An empty slot takes the item directly. When the slot is occupied, the item is removed from
	/// the inventory, and the previously equipped item moves into the inventory only if it holds
	/// fewer than 6 entries; otherwise it returns false without swapping.
	/// </summary>
	public bool EquipItem(FieldItem item)
	{
		int equipSlot = (int)item.ItemData.itemType;
		if (equipments.equips.ContainsKey(equipSlot))
		{
			RemoveItem(item);
			if (inventory.FieldItems.Count >= 6)
			{
				return false;
			}
			AddItem(equipments.equips[equipSlot]);
			equipments.equips[equipSlot] = item;
		}
		else
		{
			RemoveItem(item);
			equipments.equips.Add(equipSlot, item);
		}
		UpdateEquipments(equipments);
		return true;
	}

	/// <summary>
	/// Fails when the slot is empty or the inventory already holds 6 entries. Otherwise it moves
	/// the equipped item into the inventory.
	/// </summary>
	public bool UnEquipItem(ItemType itemType)
	{
		int equipSlot = (int)itemType;
		if (!equipments.equips.ContainsKey(equipSlot))
		{
			return false;
		}
		if (inventory.FieldItems.Count >= 6)
		{
			return false;
		}
		FieldItem equipItem = equipments.GetEquipItem(itemType);
		equipments.RemoveEquipItem(equipSlot);
		AddItem(equipItem);
		UpdateEquipments(equipments);
		return true;
	}

	/// <summary>
	/// Checks only, with no state change. Equipables always pass. Food fails when the matching stat
	/// is full, ammo fails when the loaded quantity already reaches the loadable quantity, and
	/// other types pass.
	/// </summary>
	public bool CheckUseItem(FieldItem item)
	{
		if (item.ItemData.IsEquipable())
		{
			return true;
		}
		else
		{
			switch (item.ItemData.itemType)
			{
			case ItemType.HEALTH_FOOD:
				if (ability.health >= ability.maxHealth)
				{
					Ingame_Panel<Ingame_ItemPopup>.inst.Vibration(LocalizationDB.Dynamic("배불러서 더 먹을수 없어"));
					return false;
				}
				break;
			case ItemType.STAMINA_FOOD:
				if (ability.stamina >= ability.maxStamina)
				{
					Ingame_Panel<Ingame_ItemPopup>.inst.Vibration(LocalizationDB.Dynamic("목마르지 않아"));
					return false;
				}
				break;
			case ItemType.AMMO:
				if (equipments != null && equipments.LoadableProjectileQuantity() <= equipments.GetProjectileQuantity())
				{
					Ingame_Panel<Ingame_ItemPopup>.inst.Vibration(LocalizationDB.Dynamic("장전할 수 없어"));
					return false;
				}
				break;
			}
		}
		return true;
	}

	/// <summary>
	/// Health food restores a fixed 25 and resets a field cast to Idle. Stamina food adds the
	/// item's staminaContribution. Any other consumable logs an error and still returns true, as
	/// does the equip branch whatever EquipItem returns.
	/// </summary>
	public bool UseItem(FieldItem item)
	{
		if (item.ItemData.IsEquipable())
		{
			EquipItem(item);
		}
		else
		{
			switch (item.ItemData.itemType)
			{
			case ItemType.HEALTH_FOOD:
				if (ability.health >= ability.maxHealth)
				{
					Ingame_Panel<Ingame_ItemPopup>.inst.Vibration(LocalizationDB.Dynamic("배불러서 더 먹을수 없어"));
					return false;
				}
				if (Ingame.inst.game.gameStatus == GameContext.IngameStatus.FieldCasting)
				{
					Ingame.inst.game.gameStatus = GameContext.IngameStatus.Idle;
				}
				AddHealth(25f, 0f);
				SubItem(item.item);
				MonoBehaviourInstance<CastingUI>.inst.Close();
				break;
			case ItemType.STAMINA_FOOD:
				if (ability.stamina >= ability.maxStamina)
				{
					Ingame_Panel<Ingame_ItemPopup>.inst.Vibration(LocalizationDB.Dynamic("목마르지 않아"));
					return false;
				}
				AddStamina(item.ItemData.staminaContribution, 0f);
				SubItem(item.item);
				break;
			default:
				ArchLogger.Error("[PlayerContext] 소모 아이템이 아닙니다.");
				break;
			}
		}
		return true;
	}

	/// <summary>
	/// Capped at 6 entries. After adding, it scrolls the inventory rotator to the new item's slot.
	/// </summary>
	public bool AddItem(FieldItem item)
	{
		if (inventory.FieldItems.Count >= 6)
		{
			return false;
		}
		inventory.FieldItems.Add(item);
		UpdateInventory(inventory);
		MonoBehaviourInstance<InventoryRotate>.Instance.SetInventoryPosition(Ingame_Panel<Ingame_Basic>.inst.GetSelectItemNumber(item.item));
		return true;
	}

	/// <summary>
	/// Uses up one unit of the first entry with this code. Quantity 3 becomes 2, and an entry at
	/// quantity 1 or below is removed.
	/// </summary>
	public bool SubItem(int itemCode)
	{
		FieldItem fieldItem = inventory.Find(itemCode);
		if (fieldItem == null)
		{
			return false;
		}
		if (fieldItem.quantity <= 1)
		{
			RemoveItem(fieldItem);
		}
		else
		{
			fieldItem.quantity--;
			UpdateInventory(inventory);
		}
		return true;
	}

	/// <summary>
	/// Removes the first inventory entry with the same item code, not necessarily the instance
	/// passed in.
	/// </summary>
	public bool RemoveItem(FieldItem item)
	{
		if (inventory.FieldItems.Remove(inventory.Find(item.item)))
		{
			UpdateInventory(inventory);
			return true;
		}
		return false;
	}
}
