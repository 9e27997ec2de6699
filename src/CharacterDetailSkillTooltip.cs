/*
 * Shows a skill tooltip filled from SkillData: name, type with cooldown, description, and an
 * optional status-effect table, with the background sized to fit. Calling Show again with the same
 * index while it is open closes it. Update hides it on a left click when neither the background
 * nor the type table is selected. The type table is repositioned at once and again after a short
 * delay, because label sizes settle only after anchors update.
 */
using System.Collections;
using UnityEngine;

public class CharacterDetailSkillTooltip : MonoBehaviour
{   
    public GameObject obj;

    public UISprite bg;
    public UILabel skillName;
    public UILabel skillType;
    public UILabel skillDesc;
    
    public GameObject line;
    public SkillTootipTypeTable typeTable;
    public SkillTooltipStatusEffectTable effectsTable;
    private UIWidget effectsWidget;

    /// <summary>
    /// Index of the skill last shown. Together with the active state, it makes a repeated Show for
    /// the same skill close the tooltip.
    /// </summary>
    private int select_num;
    private const int DEFAULT_LINE_POS_Y = -129;
    private const int DEFAULT_BG_WIDTH = 536;
    private const int DEFAULT_BG_HEIGHT = 128;
    
    private void Awake()
    {
        effectsWidget = effectsTable.GetComponent<UIWidget>();
    }

    void Update()
    {
        // Only a click away from the background closes the tooltip, and only when the type table
        // reports no selection.
        if (obj.activeSelf && UICamera.selectedObject != bg.gameObject)
        {
            if (typeTable.SelectObject() == false)
            {
                if (Input.GetMouseButtonDown(0) == true)
                {
                    obj.SetActive(false);
                }
            }
        }   
    }

    public void Show(SkillData skillData, int num)
    {   
        if(select_num==num && obj.activeSelf == true)
        {
            SetActive(false);
        }
        else
        {
            //Show
            SetActive(true);
            select_num = num;
            
            //common part
            skillName.text = skillData.GetName();
            skillType.text = string.Format("{0}\n{1}", skillData.GetSkillTypeDesc(), skillData.getCooltimeDesc());
            skillDesc.text = string.Format("[BABABA]{0}[-]", skillData.GetDesc());

            //type table
            typeTable.SetTypes(skillData);

            //effect status table
            effectsTable.Reset();
            if (skillData.statusEffects == null || skillData.statusEffects.Count == 0)
            {
                line.SetActive(false);
                // Without effects, the height is the base plus the description height. A 60-unit
                // description gives a 536 x 188 background.
                bg.SetDimensions(DEFAULT_BG_WIDTH, DEFAULT_BG_HEIGHT + (int)skillDesc.localSize.y);
            }
            else
            {
                line.SetActive(true);
                effectsTable.Create(skillData.statusEffects);

                //내용에 따라 라인 위치 조정
                line.transform.localPosition = new Vector2(line.transform.localPosition.x, DEFAULT_LINE_POS_Y - skillDesc.localSize.y);

                //effects 위치 = line pos - 6
                effectsTable.transform.localPosition = new Vector2(effectsTable.transform.localPosition.x, line.transform.localPosition.y - 5f - 1f);

                //bg width, height 조정
                bg.SetDimensions(DEFAULT_BG_WIDTH, DEFAULT_BG_HEIGHT + (int)skillDesc.localSize.y + effectsTable.GetSize());
            }
                                   
            //typetable reposition
            typeTable.Reposition();

            //anchor update
            effectsWidget.UpdateAnchors();

            //typetable reposition again(type , skill desc 레이블은 update 시에,, anchor 값을 얻어서, typetable reposition 이 정상적으로 적용되지 않음)
            StartCoroutine(TryReposition());
        }
    }

    private IEnumerator TryReposition()
    {
        // The 0.1 second wait lets the labels pick up their anchor sizes before the second
        // reposition.
        yield return new WaitForSeconds(0.1f);

        typeTable.Reposition();
    }

    public void Reset()
    {
        SetActive(false);
        select_num = 0;
    }

    public void SetActive(bool enabled)
    {
        obj.SetActive(enabled);
    }
}
