/*
 * Wraps a value in bracketed hex color tags chosen by color type, for log text. A null value gives
 * an empty string, and unlisted types return the value's plain text.
 */
using System;

namespace BlackSurvival.Model
{
    public class ActionLog
    {
        public ActionLog()
        {
        }

        public static string MakeLogColor(ColorType colorType, object param)
        {
            if (param == null) return String.Empty;

            switch (colorType)
            {
                // Example: Normal with 5 gives [C9C9C9]5[-], where [-] closes the color.
                case ColorType.Normal: return $"[C9C9C9]{param}[-]";
                case ColorType.MonsterName: return $"[FFFFFF]{param}[-]";
                case ColorType.Noun: return $"[FFFFFF]{param}[-]";
                case ColorType.CharacterSkillName: return $"[EE82EE]{param}[-]";
                case ColorType.ItemSkillName: return $"[E0FFFF]{param}[-]";
                case ColorType.UserNickname: return $"[FEE3AC]{param}[-]";
            }

            return param.ToString();
        }
    }
}
