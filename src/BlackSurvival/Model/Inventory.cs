/*
 * Holds the player's carried items with a slot capacity and answers lookups over them: whether an
 * item is held, whether a stack has room, how much ammo a weapon has, and which items can be
 * crafted. The crafting queries first merge the bag with any equipment into one list, then ask
 * item data for recipes. The add check passes on either a free slot or room in existing stacks.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using BlackSurvival.Model;
using Newtonsoft.Json;


namespace BlackSurvival.Model
{
	public class Inventory
	{
		
		[JsonProperty("cpc")]
		public int capacity;
		[JsonProperty("fos")]
		public List<FieldItem> FieldItems;
		
		public Inventory()
		{
			FieldItems = new List<FieldItem>();
		}

		/// <summary>
		/// Matches on the item code, so any stack of that item counts; the string overload matches
		/// one specific field item by its field item code.
		/// </summary>
		public bool HaveItem(int itemCode)
		{
			return FieldItems.Find (target => target.item == itemCode) != null; 
		}

		public bool HaveItem(string fieldItemCode)
		{
			return FieldItems.Find (target => target.fieldItemCode == fieldItemCode) != null;
		}

		/// <summary>
		/// Returns a new list, so callers can change it without touching FieldItems; equal entries
		/// are added once, and a null FieldItems gives an empty list.
		/// </summary>
		public List<FieldItem> GetAllItems()
		{
			var fieldItemClone = new List<FieldItem>();
			if( FieldItems != null)
			{
				for( int i=0; i<FieldItems.Count; i++)
				{
					if( fieldItemClone.Contains(FieldItems[i])== false)
					{
						fieldItemClone.Add(FieldItems[i]);
					}
				}
			}
			return fieldItemClone;
		}

		public FieldItem Find(int itemCode)
		{
			return FieldItems.Find(target => target.item == itemCode);
		}

		/// <summary>
		/// Returns the first stack of this item that is still below the item's max overlap
		/// quantity, or null when GameDB has no such item or every stack is full.
		/// </summary>
		public FieldItem FindAvailableItem(int itemCode)
		{
			var itemData = GameDB.item.Find(itemCode);
			if (itemData == null)
			{
				return null;
			}

			return FieldItems.Find(target => target.item == itemCode && target.quantity < itemData.maxInventorOverlapQty );
		}

		/// <summary>
		/// Guns take bullets and bows take arrows; any other weapon type gets null, and only the
		/// first matching ammo stack is returned.
		/// </summary>
		public FieldItem FindProjectileItem(WeaponType weaponType)
		{
			if(weaponType == WeaponType.GUN)
			{
				return FieldItems.Find (target => target.ItemData.itemType == ItemType.AMMO && target.ItemData.loadableType == LoadableType.BULLET );
			}
			else if(weaponType == WeaponType.BOW )
			{
				return FieldItems.Find (target => target.ItemData.itemType == ItemType.AMMO && target.ItemData.loadableType == LoadableType.ARROW );
			}
			return null;
		}
		
		/// <summary>
		/// Sums every matching ammo stack: bullet stacks of 30 and 12 give 42 for GUN, while weapon
		/// types other than gun and bow return 0.
		/// </summary>
		public int GetProjectileQuantity(WeaponType weaponType)
		{
			int count = 0;
			List<FieldItem> fieldItems = null;
			if(weaponType == WeaponType.GUN)
			{
				fieldItems = FieldItems.FindAll (target => target.ItemData.itemType == ItemType.AMMO && target.ItemData.loadableType == LoadableType.BULLET );
			}
			else if (weaponType == WeaponType.BOW)
			{
				fieldItems = FieldItems.FindAll (target => target.ItemData.itemType == ItemType.AMMO && target.ItemData.loadableType == LoadableType.ARROW );
			}
			
			if(fieldItems != null)
			{
				for (int i = 0; i < fieldItems.Count; i++)
				{
					count += fieldItems[i].quantity;
				}
			}
			return count;
		}

		/// <summary>
		/// Builds a new list, so adding equipment never grows FieldItems.
		/// </summary>
		private List<FieldItem> packageBelongings(List<FieldItem> equipments)
		{
			var belongings = new List<FieldItem>();
			belongings.AddRange(FieldItems);
			if (equipments != null)
			{
				belongings.AddRange(equipments);
			}
				
			return belongings;
		}

		/// <summary>
		/// Lists each item that any belonging can be combined into, once, without checking that all
		/// materials are present.
		/// </summary>
		private List<ItemData> GetSynthesizableCandidatesInternal(List<FieldItem> belongings)
		{
			var candidates = new List<ItemData>();
			for (int i = 0; i < belongings.Count; i++)
			{
				var item = belongings[i].ItemData;
				var mientoItemList = item.GetSynthesizableItems();
				for (int ii = 0; ii < mientoItemList.Count; ii++)
				{ 
					if (candidates.Contains(mientoItemList[ii]) == false)
					{
						candidates.Add(mientoItemList[ii]);
					}
				}
			}
			
			return candidates;
		}

		public List<ItemData> GetSynthesizableCandidates(List<FieldItem> equipments = null)
		{
			var belongings = packageBelongings(equipments);
			return GetSynthesizableCandidatesInternal(belongings);
		}

		/// <summary>
		/// Keeps only the candidates whose materials are all found among the same merged
		/// belongings, so equipped items count as materials.
		/// </summary>
		public List<ItemData> GetSynthesizableItems(List<FieldItem> equipments = null)
		{
			var belongings = packageBelongings(equipments);
			var candidates = GetSynthesizableCandidatesInternal(belongings);
			var synthesizable = new List<ItemData>();
			for (int i = 0; i < candidates.Count; i++)
			{
				if (candidates[i].CheckMaterialInFieldItems(belongings) == true)
				{
					synthesizable.Add(candidates[i]);
				}
			}
			
			return synthesizable;
		}

		public bool IsAddableItem(FieldItem item)
		{
			if (hasEmptyInven() || IsStackableItem(item) == true)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// A null list counts as having room; otherwise a slot is free while the count is below
		/// capacity, so capacity 0 never has room.
		/// </summary>
		public bool hasEmptyInven()
		{
			if (FieldItems == null)
			{
				return true;
			}
			return (capacity > this.FieldItems.Count );
		}

		/// <summary>
		/// With one held stack, the two amounts added together must not exceed the max. With
		/// several stacks, the room left in all of them is added up: for max 10 and stacks of 7 and
		/// 9 the room is 3 + 1 = 4, so 4 passes and 5 fails. When no stack of the item is held, the
		/// result is false.
		/// </summary>
		private bool IsStackableItem(FieldItem fieldItem)
		{
			var possessions = new List<FieldItem>();
			
			foreach (var i in FieldItems)
			{
				if (i.item == fieldItem.item)
				{
					possessions.Add(i);
				}
			}
			
			if (possessions.Count > 0)
			{
				var maxItemQuantity = fieldItem.ItemData.maxInventorOverlapQty;
				var acqItemQuantity = fieldItem.quantity;
				
				if (possessions.Count == 1)
				{
					var target = possessions[0];
					var possessedItemQuantity = target.quantity;
					if (possessedItemQuantity + acqItemQuantity <= maxItemQuantity)
					{
						return true;
					}
				}
				else
				{
					int remainingCount = 0;
					foreach (var i in possessions)
					{
						remainingCount += maxItemQuantity - i.quantity;
					}

					if (acqItemQuantity <= remainingCount)
					{
						return true;
					}
				}
			}
			return false;
		}

	}

	/// <summary>
	/// Server record linking one mail to its attached goods.
	/// </summary>
	public class MailAttachment
	{
		[JsonProperty("man")]
		public long mailAttachmentNum;

		[JsonProperty("mnm")]
		public long mailNum;

		[JsonProperty("gs")]
		public Goods goods;

		public MailAttachment()
		{
		}
	}

}
