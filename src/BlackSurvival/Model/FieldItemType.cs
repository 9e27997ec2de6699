/*
 * Field item categories; WEAPON is 7 here but 8 in ItemType, so codes can't be cast between them.
 */
namespace BlackSurvival.Model
{
    public enum FieldItemType
    {
        NONE = 0,
        ARM_PROTECTOR = 1,
        CHEST_PROTECTOR = 2,
        HEAD_PROTECTOR = 3,
        LEG_PROTECTOR = 4,
        TRINKET = 5,
        FOOD = 6,
        WEAPON = 7,
        MISCELLANY = 8
    }
}
