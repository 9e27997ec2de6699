/*
 * Turns a quest weapon type into its localized display name, using Korean strings as
 * LocalizationDB keys; types without a case return an empty string.
 */
using UnityEngine;

public static class QuestWeaponTypeExtension
{
    public static string GetName(this QuestWeaponType questWeaponType)
	{
	    switch(questWeaponType)
        {
            case QuestWeaponType.BLADE:
                return LocalizationDB.Dynamic("베기");
            case QuestWeaponType.BOW:
                return LocalizationDB.Dynamic("활");
            case QuestWeaponType.BLUNT:
                return LocalizationDB.Dynamic("둔기");
            case QuestWeaponType.GUN:
                return LocalizationDB.Dynamic("총");
            case QuestWeaponType.STAB:
                return LocalizationDB.Dynamic("찌르기");
            case QuestWeaponType.PUNCH:
                return LocalizationDB.Dynamic("권법");
            case QuestWeaponType.THROW:
                return LocalizationDB.Dynamic("던지기");
            default:
                return string.Empty;
        }
    }
}
