/*
 * Item dictionary page: category toggles choose an item type or weapon type, GameDB returns the
 * matching items, and the results are shown eight at a time in fixed slots, with up to ten page
 * dots. Awake caches the slots, dots and category panels by fixed child paths. OnEnable starts a
 * horizontal-swipe coroutine for paging and calls Init, which loads blade weapons and selects the
 * first category and its first toggle. UpdateUI and UpdateSearchListPage share SearchResult,
 * SearchCurPage and SearchMaxPage. A clicked slot maps back to its item through SearchObjects.
 */
using System;
using System.Collections.Generic;
using BlackSurvival.Model;
using UnityEngine;


public class LobbyDictionaryViewItem : LobbyDictionaryView
{
    /// <summary>
    /// Number of page dots in the layout. Results longer than ten pages can still be paged, but the
    /// pages past the tenth have no dot.
    /// </summary>
    private static readonly int MAX_PAGE_POINT = 10;
    /// <summary>
    /// Result slots per page. Awake finds exactly this many slot children.
    /// </summary>
    private static readonly int MAX_ITEMCOUNT_PER_PAGE = 8;
    private Transform ThisTransform;

    private List<ItemData> SearchResult;
    private SearchItemInfo[]
    SearchObjects;

    private Transform CircleParent;
    private GameObject[] Circle;
    private UISprite[] CircleObject;

    private int SearchMaxPage;
    private int SearchCurPage;

    private GameObject[]
    ItemTypes;
    private ItemType SelectType;
    private WeaponType SelectWpType;

    public TouchGesture.GestureSettings GestureSetting;

    /// <summary>
    /// Holds one result slot's widgets and the item it shows. Because it is a struct, the changes
    /// made by SetupInfo and ClearItem persist only because they are called directly on the array
    /// element; calling them on a local copy would change only that copy.
    /// </summary>
    struct SearchItemInfo
    {
        private GameObject Parent;
        private UIWidget ParentWidget;
        private UITexture Icon;
        private UILabel Name;
        private UILabel Point;
        private ItemData CompItem;

        public SearchItemInfo(Transform _Target)
        {
            Parent = _Target.gameObject;
            ParentWidget = Parent.GetComponent<UIWidget>();
            Icon = _Target.Find("Tx_Icon").GetComponent<UITexture>();
            Name = _Target.Find("Label_Name").GetComponent<UILabel>();
            Point = _Target.Find("Label_Point").GetComponent<UILabel>();
            CompItem = null;
            Name.text = string.Empty;
            Point.text = string.Empty;
            Icon.mainTexture = null;
        }

        /// <summary>
        /// A null item hides the slot by setting its alpha to zero and clears its contents.
        /// Otherwise the slot is shown, and the name is prefixed with the grade colour in brackets,
        /// placed before the name by the format.
        /// </summary>
        public void SetupInfo(ItemData _Item)
        {
            if (_Item == null)
            {
                ParentWidget.alpha = 0f;
                ClearItem();
                return;
            }
            ParentWidget.alpha = 1f;
            CompItem = _Item;
            SetItemIcon(_Item);
            Name.text = string.Format("[{1}]{0}", _Item.GetDicItemName(), _Item.GetGradeColor(false));
            Point.text = _Item.GetCompletePoint();
        }

        public void SetupName(int _Number)
        {
            Parent.name = string.Format("SearchItem_{0}", _Number);
        }

        public ItemData GetItem()
        {
            return CompItem;
        }

        public void ClearItem()
        {
            CompItem = null;
            Name.text = string.Empty;
            Point.text = string.Empty;
            SetItemIcon(null);
        }

        private void SetItemIcon(ItemData itemData)
        {
            if (itemData != null)
            {
                Icon.mainTexture = itemData.GetIconTexture();
            }
            else
            {
                disposeRf();
            }
        }
        /// <summary>
        /// Clears the texture both on the widget's material, if it has one, and on the widget.
        /// </summary>
        public void disposeRf()
        {
            if (Icon.material != null)
            {
                Icon.material.mainTexture = null;
            }
            Icon.mainTexture = null;
        }
    }


