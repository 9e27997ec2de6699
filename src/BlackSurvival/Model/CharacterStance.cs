/*
 * Stance codes with implicit values; NONE is 0 and SEARCH is 4.
 */
namespace BlackSurvival.Model
{
    public enum CharacterStance
    {
        NONE,
        NORMAL,
        ATTACK,
        HIDE,
        SEARCH
    }
}
