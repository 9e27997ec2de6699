/*
 * Drives the in-game item search panel that feeds targets to the tree navigator, with two pages: a
 * dictionary grid filtered by category toggles and a preset grid filled from saved preset groups.
 * Category or toggle changes go through ToggleCheckBox and GetItemList into UpdateUI, which stores
 * targetItemList and sizes the page count. UpdateSearchListPage then fills the eight dictionary
 * slots for one page, and swipes or arrows only move currentPage. Each filled slot is marked for
 * selection, for makeability from held items and field placement, and for random drops. Clicking a
 * slot passes its item code to Ingame_TreeNavigator, and Awake must run first because it resolves
 * every slot, page icon and toggle by path.
 */
using System.Collections;
using System.Collections.Generic;
using BlackSurvival.Model;
using UnityEngine;

public class NavigatorTargetList : MonoBehaviour
{
    private const int maxPageCount = 8;
    private const int maxItemCountPerPage = 8;

    /// <summary>
    /// Full filtered result for the dictionary; pages index into it in blocks of
    /// maxItemCountPerPage.
    /// </summary>
    private List<ItemData> targetItemList;

    /// <summary>
    /// Eight dictionary slots; slot i on page p shows targetItemList[i + 8 * p].
    /// </summary>
    private NaviTargetItem[] items;

    private Transform pageIconParent;

    private GameObject[] pageIcon;

    private UISprite[] pageIconSpite;

    /// <summary>
    /// Starts at 1 and is only recomputed for a non-empty list, so it stays at least 1 and the
    /// clamp in UpdateSearchListPage never yields a negative page.
    /// </summary>
    private int maxPage;

    private int currentPage;

    /// <summary>
    /// Category pages in the order weapon, armor, food, miscellany; OnClickItemType and SetItemPage
    /// pick one by index and hide the rest.
    /// </summary>
    private GameObject[] itemTypes;

    private ItemType selectedItemType;
    private WeaponType selectedSubItemType;

    public GameObject pageLeft;
    public GameObject pageRight;

    public UISprite dictionaryButton;
    public UISprite presetButton;
    public UILabel emptyPreset;

    public GameObject dictionaryPage;
    public GameObject presetPage;

    /// <summary>
    /// Item code highlighted in both grids; each shown item is compared with it when slots are
    /// filled.
    /// </summary>
    private int selectedItemCode;

    /// <summary>
    /// Maps a weapon category value to its toggle so OnEnable can tick the equipped weapon's
    /// category.
    /// </summary>
    private Dictionary<int, UIToggle> weaponToggles;

    /// <summary>
    /// Null until loaded from the lobby cache or the server; the preset handlers return early while
    /// it is null.
    /// </summary>
    private List<NavPresetGroup> presetGroups;
    public List<GameObject> groupTabs;
    public List<UILabel> groupNames;
    private List<NaviTargetItem> presetItems;
    /// <summary>
    /// Compared against groupNum, not the list position, when the active group is looked up.
    /// </summary>
    private int selectedGroupIndex;

    public TouchGesture.GestureSettings GestureSetting;
    private TouchGesture touch;
    /// <summary>
    /// Set for a short window by BlockToggleStartEvent so toggle callbacks raised by SetItemPage's
    /// own Set calls are ignored.
    /// </summary>
    private bool isBlockingToggleEvent;

