/*
 * Turns a VeteranGrade into display text and rank icons. It derives a name from the enum
 * identifier and can wrap that name in a color tag. It also picks a main letter icon and an
 * optional second icon, which together render the plus grades and SS.
 */
namespace BlackSurvival.Model
{
    public static class VeteranGradeExtension
    {
        /// <summary>
        /// The name comes from the enum identifier, for example C_PLUS becomes "C+" and SS stays
        /// "SS". Renaming an enum member therefore changes the displayed text.
        /// </summary>
        public static string GetName(this VeteranGrade veteranGrade)
        {
            return veteranGrade.ToString()
                               .Replace("_PLUS", "+");
        }

        /// <summary>
        /// For example, A_PLUS gives "[829fb6]A+[-]" and F gives "[afaba4]F[-]".
        /// </summary>
        public static string GetColorName(this VeteranGrade veteran)
        {
            return $"[{GetColor(veteran)}]{GetName(veteran)}[-]";
        }

        /// <summary>
        /// S and SS share the S icon here. The second S for SS comes from GetSubRankSprName.
        /// </summary>
        public static string GetMainRankSprName(this VeteranGrade grade)
        {
            switch(grade)
            {
                case VeteranGrade.F:
                    return "Common_Battle_Icon_F";

                case VeteranGrade.E:
                case VeteranGrade.E_PLUS:
                    return "Common_Battle_Icon_E";

                case VeteranGrade.D:
                case VeteranGrade.D_PLUS:
                    return "Common_Battle_Icon_D";

                case VeteranGrade.C:
                case VeteranGrade.C_PLUS:
                    return "Common_Battle_Icon_C";

                case VeteranGrade.B:
                case VeteranGrade.B_PLUS:
                    return "Common_Battle_Icon_B";

                case VeteranGrade.A:
                case VeteranGrade.A_PLUS:
                    return "Common_Battle_Icon_A";

                case VeteranGrade.S:
                case VeteranGrade.SS:
                    return "Common_Battle_Icon_S";
            }

            return string.Empty;
        }

        /// <summary>
        /// Plus grades get the plus overlay and SS gets a second S icon. F, the plain letters and S
        /// return an empty string, meaning no second icon.
        /// </summary>
        public static string GetSubRankSprName(this VeteranGrade grade)
        {
            switch(grade)
            {
                case VeteranGrade.E_PLUS:
                case VeteranGrade.D_PLUS:
                case VeteranGrade.C_PLUS:
                case VeteranGrade.B_PLUS:
                case VeteranGrade.A_PLUS:
                    return "Common_Battle_Icon_plus";

                case VeteranGrade.SS:
                    return "Common_Battle_Icon_S";
            }

            return string.Empty;
        }

        /// <summary>
        /// Only the B, A and S tiers have their own color codes. F through C_PLUS, and any unlisted
        /// grade, get "afaba4".
        /// </summary>
        public static string GetColor(this VeteranGrade grade)
        {
            switch(grade)
            {
                case VeteranGrade.B:
                case VeteranGrade.B_PLUS:
                    return "b8886f";

                case VeteranGrade.A:
                case VeteranGrade.A_PLUS:
                    return "829fb6";

                case VeteranGrade.S:
                case VeteranGrade.SS:
                    return "d0a258";
            }

            return "afaba4";
        }
    }
}
