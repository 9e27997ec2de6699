/*
 * Shows one item slot that switches between an info block and an empty marker. UpdateInfo shows
 * the info block and fills in the icon, colored name, type and active point text. Empty shows only
 * the marker and leaves the last item's texts in the hidden block. OnDisable clears the icon
 * texture.
 */
using BlackSurvival.Model;
using UnityEngine;

public class ObserverItemInfos : MonoBehaviour
{
    private UITexture item_tex;
    private UILabel name_label;
    private UILabel type_label;
    private UILabel point_label;
    private GameObject empty;
    private GameObject info;

    public void Awake()
    {
        // The widgets are looked up under the Info child, so hiding that child hides all of them
        // together.
        info = transform.Find("Info").gameObject;
        empty = transform.Find("Spr_Empty").gameObject;

        item_tex = GameUtil.Bind<UITexture>(info.transform, "Tx_ItemIcon");
        name_label = GameUtil.Bind<UILabel>(info.transform, "Label_Name");
        type_label = GameUtil.Bind<UILabel>(info.transform, "Label_Type");
        point_label = GameUtil.Bind<UILabel>(info.transform, "Label_Point");
    }

    public void OnDisable()
    {
        if (item_tex.mainTexture != null)
        {
            item_tex.mainTexture = null;
        }
    }

    public void UpdateInfo(FieldItem item)
    {
        empty.SetActive(false);
        info.SetActive(true);

        ItemData itemData = item.ItemData;
        item_tex.mainTexture = itemData.GetIconTexture();

        name_label.text = itemData.GetItemColorName();
        type_label.text = itemData.GetItemTypeName();

        point_label.text = item.GetFieldActivePoint();
    }

    public void Empty()
    {
        empty.SetActive(true);
        info.SetActive(false);
    }

}