    private void Awake()
    {
        // Slots are resolved by the names SearchItem_01 to SearchItem_08 through the {0:00}
        // format, once for the dictionary grid and once for the preset grid.
        this.items = new NaviTargetItem[maxItemCountPerPage];
        this.targetItemList = new List<ItemData>();
        this.presetItems = new List<NaviTargetItem>();

        for (int i = 0; i < this.items.Length; ++i)
        {
            var path = string.Format("Dictionary/items/list/grid/SearchItem_{0:00}", i + 1);
            this.items[i] = new NaviTargetItem(this.transform.Find(path));

            var presetPath = string.Format("Preset/list/grid/SearchItem_{0:00}", i + 1);
            this.presetItems.Add(new NaviTargetItem(this.transform.Find(presetPath)));
        }

        this.pageIconParent = this.transform.Find("Dictionary/items/list/pages");
        // Nine page circles, Circle_01 to Circle_09; UpdateUI hides those at or beyond maxPage.
        this.pageIcon = new GameObject[9];
        for (int i = 0; i < this.pageIcon.Length; i++)
        {
            this.pageIcon[i] = this.transform.Find(string.Format("Dictionary/items/list/pages/Circle_{0:00}", i + 1)).gameObject;
        }
        this.pageIconSpite = new UISprite[this.pageIcon.Length];
        for (int i = 0; i < this.pageIcon.Length; i++)
        {
            this.pageIconSpite[i] = this.pageIcon[i].GetComponent<UISprite>();
        }
        this.maxPage = 1;
        this.currentPage = 0;

        this.itemTypes = new GameObject[4];
        this.itemTypes[0] = this.transform.Find("Dictionary/items/check_itemSubType/check_weapon").gameObject;
        this.itemTypes[1] = this.transform.Find("Dictionary/items/check_itemSubType/check_armor").gameObject;
        this.itemTypes[2] = this.transform.Find("Dictionary/items/check_itemSubType/check_food").gameObject;
        this.itemTypes[3] = this.transform.Find("Dictionary/items/check_itemSubType/check_miscellany").gameObject;
        
        // Keys are the toggle's category value; the trap toggle is keyed by ItemType.TRAP cast to
        // int.
        weaponToggles = new Dictionary<int, UIToggle>();
        weaponToggles.Add((int)WeaponType.SHORT_WEAPON, itemTypes[0].transform.Find("Check_Weapon_1/Collider").gameObject.GetComponent<UIToggle>());
        weaponToggles.Add((int)WeaponType.WIDE_WEAPON, itemTypes[0].transform.Find("Check_Weapon_6/Collider").gameObject.GetComponent<UIToggle>());
        weaponToggles.Add((int)WeaponType.GUN, itemTypes[0].transform.Find("Check_Weapon_4/Collider").gameObject.GetComponent<UIToggle>());
        weaponToggles.Add((int)WeaponType.BOW, itemTypes[0].transform.Find("Check_Weapon_8/Collider").gameObject.GetComponent<UIToggle>());
        weaponToggles.Add((int)WeaponType.SPEAR, itemTypes[0].transform.Find("Check_Weapon_5/Collider").gameObject.GetComponent<UIToggle>());
        weaponToggles.Add((int)WeaponType.AXE, itemTypes[0].transform.Find("Check_Weapon_2/Collider").gameObject.GetComponent<UIToggle>());
        weaponToggles.Add((int)WeaponType.LONG_WEAPON, itemTypes[0].transform.Find("Check_Weapon_7/Collider").gameObject.GetComponent<UIToggle>());
        weaponToggles.Add((int)ItemType.TRAP, itemTypes[0].transform.Find("Check_Weapon_12/Collider").gameObject.GetComponent<UIToggle>());

        //NOTE : Preset 관련 코드
        if (GlobalData.isTutorial || Ingame.inst.game.PlayMode == PlayMode.SCENARIO)
        {
            // Tutorial and scenario play have no presets, so only the dictionary page is shown.
            presetButton.gameObject.SetActive(false);
            presetPage.SetActive(false);
            this.dictionaryButton.gameObject.SetActive(true);
            this.dictionaryButton.GrayScale(false);
            this.dictionaryPage.SetActive(true);
        }
        else
        {
            // Outside those modes the preset page opens first and the dictionary button is grayed.
            this.presetButton.GrayScale(false);
            this.presetPage.SetActive(true);
            this.dictionaryButton.GrayScale(true);
            this.dictionaryPage.SetActive(false);

            // Reuses groups cached on the lobby user; only when none are cached is the list
            // requested from the server.
            presetGroups = Lobby.inst.user.PresetGroups;
            if (presetGroups == null)
            {
                // The request completes later, and until the callback sets presetGroups the preset
                // grid stays as constructed. On error only a log is written and presetGroups stays
                // null.
                RequestDelegate.request<NavPresetApi.listResult>(NavPresetApi.list(), (err, res) =>
                {
                    if (err != null)
                    {
                        ArchLogger.Error(err.message);
                        return;
                    }

                    this.presetGroups = res.navPresetGroups;
                    InitPreset();
                });
            }
            else
            {
                InitPreset();
            }
        }
    }

    /// <summary>
    /// Resets to the group whose groupNum is 0 and fills the preset slots and group tabs for it.
    /// </summary>
    private void InitPreset()
    {
        selectedGroupIndex = 0;
        List<NavPreset> presets = this.presetGroups.Find(x => x.groupNum == this.selectedGroupIndex).presets;
        if (presets == null)
        {
            ArchLogger.Error("[NavigatorTargetList.InitPreset] presets is null");
            return;
        }

        this.UpdateItemList(this.presetItems, presets);
        this.UpdateGroupList(this.groupTabs, this.presetGroups);
    }