    void Awake()
    {
        ThisTransform = transform;

        SearchObjects = new SearchItemInfo[MAX_ITEMCOUNT_PER_PAGE];
        string PathName = string.Empty;
        for (int i = 0; i < MAX_ITEMCOUNT_PER_PAGE; ++i)
        {
            // Slot children are named with indices 0 to 7 inside "SearchItem_01 (n)".
            PathName = string.Format("SearchList/Grid/SearchItem_01 ({0})", i);
            SearchObjects[i] = new SearchItemInfo(ThisTransform.Find(PathName));
        }

        CircleParent = ThisTransform.Find("PageButtons/Pages");
        Circle = new GameObject[MAX_PAGE_POINT];
        for (int i = 0; i < MAX_PAGE_POINT; ++i)
        {
            Circle[i] = CircleParent.Find(string.Format("Circle_01 ({0})", i)).gameObject;
        }

        CircleObject = new UISprite[MAX_PAGE_POINT];
        for (int i = 0; i < MAX_PAGE_POINT; ++i)
        {
            CircleObject[i] = Circle[i].GetComponent<UISprite>();
        }

        SearchMaxPage = 1;
        SearchCurPage = 0;
        SearchResult = new List<ItemData>();

        // Indices 0 to 3 are weapon, armor, food and miscellany. setToggleBox addresses them with
        // a 1-based index.
        ItemTypes = new GameObject[4];
        ItemTypes[0] = ThisTransform.Find("CheckButtons/Check_Weapon").gameObject;
        ItemTypes[1] = ThisTransform.Find("CheckButtons/Check_Armor").gameObject;
        ItemTypes[2] = ThisTransform.Find("CheckButtons/Check_Food").gameObject;
        ItemTypes[3] = ThisTransform.Find("CheckButtons/Check_Miscellany").gameObject;
    }
    public void OnClearTextureRf()
    {
        for (int i = 0; i < MAX_ITEMCOUNT_PER_PAGE; ++i)
        {
            SearchObjects[i].ClearItem();
        }
    }
    public void SetupItemDetailType(ButtonProperty property)
    {
        if (ItemTypes != null)
            setToggleBox(property.optionNumber, false);
    }

    /// <summary>
    /// selectedItemIdex is 1-based, so 1 selects ItemTypes[0]; every other panel is hidden. When
    /// initToggle is true, the first child's toggle is set on and the rest off. When it is false,
    /// each child is passed to ToggleCheckBox, which acts only on the child whose toggle is on.
    /// </summary>
    private void setToggleBox(int selectedItemIdex, bool initToggle)
    {
        for (int i = 0; i < 4; i++)
        {

            if (i == selectedItemIdex - 1)
            {
                ItemTypes[i].SetActive(true);
                for (int j = 0; j < ItemTypes[i].transform.childCount; ++j)
                {
                    if (initToggle)
                    {
                        if (j == 0)
                            ItemTypes[i].transform.GetChild(j).GetComponentInChildren<UIToggle>().Set(true, true);
                        else
                            ItemTypes[i].transform.GetChild(j).GetComponentInChildren<UIToggle>().Set(false, true);
                    }
                    else
                    {
                        ToggleCheckBox(ItemTypes[i].transform.GetChild(j).GetComponentInChildren<ButtonProperty>());
                    }
                }
            }
            else
            {
                ItemTypes[i].SetActive(false);
            }
        }
    }


