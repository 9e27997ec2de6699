/*
 * Slot view for one start-weapon choice. SetItem fills in the item code, name label and icon.
 * Clear empties the slot by setting itemCode to 0, and IsDirty reports whether an item is set. A
 * click forwards the view itself to the PanelStartWeapon panel. CompareTo orders views by their
 * GameObject name, using ordinal comparison.
 */
using System;
using UnityEngine;

public class StartWeaponView : MonoBehaviour, IComparable<StartWeaponView>
{
    private UISprite background;
    private UITexture icon;
    private UILabel nameLabel;

    private int itemCode;

    private void Awake()
    {
        background = GetComponent<UISprite>();
        icon = GameUtil.Bind<UITexture>(transform, "Tx_Icon");
        nameLabel = GameUtil.Bind<UILabel>(transform, "Label_Name");
    }

    public void SetItem(int itemCode, string name, Texture texture)
    {
        this.itemCode = itemCode;
        nameLabel.text = name;
        icon.mainTexture = texture;
    }

    public int GetItemCode()
    {
        return itemCode;
    }

    public void SetGrayScale(bool isGray)
    {
        background.GrayScale(isGray);
        icon.GrayScale(isGray);
    }

    public bool IsDirty()
    {
        // An itemCode of 0 is the empty marker that Clear writes.
        return itemCode != 0;
    }

    public void Clear()
    {
        itemCode = 0;
        nameLabel.text = string.Empty;
        icon.mainTexture = null;
        SetGrayScale(false);
    }

    public void OnClick()
    {
        Ingame_Panel<PanelStartWeapon>.inst.OnClickStartWeapon(this);
    }

    public int CompareTo(StartWeaponView other)
    {
        return string.CompareOrdinal(name, other.name);
    }
}