    /// <summary>
    /// Fills preset slots by slot number: slot i shows the preset whose slotNum equals i, looked up
    /// in GameDB; a missing preset or an item code of 0 leaves the slot empty.
    /// </summary>
    private void UpdateItemList(List<NaviTargetItem> itemList, List<NavPreset> presets)
    {
        if (itemList == null)
        {
            ArchLogger.Error("[NavigatorTargetList.UpdateItemList] itemList is null");
            return;
        }

        if (presets == null)
        {
            ArchLogger.Error("[NavigatorTargetList.UpdateItemList] presets is null");
            return;
        }

        // With no presets at all every slot is hidden and only the empty-preset label shows.
        bool isNone = presets.Count == 0;
        emptyPreset.enabled = isNone;
        foreach (var item in itemList)
        {
            item.Parent.SetActive(!isNone);
        }

        for (int i = 0; i < itemList.Count; ++i)
        {
            if (presets.Exists(x => x.slotNum == i))
            {
                int itemCode = presets.Find(x => x.slotNum == i).item;
                ItemData itemData = (itemCode == 0) ? null : GameDB.item.Find(itemCode);
                if (itemData != null)
                {
                    bool isSelected = (this.selectedItemCode == itemCode);
                    var haveItems = GetHaveItems();
                    var materials = itemData.GetTotalMaterials();
                    itemList[i].SetupInfo(itemData, isSelected, IsMakeable(itemData, materials, haveItems), IsRandomDrop(materials));
                }
                else
                {
                    itemList[i].SetupInfo(null, false, false, false);
                    // SetupInfo with null sets alpha to 0; resetting it to 1 keeps empty preset
                    // slots visible as blank frames, unlike empty dictionary slots.
                    itemList[i].SetWidgetAlpha(1);
                }
            }
            else
            {
                itemList[i].SetupInfo(null, false, false, false);
                itemList[i].SetWidgetAlpha(1);
            }
        }
    }

    private void UpdateGroupList(List<GameObject> groupTabs, List<NavPresetGroup> presetGroups)
    {
        if (groupTabs == null)
        {
            ArchLogger.Error("[NavigatorTargetList.UpdateGroupList] groupTabs is null");
            return;
        }

        if (presetGroups == null)
        {
            ArchLogger.Error("[NavigatorTargetList.UpdateGroupList] presetGroups is null");
            return;
        }

        // Tabs past the number of groups are hidden; only the selected index is drawn in color,
        // the others in grayscale.
        for (int i = 0; i < groupTabs.Count; ++i)
        {
            bool isVisible = (i < presetGroups.Count);
            groupTabs[i].SetActive(isVisible);

            bool isSelected = (i == this.selectedGroupIndex);
            groupTabs[i].GetComponent<UISprite>().GrayScale(!isSelected);

            if (presetGroups.Exists(x => x.groupNum == i))
            {
                var name = presetGroups.Find(x => x.groupNum == i).groupName;
                // An empty group name falls back to the localized default label.
                groupNames[i].text = (0 < name.Length) ? (groupNames[i].text = name) : LocalizationDB.Dynamic("즐겨찾기");
            }
        }
    }

    public void OnClickGroupTab(ButtonProperty property)
    {
        if (this.presetGroups == null)
            return;
        // The button's optionNumber is taken as the groupNum to show.
        this.selectedGroupIndex = property.optionNumber;
        List<NavPreset> presets = this.presetGroups.Find(x => x.groupNum == this.selectedGroupIndex).presets;
        if (presets == null)
        {
            ArchLogger.Error("[NavigatorTargetList.OnClickGroupTab] presets is null");
            return;
        }

        this.UpdateItemList(this.presetItems, presets);
        this.UpdateGroupList(this.groupTabs, this.presetGroups);
    }

    private void OnEnable()
    {
        GlobalData.BackKeyStatusInScence = BackKeyStatus.CLOSE;
        // The TouchGesture component is fetched or added once and then reused on later enables.
        if (touch == null)
        {
            if (this.GetComponent<TouchGesture>() != null)
            {
                this.touch = this.gameObject.GetComponent<TouchGesture>();
            }
            else
            {
                this.touch = this.gameObject.AddComponent<TouchGesture>();
            }
        }

        // Each time the panel opens, the weapon filter resets to the player's equipped weapon
        // category and its toggle is ticked.
        this.selectedSubItemType = Ingame.inst.player.GetEquipedWeaponCategory();

        SetWeaponToggle((int)this.selectedSubItemType);

        this.UpdateIconState();

        //아이템 도감 스와이프 로직
        GestureSetting.maxSwipeTime = 3;
        // Left and right swipes call SearchNextPage and SearchBeforePage, which only move within
        // the current list.
        StartCoroutine(touch.CheckHorizontalSwipes(this.SearchNextPage, this.SearchBeforePage));
    }

