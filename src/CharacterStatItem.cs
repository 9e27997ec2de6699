/*
 * Shows four stat rows, with headings written into the Column label in Init, and a low and a high
 * value column beside them. Each column is one multi-line label. Three newlines separate the
 * entries so that each value sits level with its heading.
 */
using System.Text;
using UnityEngine;

/// <summary>
///     Stat은 캐릭터별 Stat값을 보여줌
/// </summary>
public class CharacterStatItem : MonoBehaviour
{
    private UILabel lowValues;
    private UILabel highValues;

    private void Awake()
    {
        Init();
    }

    public void Init()
    {
        lowValues = GameUtil.Bind<UILabel>(transform, "LowValues");
        highValues = GameUtil.Bind<UILabel>(transform, "HighValues");

        //settings
        var column = GameUtil.Bind<UILabel>(transform, "Column");
        // The three-newline spacing must match BuildStatText, or the values drift out of line with
        // their headings.
        column.text = string.Format("{0}\n\n\n{1}\n\n\n{2}\n\n\n{3}",
            LocalizationDB.Dynamic("공격력"),
            LocalizationDB.Dynamic("방어력"),
            LocalizationDB.Dynamic("체력"),
            LocalizationDB.Dynamic("스테미너"));
    }

    public void SetStatLables(float[] lowStatArray, float[] highStatArray)
    {
        SetLowStatLabel(lowStatArray);
        SetHighStatLabel(highStatArray);
    }

    public void SetLowStatLabel(float[] lowStatArray)
    {
        lowValues.text = BuildStatText(lowStatArray);
    }

    public void SetHighStatLabel(float[] highStatArray)
    {
        highValues.text = BuildStatText(highStatArray);
    }

    public void ClearStatLabel()
    {
        lowValues.text = string.Empty;
        highValues.text = string.Empty;
    }

    private string BuildStatText(float[] statArray)
    {
        // A null or empty array blanks the column. CharacterStatView relies on this to clear the
        // stats for an unknown grade.
        if (statArray == null || statArray.Length <= 0)
        {
            return string.Empty;
        }

        var sb = new StringBuilder();
        // The first value has no leading separator, so {10, 5} gives "10\n\n\n5".
        sb.Append(statArray[0]);
        for (int i = 1; i < statArray.Length; i++)
        {
            sb.AppendFormat("\n\n\n{0}", statArray[i]);
        }

        return sb.ToString();
    }
}
