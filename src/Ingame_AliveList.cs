/*
 * Shows up to nine other players from the game's enemy information as a list, along with a tooltip
 * for their equipped items and a chat mute button. _Awake binds nine fixed slots and the tooltip
 * labels, and OnInit and OnOpen fill the slots. OnInit also subscribes to enemy updates so the
 * list refreshes while the panel is active, and _OnDestroy removes that handler. Clicking an
 * equipment icon gets the slot and item code from object names, then fills and positions the
 * tooltip; a coroutine hides it after three seconds. The mute button sends a request type chosen
 * from the player's current mute flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;
using BlackSurvival.Model;
public class Ingame_AliveList : Ingame_Panel<Ingame_AliveList>
{
    /// <summary>
    /// _Awake expects child objects named Grid/UserListInfo_01 through Grid/UserListInfo_09.
    /// </summary>
    const int MAX_USER_LIST = 9;
    List<AliveListItem> UserListInfo;
    UIScrollView ScrollPanel;
    GameObject Panel;
    UILabel lbTitle;

    //
    GameObject objToolTip_EquipedItem_Info;
    UILabel lbToolTip_EquipedItem_Info_Name;
    UILabel lbToolTip_EquipedItem_Info_Desc;
    Transform selectedItemTransForm;
    /// <summary>
    /// Keeps the running auto-close coroutine so that opening the tooltip again restarts the
    /// three-second timer instead of adding a second one.
    /// </summary>
    Coroutine coAutoCloseToolTip;
    protected override void _Awake()
    {
        SetOption(Options.Closable);
        ScrollPanel = GameUtil.Bind<UIScrollView>(this.transform, "ListScroll");
        UserListInfo = new List<AliveListItem>();

        for (int i = 1;i <= MAX_USER_LIST; i++)
        {
            // For example, i = 3 formats as "Grid/UserListInfo_03".
            AliveListItem item = GameUtil.Bind<AliveListItem>(ScrollPanel.transform, String.Format("{0}{1:00}", "Grid/UserListInfo_", i));
            UserListInfo.Add(item);
            item.gameObject.SetActive(false);
        }

        //툴팁UI 추가
        objToolTip_EquipedItem_Info = this.transform.Find("ListScroll/Grid/Obj_ToolTip_EquipedItem_Info").gameObject;
        lbToolTip_EquipedItem_Info_Name = GameUtil.Bind<UILabel>(objToolTip_EquipedItem_Info.transform, "Label_ToolTip_EquipedItem_Info_Name");
        lbToolTip_EquipedItem_Info_Desc = GameUtil.Bind<UILabel>(objToolTip_EquipedItem_Info.transform, "Label_ToolTip_EquipedItem_Info_Desc");
    }
    protected override void OnInit()
    {
        AutoUpdateUI();
        Ingame.inst.eventManager.OnEnemyUpdated += AutoUpdateInOpen;
    }
    protected override void OnOpen()
    {
        AutoUpdateUI();
    }

    protected override void OnClosed()
    {
        foreach (var x in UserListInfo)
            x.UnloadAllAssets();

        // Closing the panel also hides the tooltip and clears the selected item.
        SetActiveObj_TolTip_EquipedItem(false);
    }

    protected override void _OnDestroy()
    {
        if (Ingame.inst != null)
        {
            Ingame.inst.eventManager.OnEnemyUpdated -= AutoUpdateInOpen;
        }
    }

    public void AutoUpdateInOpen()
    {
        // The update event can fire while the panel is inactive; the refresh is skipped then, and
        // OnOpen refreshes on reopening.
        if(!gameObject.activeSelf)
        {
            return;
        }
        AutoUpdateUI();
    }

    public void AutoUpdateUI()
    {
        if(Ingame.inst.game.allEnemyInfomation == null)
        {
            return;
        }

        int EnemyInfoCount = Ingame.inst.game.allEnemyInfomation.enemyInfos.Count;
        // Scrolling is enabled only above four entries, and this count is taken before the
        // player's own entry is skipped.
        if (EnemyInfoCount > 4)
        {
            ScrollPanel.enabled = true;
        }
        else
        {
            ScrollPanel.enabled = false;
        }

        // LINQ OrderBy is stable, so the second sort puts living players (Dead false) before dead
        // ones and keeps encounter-time order inside each group.
        var items = Ingame.inst.game.allEnemyInfomation.enemyInfos
            .OrderBy(key => key.Value.EncounterElapsedSec)
            .OrderBy(key => key.Value.Dead);

        // Slots are filled from the top in that order, and renewIndex counts only the entries
        // actually shown.
        int renewIndex = 0;

        foreach (var i in items)
        {
            // 본인은 표시 안함.
            if (i.Key == Ingame.inst.player.GetMyNickname())
                continue;

            UserListInfo[renewIndex].GetParent().SetActive(true);
            UserListInfo[renewIndex].SetInfo(i.Value);
            renewIndex++;

            if (renewIndex >= MAX_USER_LIST)    // 최대 등록 유저수를 넘으면
                break;                          // 더이상 추가하지 않는다.
        }
    }

    #region < 장착 아이템 정보 >
    private void SetSelectedEquipedItemTransform(Transform _selectedItemTransForm)
    {
        selectedItemTransForm = _selectedItemTransForm;
    }

    /// <summary>
    /// Passing true restarts the auto-close timer and shows the tooltip. Passing false stops the
    /// timer and clears the selection, so the next click on the same item opens the tooltip again.
    /// </summary>
    public void SetActiveObj_TolTip_EquipedItem(bool isActiveOn)
    {
        if(isActiveOn)
        {
            if (coAutoCloseToolTip != null) StopCoroutine(coAutoCloseToolTip);
            coAutoCloseToolTip = StartCoroutine(AutoCloseToolTipEquipedItemInfo());
            if(objToolTip_EquipedItem_Info.activeSelf == false)
            {
                objToolTip_EquipedItem_Info.SetActive(true);
            }
        }
        else
        {
            if (coAutoCloseToolTip != null) StopCoroutine(coAutoCloseToolTip);
            coAutoCloseToolTip = null;
            SetSelectedEquipedItemTransform(null);
            if(objToolTip_EquipedItem_Info.activeSelf == true)
            {
                objToolTip_EquipedItem_Info.SetActive(false);
            }
        }
    }

    void ShowToolTipEquipedItemInfo(int _selectedItem)
    {
        // Item code 0 hides the tooltip instead of looking up an item.
        if(_selectedItem == 0)
        {
            SetActiveObj_TolTip_EquipedItem(false);
            return;
        }
        SetActiveObj_TolTip_EquipedItem(true);
        ItemData itemdata = GameDB.item.Find(_selectedItem);
        // If the code is not found, the tooltip still opens and keeps its previous text.
        if (itemdata != null)
        {
            SetToolTipEquipedItem_Name(itemdata);
            SetToolTipEquipedItem_Desc(itemdata);
        }
    }

    void SetToolTipEquipedItem_Name(ItemData itemData)
    {
        // Argument 1, the grade colour, goes inside the brackets ahead of the name as a colour tag
        // for the label.
        SetToolTipEquipedItem_Name(String.Format("[{1}]{0}", itemData.GetItemName(), itemData.GetGradeColor()));
    }

    void SetToolTipEquipedItem_Name(string _selectedItem_Name)
    {
        lbToolTip_EquipedItem_Info_Name.text = _selectedItem_Name;
    }

    void SetToolTipEquipedItem_Desc(ItemData itemData)
    {
        string tempText = String.Empty;
        // Weapons show attack, armour pieces and trinkets show defence, ammo shows a fixed
        // localized label, and any other type shows "???".
        switch (itemData.itemType)
        {
            case ItemType.WEAPON:
                tempText = LocalizationDB.StringFormat("공격력 +{0}", itemData.GetActivePoint());
                break;
            case ItemType.ARM_PROTECTOR:
            case ItemType.CHEST_PROTECTOR:
            case ItemType.HEAD_PROTECTOR:
            case ItemType.LEG_PROTECTOR:
            case ItemType.TRINKET:
                tempText = LocalizationDB.StringFormat("방어력 +{0}", itemData.GetActivePoint());
                break;
            case ItemType.AMMO:
                tempText = LocalizationDB.Dynamic("장전용");
                break;
            default:
                tempText = "???";
                break;
        }
        lbToolTip_EquipedItem_Info_Desc.text = tempText;
    }

    IEnumerator AutoCloseToolTipEquipedItemInfo()
    {
        yield return new WaitForSeconds(3);
        // Hides the tooltip only if the panel object is still active when the timer ends.
        if(gameObject.activeSelf)
        {
            SetActiveObj_TolTip_EquipedItem(false);
        }
    }

    void SetPosToolTipEquipedItemInfo(Transform _transSelectedItem, bool isUpPos)
    {
        // x follows the item's position within its row, and y is the row's local y plus 100; a
        // configured offset for placement above or below is then added.
        Vector2 temp = new Vector2(_transSelectedItem.localPosition.x, _transSelectedItem.parent.localPosition.y + 100f);
        if(isUpPos == true)
        {
            temp += GlobalConfig.posV2_AliveList_Tooltip_Add_Up;
        }
        else
        {
            temp += GlobalConfig.posV2_AliveList_Tooltip_Add_Down;
        }
        objToolTip_EquipedItem_Info.transform.localPosition = temp;
    }

    public void OnClickEquipItem(GameObject _gameObject)
    {
        // A second click on the same item closes the tooltip.
        if(selectedItemTransForm == _gameObject.transform)
        {
            SetActiveObj_TolTip_EquipedItem(false);
            return;
        }
        SetSelectedEquipedItemTransform(_gameObject.transform);
        // Both names end in one-based numbers, like the 01 to 09 slot suffixes, so subtracting one
        // gives zero-based indexes for the slot and its equipment icon.
        int index = Convert.ToInt32(StringUtil.GetLastIndexString(_gameObject.transform.parent.name)) - 1;
        int indexEquiped = Convert.ToInt32(StringUtil.GetLastIndexString(_gameObject.name)) - 1;
        int equipedItemCode = UserListInfo[index].GetItemCode(indexEquiped);
        
        ShowToolTipEquipedItemInfo(equipedItemCode);
        // Icons lower than world y -245 use the upward offset, and all others use the downward
        // offset.
        if(_gameObject.transform.transform.position.y < -245f)
        {
            SetPosToolTipEquipedItemInfo(_gameObject.transform, true);
        }
        else
        {
            SetPosToolTipEquipedItemInfo(_gameObject.transform, false);
        }
    }
    #endregion < 장착 아이템 정보 >

    public void OnclickMute(ButtonProperty property)
    {
        // optionNumber is one-based, matching the slot numbering.
        int Index = property.optionNumber - 1;
        string nickname = UserListInfo[Index].GetNickName();
        EnemyInfomation EI = Ingame.inst.game.allEnemyInfomation.GetEnemyInfomation(nickname);
        int type = 0;

        // Type 1 is sent when the player is not muted and type 2 when muted, so the request
        // depends on the current mute flag.
        if(EI.mute == false)
        {
            type = 1;
        }
        else if(EI.mute == true)
        {
            type = 2;
        }

        if(type == 0 )
        {
            return;
        }

        Ingame_Socket.Instance.MuteChat(EI.userNickname, type);
    }
}