    private void OnDisable()
    {
        // Stopped by name, which matches how SetItemPage starts it; the flag is cleared in case
        // the coroutine was cut off before resetting it.
        StopCoroutine("BlockToggleStartEvent");
        isBlockingToggleEvent = false;
        // Releases icon textures held by the dictionary slots.
        this.OnClearTextureRf();
        GlobalData.BackKeyStatusInScence = BackKeyStatus.NONE;
    }

    public void OnClickTypeButton(ButtonProperty property)
    {
        // Only the option text "preset" opens the preset page; any other text opens the
        // dictionary.
        var isPreset = (property.optionText == "preset");
        presetButton.GrayScale(! isPreset);
        presetPage.SetActive(isPreset);
        dictionaryButton.GrayScale(isPreset);
        dictionaryPage.SetActive(! isPreset);

        // Refreshes the preset slots so selection marks reflect the latest selectedItemCode.
        if (presetGroups != null)
        {
            List<NavPreset> presets = this.presetGroups.Find(x => x.groupNum == this.selectedGroupIndex).presets;
            if (presets == null)
            {
                ArchLogger.Error("[NavigatorTargetList.OnClickTypeButton] presets is null");
                return;
            }

            this.UpdateItemList(this.presetItems, presets);
        }
    }

    /// <summary>
    /// Ticks exactly the toggle whose key equals weaponType and unticks the rest; a value with no
    /// key unticks them all.
    /// </summary>
    private void SetWeaponToggle(int weaponType)
    {
        foreach (var items in weaponToggles)
        {
            if (items.Key == weaponType)
                items.Value.Set(true);
            else
                items.Value.Set(false);
        }

    }

    public void UpdateIconState()
    {
        UpdateUI(GetItemList());
    }

    /// <summary>
    /// 아이템 리스트 가져오기
    /// </summary>
    /// <returns></returns>
    private List<ItemData> GetItemList()
    {
        // Gun and bow filters list their ammunition first, so bullets or arrows fill the opening
        // pages ahead of that category's items.
        var tmpItemList = new List<ItemData>();

        //무기 탐색일 경우 - 소모품 정보 추가
        if (this.selectedSubItemType == WeaponType.GUN)
        {
            tmpItemList.AddRange(GameDB.item.FindLoadableItem(LoadableType.BULLET));
        }
        if (this.selectedSubItemType == WeaponType.BOW)
        {
            tmpItemList.AddRange(GameDB.item.FindLoadableItem(LoadableType.ARROW));
        }

        //카테고리 리스트 정보 추가
        tmpItemList.AddRange(GameDB.item.FindItemsByTypes(this.selectedItemType, this.selectedSubItemType));

        return tmpItemList;
    }

    /// <summary>
    /// Only stores the code; the highlight appears the next time a grid is filled.
    /// </summary>
    public void SetSelectedItem(int itemCode)
    {
        this.selectedItemCode = itemCode;
    }

    private void OnClearTextureRf()
    {
        if (this.items.Length > 0)
        {
            for (int i = 0; i < this.items.Length; i++)
            {
                this.items[i].ClearItem();
            }
        }
    }
    #region Designer
    /// <summary>
    /// 체크 하여 리스트를 보여줌
    /// </summary>
    /// <param name="_Name"></param>
	public void ToggleCheckBox(string _Name)
	{
        // Object names follow Prefix_Category_Number; for example "Check_Weapon_4" gives category
        // "Weapon" and number 4. If the number does not parse, itemCode stays 0.
        var number = _Name.Split('_');

        int itemCode = 0;

        int.TryParse(number[2], out itemCode);

        // Both filters and the page are reset so a new category opens at page one with only one
        // filter set.
        this.selectedItemType = ItemType.NONE;
        this.selectedSubItemType = WeaponType.NONE;
        this.currentPage = 0;
        switch (number[1])
		{
		case "Weapon":
            // Number 12 in the weapon group is the trap toggle, filtered by item type instead of
            // weapon type.
            if (itemCode == 12)
                this.selectedItemType = ItemType.TRAP;
            else
                this.selectedSubItemType = (WeaponType)itemCode;

            break;
		case "Armor":
                // Armor, food and miscellany numbers are cast directly to ItemType.
                this.selectedItemType = (ItemType)itemCode;
			break;
		case "Food":
                this.selectedItemType = (ItemType)itemCode;
			break;
		case "Miscellany":
			this.selectedItemType = (ItemType)itemCode;
			break;
		}
        UpdateUI(GetItemList());
    }

