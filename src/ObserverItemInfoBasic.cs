/*
 * Shows one item's icon, colored name, type and active point text, plus a skill icon for items
 * that have a skill. Awake binds the children, UpdateInfo fills them from the item's ItemData, and
 * OnDisable drops the icon texture reference when the view is hidden.
 */
using BlackSurvival.Model;
using UnityEngine;

public class ObserverItemInfoBasic : MonoBehaviour
{
    private UITexture item_tex;
    private UILabel name_label;
    private UILabel type_label;
    private UILabel point_label;
    private UISprite skillIcon;

    public void Awake()
    {
        item_tex = GameUtil.Bind<UITexture>(transform, "Tx_ItemIcon");
        name_label = GameUtil.Bind<UILabel>(transform, "Label_Name");
        type_label = GameUtil.Bind<UILabel>(transform, "Label_Type");
        point_label = GameUtil.Bind<UILabel>(transform, "Label_Point");
        skillIcon = GameUtil.Bind<UISprite>(transform, "Btn_SkillInfo");
    }

    public void OnDisable()
    {
        if (item_tex.mainTexture != null)
        {
            item_tex.mainTexture = null;
        }
    }

    /// <summary>
    /// The item and its ItemData must not be null. The skill icon is shown only when the item data
    /// has skill data and is hidden otherwise, so an earlier item's icon does not linger.
    /// </summary>
    public void UpdateInfo(FieldItem item)
    {
        ItemData itemData = item.ItemData;
        item_tex.mainTexture = itemData.GetIconTexture();

        name_label.text = itemData.GetItemColorName();
        type_label.text = itemData.GetItemTypeName();

        point_label.text = item.GetFieldActivePoint();

        if (itemData.skillData != null)
        {
            skillIcon.gameObject.SetActive(true);
            skillIcon.spriteName = itemData.GetItemSkillIcon();
        }
        else
        {
            skillIcon.gameObject.SetActive(false);
        }
    }
}
