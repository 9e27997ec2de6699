/*
 * Item categories whose first five codes match FieldItemType; code 11 is unused, so the values
 * jump from AMMO at 10 to TRAP at 12.
 */
namespace BlackSurvival.Model
{
    public enum ItemType
    {
        NONE = 0,
        ARM_PROTECTOR = 1,
        CHEST_PROTECTOR = 2,
        HEAD_PROTECTOR = 3,
        LEG_PROTECTOR = 4,
        TRINKET = 5,
        HEALTH_FOOD = 6,
        STAMINA_FOOD = 7,
        WEAPON = 8,
        ENHANCEMENT = 9,
        AMMO = 10,
        TRAP = 12,
        MATERIAL = 13,
        SPECIAL = 14,
    }
}