    private void UpdateUI(List<ItemData> items)
    {
        targetItemList = items;
            
        // With an empty list the page icons, slots and maxPage keep their previous state, though
        // targetItemList is already replaced.
        if (items.Count > 0)
        {
            // Page count is the ceiling of count / 8; for 17 items, 17 / 8 = 2 and the remainder 1
            // adds a page, giving 3.
            this.maxPage = items.Count / maxItemCountPerPage;
            if (items.Count % maxItemCountPerPage != 0)
            {
                this.maxPage++;
            }

            for (int i = 0; i < this.pageIcon.Length; i++)
            {
                if (this.maxPage <= i)
                {
                    this.pageIcon[i].SetActive(false);
                }
                else
                {
                    this.pageIcon[i].SetActive(true);
                }
            }

            // currentPage is passed through, so a refresh keeps the current page when it still
            // exists and clamps it otherwise.
            this.UpdateSearchListPage(this.currentPage, this.maxPage);

            this.pageIconParent.GetComponent<UIGrid>().Reposition();

            this.pageIconParent.localPosition = new Vector2(554.0f, -270.6f);  // pageIconParent.GetComponent<UIGrid>().Reposition() 후에 위치 재조정
        }
    }

    public void SearchNextPage()
    {
        this.UpdateSearchListPage(this.currentPage + 1, this.maxPage);
    }

    public void SearchBeforePage()
    {
        this.UpdateSearchListPage(this.currentPage - 1, this.maxPage);
    }

    private void UpdateSearchListPage(int page, int maxPage)
    {
        // Clamps into 0 to maxPage - 1; for example page 3 with maxPage 3 becomes 2, and -1
        // becomes 0.
        if (page < 0)
            page = 0;

        if (maxPage <= page)
            page = maxPage - 1;

        this.SetActiveArrow(page, maxPage);

        this.currentPage = page;
        
        //페이지 아이콘 업데이트
        for (int i = 0; i < pageIconSpite.Length; ++i)
        {
            // The current page's circle uses the highlighted sprite at 18 x 18; the others use the
            // box sprite at 16 x 16.
            if (i == currentPage)
            {
                pageIconSpite[i].spriteName = "Ingame_Create_Search_Icon_Page_02";
                pageIconSpite[i].SetDimensions(18, 18);
            }
            else
            {
                pageIconSpite[i].spriteName = "Ingame_Create_Search_Box";
                pageIconSpite[i].SetDimensions(16, 16);
            }
        }

        //제작 가능 아이템 목록 표시
        for (int i = 0; i < maxItemCountPerPage; i++)
        {
            // Slot i on page p reads index i + 8 * p, so on page 2 slot 3 shows item 19. Slots
            // past the end of the list are cleared and hidden.
            if ((i + (maxItemCountPerPage * page)) < this.targetItemList.Count)
            {
                ItemData item = this.targetItemList[i + (maxItemCountPerPage * page)];
                bool isSelected = (this.selectedItemCode == item.code);
                var haveItems = GetHaveItems();
                var materials = item.GetTotalMaterials();
                items[i].SetupInfo(item, isSelected, IsMakeable(item, materials, haveItems), IsRandomDrop(materials));
            }
            else
            {
                // With a null item SetupInfo ignores the flag arguments.
                items[i].SetupInfo(null, false, true, true);
            }
        }
    }

    /// <summary>
    /// Items the player holds, equipped items first and then the inventory; makeability treats
    /// these as materials already available.
    /// </summary>
    private List<FieldItem> GetHaveItems()
    {
        var items = new List<FieldItem>();
        items.AddRange(Ingame.inst.player.equipments.GetAllItems());
        items.AddRange(Ingame.inst.player.inventory.FieldItems);

        return items;
    }

