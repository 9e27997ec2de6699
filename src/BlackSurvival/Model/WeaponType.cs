/*
 * Weapon type codes 1 to 9, with NONE at 0. The last five names share values with BLADE, BLUNT,
 * STAB, BLADE_STAB and THROW, so ToString on those values may give either name.
 */
namespace BlackSurvival.Model
{
    public enum WeaponType
    {
        NONE = 0,
        BLADE = 1,
        BLUNT = 2,
        PUNCH = 3,
        GUN = 4,
        STAB = 5,
        BLADE_STAB = 6,
        THROW = 7,
        BOW = 8,
        HAND = 9,
        SHORT_WEAPON = BLADE,
        AXE = BLUNT,
        SPEAR = STAB,
        WIDE_WEAPON = BLADE_STAB,
        LONG_WEAPON = THROW,
    }
}
