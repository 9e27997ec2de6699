/*
 * Item rarity grades ordered from COMMON at 1 to LEGEND at 5, so a higher value means rarer.
 */
namespace BlackSurvival.Model
{
    public enum ItemGrade
    {
        NONE = 0,
        COMMON = 1,
        UNCOMMON = 2,
        RARE = 3,
        EPIC = 4,
        LEGEND = 5,
        CLASS_F = COMMON,
        MIDDLE = UNCOMMON,
    }
}
