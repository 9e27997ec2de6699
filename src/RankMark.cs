/*
 * Shows a veteran grade as a main sprite plus an optional overlay: the Add child is shown for the
 * plus grades, the SS child for SS, and both are hidden for any other grade.
 */
using UnityEngine;
using BlackSurvival.Model;

public class RankMark : MonoBehaviour
{
    UISprite mainMark;
    UISprite plus;
    UISprite ss;

    /// <summary>
    /// Child sprites are looked up by name once here, so SetMark only works after Awake has run.
    /// </summary>
    private void Awake()
    {
        mainMark = GetComponent<UISprite>();
        plus = GameUtil.Bind<UISprite>(transform, "Add");
        ss = GameUtil.Bind<UISprite>(transform, "SS");

    }

    public void SetMark(VeteranGrade grade)
    {
        mainMark.spriteName = grade.GetMainRankSprName();
        switch (grade)
        {
            case VeteranGrade.E_PLUS:
            case VeteranGrade.D_PLUS:
            case VeteranGrade.C_PLUS:
            case VeteranGrade.B_PLUS:
            case VeteranGrade.A_PLUS:
                this.plus.gameObject.SetActive(true);
                this.ss.gameObject.SetActive(false);
                break;
            case VeteranGrade.SS:
                this.plus.gameObject.SetActive(false);
                this.ss.gameObject.SetActive(true);
                break;
            default:
                this.plus.gameObject.SetActive(false);
                this.ss.gameObject.SetActive(false);
                break;
        }
    }

}
