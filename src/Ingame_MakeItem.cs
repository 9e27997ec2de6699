/*
 * Item-crafting panel with a make view and a search view. Given an item, it lists up to eight
 * higher-rank items that use it, with makeable ones first. For the selected target it shows a
 * seven-slot material tree, marks the slots the player holds, and lists up to two fields where the
 * item is placed. The search view pages through items filtered by a category checkbox, and picking
 * one rebuilds the make view around it. Crafting goes through the socket when one exists;
 * otherwise it edits the scenario player's inventory directly.
 */
using BlackSurvival.Model;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class Ingame_MakeItem : Ingame_Panel<Ingame_MakeItem>
{
    private const int HIGH_RANK_COUNT = 8;
    private const int MORE_COUNT = 4;
    private const int PLACE_COUNT = 2;
    private const int SEARCH_ITEM_COUNT = 12;

    /// <summary>
    /// Slot order matters: index 0 is the target, 1–2 are its materials, 3–4 are the materials of
    /// slot 1, and 5–6 are those of slot 2, as SetTargetItem fills them.
    /// </summary>
    private static readonly string[] TREE_PATHS =
    {
        "MakeParent/MakeTree/Top_ItemSet",
        "MakeParent/MakeTree/Middle_ItemSet_1",
        "MakeParent/MakeTree/Middle_ItemSet_2",
        "MakeParent/MakeTree/Bottom_ItemSet_1",
        "MakeParent/MakeTree/Bottom_ItemSet_2",
        "MakeParent/MakeTree/Bottom_ItemSet_3",
        "MakeParent/MakeTree/Bottom_ItemSet_4",
    };

    private static readonly string[] SEARCH_CATEGORY_PATHS =
    {
        "SearchParent/Check_Weapon",
        "SearchParent/Check_Armor",
        "SearchParent/Check_Food",
        "SearchParent/Check_Miscellany",
    };

    /// <summary>
    /// Holds only references to bound widgets, so copies of this struct share the same UI objects,
    /// and calling Clear on an array element still updates the screen.
    /// </summary>
    struct MakeItemSlot
    {
        private UITexture icon;
        private UILabel name;
        private GameObject have;

        public MakeItemSlot(Transform target)
        {
            icon = GameUtil.Bind<UITexture>(target, "Tx_Icon");
            name = GameUtil.Bind<UILabel>(target, "Label_Name");
            have = GameUtil.Bind<Transform>(target, "Spr_Have").gameObject;
        }

        public void SetItem(ItemData itemData, bool isHave)
        {
            if (itemData == null)
            {
                Clear();
                return;
            }

            icon.mainTexture = itemData.GetIconTexture();
            // The name is wrapped in color markup using the item's grade color, closed by "[-]".
            name.text = string.Format("[{1}]{0}[-]", itemData.GetItemName(), itemData.GetGradeColor(false));
            have.SetActive(isHave);
        }

        public void Clear()
        {
            icon.mainTexture = null;
            name.text = string.Empty;
            have.SetActive(false);
        }
    }

    private UILabel title;
    private GameObject makeParent;
    private UIWidget searchParent;

    private UIScrollView hiRankView;
    private UIWrapContent hiRankGrid;
    private MakeItemSlot[] hiRankSlots;
    private GameObject[] hiRankObjs;
    private GameObject[] hiRankFocus;

    private MakeItemSlot[] treeSlots;
    private GameObject[] treeObjs;
    private GameObject[] moreObjs;

    private MakeItemSlot currentSlot;
    private BoxCollider2D makeBtnCollider;
    private UISprite makeBtnSprite;

    private UILabel[] placeNames;
    private UISprite[] placeMoveBtns;
    private int[] placeFieldTypes;

    private GameObject itemDesc;
    private UILabel itemDescLabel;
    private GameObject abilityDesc;
    private Item_Properties abilityProperties;

    private GameObject[] searchCategories;
    private MakeItemSlot[] searchSlots;
    private UIWidget[] searchWidgets;
    private List<ItemData> searchItems = new List<ItemData>();
    private int searchPage;
    private int searchMaxPage;
    private ItemType selectedItemType;
    private WeaponType selectedWeaponType;

    private ItemData currentItem;
    private ItemData targetItem;
    private ItemData[] treeItems;
    private List<ItemData> hiRankItems = new List<ItemData>();

    protected override void _Awake()
    {
        SetOption(Options.Closable);

        title = GameUtil.Bind<UILabel>(transform, "Label_Title");
        makeParent = GameUtil.Bind<Transform>(transform, "MakeParent").gameObject;
        searchParent = GameUtil.Bind<UIWidget>(transform, "SearchParent");

        hiRankView = GameUtil.Bind<UIScrollView>(transform, "MakeParent/HighRank");
        hiRankGrid = GameUtil.Bind<UIWrapContent>(transform, "MakeParent/HighRank/Grid");
        hiRankSlots = new MakeItemSlot[HIGH_RANK_COUNT];
        hiRankObjs = new GameObject[HIGH_RANK_COUNT];
        hiRankFocus = new GameObject[HIGH_RANK_COUNT];
        for (int i = 0; i < HIGH_RANK_COUNT; i++)
        {
            // Children are bound by name, so the grid must contain HighRankItem_0 through
            // HighRankItem_7.
            Transform item = GameUtil.Bind<Transform>(hiRankGrid.transform, "HighRankItem_" + i);
            hiRankObjs[i] = item.gameObject;
            hiRankSlots[i] = new MakeItemSlot(item);
            hiRankFocus[i] = GameUtil.Bind<Transform>(item, "Focus").gameObject;
        }

        treeSlots = new MakeItemSlot[TREE_PATHS.Length];
        treeObjs = new GameObject[TREE_PATHS.Length];
        treeItems = new ItemData[TREE_PATHS.Length];
        for (int i = 0; i < TREE_PATHS.Length; i++)
        {
            Transform slot = GameUtil.Bind<Transform>(transform, TREE_PATHS[i]);
            treeObjs[i] = slot.gameObject;
            treeSlots[i] = new MakeItemSlot(slot);
        }

        moreObjs = new GameObject[MORE_COUNT];
        for (int i = 0; i < MORE_COUNT; i++)
        {
            // Names are 1-based and zero-padded, so i = 0 binds More_01.
            moreObjs[i] = GameUtil.Bind<Transform>(transform, string.Format("MakeParent/MakeTree/More/More_{0:00}", i + 1)).gameObject;
        }

        currentSlot = new MakeItemSlot(GameUtil.Bind<Transform>(transform, "MakeParent/CurrentItem"));
        makeBtnCollider = GameUtil.Bind<BoxCollider2D>(transform, "MakeParent/CurrentItem/Btn_Make");
        makeBtnSprite = GameUtil.Bind<UISprite>(transform, "MakeParent/CurrentItem/Btn_Make");

        placeNames = new UILabel[PLACE_COUNT];
        placeMoveBtns = new UISprite[PLACE_COUNT];
        placeFieldTypes = new int[PLACE_COUNT];
        for (int i = 0; i < PLACE_COUNT; i++)
        {
            Transform place = GameUtil.Bind<Transform>(transform, string.Format("MakeParent/DropInfo/Place_{0}", i + 1));
            placeNames[i] = GameUtil.Bind<UILabel>(place, "Label_Name");
            placeMoveBtns[i] = GameUtil.Bind<UISprite>(place, "Btn_Move");
        }

        itemDesc = GameUtil.Bind<Transform>(transform, "MakeParent/ItemDesc").gameObject;
        itemDescLabel = GameUtil.Bind<UILabel>(itemDesc.transform, "Label_Desc");
        abilityDesc = GameUtil.Bind<Transform>(transform, "MakeParent/AbilityDesc").gameObject;
        abilityProperties = GameUtil.Bind<Item_Properties>(abilityDesc.transform, "Properties");

        searchCategories = new GameObject[SEARCH_CATEGORY_PATHS.Length];
        for (int i = 0; i < SEARCH_CATEGORY_PATHS.Length; i++)
        {
            searchCategories[i] = GameUtil.Bind<Transform>(transform, SEARCH_CATEGORY_PATHS[i]).gameObject;
        }

        searchSlots = new MakeItemSlot[SEARCH_ITEM_COUNT];
        searchWidgets = new UIWidget[SEARCH_ITEM_COUNT];
        for (int i = 0; i < SEARCH_ITEM_COUNT; i++)
        {
            // The same 1-based padding applies here: SearchItem_01 through SearchItem_12.
            Transform item = GameUtil.Bind<Transform>(transform, string.Format("SearchParent/SearchList/Grid/SearchItem_{0:00}", i + 1));
            searchSlots[i] = new MakeItemSlot(item);
            searchWidgets[i] = item.GetComponent<UIWidget>();
        }

        // Starts in make mode with the search view hidden and transparent.
        SetActiveMakeOrSearch(false);
    }

    protected override void OnOpen()
    {
        title.text = LocalizationDB.Dynamic("아이템 제작");
        title.effectColor = new Color(0.42f, 0.21f, 0.15f);
        SetActiveItemDesc(false);
        SetActiveAbilityDesc(false);
        hiRankView.ResetPosition();
    }

    protected override void OnClosed()
    {
        // Clears every slot, so a reopened panel shows nothing stale before the next setup call.
        for (int i = 0; i < hiRankSlots.Length; i++)
        {
            hiRankSlots[i].Clear();
        }
        for (int i = 0; i < treeSlots.Length; i++)
        {
            treeSlots[i].Clear();
        }
        for (int i = 0; i < searchSlots.Length; i++)
        {
            searchSlots[i].Clear();
        }
        currentSlot.Clear();
        SetActiveMakeOrSearch(false);
    }

    public ItemData GetCurrentItem()
    {
        return currentItem;
    }

    /// <summary>
    /// When higher-rank items exist, the first one becomes the target; otherwise the given item
    /// itself does.
    /// </summary>
    public void SetupAllMakeInfo(ItemData itemData)
    {
        currentItem = itemData;
        UpdateHighRankList();

        if (hiRankItems.Count > 0)
        {
            UpdateHighRankItem(0);
        }
        else
        {
            SetTargetItem(itemData);
        }
    }

    /// <summary>
    /// Builds the list in two passes: first the makeable synthesizable items, then the rest in
    /// their original order. For example, [A, B, C] with only C makeable becomes [C, A, B]; the
    /// Contains check keeps out duplicates.
    /// </summary>
    private void UpdateHighRankList()
    {
        hiRankItems.Clear();
        List<ItemData> synthesizable = currentItem.GetSynthesizableItems();

        foreach (var item in synthesizable)
        {
            if (IsMakeable(item))
            {
                hiRankItems.Add(item);
            }
        }
        foreach (var item in synthesizable)
        {
            if (!hiRankItems.Contains(item))
            {
                hiRankItems.Add(item);
            }
        }

        // Only the first eight entries get slots; extra items stay in the list but are never shown
        // or selectable.
        for (int i = 0; i < HIGH_RANK_COUNT; i++)
        {
            if (i < hiRankItems.Count)
            {
                hiRankObjs[i].SetActive(true);
                hiRankSlots[i].SetItem(hiRankItems[i], IsMakeable(hiRankItems[i]));
            }
            else
            {
                hiRankSlots[i].Clear();
                hiRankObjs[i].SetActive(false);
            }
            hiRankFocus[i].SetActive(false);
        }

        // Set to the last filled slot index; with no items it becomes -1.
        hiRankGrid.maxIndex = Mathf.Min(hiRankItems.Count, HIGH_RANK_COUNT) - 1;
        hiRankView.ResetPosition();
    }

    public void UpdateHighRankItem(int index)
    {
        // Checks both the list length and the slot count, so a click on a hidden slot or an index
        // past eight does nothing.
        if (index < 0 || index >= hiRankItems.Count || index >= HIGH_RANK_COUNT)
        {
            return;
        }

        for (int i = 0; i < HIGH_RANK_COUNT; i++)
        {
            hiRankFocus[i].SetActive(i == index);
        }

        SetTargetItem(hiRankItems[index]);
    }

    public void OnClickHighRankItem(ButtonProperty property)
    {
        SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN_WEAK);
        UpdateHighRankItem(property.optionNumber);
    }

    /// <summary>
    /// Rebuilds everything that depends on one target: material tree, ownership marks, make button,
    /// description, properties and drop places.
    /// </summary>
    private void SetTargetItem(ItemData itemData)
    {
        targetItem = itemData;

        // Reset first, so a shallower tree for the new target keeps no items from the previous
        // one.
        for (int i = 0; i < treeItems.Length; i++)
        {
            treeItems[i] = null;
        }

        treeItems[0] = itemData;
        // Order matters: slots 1 and 2 must be filled before their materials expand into 3–4 and
        // 5–6. A non-high-rank or missing item at either slot leaves its pair empty.
        SetMaterials(1, itemData);
        SetMaterials(3, treeItems[1]);
        SetMaterials(5, treeItems[2]);

        for (int i = 0; i < treeItems.Length; i++)
        {
            treeObjs[i].SetActive(treeItems[i] != null);
            // Empty slots are hidden and cleared; a filled slot is marked as held when
            // Ingame_Basic reports that the player has the item.
            treeSlots[i].SetItem(treeItems[i], treeItems[i] != null && Ingame_Panel<Ingame_Basic>.inst.HaveItemAll(treeItems[i].code));
        }

        // Each of the four markers sits under bottom slots 3–6 and appears when that material is
        // itself a high-rank item whose own materials the tree does not show.
        for (int i = 0; i < MORE_COUNT; i++)
        {
            ItemData bottom = treeItems[3 + i];
            moreObjs[i].SetActive(bottom != null && bottom.IsHighRankItem());
        }

        // This one result drives the current slot's mark, whether the make button takes clicks,
        // and its gray look.
        bool makeable = IsMakeable(itemData);
        currentSlot.SetItem(itemData, makeable);
        makeBtnCollider.enabled = makeable;
        makeBtnSprite.GrayScale(!makeable);

        itemDescLabel.text = itemData.GetItemDesc();
        abilityProperties.ResetProperty();
        abilityProperties.UpdateProperty(itemData.properties);

        SetDropInfo(itemData);
    }

    private void SetMaterials(int index, ItemData itemData)
    {
        if (itemData == null || !itemData.IsHighRankItem())
        {
            return;
        }

        treeItems[index] = itemData.GetMaterialData1();
        treeItems[index + 1] = itemData.GetMaterialData2();
    }

    /// <summary>
    /// Counts inventory and equipped items, plus the popup's hand item while the item popup is in
    /// FindItem mode.
    /// </summary>
    private bool IsMakeable(ItemData itemData)
    {
        List<FieldItem> haveItems = new List<FieldItem>();
        haveItems.AddRange(Ingame.inst.player.inventory.FieldItems);
        haveItems.AddRange(Ingame.inst.player.equipments.GetAllItems());
        if (Ingame_Panel<Ingame_ItemPopup>.inst.GetItemPopupType() == Ingame_ItemPopup.PopupType.FindItem && Ingame_Panel<Ingame_ItemPopup>.inst.GetHandItem() != null)
        {
            haveItems.Add(Ingame_Panel<Ingame_ItemPopup>.inst.GetHandItem());
        }

        return itemData.CheckMaterialInFieldItems(haveItems);
    }

    private void SetDropInfo(ItemData itemData)
    {
        // Uses the first two placement entries. A missing entry leaves the name blank and the
        // field type 0, which OnClickMovePlace treats as nowhere to move.
        PlacedItemData placedItemData = GameDB.fieldType.FindPlacedItemData(itemData.code);

        for (int i = 0; i < PLACE_COUNT; i++)
        {
            PlacedItemData.Entry entry = placedItemData.AtIndex(i);
            // Moving requires a socket instance; without one, both move buttons stay gray and
            // ignore clicks.
            bool isMovable = entry != null && Ingame_Socket.Instance != null;

            placeFieldTypes[i] = entry != null ? entry.fieldTypeCode : 0;
            placeNames[i].text = entry != null ? entry.GetFieldName() : string.Empty;
            placeMoveBtns[i].GrayScale(!isMovable);
            placeMoveBtns[i].GetComponent<BoxCollider2D>().enabled = isMovable;
        }
    }

    public void OnClickTreeItem(ButtonProperty property)
    {
        // optionNumber indexes treeItems directly, so the buttons must carry 0–6 in tree order.
        ItemData itemData = treeItems[property.optionNumber];
        if (itemData == null)
        {
            return;
        }

        SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN_WEAK);
        // Only the drop places change; the target, the tree and the make button stay as they were.
        SetDropInfo(itemData);
    }

    public void OnClickMovePlace(ButtonProperty property)
    {
        int fieldType = placeFieldTypes[property.optionNumber];
        // Field type 0 marks an empty place slot.
        if (fieldType == 0 || Ingame_Socket.Instance == null)
        {
            return;
        }

        // The panel closes before the move request is sent.
        close();
        Ingame_Socket.Instance.StartMoveMap(fieldType);
    }

    public void OnClickMakeSelectItem()
    {
        // Only high-rank targets have materials, so base items cannot be made here.
        if (targetItem == null || !targetItem.IsHighRankItem())
        {
            return;
        }

        if (!IsMakeable(targetItem))
        {
            Vibration(LocalizationDB.Dynamic("재료가 부족해"));
            return;
        }

        // With a socket, the mix is requested with both material codes and the result code, and
        // the local inventory is not touched here.
        if (Ingame_Socket.Instance != null)
        {
            Ingame_Socket.Instance.MixMyItem(targetItem.GetMaterial1(), targetItem.GetMaterial2(), targetItem.code);
        }
        else
        {
            // The as cast relies on the player being a ScenarioPlayerContext whenever no socket
            // exists.
            ScenarioPlayerContext player = Ingame.inst.player as ScenarioPlayerContext;
            player.SubItem(targetItem.GetMaterial1());
            player.SubItem(targetItem.GetMaterial2());

            FieldItem newFieldItem = new FieldItem();
            newFieldItem.item = targetItem.code;
            // At least one unit is created, even when the item's initial bundle quantity is 0 or
            // below.
            newFieldItem.quantity = Mathf.Max(1, targetItem.initialBundleQty);
            player.AddItem(newFieldItem);

            SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.ITEM_TAKEOFF);
            close();
        }
    }

    public void OnClickSelectTarget()
    {
        if (targetItem == null || MonoBehaviourInstance<Ingame_TreeNavigator>.inst == null)
        {
            return;
        }

        MonoBehaviourInstance<Ingame_TreeNavigator>.inst.OnClickTarget(targetItem.code);
        close();
    }

    public void Vibration(string _Text)
    {
        // The warning and shake happen only when the panel is fully opaque, so a call made during
        // a fade shows nothing.
        if (getAlpha() == 1.0f)
        {
            // The warning replaces the title until OnOpen restores it.
            title.text = string.Format("[DD5817FF]{0}[-]", _Text);
            title.effectColor = new Color(0.28f, 0.08f, 0.02f);
            transform.DOShakePosition(0.5f, 5f);
        }
    }

    public void ScrollActive(bool active)
    {
        hiRankView.enabled = active;
    }

    public bool ItemDescOpened()
    {
        return itemDesc.activeSelf;
    }

    public void SetActiveItemDesc(bool active)
    {
        itemDesc.SetActive(active);
    }

    public void OnClickItemDesc()
    {
        SetActiveItemDesc(!ItemDescOpened());
    }

    public bool AbilityDescOpened()
    {
        return abilityDesc.activeSelf;
    }

    public void SetActiveAbilityDesc(bool active)
    {
        abilityDesc.SetActive(active);
    }

    public void OnClickAbilityDesc()
    {
        SetActiveAbilityDesc(!AbilityDescOpened());
    }

    /// <summary>
    /// Search mode is reflected in both alpha and active state, and OnClickReturn reads the alpha
    /// to tell which mode is showing.
    /// </summary>
    public void SetActiveMakeOrSearch(bool isSearch)
    {
        makeParent.SetActive(!isSearch);
        searchParent.alpha = isSearch ? 1f : 0f;
        searchParent.gameObject.SetActive(isSearch);

        if (isSearch)
        {
            // Entering search shows the first category, with no item type and the player's
            // equipped weapon category as the filter.
            selectedItemType = ItemType.NONE;
            selectedWeaponType = Ingame.inst.player.GetEquipedWeaponCategory();
            ShowSearchCategory(0);
            UpdateSearchList();
        }
    }

    public void OnClickSearch()
    {
        SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN_WEAK);
        SetActiveMakeOrSearch(true);
    }

    public void OnClickReturn()
    {
        SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN_WEAK);
        // An alpha of 0.8 or more means search mode is showing, so Return goes back to make mode;
        // otherwise it closes the panel.
        if (searchParent.alpha >= 0.8f)
        {
            SetActiveMakeOrSearch(false);
        }
        else
        {
            close();
        }
    }

    public void SetupItemDetailType(ButtonProperty property)
    {
        // Category buttons are 1-based: 1 selects index 0, and numbers outside 1–4 are ignored.
        int index = property.optionNumber - 1;
        if (index < 0 || index >= searchCategories.Length)
        {
            return;
        }

        ShowSearchCategory(index);

        GameObject selected = searchCategories[index];
        // Re-applies any checkbox already on in the newly shown category; if none is on, the
        // previous filter stays in effect.
        for (int i = 0; i < selected.transform.childCount; i++)
        {
            Transform child = selected.transform.GetChild(i);
            UIToggle toggle = GameUtil.Bind<UIToggle>(child, "Collider");
            if (toggle != null && toggle.value)
            {
                ToggleCheckBox(child.name);
            }
        }
    }

    private void ShowSearchCategory(int index)
    {
        for (int i = 0; i < searchCategories.Length; i++)
        {
            searchCategories[i].SetActive(i == index);
        }
    }

    /// <summary>
    /// Toggle events fire for both on and off, and only a box being turned on changes the filter.
    /// </summary>
    public void OnClickItemSubType(GameObject selected, bool flag)
    {
        if (!flag)
        {
            return;
        }

        ToggleCheckBox(selected.transform.name);
    }

    private void ToggleCheckBox(string name)
    {
        // Names are split on underscores, and the second and third parts give the category and
        // code; for example, "X_Weapon_3" gives Weapon and 3. Names with fewer than three parts
        // are ignored, and an unparsable code becomes 0.
        string[] number = name.Split('_');
        if (number.Length < 3)
        {
            return;
        }

        int code = 0;
        int.TryParse(number[2], out code);

        // Both filters are reset, so each checkbox sets only one of them.
        selectedItemType = ItemType.NONE;
        selectedWeaponType = WeaponType.NONE;
        switch (number[1])
        {
            case "Weapon":
                // Weapon code 12 selects traps by item type; every other code is cast to a weapon
                // type.
                if (code == 12)
                    selectedItemType = ItemType.TRAP;
                else
                    selectedWeaponType = (WeaponType)code;
                break;
            case "Armor":
            case "Food":
            case "Miscellany":
                selectedItemType = (ItemType)code;
                break;
        }

        UpdateSearchList();
    }

    private void UpdateSearchList()
    {
        searchItems.Clear();

        // Gun and bow filters list their ammunition first, then the items matching the filters.
        if (selectedWeaponType == WeaponType.GUN)
        {
            searchItems.AddRange(GameDB.item.FindLoadableItem(LoadableType.BULLET));
        }
        if (selectedWeaponType == WeaponType.BOW)
        {
            searchItems.AddRange(GameDB.item.FindLoadableItem(LoadableType.ARROW));
        }
        searchItems.AddRange(GameDB.item.FindItemsByTypes(selectedItemType, selectedWeaponType));

        // Ceiling division with a floor of one page: 25 items give (25 + 11) / 12 = 3 pages, and 0
        // items still give 1.
        searchMaxPage = Mathf.Max(1, (searchItems.Count + SEARCH_ITEM_COUNT - 1) / SEARCH_ITEM_COUNT);
        UpdateSearchPage(0);
    }

    public void SearchNextPage()
    {
        UpdateSearchPage(searchPage + 1);
    }

    public void SearchBeforePage()
    {
        UpdateSearchPage(searchPage - 1);
    }

    private void UpdateSearchPage(int page)
    {
        // Clamping keeps next and previous on the last or first page at either end.
        searchPage = Mathf.Clamp(page, 0, searchMaxPage - 1);

        for (int i = 0; i < SEARCH_ITEM_COUNT; i++)
        {
            int index = searchPage * SEARCH_ITEM_COUNT + i;
            if (index < searchItems.Count)
            {
                // Unused slots are hidden through alpha and cleared rather than deactivated.
                searchWidgets[i].alpha = 1f;
                searchSlots[i].SetItem(searchItems[index], Ingame_Panel<Ingame_Basic>.inst.HaveItemAll(searchItems[index].code));
            }
            else
            {
                searchWidgets[i].alpha = 0f;
                searchSlots[i].Clear();
            }
        }
    }

    public void OnClickSearchItem(ButtonProperty property)
    {
        // The slot number is offset by the page, so slot 2 on page 1 picks item 14.
        int index = searchPage * SEARCH_ITEM_COUNT + property.optionNumber;
        if (index < 0 || index >= searchItems.Count)
        {
            return;
        }

        SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN_WEAK);

        // The pick becomes the base item and is shown as the target itself, not as its first
        // higher-rank item as in SetupAllMakeInfo; the panel then returns to make mode.
        currentItem = searchItems[index];
        UpdateHighRankList();
        SetTargetItem(currentItem);
        SetActiveMakeOrSearch(false);
    }
}
