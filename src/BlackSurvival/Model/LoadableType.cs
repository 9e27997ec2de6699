/*
 * Ammo kinds with implicit values: NONE is 0, BULLET is 1 and ARROW is 2.
 */
namespace BlackSurvival.Model
{
    public enum LoadableType
    {
        NONE,
        BULLET,
        ARROW,
    }
}