    /// <summary>
    /// 이미 재료 아이템이 배치 되어있거나 제작 불가능한 경우, 제작 불가능(NavigatorMaterialData)으로 판단
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    private bool IsMakeable(ItemData item, List<NavigatorMaterialData> materials, List<FieldItem> haveItems)
    {
        // An item with no materials is judged by whether it can itself still be found on the map.
        if (!item.IsExsitMaterial())
        {
            var itemList = new List<NavigatorMaterialData>();
            itemList.Add(new NavigatorMaterialData() { isLeft = false, item = item, targetItem = item, TreeGrade = 0 });
            return IsDropable(itemList);
        }
        
        // Collects base materials the player lacks; a material already held is skipped, and a
        // material that is itself crafted is not checked here.
        var RemoveList = new List<NavigatorMaterialData>();
        for (int i = 0; i < materials.Count; i++)
        {
            //이미 배치된 아이템
            if (haveItems.Exists(x => x.ItemData.code == materials[i].item.code))
                continue;

            //배치된 제작 장소가 없는 경우도 제작 불가능
            if (materials[i].item.IsExsitMaterial() == false)
                RemoveList.Add(materials[i]);
        }

        // Makeable unless IsDropable finds a missing base material with no usable field; an empty
        // list returns true.
        return IsDropable(RemoveList);
    }

    /// <summary>
    /// 재료가 설치된 제작장소나 재료아이템이 바닥에 버려져 있는경우 - 제작 가능
    /// </summary>
    /// <param name="items"></param>
    /// <returns></returns>
    private bool IsDropable(List<NavigatorMaterialData> items)
    {
        // Returns false as soon as one item's placed fields are all banned with a permanent
        // restriction; for three fields all Ban and permanent, count reaches 3 and equals
        // fields.Count. A null result skips the item, while an empty non-null result also gives 0
        // == 0 and returns false.
        for (int i = 0; i < items.Count; i++)
        {
            var fields = Ingame.inst.game.GetPlacedFields(items[i].item);
            if (fields != null)
            {
                int count = 0;
                foreach (var field in fields)
                {
                    if ((field.Value == FieldStatus.Ban) && (Ingame.inst.game.IsForeverRestriction(field.Key)))
                        ++count;
                }
                if (count == fields.Count)
                {
                    return false;
                }
            }
        }

        return true;
    }

    private bool IsRandomDrop(List<NavigatorMaterialData> materials)
    {
        // True when any base material has no placed-item data or no entries, that is,
        // GameDB.fieldType lists no placement for it.
        for (int i = 0; i < materials.Count; i++)
        {
            ItemData itemData = materials[i].item;
            if (itemData.IsExsitMaterial() == false)
            {
                PlacedItemData fieldItemData = GameDB.fieldType.FindPlacedItemData(itemData.code);
                if (fieldItemData == null || fieldItemData.entries == null || fieldItemData.entries.Count <= 0)
                {
                    return true;
                }
            }
        }

        return false;
    }

    #endregion

    private void SetActiveArrow(int page, int maxPage)
    {
        // The left arrow hides on the first page and the right arrow on the last; with a single
        // page both are hidden.
        if (page == 0)
        {
            this.pageLeft.SetActive(false);
        }
        else
        {
            this.pageLeft.SetActive(true);
        }

        if (page == maxPage - 1)
        {
            this.pageRight.SetActive(false);
        }
        else
        {
            this.pageRight.SetActive(true);
        }
    }

    public void OnClickSearchItem(ButtonProperty property)
    {
        // optionNumber is the slot index 0 to 7 on the current page, not a list index; the slot's
        // stored item supplies the code.
        var index = property.optionNumber;
        if (this.items != null && this.items.Length > index)
        {
            if (this.items[index].GetItem() != null && MonoBehaviourInstance<Ingame_TreeNavigator>.inst != null)
            {
                MonoBehaviourInstance<Ingame_TreeNavigator>.inst.OnClickTarget(this.items[index].GetItem().code);
            }
            else
            {
                ArchLogger.Warning("[NavigatorTargetList] GetItem() is null");
            }
        }
        else
        {
            ArchLogger.Error("[NavigatorTargetList] over index  = {0}", index);
        }
    }

    public void OnClickPresetItem(ButtonProperty property)
    {
        if (this.presetGroups == null)
            return;
        // Uses the active group and finds the preset whose slotNum equals the button's
        // optionNumber; an empty slot does nothing.
        List<NavPreset> presets = this.presetGroups.Find(x => x.groupNum == this.selectedGroupIndex).presets;
        if (presets != null && MonoBehaviourInstance<Ingame_TreeNavigator>.inst != null)
        {
            var item = presets.Find(x => x.slotNum == property.optionNumber);
            if (item == null)
                return;
            this.SetSelectedItem(item.item);
            MonoBehaviourInstance<Ingame_TreeNavigator>.inst.OnClickTarget(item.item);

            // Refills the preset slots so the highlight moves to the clicked item.
            UpdateItemList(this.presetItems, presets);
        }
    }

