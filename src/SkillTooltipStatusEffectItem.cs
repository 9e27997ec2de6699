/*
 * Fills one status-effect row of a skill tooltip from the skill table: the icon, a tinted
 * background and a two-line label, plus the row height the table uses for layout.
 */
using UnityEngine;
using BlackSurvival.Model;

public class SkillTooltipStatusEffectItem : MonoBehaviour
{
    public static readonly Color RED_COLOR = new Color(0.99f, 0.28f, 0.25f);
    public static readonly Color GREEN_COLOR = new Color32(161, 255, 100, 255);

    public UISprite icon;
    public UISprite bg;
    public UILabel label;

    public void Create(int skillCode)
    {
        // Code 0 or an unknown code clears the icon and label but leaves the background color
        // unchanged.
        if (skillCode == 0)
        {
            this.Reset();
            return;
        }

        SkillData data = GameDB.skill.Find(skillCode);
        if (data == null)
        {
            this.Reset();
            return;
        }

        this.icon.spriteName = data.GetIconSprite();

        // 스킬 이펙트 타입에 따라 효과 텍스트 색상 변경해서 보여주기
        if (data.skillType == SkillType.EFFECT)
        { 
            switch (data.skillColor)
            {
                case SkillColor.GREEN:
                    bg.color = GREEN_COLOR;
                    break;
                case SkillColor.RED:
                    bg.color = RED_COLOR;
                    break;
                default:
                    bg.color = Color.white;
                    break;
            }
        }
        else
        {
            bg.color = Color.white;
        }

        // The second line is wrapped in NGUI color tags, so the extra description shows in gray.
        this.label.text = string.Format("{0}\n[BABABA]{1}[-]", data.GetName(), data.GetDescAdd());
    }

    public int GetSize()
    {
        // The row height is the taller of the background and the label, truncated to int.
        return this.bg.localSize.y > this.label.localSize.y ? (int)this.bg.localSize.y : (int)this.label.localSize.y;
    }

    private void Reset()
    {
        this.icon.spriteName = string.Empty;
        this.label.text = string.Empty;
    }
}
