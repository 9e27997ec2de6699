/*
 * Casting kinds with implicit values 0 to 9, so inserting or reordering members shifts their
 * codes.
 */
namespace BlackSurvival.Model
{
    public enum CastingType
    {
        NONE,
        DURATION_POTENTIAL,
        BANDAGE,
        HP_CURE,
        ST_CURE,
        BULLET_LOAD,
        ARROW_LOAD,
        USE_ITEM,
        TRAP,
        USE_ITEM_SKILL,
        SMUGGLING
    }
}
