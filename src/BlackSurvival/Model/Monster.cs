/*
 * Monster kinds 1 to 9, with the same names and values as MonsterClass.
 */
namespace BlackSurvival.Model
{
    public enum Monster
    {
        NONE = 0,
        CROW = 1,
        OSPREY = 2,
        BAT = 3,
        HUNTING_DOG = 4,
        BLOOD_HOUND = 5,
        GORILLA = 6,
        BEAR = 7,
        WICKELINE = 8,
        MAGE = 9
    }
}
