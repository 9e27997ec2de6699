/*
 * Describes one item row deserialised from JSON with short property keys, plus helpers that turn
 * it into display text and walk its crafting tree. Names, descriptions and type names come from
 * LocalizationDB keys, and skill text comes from the skill table through skillId. Material links
 * are item codes resolved through GameDB.item. An item with both material codes non-zero counts as
 * craftable, and the tree walks recurse only through such items.
 */
using System.Collections.Generic;
using BlackSurvival.Model;
using Newtonsoft.Json;
using UnityEngine;

public class ItemData
{
    /// <summary>
    /// Short JSON keys map onto these read-only fields; Newtonsoft.Json can set readonly fields
    /// marked with JsonProperty when deserialising.
    /// </summary>
    [JsonProperty("cod")]
    public readonly int code;

    [JsonProperty("nam")]
    public readonly string name;

    [JsonProperty("ity")]
    public readonly ItemType itemType;

    [JsonProperty("ist")]
    public readonly ItemSubType itemSubType;

    [JsonProperty("igr")]
    public readonly ItemGrade itemGrade;

    [JsonProperty("wty")]
    public readonly WeaponType weaponType;

    [JsonProperty("lty")]
    public readonly LoadableType loadableType;

    [JsonProperty("lcp")]
    public readonly int loadingCapacity;

    [JsonProperty("ibq")]
    public readonly int initialBundleQty;

    [JsonProperty("rqt")]
    public readonly int randomQuantity;

    [JsonProperty("moq")]
    public readonly int maxInventorOverlapQty;

    [JsonProperty("bof")]
    public readonly float baseOffence;

    [JsonProperty("bdf")]
    public readonly float baseDefence;

    [JsonProperty("vsc")]
    public readonly float valueScore;

    [JsonProperty("stc")]
    public readonly float staminaContribution;

    [JsonProperty("sbt")]
    public readonly SupplyBoxType supplyBoxType;

    [JsonProperty("sbp")]
    public readonly float boxProbability;

    [JsonProperty("sid")]
    public readonly int skillId;

    [JsonProperty("mt1")]
    public readonly int material1;

    [JsonProperty("mt2")]
    public readonly int material2;

    [JsonProperty("prp")]
    public readonly List<ItemBaseStat> properties = new List<ItemBaseStat>();

    [JsonIgnore]
    public SkillData skillData
    {
        // An id of 0 means no skill and skips the lookup, so the skill helpers below return empty
        // strings.
        get { return skillId == 0 ? null : GameDB.skill.Find(skillId); }
    }

    public string GetItemName()
    {
        return LocalizationDB.Dynamic(name);
    }

    public string GetDicItemName()
    {
        return GetItemName();
    }

    public string GetItemDesc()
    {
        return LocalizationDB.Dynamic(string.Format("Item/Desc/{0}", code));
    }

    public string GetItemTypeName()
    {
        if (itemType == ItemType.WEAPON)
        {
            return weaponType.GetName();
        }

        // Weapons use their weapon type's name; other types use a localization key built from the
        // enum name.
        return LocalizationDB.Dynamic(string.Format("ItemType/Name/{0}", itemType));
    }

    public string GetGradeColor(bool withAlpha = true)
    {
        Color32 color;
        switch (itemGrade)
        {
            case ItemGrade.UNCOMMON:
                color = new Color32(88, 202, 88, 255);
                break;
            case ItemGrade.RARE:
                color = new Color32(61, 142, 255, 255);
                break;
            case ItemGrade.EPIC:
                color = new Color32(176, 98, 255, 255);
                break;
            case ItemGrade.LEGEND:
                color = new Color32(255, 204, 0, 255);
                break;
            default:
                color = new Color32(255, 255, 255, 255);
                break;
        }

        // Builds RGB hex text: UNCOMMON gives 58CA58, or 58CA58FF with alpha. Every grade here
        // uses alpha 255.
        string hex = string.Format("{0:X2}{1:X2}{2:X2}", color.r, color.g, color.b);
        return withAlpha ? hex + string.Format("{0:X2}", color.a) : hex;
    }

    public string GetItemColorName()
    {
        return string.Format("[{0}]{1}[-]", GetGradeColor(), GetItemName());
    }

    public string GetDicItemColorName()
    {
        return string.Format("[{0}]{1}[-]", GetGradeColor(), GetDicItemName());
    }

    public ItemBaseStat GetItemOption(ItemBaseAbility itemBaseAbility)
    {
        // Returns the first stat with that ability, or null when there is none or the list is
        // null.
        return properties == null ? null : properties.Find(x => x.baseAbility == itemBaseAbility);
    }

    public int GetNavigationPoint()
    {
        // Mathf.RoundToInt rounds .5 to the even integer, so a value of 12.5 gives 12 and 13.5
        // gives 14.
        return Mathf.RoundToInt(GetActivePoint());
    }

    public Texture2D GetIconTexture()
    {
        return GameDB.item.GetIconTexture(code);
    }

    public float GetActivePoint()
    {
        // Weapons report offence and every other type reports defence, so this gives a single
        // headline number for any item.
        return itemType == ItemType.WEAPON ? baseOffence : baseDefence;
    }

