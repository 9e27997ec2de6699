/*
 * Draws one corpse inventory slot. Given an item, it shows the item's icon, its name with
 * quantity, its point text and a mark for a nearly broken weapon. Given null, it shows an
 * empty-slot marker instead.
 */
using BlackSurvival.Model;
using UnityEngine;

public class ObserverCorpseItem : MonoBehaviour
{
    private UITexture InvenItemIcon;
    private UILabel InvenItemName;
    private UILabel InvenItemPoint;
    private UISprite MainBG;
    private GameObject brokenMark;
    private GameObject LabelNone;

    /// <summary>
    /// Looks up children by fixed names, so the prefab must contain all six of them or a
    /// NullReferenceException follows.
    /// </summary>
    private void Awake()
    {
        brokenMark = transform.Find("BrokenMark").gameObject;
        InvenItemIcon = transform.Find("Tx_ItemIcon").GetComponent<UITexture>();
        InvenItemName = transform.Find("Label_Name").GetComponent<UILabel>();
        InvenItemPoint = transform.Find("Label_Point").GetComponent<UILabel>();
        MainBG = transform.Find("Spr_MainBG").GetComponent<UISprite>();
        LabelNone = transform.Find("Spr_None").gameObject;
    }

    public void SetInven(FieldItem fieldItem)
    {
        // A null item hides the icon, clears both labels and shows the none marker.
        if (fieldItem == null)
        {
            SetItemIcon(null);
            InvenItemIcon.enabled = false;
            brokenMark.SetActive(false);
            LabelNone.SetActive(true);

            InvenItemName.text = string.Empty;
            InvenItemPoint.text = string.Empty;
            return;
        }

        SetItemIcon(fieldItem.ItemData);
        InvenItemIcon.enabled = true;
        brokenMark.SetActive(fieldItem.weaponAlmostBroken);
        LabelNone.SetActive(false);

        // Example: an item with quantity 3 shows its name followed by " x3".
        InvenItemName.text = string.Format("{0} x{1}", fieldItem.ItemData.GetItemName(), fieldItem.quantity);
        InvenItemPoint.text = fieldItem.GetFieldCompletePoint();
    }

    private void SetItemIcon(ItemData itemData)
    {
        if (itemData == null)
        {
            this.InvenItemIcon.mainTexture = null;
            return;
        }

        InvenItemIcon.mainTexture = itemData.GetIconTexture();
    }

    /// <summary>
    /// Drops only the icon texture reference; the labels and markers stay as they are.
    /// </summary>
    public void UnloadAllAssests()
    {
        InvenItemIcon.mainTexture = null;
    }
}
