/*
 * Holds the item and item-option tables, either built empty or taken from a deserialised Model
 * whose JSON keys are item and option. Lookups are linear scans over these lists. Single lookups
 * return the first match or null, and list queries return new lists.
 */
using System.Collections.Generic;
using BlackSurvival.Model;
using Newtonsoft.Json;
using UnityEngine;

public class ItemDB
{
    public readonly List<ItemData> itemData;

    public readonly List<ItemOptionData> optionData;

    public ItemDB()
    {
        itemData = new List<ItemData>();
        optionData = new List<ItemOptionData>();
    }

    public ItemDB(Model model)
    {
        // Missing tables in the model become empty lists, so the lookups below never scan a null
        // list.
        itemData = model.itemData ?? new List<ItemData>();
        optionData = model.optionData ?? new List<ItemOptionData>();
    }

    public ItemData Find(int code)
    {
        return itemData.Find(data => data.code == code);
    }

    public List<ItemData> FindItemsByTypes(ItemType itemType, WeaponType weaponType)
    {
        // A weapon type takes priority over the item type and restricts results to weapons; with
        // both NONE, a copy of the full list is returned.
        if (weaponType != WeaponType.NONE)
        {
            return itemData.FindAll(data => data.itemType == ItemType.WEAPON && data.weaponType == weaponType);
        }

        if (itemType != ItemType.NONE)
        {
            return itemData.FindAll(data => data.itemType == itemType);
        }

        return new List<ItemData>(itemData);
    }

    public IEnumerable<ItemData> FindLoadableItem(LoadableType loadableType)
    {
        return itemData.FindAll(data => data.itemType == ItemType.AMMO && data.loadableType == loadableType);
    }

    public ItemOptionData FindOption(ItemBaseAbility itemBaseAbility)
    {
        return optionData.Find(data => data.itemBaseAbility == itemBaseAbility);
    }

    public string GetItemName(int code)
    {
        ItemData data = Find(code);
        if (data == null)
        {
            return string.Empty;
        }

        return data.GetItemName();
    }

    public Texture2D GetIconTexture(int code)
    {
        // Icons are loaded from the ItemIcon asset bundle by the code's decimal text, without
        // checking that the code exists in the table.
        return SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadFrom<Texture2D>("ItemIcon", code.ToString());
    }

    public class Model
    {
        [JsonProperty("item")]
        public List<ItemData> itemData;

        [JsonProperty("option")]
        public List<ItemOptionData> optionData;
    }
}
