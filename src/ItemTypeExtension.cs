/*
 * Maps ItemType values to equipment slots and navigator UI names. IsEquipable and
 * GetEquipSlotNumber cover the same six types, so an equipable type has a slot from 0 to 5 and any
 * other type gets -1. GetNavigatorObejctName builds its name from the category that
 * GetNavigatorCategoryIndex picks.
 */
using BlackSurvival.Model;

public static class ItemTypeExtension
{
    public static bool IsEquipable(this ItemType itemType)
    {
        switch (itemType)
        {
            case ItemType.WEAPON:
            case ItemType.HEAD_PROTECTOR:
            case ItemType.CHEST_PROTECTOR:
            case ItemType.ARM_PROTECTOR:
            case ItemType.LEG_PROTECTOR:
            case ItemType.TRINKET:
                return true;
        }

        return false;
    }

    public static int GetEquipSlotNumber(this ItemType itemType)
    {
        switch (itemType)
        {
            case ItemType.WEAPON:
                return 0;
            case ItemType.HEAD_PROTECTOR:
                return 1;
            case ItemType.CHEST_PROTECTOR:
                return 2;
            case ItemType.ARM_PROTECTOR:
                return 3;
            case ItemType.LEG_PROTECTOR:
                return 4;
            case ItemType.TRINKET:
                return 5;
        }

        // Non-equipable types such as TRAP or HEALTH_FOOD get -1, so callers must check for it
        // before using the value as a slot index.
        return -1;
    }

    /// <summary>
    /// Not an extension method, unlike the two above. The categories are 0 for weapons and traps, 1
    /// for armor and trinkets, 2 for foods and 3 for every other type.
    /// </summary>
    public static int GetNavigatorCategoryIndex(ItemType itemType)
    {
        switch (itemType)
        {
            case ItemType.WEAPON:
            case ItemType.TRAP:
                return 0;
            case ItemType.HEAD_PROTECTOR:
            case ItemType.CHEST_PROTECTOR:
            case ItemType.ARM_PROTECTOR:
            case ItemType.LEG_PROTECTOR:
            case ItemType.TRINKET:
                return 1;
            case ItemType.HEALTH_FOOD:
            case ItemType.STAMINA_FOOD:
                return 2;
        }

        return 3;
    }

    public static string GetNavigatorObejctName(ItemType itemType, WeaponType weaponType)
    {
        switch (GetNavigatorCategoryIndex(itemType))
        {
            case 0:
                // A weapon is named by its WeaponType number and a trap by its own ItemType
                // number, e.g. a WEAPON whose weaponType casts to 3 gives "Check_Weapon_3".
                // weaponType is ignored for every other type.
                return itemType == ItemType.WEAPON
                    ? string.Format("Check_Weapon_{0}", (int)weaponType)
                    : string.Format("Check_Weapon_{0}", (int)itemType);
            case 1:
                return string.Format("Check_Armor_{0}", (int)itemType);
            case 2:
                return string.Format("Check_Food_{0}", (int)itemType);
        }

        return string.Format("Check_Miscellany_{0}", (int)itemType);
    }
}