    public void OnClckClose()
    {
        // With a FadeControl attached the panel fades out and clicks during a running fade are
        // ignored; otherwise it is deactivated at once.
        if (this.gameObject.GetComponent<FadeControl>())
        {
            if (this.gameObject.GetComponent<FadeControl>().isFading)
                return;

            this.gameObject.GetComponent<FadeControl>().FadeOut();
        }
        else
        {
		    this.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 대분류 탭 버튼 클릭하여 리스트를 보여줌
    /// </summary>
    /// <param name="property"></param>
    public void OnClickItemType(ButtonProperty property)
    {
        // Tab numbers start at 1, so tab 1 maps to itemTypes[0], the weapon page.
        var tabIndex = property.optionNumber;

        //추가할 페이지 - 현재 탭을 보여주기
        var index = tabIndex - 1;
        var selected = this.itemTypes[index];

        //대분류 탭 페이지는 보여주기, 나머지는 숨기기 
        foreach (GameObject value in this.itemTypes)
        {
            if(value == selected)
            {
                value.SetActive(true);
            }
            else
            {
                value.SetActive(false);
            }
        }

        //선택 가능한 아이템 목록을 보여줌
        for (int i = 0; i < selected.transform.childCount; i++)
        {
            // Reapplies the filter of each toggle already ticked on the shown page; with one
            // ticked toggle the list switches to it, and with none it keeps the previous category.
            var child = selected.transform.GetChild(i).transform;
            var toggle = GameUtil.Bind<UIToggle>(child, "Collider");
            if (toggle != null)
            {
                if (toggle.value == true)
                    ToggleCheckBox(child.name);
            }

        }
    }

    /// <summary>
    /// 소분류 표시 토글
    /// </summary>
    /// <param name="_Selected"></param>
    /// <param name="_Flag"></param>
    public void OnClickItemSubType(GameObject _Selected, bool _Flag)
    {
        // Ignored while SetItemPage's block window is open, and on untick events, so only the
        // newly ticked toggle changes the filter.
        if (this.isBlockingToggleEvent)
            return;

        if (!_Flag)
            return;

        this.ToggleCheckBox(_Selected.transform.name);
    }

    /// <summary>
    /// Opens the category and page holding itemCode and returns the item's slot index within that
    /// page.
    /// </summary>
    public int SetItemPage(int itemCode)
    {
        var item = GameDB.item.Find(itemCode);

        // The toggle name is built from the item's types and fed to ToggleCheckBox so
        // targetItemList matches the item's category.
        var toggleObjectName = ItemTypeExtension.GetNavigatorObejctName(item.itemType, item.weaponType);
        this.ToggleCheckBox(toggleObjectName);

        var category = ItemTypeExtension.GetNavigatorCategoryIndex(item.itemType);

        //추가할 페이지 - 현재 탭을 보여주기
        var index = (int)category;
        
        var selected = this.itemTypes[index];

        //대분류 탭 페이지는 보여주기, 나머지는 숨기기 
        foreach (GameObject value in this.itemTypes)
        {
            if (value == selected)
            {
                value.SetActive(true);
            }
            else
            {
                value.SetActive(false);
            }
        }

        // Started by name so OnDisable can stop it; it keeps the toggle callbacks raised by the
        // Set calls below from re-running ToggleCheckBox.
        StartCoroutine("BlockToggleStartEvent");
        var scrollInfo = -1;

        //소분류 - 아이템 카테고리
        for (int i = 0; i < selected.transform.childCount; i++)
        {
            var child = selected.transform.GetChild(i).transform;
            var toggle = GameUtil.Bind<UIToggle>(child, "Collider");
            if (toggle != null)
            {
                if (child.name.Equals(toggleObjectName))
                {
                    toggle.Set(true);
                    this.ToggleCheckBox(child.name);
                }
                else
                {
                    toggle.Set(false);
                }
            }
        }

        // Index within the whole filtered list; for index 19, toPage is 19 / 8 = 2 and the
        // returned slot is 19 % 8 = 3. If the item is not in the list, FindIndex gives -1, the
        // page is 0 and -1 is returned.
        var noAlignItemIndex = this.targetItemList.FindIndex(x=>x.code == itemCode);

        var toPage = noAlignItemIndex / maxItemCountPerPage;

        //선택한 아이템이 속해있는 페이지로 이동
        UpdateSearchListPage(toPage, maxPage);

        scrollInfo = noAlignItemIndex % maxItemCountPerPage;

        return scrollInfo;
    }

    /// <summary>
    /// 체크 박스 토글 중 이벤트를 발생시키지 않도록 차단
    /// </summary>
    /// <returns></returns>
    private IEnumerator BlockToggleStartEvent()
    {
        // The 0.2 second window covers toggle events that arrive after SetItemPage has already set
        // the toggles.
        isBlockingToggleEvent = true;
        yield return new WaitForSeconds(0.2f);
        isBlockingToggleEvent = false;
    }

    /// <summary>
    /// One search slot's widgets and the item it shows. As a struct it is copied on assignment;
    /// every copy points at the same scene objects, but CompItem belongs to the copy being changed.
    /// </summary>
    private struct NaviTargetItem
    {
        public GameObject Parent;
        private UIWidget ParentWidget;
        private UITexture Icon;
        private UILabel Name;
        private UILabel Point;

        private ItemData CompItem;

        private GameObject selectedItemIcon;
        private GameObject nonMakeableIcon;
        private GameObject randomIcon;

        /// <summary>
        /// Looks up the icon, labels and the selected, nonMakeable and randomDrop markers under
        /// _Target and starts them empty and hidden.
        /// </summary>
        public NaviTargetItem(Transform _Target)
        {
            this.Parent = _Target.gameObject;
            this.ParentWidget = this.Parent.GetComponent<UIWidget>();
            this.Icon = _Target.Find("Tx_Icon").GetComponent<UITexture>();
            this.Name = _Target.Find("Label_Name").GetComponent<UILabel>();
            this.Point = _Target.Find("Label_Point").GetComponent<UILabel>();
            this.CompItem = null;

            this.Name.text = string.Empty;
            this.Point.text = string.Empty;
            this.Icon.mainTexture = null;

            this.selectedItemIcon = _Target.Find("selected").gameObject;
            this.selectedItemIcon.SetActive(false);

            this.nonMakeableIcon = _Target.Find("nonMakeable").gameObject;
            this.nonMakeableIcon.SetActive(false);

            this.randomIcon = _Target.Find("randomDrop").gameObject;
            this.randomIcon.SetActive(false);
        }

        public void SetupInfo(ItemData _Item, bool isSelected, bool isMakeable, bool isRandomDrop)
        {
            // A null item makes the slot invisible through alpha 0 and clears it; otherwise the
            // markers show selection, a non-makeable warning when isMakeable is false, and the
            // random-drop sign.
            if (_Item == null)
            {
                this.ParentWidget.alpha = 0;
                this.ClearItem();
            } else
            {
                this.ParentWidget.alpha = 1.0f;

                this.CompItem = _Item;

                this.SetItemIcon(_Item);

                // The grade color is placed in square brackets ahead of the name as label markup.
                this.Name.text = string.Format("[{1}]{0}", _Item.GetItemName(), _Item.GetGradeColor(false));
                this.Point.text = _Item.GetCompletePoint();

                this.selectedItemIcon.SetActive(isSelected);
                this.nonMakeableIcon.SetActive(!isMakeable);
                this.randomIcon.SetActive(isRandomDrop);
            }
            
        }

        public void SetWidgetAlpha(int alpha)
        {
            ParentWidget.alpha = alpha;
        }

        public void SetupName(int _Number)
        {
            this.Parent.name = string.Format("SearchItem_{0}", _Number);
        }

        public ItemData GetItem()
        {
            return this.CompItem;
        }

        public void ClearItem()
        {
            this.CompItem = null;
            this.Name.text = string.Empty;
            this.Point.text = string.Empty;
            this.SetItemIcon(null);
            this.selectedItemIcon.SetActive(false);
            this.nonMakeableIcon.SetActive(false);
            this.randomIcon.SetActive(false);
        }

        private void SetItemIcon(ItemData itemData)
        {
            if (itemData != null)
            {
                this.Icon.mainTexture = itemData.GetIconTexture();
            }
            else
            {
                disposeRf();
            }
        }

        /// <summary>
        /// Drops texture references from both the material and the widget, so the icon keeps no
        /// texture after a slot is cleared.
        /// </summary>
        public void disposeRf()
        {
            //icon의 메터리얼의 참조를 널로 하여 텍스쳐 참조 해제
            if (Icon.material != null)
            {
                Icon.material.mainTexture = null;
            }

            //icon의 텍스쳐 참조 해제
            Icon.mainTexture = null;
        }
    }
}
