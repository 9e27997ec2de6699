/*
 * Veteran grades from NONE at 0 to SS at 13, each later name one higher than the one before.
 */
namespace BlackSurvival.Model
{
    public enum VeteranGrade
    {
        NONE = 0,
        F = 1,
        E = 2,
        E_PLUS = 3,
        D = 4,
        D_PLUS = 5,
        C = 6,
        C_PLUS = 7,
        B = 8,
        B_PLUS = 9,
        A = 10,
        A_PLUS = 11,
        S = 12,
        SS = 13,
    }
}
