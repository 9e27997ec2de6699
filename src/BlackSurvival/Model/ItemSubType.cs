/*
 * Item sub-kinds; 7001 starts with 7, the ItemType value of STAMINA_FOOD.
 */
namespace BlackSurvival.Model
{
    public enum ItemSubType
    {
        NONE = 0,
        STAMINA_FOOD_ALCOHOL = 7001
    }
}
