/*
 * Fades an item detail popup in and out with a TweenAlpha. SetupPopup fills in the name,
 * description, type, broken mark, icon, optional skill button and property rows, then plays the
 * tween forward. The close, unequip and make buttons share the PushedButton flag, which blocks
 * repeat clicks until the reverse tween finishes and EndPopup clears it. Unequipping goes to the
 * socket when one exists and the item has a code; otherwise it goes to the scenario player context
 * by slot type.
 */
using UnityEngine;
using BlackSurvival.Model;
public class CharInfo_ItemPopup : MonoBehaviour
{
    private TweenAlpha PopupPanel;
    private UITexture ItemIcon;
    private UILabel lbItemName;
    private UILabel lbItemDesc;
    private UILabel lbItemType;
    private GameObject broken_Mark;

    private FieldItem SelectedItem;

    private ItemData itemData;

    public GameObject skillButton;
    public UISprite skillIcon;
    public ItempopupSkillTooptip skillTooltip;
    public Item_Properties properties;

    private bool PushedButton;
    private ItemType SelectedItemType;

    private void Awake()
    {
        PopupPanel = GetComponent<TweenAlpha>();
        ItemIcon = GameUtil.Bind<UITexture>(transform, "Tx_ItemIcon");
        lbItemName = GameUtil.Bind<UILabel>(transform, "Label_Name");
        lbItemDesc = GameUtil.Bind<UILabel>(transform, "Label_Desc");
        lbItemType = GameUtil.Bind<UILabel>(transform, "Label_Type");
        broken_Mark = transform.Find("Broken_Mark").gameObject;
    }

    private void OnDisable()
    {
        if (ItemIcon != null)
            ItemIcon.mainTexture = null;
    }

    public void SetupPopup(FieldItem item, ItemType type)
    {
        // Properties are reset before the null check, so a null item empties the property rows
        // while the other widgets keep old content and no fade-in plays.
        properties.ResetProperty();

        if (item == null)
        {
            return;
        }

        SelectedItem = item;
        // The data is looked up in GameDB by item id, and the lines below dereference it, so the
        // id must exist there.
        itemData = GameDB.item.Find(item.item);
        SelectedItemType = type;

        lbItemName.text = item.GetFieldCompleteName();
        lbItemDesc.text = itemData.GetItemDesc();
        lbItemType.text = itemData.GetItemTypeName();
        broken_Mark.SetActive(item.weaponAlmostBroken);

        SetItemIcon(itemData);

        if (itemData.skillData != null)
        {
            SkillData skill = itemData.skillData;
            skillButton.SetActive(true);

            skillIcon.spriteName = skill.GetIconSprite();
            skillTooltip.UpdateLabel(skill.GetName(), itemData.GetItemSpecialtyCooltime(), skill.GetDesc(), skill.GetDescAdd());
        }
        else
        {
            skillButton.SetActive(false);
        }
        properties.UpdateProperty(itemData.properties);
        // Bonuses are floored before use: 2.9 adds a row of 2, 0.7 floors to 0 and adds nothing,
        // and -0.5 floors to -1 and is added.
        if(Mathf.FloorToInt(item.offenceAdd) != 0)
        {
            properties.AddProperty(Mathf.FloorToInt(item.offenceAdd), ItemBaseAbility.ITEM_AP);
        }
        if (Mathf.FloorToInt(item.defenceAdd) != 0)
        {
            properties.AddProperty(Mathf.FloorToInt(item.defenceAdd), ItemBaseAbility.ITEM_DP);
        }

        PopupPanel.PlayForward();
    }

    private void SetItemIcon(ItemData itemData)
    {
        if (itemData == null)
        {
            ItemIcon.mainTexture = null;
            return;
        }
        ItemIcon.mainTexture = itemData.GetIconTexture();
    }

    private bool CheckPushedButton()
    {
        return PushedButton;
    }

    public void SetPushButton(bool _Pushed)
    {
        PushedButton = _Pushed;
    }

    /// <summary>
    /// Registered as the fade-out callback, so the buttons respond again only after the popup has
    /// finished closing.
    /// </summary>
    public void EndPopup()
    {
        SetPushButton(false);
    }

    public void OnClickClosePopup()
    {
        if (CheckPushedButton())
            return;

        SetPushButton(true);

        // The callback is set before the reverse play so the flag is cleared when the fade-out
        // ends.
        PopupPanel.SetOnFinished(EndPopup);
        PopupPanel.PlayReverse();
    }

    public void OnClickUnEquipItem()
    {
        if (CheckPushedButton())
            return;

        SetPushButton(true);

        // SelectedItem is whatever the last successful SetupPopup stored.
        string fieldItemCode = SelectedItem.fieldItemCode;

        // Without a socket or without a field item code, the unequip is applied locally by slot
        // type instead.
        if (Ingame_Socket.Instance != null && !string.IsNullOrEmpty(fieldItemCode))
        {
            Ingame_Socket.Instance.UnEquipMyItem(fieldItemCode);
        }
        else
        {
            (Ingame.inst.player as ScenarioPlayerContext).UnEquipItem(SelectedItemType);
        }

        PopupPanel.SetOnFinished(EndPopup);
        PopupPanel.PlayReverse();
    }
    public void OnClickMakeItem()
    {
        if (SelectedItem == null)
            return;

        if (CheckPushedButton())
            return;

        SetPushButton(true);

        PopupPanel.SetOnFinished(EndPopup);
        PopupPanel.PlayReverse();

        // The character info panel is closed before the make-item panel is filled with this item's
        // data and opened.
        Ingame_Panel<Ingame_CharInfo>.inst.close();

        Ingame_Panel<Ingame_MakeItem>.inst.SetupAllMakeInfo(itemData);
        Ingame_Panel<Ingame_MakeItem>.inst.SetActiveMakeOrSearch(false);
        Ingame_Panel<Ingame_MakeItem>.inst.openPopup();
    }

    /// <summary>
    /// True whenever alpha is not exactly 0, which includes the middle of a fade in either
    /// direction.
    /// </summary>
    public bool visiblePopup { get { return PopupPanel.value != 0; } }
}
