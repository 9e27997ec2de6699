/*
 * Extension methods that turn a WeaponType into display data: a localized name looked up under the
 * key WeaponType/Name/ followed by the enum name, the name of a mastery icon sprite, and the sound
 * effect type played for the weapon.
 */
using BlackSurvival.Model;

public static class WeaponTypeExtension
{
    public static string GetName(this WeaponType weaponType)
    {
        return LocalizationDB.Dynamic(string.Format("WeaponType/Name/{0}", weaponType));
    }

    public static string GetIconName(this WeaponType weaponType)
    {
        switch (weaponType)
        {
            case WeaponType.NONE:
                // NONE has no icon, so callers get an empty sprite name.
                return string.Empty;
            case WeaponType.HAND:
                // HAND shares the fist icon and yields Common_Mastery_Icon_PUNCH.
                return string.Format("Common_Mastery_Icon_{0}", WeaponType.PUNCH);
        }

        // Every other type uses its own enum name, e.g. GUN gives Common_Mastery_Icon_GUN.
        return string.Format("Common_Mastery_Icon_{0}", weaponType);
    }

    public static SoundFXType GetSoundFXType(this WeaponType weaponType)
    {
        switch (weaponType)
        {
            case WeaponType.GUN:
                return SoundFXType.WEAPON_GUN;
            case WeaponType.BOW:
                return SoundFXType.WEAPON_BOW;
            case WeaponType.THROW:
                return SoundFXType.WEAPON_THROW;
            case WeaponType.BLADE:
            // BLADE_STAB shares the blade sound rather than the pierce sound.
            case WeaponType.BLADE_STAB:
                return SoundFXType.WEAPON_BLADE;
            case WeaponType.STAB:
                return SoundFXType.WEAPON_PIERCE;
            case WeaponType.PUNCH:
            case WeaponType.HAND:
                return SoundFXType.WEAPON_PUNCH;
            case WeaponType.BLUNT:
                return SoundFXType.WEAPON_BLUNT;
        }

        // Any type not listed above, NONE included, plays no weapon sound.
        return SoundFXType.NONE;
    }
}
