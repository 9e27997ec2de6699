/*
 * Gives each character stance a localized name and an icon sprite name. Both switches cover the
 * same three stances and return an empty string for any other value.
 */
namespace BlackSurvival.Model
{
    public static class CharacterStanceExtension
    {
        public static string GetName(this CharacterStance stance)
        {
            switch (stance)
            {
                case CharacterStance.ATTACK:
                    return LocalizationDB.Dynamic("공격중시");
                case CharacterStance.NORMAL:
                    return LocalizationDB.Dynamic("보통태세");
                case CharacterStance.HIDE:
                    return LocalizationDB.Dynamic("은밀행동");
            }
            return string.Empty;
        }

        public static string GetSpriteName(this CharacterStance stance)
        {
            // Keep this switch in step with GetName, or a stance added to only one of them gets a
            // name but no icon, or the reverse.
            switch (stance)
            {
                case CharacterStance.ATTACK:
                    return "Ingame_Main_Icon_Stance_Attack";
                case CharacterStance.NORMAL:
                    return "Ingame_Main_Icon_Stance_Normal";
                case CharacterStance.HIDE:
                    return "Ingame_Main_Icon_Stance_Hide";
            }
            return string.Empty;
        }
    }
}
