// Stand-in for the Unibill in-app purchase plugin: items come from the inventory, no store answers, so nothing is ever paid.
using System;
using System.Collections.Generic;
using System.Text.Json;
using Unibill;
using UnityEngine;

public enum UnibillState
{
	SUCCESS,
	SUCCESS_WITH_ERRORS,
	CRITICAL_ERROR
}

public enum PurchaseType
{
	Consumable,
	NonConsumable,
	Subscription
}

public enum PurchaseFailureReason
{
	ITEM_UNAVAILABLE
}

public class PurchasableItem
{
	internal PurchasableItem(string id, string name, string description, PurchaseType purchaseType)
	{
		Id = id;
		LocalId = id;
		this.name = name;
		PurchaseType = purchaseType;
		localizedTitle = name;
		localizedDescription = description;
		localizedPriceString = string.Empty;
		isoCurrencySymbol = string.Empty;
	}

	public string Id { get; private set; }

	public string LocalId { get; private set; }

	public string name { get; private set; }

	public PurchaseType PurchaseType { get; private set; }

	public bool AvailableToPurchase { get; private set; }

	public string localizedTitle { get; private set; }

	public string localizedDescription { get; private set; }

	public decimal localizedPrice { get; private set; }

	public string localizedPriceString { get; private set; }

	public string isoCurrencySymbol { get; private set; }

	public decimal priceInLocalCurrency { get; private set; }
}

public class PurchaseEvent
{
	internal PurchaseEvent(PurchasableItem purchasedItem, string receipt, string transactionId)
	{
		PurchasedItem = purchasedItem;
		Receipt = receipt;
		TransactionId = transactionId;
	}

	public PurchasableItem PurchasedItem { get; private set; }

	public string Receipt { get; private set; }

	public string TransactionId { get; private set; }
}

public static class Unibiller
{
	private const string InventoryPath = "unibillInventory.json";

	private static PurchasableItem[] items = new PurchasableItem[0];
	private static readonly Dictionary<string, int> purchaseCounts = new Dictionary<string, int>();

	public static Action<UnibillState> onBillerReady;
	public static Action<PurchaseEvent> onPurchaseCompleteEvent;
	public static Action<PurchasableItem> onPurchaseDeferred;
	public static Action<PurchaseFailedEvent> onPurchaseFailed;
	public static Action<bool> onTransactionsRestored;

	public static bool Initialised { get; private set; }

	public static PurchasableItem[] AllPurchasableItems
	{
		get { return (PurchasableItem[])items.Clone(); }
	}

	public static UnibillError[] Errors
	{
		get { return new UnibillError[0]; }
	}

	/// <summary>
	/// Reports SUCCESS using only the bundled inventory file, whereas Unibill first asks the
	/// platform store for the items and their prices.
	/// </summary>
	public static void Initialise()
	{
		TextAsset inventory = Resources.Load<TextAsset>(InventoryPath);
		items = ReadInventory(inventory == null ? string.Empty : inventory.text);
		Initialised = true;
		Debug.Log("[Unibiller] initialised with " + items.Length + " items; no store is connected");
		if (onBillerReady != null)
		{
			onBillerReady(UnibillState.SUCCESS);
		}
	}

	/// <summary>
	/// Every purchase fails at once with ITEM_UNAVAILABLE, whereas Unibill hands the purchase to
	/// the platform store and reports its outcome.
	/// </summary>
	public static void initiatePurchase(PurchasableItem item, string developerPayload = "")
	{
		Debug.Log("[Unibiller] purchase of " + (item == null ? "null" : item.Id) + " failed: no store is connected");
		if (onPurchaseFailed != null)
		{
			onPurchaseFailed(new PurchaseFailedEvent(item, PurchaseFailureReason.ITEM_UNAVAILABLE, "No store is available to purchase this item."));
		}
	}

	/// <summary>
	/// Always reports false without contacting any store, whereas Unibill asks the store to restore
	/// earlier purchases.
	/// </summary>
	public static void restoreTransactions()
	{
		Debug.Log("[Unibiller] restoreTransactions: no store is connected, nothing restored");
		if (onTransactionsRestored != null)
		{
			onTransactionsRestored(false);
		}
	}

	/// <summary>
	/// Nothing in this stub writes purchaseCounts, so this gives 0 for every item, while Unibill
	/// counts completed purchases.
	/// </summary>
	public static int GetPurchaseCount(PurchasableItem item)
	{
		int count;
		purchaseCounts.TryGetValue(item.Id, out count);
		return count;
	}

	private static PurchasableItem[] ReadInventory(string json)
	{
		List<PurchasableItem> list = new List<PurchasableItem>();
		if (string.IsNullOrWhiteSpace(json))
		{
			return list.ToArray();
		}
		using (JsonDocument document = JsonDocument.Parse(json))
		{
			JsonElement purchasableItems;
			if (document.RootElement.ValueKind != JsonValueKind.Object || !document.RootElement.TryGetProperty("purchasableItems", out purchasableItems) || purchasableItems.ValueKind != JsonValueKind.Object)
			{
				return list.ToArray();
			}
			foreach (JsonProperty entry in purchasableItems.EnumerateObject())
			{
				JsonElement item = entry.Value;
				PurchaseType type = PurchaseType.Consumable;
				string typeName = ReadString(item, "@purchaseType");
				if (typeName != null)
				{
					Enum.TryParse(typeName, true, out type);
				}
				list.Add(new PurchasableItem(ReadString(item, "@id") ?? entry.Name, ReadString(item, "name") ?? entry.Name, ReadString(item, "description") ?? string.Empty, type));
			}
		}
		return list.ToArray();
	}

	private static string ReadString(JsonElement element, string property)
	{
		JsonElement value;
		if (element.ValueKind == JsonValueKind.Object && element.TryGetProperty(property, out value) && value.ValueKind == JsonValueKind.String)
		{
			return value.GetString();
		}
		return null;
	}
}

namespace Unibill
{
	public class PurchaseFailedEvent
	{
		internal PurchaseFailedEvent(PurchasableItem purchasedItem, PurchaseFailureReason reason, string message)
		{
			PurchasedItem = purchasedItem;
			Reason = reason;
			Message = message;
		}

		public PurchasableItem PurchasedItem { get; private set; }

		public PurchaseFailureReason Reason { get; private set; }

		public string Message { get; private set; }
	}
}
