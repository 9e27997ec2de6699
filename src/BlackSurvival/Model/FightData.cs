/*
 * Extension helpers that classify fight attack types and turn additional fight effects into
 * action-log text, a wound type and a log-visibility flag. The four wound effects are handled
 * together by GetAddActionLog, GetWoundType and OnlyMyLogView, so a new wound effect needs a case
 * in each of them.
 */
namespace BlackSurvival.Model
{
    /// <summary>
    /// 전투 타입 확장 
    /// </summary>
    public static class FightAttackTypeExtension
    {
        /// <summary>
        /// Only Normal and Combat count as battle; every other attack type returns false.
        /// </summary>
        public static bool IsBattle(this FightAttackType type)
        {
            switch(type)
            {
                case FightAttackType.Normal:
                case FightAttackType.Combat:
                    return true;
            }

            return false;
        }
    }
    

    public static class FightAddtionalEffectExtension
    {
        /// <summary>
        /// Mixes path-style keys and Korean text keys, all resolved through
        /// LocalizationDB.IgnoreDynamic; the wound effects reuse status-name entries, and any
        /// effect without a case yields an empty string.
        /// </summary>
        public static string GetAddActionLog(this FightAddtionalEffect eff)
        {
            switch(eff)
            {
                case FightAddtionalEffect.UNSHAPENED:
					return LocalizationDB.IgnoreDynamic("actionlog/myattack/added_weapon_weak");//무기 변형 실패. 무기가 훼손됨.

                case FightAddtionalEffect.HALF_BROKEN:
					return LocalizationDB.IgnoreDynamic("무기 파괴 위험");//무기 파괴 위험.

                case FightAddtionalEffect.COMPLETE_BROKEN:
					return LocalizationDB.IgnoreDynamic("무기 완전 파괴");//무기 완전 파괴.

                case FightAddtionalEffect.EXAUST_WEAPON:
					return LocalizationDB.IgnoreDynamic("actionlog/myattack/added_weapon_runout");//탄약 소진.

                case FightAddtionalEffect.WOUND_HEAD:
					return LocalizationDB.IgnoreDynamic("Concept/Status_Name/300030");

                case FightAddtionalEffect.WOUND_ARM:
					return LocalizationDB.IgnoreDynamic("Concept/Status_Name/300050");

                case FightAddtionalEffect.WOUND_CHEST:
					return LocalizationDB.IgnoreDynamic("Concept/Status_Name/300040");

                case FightAddtionalEffect.WOUND_LEG:
					return LocalizationDB.IgnoreDynamic("Concept/Status_Name/300060");
            }

            return string.Empty;
        }


        /// <summary>
        /// 상처 타입.
        /// </summary>
        public static WoundType GetWoundType(this FightAddtionalEffect eff)
        {
            // Any effect other than the four wounds maps to WoundType.NONE.
            switch (eff)
            {
                case FightAddtionalEffect.WOUND_HEAD:
                    return WoundType.HEAD;

                case FightAddtionalEffect.WOUND_ARM:
                    return WoundType.ARM;

                case FightAddtionalEffect.WOUND_CHEST:
                    return WoundType.CHEST;

                case FightAddtionalEffect.WOUND_LEG:
                    return WoundType.LEG;
            }

            return WoundType.NONE;
        }

        /// <summary>
        /// Wound effects return false, and every other effect returns true, including effects that
        /// have no log text.
        /// </summary>
        public static bool OnlyMyLogView(this FightAddtionalEffect eff)
        {
            switch (eff)
            {
                case FightAddtionalEffect.WOUND_HEAD:
                case FightAddtionalEffect.WOUND_ARM:
                case FightAddtionalEffect.WOUND_CHEST:
                case FightAddtionalEffect.WOUND_LEG:
                    return false;
            }

            return true;
        }
    }
}
