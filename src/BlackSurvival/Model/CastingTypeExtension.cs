/*
 * Maps a casting action to its rest icon sprite name and a localized progress title. Both switches
 * work on the same enum but cover different cases.
 */
using System;
using BlackSurvival.Model;

namespace BlackSurvival.Model
{
    public static class CastingTypeExtension
    {
        public static string GetIconSprite(this CastingType type)
        {
            switch(type)
            {
                case CastingType.HP_CURE: return "Ingame_Rest_Cure";
                case CastingType.ST_CURE: return "Ingame_Rest_Sleep";
                case CastingType.BANDAGE: return "Ingame_Rest_Emergency";
                case CastingType.BULLET_LOAD: return "Ingame_Rest_Load_Gun";
                case CastingType.ARROW_LOAD: return "Ingame_Rest_Load_Bow";
            }
            // Types with no rest icon, such as item skills and traps, give an empty sprite name.
            return String.Empty;
        }


        public static string GetTitle(this CastingType type)
        {
            switch(type)
            {
                case CastingType.HP_CURE: return LocalizationDB.Dynamic("치료중");
                case CastingType.ST_CURE: return LocalizationDB.Dynamic("수면중");
                case CastingType.BANDAGE: return LocalizationDB.Dynamic("응급처치중");
                case CastingType.BULLET_LOAD: case CastingType.ARROW_LOAD : return LocalizationDB.Dynamic("장전중");
                case CastingType.USE_ITEM_SKILL : return LocalizationDB.Dynamic("준비중");
                case CastingType.TRAP: return LocalizationDB.Dynamic("설치중");
                case CastingType.DURATION_POTENTIAL: return LocalizationDB.Dynamic("지속중");
                // Every unlisted casting type falls to this default title, so a new type shows it
                // until it gets its own case.
                default: return LocalizationDB.Dynamic("움식먹는중");
            }
        }
    }
}