    public string GetCompletePoint()
    {
        // Only weapons and the five protector or trinket types have a point line; every other type
        // returns an empty string.
        switch (itemType)
        {
            case ItemType.WEAPON:
                return LocalizationDB.StringFormat("공격력 +{0}", baseOffence);
            case ItemType.HEAD_PROTECTOR:
            case ItemType.CHEST_PROTECTOR:
            case ItemType.ARM_PROTECTOR:
            case ItemType.LEG_PROTECTOR:
            case ItemType.TRINKET:
                return LocalizationDB.StringFormat("방어력 +{0}", baseDefence);
        }

        return string.Empty;
    }

    public string GetItemSkillName()
    {
        SkillData data = skillData;
        return data == null ? string.Empty : data.GetName();
    }

    public string GetItemSkillIcon()
    {
        SkillData data = skillData;
        return data == null ? string.Empty : data.GetIconSprite();
    }

    public string GetItemSkillDescAdd()
    {
        SkillData data = skillData;
        return data == null ? string.Empty : data.GetDescAdd();
    }

    public string GetItemSpecialtyDesc()
    {
        SkillData data = skillData;
        return data == null ? string.Empty : data.GetDesc();
    }

    public string GetItemSpecialtyCooltime()
    {
        SkillData data = skillData;
        return data == null ? string.Empty : data.getCooltimeDesc();
    }

    public string GetSupplyBoxName()
    {
        return LocalizationDB.Dynamic(string.Format("SupplyBoxType/Name/{0}", supplyBoxType));
    }

    public float GetProbabilityFromBox()
    {
        return boxProbability;
    }

    public int GetMaterial1()
    {
        return material1;
    }

    public int GetMaterial2()
    {
        return material2;
    }

    public ItemData GetMaterialData1()
    {
        return GameDB.item.Find(material1);
    }

    public ItemData GetMaterialData2()
    {
        return GameDB.item.Find(material2);
    }

    public bool IsExsitMaterial()
    {
        return material1 != 0 || material2 != 0;
    }

    /// <summary>
    /// Needs both codes non-zero, unlike IsExsitMaterial, which accepts either; the craft check and
    /// the tree walks use this stricter test.
    /// </summary>
    public bool IsHighRankItem()
    {
        return material1 != 0 && material2 != 0;
    }

    public List<ItemData> GetSynthesizableItems()
    {
        // Reverse lookup over every item, returning the items that list this code as either
        // material.
        return GameDB.item.itemData.FindAll(data => data.material1 == code || data.material2 == code);
    }

    public bool CheckMaterialInFieldItems(List<FieldItem> fieldItems)
    {
        if (!IsHighRankItem())
        {
            return false;
        }

        // Looks for material1 first; without it the item cannot be made, whatever else is present.
        int first = fieldItems.FindIndex(x => x.item == material1);
        if (first < 0)
        {
            return false;
        }

        // A recipe that uses the same item twice needs two of it: either the first stack holds at
        // least 2, or a second stack of that code appears later in the list.
        if (material1 == material2)
        {
            return fieldItems[first].quantity >= 2 || fieldItems.FindIndex(first + 1, x => x.item == material2) >= 0;
        }

        return fieldItems.Exists(x => x.item == material2);
    }

    /// <summary>
    /// Unlike the tree navigator's recipe, this list leaves out the item itself and expands
    /// materials regardless of ownership. It also sets targetItem to this root item on every entry
    /// rather than to the direct parent.
    /// </summary>
    public List<NavigatorMaterialData> GetTotalMaterials()
    {
        List<NavigatorMaterialData> materials = new List<NavigatorMaterialData>();
        CollectMaterials(this, 1, materials);
        return materials;
    }

    /// <summary>
    /// Depth first, left before right: each material is added at treeGrade and then expanded at
    /// treeGrade + 1, so the materials of A appear right after A.
    /// </summary>
    private void CollectMaterials(ItemData target, int treeGrade, List<NavigatorMaterialData> materials)
    {
        if (!target.IsHighRankItem())
        {
            return;
        }

        ItemData left = target.GetMaterialData1();
        ItemData right = target.GetMaterialData2();

        if (left != null)
        {
            materials.Add(new NavigatorMaterialData { targetItem = this, item = left, TreeGrade = treeGrade, isLeft = true });
            CollectMaterials(left, treeGrade + 1, materials);
        }

        if (right != null)
        {
            materials.Add(new NavigatorMaterialData { targetItem = this, item = right, TreeGrade = treeGrade, isLeft = false });
            CollectMaterials(right, treeGrade + 1, materials);
        }
    }

    public bool IsEquipable()
    {
        return itemType.IsEquipable();
    }

    public bool IsFoodItem()
    {
        return itemType == ItemType.HEALTH_FOOD || itemType == ItemType.STAMINA_FOOD;
    }

    public bool IsAlcoholItem()
    {
        return itemSubType == ItemSubType.STAMINA_FOOD_ALCOHOL;
    }

    public bool IsStackableItem()
    {
        // Stackable means more than one can share an inventory slot; a limit of 0 or 1 is not
        // stackable.
        return maxInventorOverlapQty > 1;
    }

    public bool IsLoadableItem()
    {
        return itemType == ItemType.AMMO && loadableType != LoadableType.NONE;
    }

    public bool IsMagazineItem()
    {
        return itemType == ItemType.TRINKET && loadableType == LoadableType.BULLET;
    }

    public bool IsQuiverItem()
    {
        return itemType == ItemType.TRINKET && loadableType == LoadableType.ARROW;
    }

    public bool IsProjectileWeapon()
    {
        return itemType == ItemType.WEAPON && (weaponType == WeaponType.GUN || weaponType == WeaponType.BOW || weaponType == WeaponType.THROW);
    }
}
