/*
 * Shows and edits the player's favorite item pages. A fixed set of slot widgets under
 * itemContainer shows the items of one preset group, tabs switch between groups, and buttons add,
 * rename, reset or clear groups. Group data lives in presetGroups, which is loaded from
 * NavPresetApi.list and copied to Lobby.inst.user.PresetGroups after each change. Groups are
 * matched by groupNum against selectedGroupIndex, and slots by slotNum against each PresetItem's
 * Index. Server changes show the loading overlay, and on success they either reload the groups or
 * patch presetGroups locally before redrawing.
 */
using System;
using System.Collections.Generic;
using BlackSurvival.Model;
using BlackSurvival.Protocol;
using UnityEngine;

public class LobbyDictionaryViewPreset : LobbyDictionaryView
{
    /// <summary>
    /// Each child of this transform becomes one slot, and the child's order gives the slot Index
    /// that is compared with NavPreset.slotNum.
    /// </summary>
    public Transform itemContainer;
    public Transform addPresetGroupButton;
    /// <summary>
    /// Groups from the server. This is null until the first successful list response, and after
    /// loads and edits the same list is assigned to Lobby.inst.user.PresetGroups.
    /// </summary>
    List<NavPresetGroup> presetGroups;
    List<PresetItem> items;
    /// <summary>
    /// One object per group, indexed by groupNum. Only the entry for the selected group is kept
    /// active.
    /// </summary>
    public List<GameObject> options;
    /// <summary>
    /// Tab objects indexed by groupNum. They run parallel to groupNames, and the ButtonProperty
    /// optionNumber on each tab places the add-group button.
    /// </summary>
    public List<GameObject> groupTabs;
    public List<UILabel> groupNames;
    /// <summary>
    /// Holds the last name accepted by CheckAbleToGroupName. The add and rename requests read it
    /// right after that check passes.
    /// </summary>
    string groupName;
    /// <summary>
    /// Once presetGroups reaches this count, the add-group button is hidden.
    /// </summary>
    const int maxGroupCount = 5;

    /// <summary>
    /// A groupNum, not a position in presetGroups.
    /// </summary>
    int selectedGroupIndex;
    /// <summary>
    /// Set by OnClickItem before the item list popup opens. SetSelectedItemInfo reads it later,
    /// when an item is chosen.
    /// </summary>
    int selectedSlotIndex;

    private void Awake()
    {
        // Slots are built only once, so a repeated Awake does not add duplicate PresetItems.
        if (items == null)
        {
            items = new List<PresetItem>();
            for (int i = 0; i < itemContainer.childCount; ++i)
            {
                items.Add(PresetItem.Create(itemContainer.GetChild(i), null, i));
            }
        }
    }

    /// <summary>
    /// Reloads the groups, then calls Init, which switches to group 0. responsedCallback is called
    /// with true only when a group matching the current selectedGroupIndex exists; otherwise it is
    /// never called.
    /// </summary>
    protected override void RequestData(Action<bool> responsedCallback)
    {
        RequestPresetGroups(() =>
        {
            var selectedGroup = presetGroups.Find(x => x.groupNum == selectedGroupIndex);

            if (selectedGroup == null)
            {
                return;
            }

            Init();

            responsedCallback(true);
        });
    }

    /// <summary>
    /// Fetches all groups and replaces presetGroups with the response. On error the message is
    /// logged, the old list stays, and callback is skipped.
    /// </summary>
    private void RequestPresetGroups(Action callback = null)
    {
        LobbyUIManager.inst.LoadingOn();

        RequestDelegate.request<NavPresetApi.listResult>(
            NavPresetApi.list(),
            (err, res) =>
        {
            LobbyUIManager.inst.LoadingOff();

            if (err != null)
            {
                ArchLogger.Error(err.message);
                return;
            }

            if (presetGroups == null)
            {
                presetGroups = new List<NavPresetGroup>();
            }

            presetGroups.Clear();
            // After this line both the field and the user's PresetGroups refer to the response
            // list, so later local edits to presetGroups are visible through both.
            Lobby.inst.user.PresetGroups = presetGroups = res.navPresetGroups;

            if (callback != null)
            {
                callback();
            }
        });
    }

