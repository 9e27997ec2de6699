/*
 * One entry in a high-rank item list. It shows an item's colored name, completion points and icon,
 * and passes clicks on to LobbyItemView. Awake finds the three child widgets and clears them.
 * SetupInfo stores the item for OnClickHighRankItem, and ClearItem resets the labels, the icon and
 * the stored item.
 */
using UnityEngine;

public class HighRankInfo : MonoBehaviour
{
    UITexture Icon;

    UILabel Name;
    UILabel Point;

    ItemData CompItem = null;

    void Awake()
    {
        Icon = transform.Find("Tx_Icon").GetComponent<UITexture>();
        Name = transform.Find("Label_Name").GetComponent<UILabel>();
        Point = transform.Find("Label_Point").GetComponent<UILabel>();

        ClearItem();
    }

    public void ClearItem()
    {
        Name.text = string.Empty;
        Point.text = string.Empty;

        SetItemIcon(null);
        CompItem = null;
    }

    /// <summary>
    /// 상위권 정보 셋업
    /// </summary>
    /// <param name="_Item">Item.</param>
    public void SetupInfo(ItemData _Item)
    {
        CompItem = _Item;

        Name.text = _Item.GetItemColorName();
        Point.text = _Item.GetCompletePoint();

        SetItemIcon(CompItem);
    }

    public void SetupName(int _Number)
    {
        gameObject.name = string.Format("HighRankItem_{0}", _Number);
    }

    public void SetGray(bool _flag)
    {
        Icon.GrayScale(_flag);
    }

    private void SetItemIcon(ItemData itemData)
    {
        if (itemData != null)
        {
            Icon.mainTexture = itemData.GetIconTexture();
            return;
        }

        // A null item clears the texture on both the material and the widget.
        disposeRf();
    }

    public void disposeRf()
    {
        if (Icon.material != null)
            Icon.material.mainTexture = null;
        Icon.mainTexture = null;
    }

    public void OnClickHighRankItem(ButtonProperty property)
    {
        var itemView = Lobby_Panel<BigPopupControl>.inst.GetBigPopupInst<LobbyItemView>();
        if (itemView != null)
        {
            // Passes the stored item, which is null after ClearItem.
            itemView.SelectHighRankItem(CompItem);
        }
    }
}