    public void ToggleCheckBox(ButtonProperty property)
    {
        // Toggles that are turning off are ignored, so only the newly checked box runs a search.
        if (!property.GetComponent<UIToggle>().value)
            return;

        SelectType = ItemType.NONE;
        SelectWpType = WeaponType.NONE;
        switch (property.optionText)
        {
            case "Weapon":
                // Under "Weapon", an optionNumber of 12 selects ItemType.TRAP; any other number is
                // cast to a WeaponType.
                if (property.optionNumber == 12)
                {
                    SelectType = ItemType.TRAP;
                }
                else
                {
                    SelectWpType = (WeaponType)property.optionNumber;
                }

                break;
            case "Armor":
                SelectType = (ItemType)property.optionNumber;
                break;
            case "Food":
                SelectType = (ItemType)property.optionNumber;
                break;
            case "Miscellany":
                SelectType = (ItemType)property.optionNumber;
                break;
        }
        SearchResult.Clear();
        // The list returned by GameDB replaces SearchResult.
        SearchResult = GameDB.item.FindItemsByTypes(SelectType, SelectWpType);
        SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_POPUP_OPEN);
        UpdateUI(SearchResult);
    }
    private void UpdateUI(List<ItemData> items)
    {
        if (items.Count > 0)
        {
            // For example, 17 items give 17/8 = 2.125, which rounds up to 3 pages, so dots 0 to 2
            // are shown.
            SearchMaxPage = Mathf.CeilToInt((float)items.Count / MAX_ITEMCOUNT_PER_PAGE);
            for (int i = 0; i < MAX_PAGE_POINT; ++i)
            {
                Circle[i].SetActive(i < SearchMaxPage);
            }
            SearchCurPage = 0;
            UpdateSearchListPage(0);
            CircleParent.GetComponent<UIGrid>().Reposition();
        }
        else
        {
            // With no results, SearchMaxPage stays at 1 so the clamp range is [0,0], and every
            // slot is hidden through SetupInfo(null).
            SearchMaxPage = 1;
            for (int i = 0; i < MAX_PAGE_POINT; ++i)
            {
                Circle[i].SetActive(false);
            }
            SearchCurPage = 0;
            UpdateSearchListPage(0);
        }
    }

    public void SearchNextPage()
    {
        SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_SLIDE);
        UpdateSearchListPage(SearchCurPage + 1);
    }

    public void SearchBeforePage()
    {
        SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_SLIDE);
        UpdateSearchListPage(SearchCurPage - 1);
    }

    private void UpdateSearchListPage(int page)
    {
        // The clamp stops paging at either end. For example, with 3 pages, a request for page 3
        // stays on page 2 and a request for page -1 stays on page 0.
        SearchCurPage = Mathf.Clamp(page, 0, SearchMaxPage - 1);
        for (int i = 0; i < Mathf.Min(SearchMaxPage, MAX_PAGE_POINT); ++i)
        {
            CircleObject[i].spriteName = SearchCurPage == i ? "Page_Radio_Button" : "Page_Radio_Slot";
            CircleObject[i].depth = SearchCurPage == i ? 6 : 5;
        }
        for (int i = 0; i < MAX_ITEMCOUNT_PER_PAGE; ++i)
        {
            // Slot i on page p shows result 8*p+i; for example, slot 2 on page 1 shows index 10.
            // Slots past the end of the results are hidden.
            if (MAX_ITEMCOUNT_PER_PAGE * SearchCurPage + i < SearchResult.Count)
            {
                SearchObjects[i].SetupInfo(SearchResult[MAX_ITEMCOUNT_PER_PAGE * SearchCurPage + i]);
            }
            else
            {
                SearchObjects[i].SetupInfo(null);
            }
        }
    }


    TouchGesture touch;
    void OnEnable()
    {
        GestureSetting.maxSwipeTime = 3.0f;
        // Reuses a TouchGesture already on the object, or adds one the first time, so repeated
        // enables do not stack components.
        if (touch == null)
        {
            if (GetComponent<TouchGesture>() != null)
            {
                touch = gameObject.GetComponent<TouchGesture>();
            }
            else
            {
                touch = gameObject.AddComponent<TouchGesture>();
            }
        }

        // A swipe in one horizontal direction goes to the next page and the other to the previous
        // page. A new coroutine is started on every enable.
        StartCoroutine(touch.CheckHorizontalSwipes(() => { SearchNextPage(); }, () => { SearchBeforePage(); }));
        Init();
    }

    void Init()
    {
        // Starts from blade weapons, then checks the first toggle of the weapon panel.
        SearchResult.Clear();
        SelectType = ItemType.NONE;
        SelectWpType = WeaponType.BLADE;
        SearchResult = GameDB.item.FindItemsByTypes(SelectType, SelectWpType);
        UpdateUI(SearchResult);
        setToggleBox(1, true);
    }

    /// <summary>
    /// optionNumber is the slot index from 0 to 7. An empty slot's GetItem returns null, and that
    /// value is passed on as is.
    /// </summary>
    public void OnClickSearchItem(ButtonProperty property)
    {
        LobbyItemView lobbyItemView = Lobby_Panel<BigPopupControl>.inst.GetBigPopupInst<LobbyItemView>();
        if (lobbyItemView != null)
        {
            lobbyItemView.SetItem(SearchObjects[property.optionNumber].GetItem());
            lobbyItemView.SetTouchGesture(touch);
            lobbyItemView.Open();
        }
    }
}