    /// <summary>
    /// Asks the server to empty the selected group, then clears its presets locally so every slot
    /// redraws empty. Both the reset button and the missing-item popup in UpdateItemList call it.
    /// </summary>
    private void RequestPresertGroupReset()
    {
        LobbyUIManager.inst.LoadingOn();
        var group = presetGroups.Find(x => x.groupNum == selectedGroupIndex);

        if (group == null)
        {
            return;
        }

        RequestDelegate.request<NavPresetApi.ResetGroupResult>(
            NavPresetApi.resetGroup(group),
            (err, res) =>
        {
            LobbyUIManager.inst.LoadingOff();

            if (err != null)
            {
                ArchLogger.Error(err.message);
                return;
            }

            // The local list is cleared rather than reloaded. UpdateItemList then finds no slotNum
            // for any slot and sets each one to empty.
            group.presets.Clear();

            UpdateItemList(items, group.presets);
            Lobby.inst.user.PresetGroups = presetGroups;
        });
    }

    /// <summary>
    /// Switches to groupNum 0 and redraws the slots, the tabs and the option panel for it.
    /// </summary>
    private void Init()
    {
        selectedGroupIndex = 0;  //인덱스 번호가 0번인 그룹이 presetGroups에 저장되어 있다는 확신이 있어야 한다.
        var presets = presetGroups.Find(x => x.groupNum == selectedGroupIndex).presets;

        if (presets == null)
        {
            return;
        }

        UpdateItemList(items, presets);
        UpdateGroupList(groupTabs, presetGroups);
        UpdateOptionList(selectedGroupIndex);

        Lobby.inst.user.PresetGroups = presetGroups;
    }

    /// <summary>
    /// Redraws each slot from the preset with the same slotNum, or as empty when there is none.
    /// Item codes resolve through GameDB.item, and code 0 is treated as no item.
    /// </summary>
    private void UpdateItemList(List<PresetItem> itemList, List<NavPreset> presets, bool isDeleteItem = false)
    {
        foreach (var item in itemList)
        {
            if (presets.Exists(x => (x.slotNum == item.Index)))
            {
                var itemCode = presets.Find(x => (x.slotNum == item.Index)).item;

                var itemData = itemCode == 0 ? null : GameDB.item.Find(itemCode);

                // When the code is 0 or not found in GameDB and isDeleteItem is false, an error
                // popup appears whose confirm runs RequestPresertGroupReset. The loop then stops,
                // so later slots keep their old display.
                if (itemData == null && false == isDeleteItem)
                {
                    PopUpControl.inst.Error(
                        LocalizationDB.Dynamic("알림"), 
                        LocalizationDB.Dynamic("아이템이 존재하지 않아 즐겨찾기 페이지를 초기화합니다."), 
                    RequestPresertGroupReset);
                    return;
                }

                item.SetupInfo(itemData);
            }
            else
            {
                item.SetupInfo(null);
            }
        }
    }

