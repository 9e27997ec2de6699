/*
 * Game info codes grouped by their tens digit: 1x item drops, 2x monster events, 3x mastery and
 * level.
 */
namespace BlackSurvival.Model
{
    [System.Serializable]
    public enum GameInfoType
    {
        NONE = 0,
        RANDOM_ITEM_DROP = 11,
        MONSTER_APPEAR = 21,
        MONSTER_DEAD = 22,
        MONSTER_REGEN = 23,
        MASTERY_ARRIVE = 31,
        ARRIVE_LEVEL = 32
    }
}
