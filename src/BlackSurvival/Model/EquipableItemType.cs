/*
 * Equip slots whose values are out of declaration order; WEAPON is 8, as it is in ItemType.
 */
namespace BlackSurvival.Model
{
    public enum EquipableItemType
    {
        HEAD_PROTECTOR = 3,
        ARM_PROTECTOR = 1,
        CHEST_PROTECTOR = 2,
        LEG_PROTECTOR = 4,
        TRINKET = 5,
        WEAPON = 8
    }
}