    /// <summary>
    /// Shows the first presetGroups.Count tabs and labels each with its group's name, falling back
    /// to a localized default when the name is empty. Example: with 3 groups, tabs 0–2 show and the
    /// add button moves to the tab whose optionNumber is 3, taking optionNumber 3.
    /// </summary>
    private void UpdateGroupList(List<GameObject> groupTabs, List<NavPresetGroup> presetGroups)
    {
        for (int i = 0; i < groupTabs.Count; i++)
        {
            bool isAvailable = i < presetGroups.Count;
            groupTabs[i].SetActive(isAvailable);
            if(true == presetGroups.Exists(x => x.groupNum == i))
            {
                var presetGroupName = presetGroups.Find(x => x.groupNum == i).groupName;

                groupNames[i].text = 0 < presetGroupName.Length ? groupNames[i].text = presetGroupName : LocalizationDB.Dynamic("즐겨찾기");
            }
        }

        //즐겨찾기 탭 추가 버튼
        if (presetGroups.Count < maxGroupCount)
        {
            addPresetGroupButton.gameObject.SetActive(true);

            // The button sits where the next tab would appear. If no tab has that optionNumber,
            // the button stays where it was.
            if (groupTabs.Exists(x => x.GetComponent<ButtonProperty>().optionNumber == presetGroups.Count))
            {
                addPresetGroupButton.transform.position = groupTabs.Find(x => x.GetComponent<ButtonProperty>().optionNumber == presetGroups.Count).transform.position;
                addPresetGroupButton.GetComponent<ButtonProperty>().optionNumber = presetGroups.Count;
            }
        }
        else
        {
            addPresetGroupButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Activates options[index] and deactivates all the others; an index outside the list hides
    /// them all.
    /// </summary>
    private void UpdateOptionList(int index)
    {
        for (int i = 0; i < options.Count; i++)
        {
            bool isAvailable = i == index;

            options[i].SetActive(isAvailable);

        }
    }

    /// <summary>
    /// Stores itemData in the slot picked by the last OnClickItem in the selected group, then
    /// reloads the groups and redraws. callback runs only after both the save and the reload
    /// succeed.
    /// </summary>
    public void SetSelectedItemInfo(ItemData itemData, Action callback = null)
    {
        var item = items.Find(x => x.Index == selectedSlotIndex);
        item.ThisGameObject.SetActive(true);

        var data = new NavPreset();
        var group = presetGroups.Find(x => (x.groupNum == selectedGroupIndex));

        // The existing preset record is reused only when the slot already has one and no preset in
        // the group has item code 0. Otherwise a new record is sent with presetId 0, the slot
        // number and the group's groupId.
        if (group.presets.Exists(x => (x.slotNum == selectedSlotIndex)) && !group.presets.Exists(x => (x.item == 0)))
        {
            data = group.presets.Find(x => (x.slotNum == selectedSlotIndex));
        }
        else
        {
            data.presetId = 0;
            data.slotNum = selectedSlotIndex;
            data.groupId = group.groupId;
        }

        data.item = itemData.code;

        LobbyUIManager.inst.LoadingOn();

        RequestDelegate.request<object>(
            NavPresetApi.changePresetItem(data),
            (err, res) =>
        {
            LobbyUIManager.inst.LoadingOff();

            if (err != null)
            {
                ArchLogger.Error(err.message);
                return;
            }

            RequestPresetGroups(() =>
            {
                // Looked up again because RequestPresetGroups replaced presetGroups with the list
                // from the response.
                group = presetGroups.Find(x => x.groupNum == selectedGroupIndex);

                item.SetupInfo(itemData);
                UpdateItemList(items, group.presets);

                if (callback != null)
                {
                    callback();
                }
            });
        });
    }

    /// <summary>
    /// Remembers which slot was pressed and opens the item list popup. The chosen item arrives
    /// later through SetSelectedItemInfo.
    /// </summary>
    public void OnClickItem(ButtonProperty property)
    {
        if (Lobby_Panel<Lobby_WaitingMatch>.Instance.IsWaiting())
        {
            Lobby_Panel<Lobby_WaitingMatch>.Instance.ShowBlockingPopUp();
            return;
        }

        selectedSlotIndex = property.optionNumber;

        Lobby_Panel<BigPopupControl>.inst.open(BigPopupCategory.PresetItemListView);
    }

    /// <summary>
    /// Switches to the tab's groupNum and redraws the slots and options. It ignores clicks when the
    /// groups are not loaded or the group number is unknown.
    /// </summary>
    public void OnClickGroup(ButtonProperty property)
    {
        if (presetGroups == null)
        {
            return;
        }

        var selectedGroup = presetGroups.Find(g => (g.groupNum == property.optionNumber));

        if (selectedGroup == null)
        {
            return;
        }

        selectedGroupIndex = property.optionNumber;

        // Slots are first filled straight from GameDB. UpdateItemList below then redraws every
        // slot, including empty ones, and applies the missing-item check.
        foreach (var preset in selectedGroup.presets)
        {
            var presetItem = items.Find(x => x.Index == preset.slotNum);

            if (presetItem != null)
            {
                presetItem.SetupInfo(GameDB.item.Find(preset.item));
            }
        }

        var itemList = presetGroups.Find(x => x.groupNum == selectedGroupIndex).presets;

        UpdateItemList(items, itemList);
        UpdateOptionList(selectedGroupIndex);
    }

    /// <summary>
    /// Clears one slot by sending its preset with item code 0. Nothing is sent when the slot has no
    /// preset record.
    /// </summary>
    public void OnClickDelete(ButtonProperty property)
    {
        if (Lobby_Panel<Lobby_WaitingMatch>.Instance.IsWaiting())
        {
            Lobby_Panel<Lobby_WaitingMatch>.Instance.ShowBlockingPopUp();
            return;
        }

        var group = presetGroups.Find(x => x.groupNum == selectedGroupIndex);

        if (group.presets.Exists(x => (x.slotNum == property.optionNumber)))
        {
            var data = group.presets.Find(x => (x.slotNum == property.optionNumber));
            // Writes the code into the record held in presetGroups itself, so the local group
            // shows 0 before the server replies.
            data.item = 0;

            LobbyUIManager.inst.LoadingOn();

            RequestDelegate.request<object>(
                NavPresetApi.changePresetItem(data),
                (err, res) =>
            {
                LobbyUIManager.inst.LoadingOff();

                if (err != null)
                {
                    ArchLogger.Error(err.message);
                    return;
                }

                RequestPresetGroups(() =>
                {
                    var preset= group.presets.Find(x => (x.slotNum == property.optionNumber));
                    // Redraws with isDeleteItem true so the code-0 slot does not raise the
                    // missing-item popup, then empties the cleared slot directly.
                    UpdateItemList(items, group.presets, true);
                    items.Find(x => x.Index == data.slotNum).SetupInfo(null);
                });
            });
        }
    }

    public void OnClickResetGroup()
    {
        if (Lobby_Panel<Lobby_WaitingMatch>.Instance.IsWaiting())
        {
            Lobby_Panel<Lobby_WaitingMatch>.Instance.ShowBlockingPopUp();
            return;
        }

        // The reset runs only if the player confirms the two-button alert.
        PopUpControl.inst.TwoButtonAlert(string.Empty, LocalizationDB.Dynamic("즐겨찾기에 등록된 아이템을 모두 비우시겠습니까?"), RequestPresertGroupReset);
    }

    public void OnClickAddGroup()
    {
        if (Lobby_Panel<Lobby_WaitingMatch>.Instance.IsWaiting())
        {
            Lobby_Panel<Lobby_WaitingMatch>.Instance.ShowBlockingPopUp();
            return;
        }

        // The product id is built from the current group count, so 2 groups give "NPE002". A
        // missing product is logged and no popup opens.
        string productId = $"NPE00{presetGroups.Count}";
        var product = GameDB.product.Find(productId);
        if (product == null)
        {
            ArchLogger.Error($"[OnClickAddGroup] product is null <product id : {productId}>");
            return;
        }

        PopUpControl.inst.PurchasePresetGroupPopup(UIInput.KeyboardType.Default, LocalizationDB.Dynamic("즐겨찾기 페이지"), LocalizationDB.Dynamic("즐겨찾기 제목을 입력해주세요."), (int)product.price, product.purchaseMethod, "확인", false, () =>
            {
                // Gold is checked before the name. If there is too little, the player is offered
                // the shop tab and nothing is requested.
                if(Lobby.inst.user.PlayUser.gold < product.price)
                {
                    PopUpControl.inst.CustomSimplePopup(ButtonCountType.TWO, PopupTitleType.DEFAULT, LocalizationDB.Dynamic("알림"), LocalizationDB.Dynamic("금화부족"), "구매하기", "취소", () =>
                    {
                        Singleton<LobbyPanelManager>.inst.closeAllPopupPanel();
                        Lobby_Panel<Lobby_MainMenu>.inst.ShowContainer(ContainerTab.Shop, 1);
                    });
                    return;
                }

                if (true == CheckAbleToGroupName(true))
                {
                    LobbyUIManager.inst.LoadingOn();

                    RequestDelegate.request<NavPresetApi.AddGroupResult>(
                        NavPresetApi.addGroup(groupName),
                        (err, res) =>
                        {
                            LobbyUIManager.inst.LoadingOff();

                            if (err != null)
                            {
                                ArchLogger.Error(err.message);
                                return;
                            }

                            // The new group is appended locally instead of reloading the whole
                            // list.
                            presetGroups.Add(res.navPresetGroup);

                            Lobby.inst.user.PresetGroups = presetGroups;
                            UpdateGroupList(groupTabs, presetGroups);
                            PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("상품 구매 성공"));
                        });
                }
            }
            );
    }

    public void OnClickGroupNameEditor()
    {
        if (Lobby_Panel<Lobby_WaitingMatch>.Instance.IsWaiting())
        {
            Lobby_Panel<Lobby_WaitingMatch>.Instance.ShowBlockingPopUp();
            return;
        }

        PopUpControl.inst.ChangePresetGroupNamePopup(UIInput.KeyboardType.Default, LocalizationDB.Dynamic("즐겨찾기 페이지"), LocalizationDB.Dynamic("즐겨찾기 제목을 입력해주세요."), "확인", false, () =>
        {
            if (true == CheckAbleToGroupName(false))
            {
                LobbyUIManager.inst.LoadingOn();

                var group = presetGroups.Find(x => (x.groupNum == selectedGroupIndex));
                if(group == null)
                {
                    return;
                }
                // The name is written into the local group before the request is sent.
                group.groupName = groupName;

                RequestDelegate.request<object>(
                    NavPresetApi.changeGroupName(group),
                    (err, res) =>
                    {
                        LobbyUIManager.inst.LoadingOff();

                        if (err != null)
                        {
                            ArchLogger.Error(err.message);
                            return;
                        }

                        Lobby.inst.user.PresetGroups = presetGroups;
                        UpdateGroupList(groupTabs, presetGroups);
                        PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("즐겨찾기 이름이 변경되었습니다."));
                    });
            }
        });
    }

