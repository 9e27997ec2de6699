/*
 * Kinds of shop goods with explicit values 1 to 19; no member is 0, so a default GoodsType value
 * matches no named kind.
 */
namespace BlackSurvival.Model
{
    public enum GoodsType
    {
        ASSET = 1,
        CHARACTER = 2,
        CHARACTER_MAXGRADE = 3,
        CHARACTER_SKIN = 4,
        LIVE2D_SKIN = 5,
        LIVE2D_SKIN_TICKET = 6,
        POTENTIAL_SKILL = 7,
        TICKET = 8,
        BOOSTER = 9,
        BOOSTER_DURATION = 10,
        SUPPLY_BOX = 11,
        MEMBERSHIP = 12,
        INSTANT = 13,
        PACK = 14,
        ROULETTE = 15,
        FURNITURE = 16,
        BACKGROUND = 17,
        ANNOUNCE = 18,
        LANTERN = 19,
    }
}
