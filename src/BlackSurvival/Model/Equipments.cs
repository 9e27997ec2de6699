/*
 * Holds a character's equipped gear as FieldItem values keyed by the int value of their ItemType
 * slot, read from the JSON keys itc and eqp. Every slot lookup goes through GetEquipItem. The
 * ammunition, weapon type, navigation and silencer queries build on it, reading the WEAPON slot
 * and, for guns and bows, the TRINKET slot. Lookups by item code scan the copy of the values that
 * GetAllItems makes. GetEquipItem and GetAllItems treat a null map as empty.
 */
namespace BlackSurvival.Model
{
    using Newtonsoft.Json;
    using System.Collections.Generic;

    public class Equipments
	{
        [JsonProperty(PropertyName = "itc")]
        public int itemCount;

        /// <summary>
        /// Keyed by (int)ItemType, so each slot holds at most one item. The constructor starts it
        /// empty, but deserialization can replace it. HaveItem and the count methods read it
        /// directly, while GetEquipItem and GetAllItems check it for null first.
        /// </summary>
        [JsonProperty(PropertyName = "eqp")]
        public Dictionary<int, FieldItem> equips;

		FieldItem pTrinketItem;

		FieldItem pItem;
		
		static System.Predicate<int> bam;

		public Equipments()
		{
            this.equips = new Dictionary<int, FieldItem>();
        }

		/// <summary>
		/// Matches on FieldItem.item, as FindFieldItem does, while Find below compares
		/// ItemData.code.
		/// </summary>
		public bool HaveItem(int item)
		{
			foreach (FieldItem equipmentItem in this.equips.Values)
			{
				if (equipmentItem.item == item)
					return true;
			}
			return false;
		}
		
        public FieldItem Find(int itemCode)
        {
            return GetAllItems().Find((fieldItem) => fieldItem.ItemData.code == itemCode);
        }

        /// <summary>
        /// Gives the most rounds the equipped weapon can hold. A gun uses its loadingCapacity plus
        /// the trinket's if the trinket is a magazine. A bow uses its own plus the trinket's if the
        /// trinket is a quiver. No weapon or any other type gives 0. For example, a gun with
        /// capacity 6 and a magazine trinket with capacity 10 gives 16, but the same trinket on a
        /// bow adds nothing.
        /// </summary>
        public int LoadableProjectileQuantity()
        {
			FieldItem weaponItem = GetEquipItem(ItemType.WEAPON);
            if (weaponItem == null)
				return 0;
			
			WeaponType weaponType = weaponItem.ItemData.weaponType;
			if (weaponType == WeaponType.GUN)
			{
				int result = weaponItem.ItemData.loadingCapacity;

				FieldItem trinketItem = GetEquipItem(ItemType.TRINKET);
				if (trinketItem != null)
					if (trinketItem.ItemData.IsMagazineItem())
						result += trinketItem.ItemData.loadingCapacity;

				return result;
			}
			else if (weaponType == WeaponType.BOW)
			{
				int result = weaponItem.ItemData.loadingCapacity;

				FieldItem trinketItem = GetEquipItem(ItemType.TRINKET);
				if (trinketItem != null)
					if (trinketItem.ItemData.IsQuiverItem())
						result += trinketItem.ItemData.loadingCapacity;

				return result;
			}

            return 0;
		}

        /// <summary>
        /// Gives the current rounds, built the same way as LoadableProjectileQuantity but from
        /// loadingQuantity, so the two form a loaded/maximum pair for guns and bows. A thrown
        /// weapon reports its stack quantity with no trinket added. Other types or no weapon give
        /// 0.
        /// </summary>
        public int GetProjectileQuantity()
        { 
			FieldItem weaponItem = GetEquipItem(ItemType.WEAPON);
            if (weaponItem == null)
				return 0;
			
			WeaponType weaponType = weaponItem.ItemData.weaponType;
			if (weaponType == WeaponType.GUN)
			{
				int result = weaponItem.loadingQuantity;

				FieldItem trinketItem = GetEquipItem(ItemType.TRINKET);
				if (trinketItem != null)
				{
	                if (trinketItem.ItemData.IsMagazineItem())
	                {
	                    ArchLogger.Debug("총 장착 :(" + trinketItem.ItemData.IsMagazineItem() + ")" + trinketItem.ItemData.loadableType.ToString() + " / 수량" + trinketItem.loadingQuantity);
	                    result += trinketItem.loadingQuantity;
	                }
                }

				return result;
			}
			else if (weaponType == WeaponType.BOW)
			{
				int result = weaponItem.loadingQuantity;

				FieldItem trinketItem = GetEquipItem(ItemType.TRINKET);
				if (trinketItem != null)
				{
	                if (trinketItem.ItemData.IsQuiverItem())
	                {
	                    ArchLogger.Debug("활 장착 :(" + trinketItem.ItemData.IsMagazineItem() + ")" + trinketItem.ItemData.loadableType.ToString() + " / 수량" + trinketItem.loadingQuantity);
	                    result += trinketItem.loadingQuantity;
	                }
                }

				return result;
			}
			else if (weaponType == WeaponType.THROW)
			{
				return weaponItem.quantity;
			}

			return 0;
        }



