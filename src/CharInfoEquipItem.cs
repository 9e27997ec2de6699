/*
 * Shows one equipment slot of a character info panel. Awake binds the child widgets by name and
 * clears them. SetItemInfo then either switches the slot to its empty look or stores the item and
 * fills in the icon, name and points. The stored item answers the query methods, which treat a
 * null item and an item id of 0 alike as nothing equipped.
 */
using UnityEngine;
using BlackSurvival.Model;

public class CharInfoEquipItem : MonoBehaviour
{
    private FieldItem EquipedItem;
    private ItemData itemData;
    private UITexture Icon;
    private GameObject spr_broken;

    private GameObject UnEquipBtn;

    private GameObject IconStat;
    private GameObject EmptyIcon;
    private GameObject EmptyLabel;          //gameobject.SetActive(true)일때 비어 있을때 보여주기

    private UILabel Name;
    private UILabel Point;

    /// <summary>
    /// Transform.Find returns null for a missing child, so the .gameObject calls below throw if the
    /// prefab lacks any of these names; the empty icon and label keep whatever active state the
    /// prefab gave them.
    /// </summary>
    private void Awake()
    {
        Icon = GameUtil.Bind<UITexture>(transform, "Tx_Icon");
        spr_broken = transform.Find("Spr_Broken").gameObject;
        UnEquipBtn = transform.Find("Spr_Button").gameObject;
        IconStat = transform.Find("Spr_IconStat").gameObject;
        Name = GameUtil.Bind<UILabel>(transform, "Label_Name");
        Point = GameUtil.Bind<UILabel>(transform, "Label_Script");
        EmptyIcon = transform.Find("Spr_IconEmpty").gameObject;
        EmptyLabel = transform.Find("Label_NameEmpty").gameObject;

        EquipedItem = null;
        itemData = null;
        IconStat.SetActive(false);
        UnEquipBtn.SetActive(false);
        Icon.mainTexture = null;
        Name.text = string.Empty;
        Point.text = string.Empty;
    }

    public void SetItemInfo(FieldItem _ItemInfo, bool _UpdateUI = true)
    {
        // An item id of 0 marks an empty slot; storing null here makes IsEquip return false and
        // GetEquipedItem return null.
        if( _ItemInfo.item == 0)
        {
            EquipedItem = null;
            IconStat.SetActive(false);
            UnEquipBtn.SetActive(false);
            Icon.mainTexture = null;
            Name.text = string.Empty;
            Point.text = string.Empty;
            EmptyIcon.SetActive(true);
            EmptyLabel.SetActive(true);
        }
        else
        {
            EquipedItem = _ItemInfo;
            // With _UpdateUI false the item is stored but the widgets keep their previous content,
            // so the queries already report the new item while the display still shows the old
            // one.
            if (_UpdateUI)
            {
                EmptyIcon.SetActive(false);
                EmptyLabel.SetActive(false);
                itemData = EquipedItem.ItemData;
                IconStat.SetActive(true);
                UnEquipBtn.SetActive(true);
                SetItemIcon(itemData);
                Name.text = EquipedItem.GetFieldCompleteName();
                Point.text = EquipedItem.GetFieldCompletePoint();
            }
        }
        // The broken marker is hidden in both branches, so SetWeaponAlmostBroken has to be called
        // after SetItemInfo for it to stay visible.
        spr_broken.SetActive(false);
    }

    /// <summary>
    /// Only drops the texture reference; the next SetItemInfo with a real item assigns it again.
    /// </summary>
    public void UnloadAllAssets()
    {
        if (Icon != null)
        {
            Icon.mainTexture = null;
        }
    }

    private void SetPosIconStat(Vector2 _pos)
    {
        IconStat.transform.localPosition = _pos;
    }

    private void SetItemIcon(ItemData itemData)
    {
        if (itemData == null)
        {
            Icon.mainTexture = null;
            return;
        }
        Icon.mainTexture = itemData.GetIconTexture();
    }

    public FieldItem GetEquipedItem()
    {
        if (EquipedItem == null)
            return null;
        if (EquipedItem.item == 0)
            return null;

        return EquipedItem;
    }

    /// <summary>
    /// Only null is checked here, which is enough for slots filled through SetItemInfo, since it
    /// stores null when the item id is 0.
    /// </summary>
    public string GetEquipedItemCode()
    {
        if (EquipedItem == null)
            return null;
        return EquipedItem.fieldItemCode;
    }

    public bool IsEquip()
    {
        if (EquipedItem != null && EquipedItem.item != 0)
            return true;

        return false;
    }

    public void SetWeaponAlmostBroken(bool isBroken)
    {
        spr_broken.SetActive(isBroken);
    }
}
