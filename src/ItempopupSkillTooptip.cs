/*
 * ItempopupSkillTooptip finds its child widgets by fixed path in Awake. UpdateLabel then shows a
 * skill's name, condition, description and affecting text. Any part whose text is empty is hidden,
 * and the bottom anchors are moved to the widgets that are still visible so the layout closes up
 * around them. Awake has to run before UpdateLabel because the fields are only set there. The
 * anchors are recalculated at the end of every call.
 */
using UnityEngine;

public class ItempopupSkillTooptip : MonoBehaviour
{
    private UISprite background;
    private UISprite dummy;
    private UILabel labelName;
    private UILabel labelCondition;
    private UILabel labelDesc;
    private UILabel labelDescAffect;

    private UIWidget area;

    private void Awake()
    {
        background = this.transform.Find("Background").GetComponent<UISprite>();
        dummy = this.transform.Find("Dummy").GetComponent<UISprite>();

        area = this.transform.Find("Area_12").GetComponent<UIWidget>();
        labelName = this.transform.Find("Area_12/Name").GetComponent<UILabel>();
        labelCondition = this.transform.Find("Area_12/Condition").GetComponent<UILabel>();
        labelDesc = this.transform.Find("Desc").GetComponent<UILabel>();
        labelDescAffect = this.transform.Find("Desc_Affecting").GetComponent<UILabel>();

    }

    public void UpdateLabel(string name, string condition, string desc, string descAffect)
    {
        this.labelName.text = name;
        this.labelCondition.text = condition;
        this.labelDesc.text = desc;
        this.labelDescAffect.text = descAffect;

        if (string.IsNullOrEmpty(condition))
        {
            labelCondition.gameObject.SetActive(false);
        }
        else
        {
            labelCondition.gameObject.SetActive(true);
        }

        // With no description, the top area's bottom edge follows the affecting label instead of
        // the hidden description.
        if (string.IsNullOrEmpty(desc))
        {
            this.labelDesc.gameObject.SetActive(false);

            area.bottomAnchor.target = this.labelDescAffect.transform;

        }
        else
        {
            this.labelDesc.gameObject.SetActive(true);
            area.bottomAnchor.target = this.labelDesc.transform;
        }

        // Starts from the state with no affecting text, hidden and with the description anchored
        // to the dummy. The branch below then sets the final state.
        labelDescAffect.gameObject.SetActive(false);
        labelDesc.bottomAnchor.target = dummy.transform;
        if (string.IsNullOrEmpty(descAffect))
        {
            labelDescAffect.gameObject.SetActive(false);
            labelDesc.bottomAnchor.target = dummy.transform;
        }
        else
        {
            labelDescAffect.gameObject.SetActive(true);
            labelDesc.bottomAnchor.target = labelDescAffect.transform;
        }

        // Each widget is reset only after all its anchor targets have been reassigned, so the
        // layout is calculated against the new targets.
        labelDesc.ResetAndUpdateAnchors();
        labelDescAffect.ResetAndUpdateAnchors();
        area.ResetAndUpdateAnchors();
        background.ResetAndUpdateAnchors();
    }
}