        /// <summary>
        /// Takes the int value of an ItemType slot. Removing an empty slot changes nothing.
        /// </summary>
        public void RemoveEquipItem(int itemType)
        {
            this.equips.Remove(itemType);
        }

        /// <summary>
        /// Returns null both when the slot is empty and when equips itself is null.
        /// </summary>
        public FieldItem GetEquipItem(ItemType _Type)
        {
            if (this.equips != null)
            {
                if (this.equips.ContainsKey((int)_Type) == true)
                    return this.equips[(int)_Type];
                else
                    return null;
            }
            return null;
        }

        /// <summary>
        /// Builds a new list on every call, so callers can change it without touching the equipped
        /// items.
        /// </summary>
        public List<FieldItem> GetAllItems()
        {
            if (this.equips != null)
                return new List<FieldItem>(this.equips.Values);
            return new List<FieldItem>();
        }

        public FieldItem FindFieldItem(int itemCode)
        {
            return GetAllItems().Find((fieldItem) => fieldItem.item == itemCode);
        }

        public bool IsEquip(int itemCode)
        {
            return (FindFieldItem(itemCode) != null);
        }

        /// <summary>
        /// Returns the matched item's fieldItemCode, or an empty string when nothing equipped has
        /// that item code.
        /// </summary>
        public string GetFieldItemCode(int itemCode)
        {
            FieldItem fieldItem = FindFieldItem(itemCode);
            if (fieldItem != null)
                return fieldItem.fieldItemCode;
            return string.Empty;
        }
        
        /// <summary>
        /// 장착한 아이템의 전체 개수
        /// </summary>
        public int GetEquipedCount()
        {
            return this.equips.Count;
        }

        /// <summary>
        /// 장착한 아이템중 해당 등급 이상의 아이템의 개수 반환
        /// </summary>
        public int GetOverGradeEquipedCount(ItemGrade targetGrade)
        {
            int overGradeItemCount = 0;

            foreach(FieldItem fitem in this.equips.Values)
            {
                // Compares enum values, so the count includes the target grade and every grade
                // with a larger value.
                if(fitem.ItemData.itemGrade >= targetGrade)
                {
                    overGradeItemCount++;
                }
            }

            return overGradeItemCount;
        }

		/// <summary>
		/// With no weapon equipped, the character is treated as fighting with PUNCH.
		/// </summary>
		public WeaponType GetEquipedWeaponType()
		{
			FieldItem equipedItem = GetEquipItem(ItemType.WEAPON);
			if (equipedItem == null)
				return WeaponType.PUNCH;
			
			return equipedItem.ItemData.weaponType;
		}
        
        /// <summary>
        /// Gives 0 for an empty slot and otherwise the item data's navigation point.
        /// </summary>
        public int GetEquipedNavigationPoint(ItemType itemType)
        {
            FieldItem equipedItem = GetEquipItem(itemType);
            if (equipedItem == null)
                return 0;

            return equipedItem.ItemData.GetNavigationPoint();
        }

        public bool IsWeaponAlmostBroken()
        {
            FieldItem weapon = GetEquipItem(ItemType.WEAPON);
            if (weapon == null)
                return false;

            return weapon.weaponAlmostBroken;
        }

		/// <summary>
		/// Gives false when there is no weapon or when attachedItem is null or empty. Otherwise it
		/// is true only if itemCode is in that list.
		/// </summary>
		public bool IsAttachedItemToWeapon(int itemCode)
		{
			FieldItem weapon = GetEquipItem(ItemType.WEAPON);
			if (weapon == null)
				return false;
			
			if (weapon.attachedItem != null && weapon.attachedItem.Count > 0)
				if (weapon.attachedItem.Exists(x => x == itemCode))
					return true;
			
			return false;
		}
		
		/// <summary>
		/// Answers only when the weapon's useSilencer flag is set. A null attachment list then
		/// counts as true, after a warning. Item codes 53012 and 53001 are both answered by whether
		/// 53001 is attached. Any other code, a weapon without the flag, or no weapon gives false.
		/// </summary>
		public bool UseSilencer(int itemCode)
		{
			FieldItem weapon = GetEquipItem(ItemType.WEAPON);
			if (weapon == null)
				return false;
			
			if (weapon.useSilencer)
			{
				if (weapon.attachedItem == null)
				{
					ArchLogger.Warning("소음기 장착여부는 True로 오나 attachItem 리스트는 Null입니다");
					return true;
				}

				if (itemCode == 53012 || itemCode == 53001)
					return weapon.attachedItem.Exists(x => x == 53001);
			}

			return false;
		}
		
		/// <summary>
		/// Only guns count. This checks the weapon type, not whether a silencer is attached.
		/// </summary>
		public bool IsUsableSilencer()
		{
			FieldItem weapon = GetEquipItem(ItemType.WEAPON);
			if (weapon == null)
				return false;
			
			if (weapon.ItemData.weaponType == WeaponType.GUN)
				return true;

			return false;
		}
	}//class Equipments
}