    //이름을 정하는 조건을 확인합니다. 문제가 없으면 true가 반환되고 groupName 멤버 변수에 이름이 설정됩니다.
    public bool CheckAbleToGroupName(bool isPurchase)
    {
        // Each later failing check overwrites errMsg, so only the last failing check's message is
        // shown; the length check comes last and takes precedence.
        string str = PopUpControl.inst.GetInputValue();
        string errMsg = string.Empty;

        if (StringUtil.IsIncludedLineFeed(str))
        {
            errMsg = LocalizationDB.Dynamic("개행문자 입력은 불가능합니다.");
        }

        if (!StringUtil.IsVaildStr(str) || StringUtil.IsIncludedSpaceChar(str))
        {
            PopUpControl.inst.ClearInput();
            errMsg = LocalizationDB.Dynamic("특수문자나 공백은 불가능합니다.");
        }

        if (SwearWordManager.Instance.IsSwearWordNickName(str))
        {
            PopUpControl.inst.ClearInput();
            errMsg = LocalizationDB.Dynamic("금지 단어가 포함되어 있습니다.");
        }
        
        if (str.Length < 2 || StringUtil.IsOverSizeANSI(str, 16))
        {
            errMsg = LocalizationDB.Dynamic("최소 2자 ~ 최대 8자 이내로 입력해주세요.");
        }

        if (0 < errMsg.Length)
        {
            if(isPurchase)
            {
                // The error popup's callback reopens the popup that asked for the name, so the
                // player can try again.
                PopUpControl.inst.Error(string.Empty, errMsg, OnClickAddGroup);
            }
            else
            {
                PopUpControl.inst.Error(string.Empty, errMsg, OnClickGroupNameEditor);
            }
            
            return false;
        }
        else
        {
            groupName = str;
            return true;
        }
    }
}
