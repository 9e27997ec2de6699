/*
 * Shows the in-game item popup for found, supply and inventory items, and relays the player's
 * button choice to the server through Ingame_Socket, or to the local ScenarioPlayerContext when no
 * socket instance exists. One item is drawn in the single-item frame, with properties, up to two
 * badge tags, three action buttons and a scrolling list of craftable results. Several found items
 * are drawn in three compact FindedItemFrame slots. SetItemBtnStatus picks the popup type, title
 * and buttons, and SetItems or SetItemBasic fills the content and the shared hand state
 * (handOneItem, a deep copy, and handItems, the caller's list). CurrentStatus gates every action:
 * handlers run only in OPENED and move to CALL before sending a request, and OnClosed runs
 * AutoAbandon before it clears the hand state.
 */
using BlackSurvival.Model;
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

public class Ingame_ItemPopup : Ingame_Panel<Ingame_ItemPopup>
{
    /// <summary>
    /// Set by SetItemBtnStatus and read by AutoAbandon and OnClickMakeItemPopup. FindItem and
    /// FindMultipleItem get identical buttons, and only these two make AutoAbandon send a dump on
    /// close. None and CharacterEquipment have no case in SetItemBtnStatus, so with them the
    /// buttons keep whatever setup they had before.
    /// </summary>
    public enum PopupType
    {
        None,
        FindItem,
        FindMultipleItem,
        SupplyItem,
        Inventory,
        CharacterEquipment,
    }

    //NOTE 사용할 멤버 변수,상수
    public ItemPopupStatus CurrentStatus = ItemPopupStatus.NONE;

    /// <summary>
    /// Stays None until the first SetItemBtnStatus call.
    /// </summary>
    PopupType popupType;

    //NOTE 아이템 만들기
    private UITexture ItemIcon;
    private UISprite ItemSkillIcon;
    private GameObject ItemIconObj;
    private UILabel Title;
    private UILabel ItemName;
    private UILabel GetItemType;
    private Item_Properties properties;
    private GameObject[] ItemBtnObj;
    private UILabel[] ItemBtn;
    private UISprite[] SprItemBtn;
    private GameObject[] ObjItemOption;
    /// <summary>
    /// Tracks which of the two badge slots on the single-item frame are in use. AddOption fills the
    /// first free slot and ignores a third tag.
    /// </summary>
    private bool[] Tags;
    private UILabel[] LabelItemOption;
    private UISprite[] SprItemOption;
    /// <summary>
    /// Holds the action bound to each button, index 0..2 matching Btn_01..Btn_03. OnClickExcute
    /// reads it by the button's optionNumber, so a label and its action only match when both are
    /// set through SetBtnStatus.
    /// </summary>
    private ItemUseType[] ItemBtnType;
    /// <summary>
    /// Keeps the last label chosen. A type with no case in SetBtnStatus, such as None, reuses the
    /// previous label.
    /// </summary>
    private string BtnLabel = string.Empty;    
    private string CurrentFieldItemCode;
    /// <summary>
    /// Holds the data of the item last shown by SetItemBasic. OnClickMakeItemPopup overwrites it
    /// with a GameDB lookup.
    /// </summary>
    private ItemData itemData;
    private GameObject ItemFrameBasic;
    private GameObject emptyMark;
    /// <summary>
    /// Holds three compact frames built in _Awake. Every field of FindedItemFrame is a reference,
    /// so a copy of an element, such as the foreach variable in OnClosed, still acts on the same UI
    /// objects and Tags array.
    /// </summary>
    private FindedItemFrame[] FindedItemInfoObj;

    //NOTE 여러개 아이템 선택에서 쓰일 변수
    struct FindedItemFrame
    {
        /// <summary>
        /// Wraps one ItemFrame_0N child. SetFocus changes Parent's scale, and ParentSpr's depth
        /// moves the whole frame in front of or behind the other frames.
        /// </summary>
        private Transform Parent;
        private GameObject ParentObj;
        private UISprite ParentSpr;

        /// <summary>
        /// Uses the same two-slot badge scheme as the panel's own Tags, but per frame.
        /// </summary>
        private bool[] Tags;
        private UISprite[] SprItemOption;
        private UILabel[] LabelItemOption;

        private UITexture ItemIcon;
        private UILabel ItemName;
        private UILabel ItemDesc;
        private UILabel GetItemType;
        private UILabel GetItemPoint;
        private GameObject ItemBG;
        private GameObject TypeBG;
        private GameObject BtnGetItem;
        /// <summary>
        /// Its active flag marks an empty slot. IsActiveItem returns the negation, and
        /// GetFindItemCount counts frames up to the first empty one.
        /// </summary>
        private GameObject sprEmpty;

        /// <summary>
        /// ItemFrame_01 ~ 03의 Transform을 넣어준다.
        /// </summary>
        public FindedItemFrame(Transform _Target)
        {
            // Finds children by fixed names. If a name is absent, Find returns null and the
            // chained GetComponent or gameObject access throws, so the frame prefab must contain
            // every node named here.
            Parent = _Target;
            ParentObj = Parent.gameObject;
            ParentSpr = ParentObj.GetComponent<UISprite>();

            //NOTE 태그 정보
            Tags = new bool[2];
            // Both slots start free, so the first AddOption fills slot 0.
            Tags[0] = false;
            Tags[1] = false;
            SprItemOption = new UISprite[2];
            SprItemOption[0] = Parent.Find("Spr_Option_01").GetComponent<UISprite>();
            SprItemOption[1] = Parent.Find("Spr_Option_02").GetComponent<UISprite>();
            LabelItemOption = new UILabel[2];
            LabelItemOption[0] = Parent.Find("Spr_Option_01/Label").GetComponent<UILabel>();
            LabelItemOption[1] = Parent.Find("Spr_Option_02/Label").GetComponent<UILabel>();

            //NOTE 아이템 기본 정보
            ItemIcon = Parent.Find("Tx_ItemIcon").GetComponent<UITexture>();
            ItemName = Parent.Find("Label_Name").GetComponent<UILabel>();
            ItemDesc = Parent.Find("Label_Desc").GetComponent<UILabel>();
            GetItemType = Parent.Find("Label_Type").GetComponent<UILabel>();
            GetItemPoint = Parent.Find("Label_Point").GetComponent<UILabel>();
            ItemBG = Parent.Find("Spr_ItemBG").gameObject;
            TypeBG = Parent.Find("Spr_TypeBG").gameObject;
            BtnGetItem = Parent.Find("Btn_Get").gameObject;
            sprEmpty = Parent.Find("Spr_Empty").gameObject;

            //NOTE 아이템에 대한 정보 초기화
            ItemName.text = string.Empty;
            ItemDesc.text = string.Empty;
            GetItemType.text = string.Empty;
            GetItemPoint.text = string.Empty;
        }

        public void ClearTex()
        {
            // Drops the icon texture reference. OnClosed calls this for all three frames.
            ItemIcon.mainTexture = null;
        }

        public void SetActive(bool _Flag)
        {
            ParentObj.SetActive(_Flag);
        }

        public bool IsActiveItem()
        {
            // A frame counts as holding an item exactly when its empty marker is hidden, which
            // SetActiveEmpty(false) arranges.
            return !(sprEmpty.activeSelf);
        }

        public void SetActiveEmpty(bool _Flag)
        {
            // Makes the empty and filled looks exclusive: the marker shows while the backgrounds,
            // icon and all four labels are hidden, and the reverse.
            sprEmpty.SetActive(_Flag);
            ItemBG.SetActive(!_Flag);
            TypeBG.SetActive(!_Flag);
            ItemIcon.enabled = !_Flag;
            ItemName.enabled = !_Flag;
            ItemDesc.enabled = !_Flag;
            GetItemType.enabled = !_Flag;
            GetItemPoint.enabled = !_Flag;
        }

        //NOTE Focus를 받게되면 포커싱처리
        public void SetFocus(bool _Flag)
        {
            // Grants focus only to a filled frame, because SetActiveEmpty(true) disables ItemIcon.
            // A focus request on an empty frame takes the unfocused branch.
            if (_Flag && ItemIcon.enabled)
            {
                // A focused frame draws above the others (depth 5 against 4), grows to the focus
                // scale and replaces its description with the Get button.
                ParentSpr.depth = 5;
                Parent.localScale = GlobalConfig.InitFocusScale;
                BtnGetItem.SetActive(true);
                ItemDesc.enabled = false;
            }
            else
            {
                ParentSpr.depth = 4;
                Parent.localScale = GlobalConfig.InitScale;
                BtnGetItem.SetActive(false);
                ItemDesc.enabled = true;
            }
        }

        //NOTE Focus 유무
        public bool IsFocused()
        {
            // The Get button shows only while the frame is focused, so its active flag serves as
            // the focus state that GetFocusIndex scans.
            return BtnGetItem.activeSelf;
        }

        /// <summary>
        /// Clears badges and focus first, so a reused frame never keeps the previous item's tags or
        /// enlarged scale. A null argument, the default, makes the frame an empty slot; SetItems
        /// does this for positions past the list length.
        /// </summary>
        public void SetItemInfo(FieldItem _ItemInfo = null) //멀티아이템이 있을경우, 3개짜리 Frame들에 표시해줄 데이터
        {
            RefreshOption();
            SetFocus(false);

            //NOTE 아이템 데이터가 없다면
            if (_ItemInfo == null)
            {
                //NOTE Frmae의 Empty를 Enable시키고, Icon, Title, Itemname 설정
                SetActiveEmpty(true);
                SetItemIcon(null);
                ItemDesc.text = string.Empty;
            }
            else
            {
                //NOTE Frmae의 Empty를 Disable시키고, Icon, Title, ItemName설정하기
                SetActiveEmpty(false);
                SetItemBasic(_ItemInfo);
            }
       }


        /// <summary>
        /// Clears the texture for null data. Unlike the panel's SetItemIcon, it changes neither the
        /// icon's active state nor the craftable list.
        /// </summary>
        void SetItemIcon(ItemData itemData)
        {
            if (null != itemData)
            {
                ItemIcon.mainTexture = itemData.GetIconTexture();
            }
            else
            {
                ItemIcon.mainTexture = null;
            }
        }

        void RefreshOption()
        {
            SetTag(0, ItemOption.NONE);
            SetTag(1, ItemOption.NONE);
        }

        /// <summary>
        /// Fills slot 0, then slot 1, and ignores any further option. The call order in
        /// SetItemBasic (navigator material, equipable, consumable, HAVE) therefore decides which
        /// two tags appear.
        /// </summary>
        void AddOption(ItemOption option)
        {
            if (!Tags[0])
            {
                SetTag(0, option);
            }
            else if (!Tags[1])
            {
                SetTag(1, option);
            }
        }

        /// <summary>
        /// Ignores an index above 1. NONE frees the slot and hides its badge. Any other option
        /// shows the badge with that option's color and description text.
        /// </summary>
        void SetTag(int index, ItemOption option)
        {
            if (index > 1)
            {
                return;
            }

            if (option == ItemOption.NONE)
            {
                Tags[index] = false;
                if (SprItemOption[index].gameObject.activeSelf)
                {
                    SprItemOption[index].gameObject.SetActive(false);
                }
            }
            else
            {
                if (!SprItemOption[index].gameObject.activeSelf)
                {
                    SprItemOption[index].gameObject.SetActive(true);
                }

                SprItemOption[index].spriteName = "Ingame_Info_Create_Frame";
                Tags[index] = true;
                SprItemOption[index].color = option.GetColor();
                LabelItemOption[index].text = option.GetDesc();
            }
        }

        //태그 - 장비류
        void TagEquipable(FieldItem fieldItem)
        {
            // Only equipable items can get BROKEN or RECOMMAND here.
            if (!fieldItem.ItemData.IsEquipable())
            {
                return;
            }

            // A weapon flagged almost broken is tagged BROKEN and is never recommended.
            if (fieldItem.ItemData.itemType == ItemType.WEAPON && fieldItem.weaponAlmostBroken)
            {
                AddOption(ItemOption.BROKEN);
            }
            else
            {
                // Recommends when nothing of this type is equipped, or when the found item's
                // valueScore is strictly higher. For example, a found score of 12 against an
                // equipped 10 is tagged; 10 against 10 is not.
                FieldItem equipedFieldItem = Ingame.inst.player.GetEquipedFieldItem(fieldItem.ItemData.itemType);
                if (equipedFieldItem == null || fieldItem.ItemData.valueScore > equipedFieldItem.ItemData.valueScore)
                {
                    AddOption(ItemOption.RECOMMAND);
                }
            }
        }

        //태그 - 소모품류
        void TagConsumable(FieldItem fieldItem)
        {
            if (!fieldItem.ItemData.IsFoodItem())
            {
                return;
            }

            // Compares against inventory items of the same type but a different code, each scaled
            // by quantity over initialBundleQty. For example, an inventory food with valueScore
            // 30, quantity 1 and bundle 2 counts 15, so a found food scoring 20 is recommended.
            // Excluding the same code means a stack of this very food never blocks its own tag.
            // With no match, maxValue stays 0 and any positive score is recommended.
            List<FieldItem>  invenFieldItemList = Ingame.inst.player.inventory.GetAllItems();
            var findedList = invenFieldItemList.FindAll(t => t.ItemData.itemType == fieldItem.ItemData.itemType && t.ItemData.code != fieldItem.ItemData.code);
            float maxValue = 0f;
            foreach (var findFieldItem in findedList)
            {
                float foodScore = findFieldItem.ItemData.valueScore * findFieldItem.quantity/ findFieldItem.ItemData.initialBundleQty;
                maxValue = Mathf.Max(maxValue, foodScore);
            }

            if (fieldItem.ItemData.valueScore > maxValue)
            {
                AddOption(ItemOption.RECOMMAND);
            }
        }

        //태그 - 네비 재료
        void TagNavigatorMaterial(FieldItem fieldItem)
        {
            // Checks the navigator singleton for null first, so the tag is simply skipped when no
            // navigator exists.
            if (MonoBehaviourInstance<Ingame_TreeNavigator>.inst != null && MonoBehaviourInstance<Ingame_TreeNavigator>.inst.IsMaterial(fieldItem.ItemData.code))
            {
                AddOption(ItemOption.NAVI_MATERIAL);
            }
        }

        //NOTE 아이템 기본 속성 셋팅(Icon,Title,ItemName) - 아이템 확인 팝업에서 보여줄 기본 데이터
        public void SetItemBasic(FieldItem fieldItem)
        {
            // Fills the compact frame with name, description and type name. The point label comes
            // from the first property only.
            ItemName.text = fieldItem.GetFieldCompleteName();
            ItemDesc.text = fieldItem.ItemData.GetItemDesc(); ;
            GetItemType.text = fieldItem.ItemData.GetItemTypeName(); ;
            GetItemPoint.text = string.Empty;

            //NOTE 포인트나 기타 등등을 표시한다.
            //      우선 가중치가 높은 값들에 대하여 1개를 보여주도록 한다.
            if (fieldItem.ItemData.properties != null && fieldItem.ItemData.properties.Count > 0)
            {
                // Shows only properties[0]. A value of zero leaves the label blank; any other
                // value is floored, so 7.9 shows as 7.
                if (0 == fieldItem.ItemData.properties[0].value) //0일때는 보여줄 필요가 없음
                {
                    GetItemPoint.text = string.Empty;
                }
                else
                {
                    GetItemPoint.text = string.Format("{0}", Mathf.FloorToInt(fieldItem.ItemData.properties[0].value));
                }
            }

            // Tags in a fixed priority: navigator material, equipable, consumable, then HAVE. If
            // two tags are already set, HAVE is dropped. Unlike the panel's SetItemBasic, HAVE
            // here does not depend on IsLoadableItem.
            SetItemIcon(fieldItem.ItemData);
            TagNavigatorMaterial(fieldItem);
            TagEquipable(fieldItem);
            TagConsumable(fieldItem);

            // 소지하고 있는 아이템이라면 표시
            if (Ingame_Panel<Ingame_Basic>.inst.HaveItemAll(fieldItem.ItemData.code))
            {
                AddOption(ItemOption.HAVE);
            }
        }
    }

    public PopupType GetItemPopupType()
    {
        return popupType;
    }

    protected override void _Awake()
    {
        // Caches every UI node once by fixed path; later methods assume all of these lookups
        // succeeded. handItems is created here, so GetHandItem and IsEmptyHandItems see a list
        // rather than null before SetItems runs.
        SetOption(Options.Closable);

        handItems = new List<FieldItem>();
        Tags = new bool[2];

        FADE_OUT_DURATION = 0.0f;

        //NOTE FindItemFrame 초기화
        ItemFrameBasic = transform.Find("ItemFrameBasic").gameObject;
        emptyMark = transform.Find("ItemFrameBasic/emptyMark").gameObject;
        Title = transform.Find("Label_Title").GetComponent<UILabel>();
        ItemIconObj = transform.Find("ItemFrameBasic/Tx_ItemIcon").gameObject;
        ItemIcon = transform.Find("ItemFrameBasic/Tx_ItemIcon").GetComponent<UITexture>();
        ItemName = transform.Find("ItemFrameBasic/Label_Name").GetComponent<UILabel>();
        GetItemType = transform.Find("ItemFrameBasic/Label_Type").GetComponent<UILabel>();
        properties = GameUtil.Bind<Item_Properties>(ItemFrameBasic.transform, "Properties");
        ItemSkillIcon = transform.Find("ItemFrameBasic/Btn_SkillInfo").GetComponent<UISprite>();
        skillTooltip = transform.Find("ItemFrameBasic/Label_SkillDesc").GetComponent<ItempopupSkillTooptip>();

        //NOTE  버튼 초기화
        ItemBtnObj = new GameObject[3];
        ItemBtnObj[0] = transform.Find("ItemFrameBasic/Btn_01").gameObject;
        ItemBtnObj[1] = transform.Find("ItemFrameBasic/Btn_02").gameObject;
        ItemBtnObj[2] = transform.Find("ItemFrameBasic/Btn_03").gameObject;
        ItemBtnType = new ItemUseType[3];

        //NOTE 옵션 오브젝트 초기화
        ObjItemOption = new GameObject[2];
        ObjItemOption[0] = transform.Find("ItemFrameBasic/Spr_Option_01").gameObject;
        ObjItemOption[1] = transform.Find("ItemFrameBasic/Spr_Option_02").gameObject;
        SprItemOption = new UISprite[2];
        SprItemOption[0] = ObjItemOption[0].GetComponent<UISprite>();
        SprItemOption[1] = ObjItemOption[1].GetComponent<UISprite>();
        LabelItemOption = new UILabel[2];
        LabelItemOption[0] = ObjItemOption[0].transform.Find("Label").GetComponent<UILabel>();
        LabelItemOption[1] = ObjItemOption[1].transform.Find("Label").GetComponent<UILabel>();

        //NOTE 버튼 초기화
        SprItemBtn = new UISprite[3];
        SprItemBtn[0] = transform.Find("ItemFrameBasic/Btn_01").GetComponent<UISprite>();
        SprItemBtn[1] = transform.Find("ItemFrameBasic/Btn_02").GetComponent<UISprite>();
        SprItemBtn[2] = transform.Find("ItemFrameBasic/Btn_03").GetComponent<UISprite>();
        ItemBtn = new UILabel[3];
        ItemBtn[0] = transform.Find("ItemFrameBasic/Btn_01/Label_Btn_01").GetComponent<UILabel>();
        ItemBtn[1] = transform.Find("ItemFrameBasic/Btn_02/Label_Btn_02").GetComponent<UILabel>();
        ItemBtn[2] = transform.Find("ItemFrameBasic/Btn_03/Label_Btn_03").GetComponent<UILabel>();

        //NOTE Find->FindMulti일때 보여줄 아이템 정보
        FindedItemInfoObj = new FindedItemFrame[3];
        // Builds one frame struct per ItemFrame_0N child. The count of three matches the loops in
        // SetItems and FocusControl, which index 0..2.
        FindedItemInfoObj[0] = new FindedItemFrame(transform.Find("ItemFrame_01"));
        FindedItemInfoObj[1] = new FindedItemFrame(transform.Find("ItemFrame_02"));
        FindedItemInfoObj[2] = new FindedItemFrame(transform.Find("ItemFrame_03"));

        // 제작할 수 있는 아이템
        makeItemList = transform.Find("ItemFrameBasic/MakeItemList").GetComponent<UIPanel>();
        scrollviewMakeItemList = transform.Find("ItemFrameBasic/MakeItemList").GetComponent<UIScrollView>();
        wrapMakeItemList = transform.Find("ItemFrameBasic/MakeItemList/Container").GetComponent<UIWrapContent>();
        // Sizes the per-slot arrays by makeitemListCount (5). The loop reads makeItem[i] from the
        // inspector-assigned array, so makeItem needs at least five entries.
        makeItemIcon = new UITexture[makeitemListCount];
        makeItemBg = new UISprite[makeitemListCount];
        makeItemName = new UILabel[makeitemListCount];
        makeItemPoint = new UILabel[makeitemListCount];
        makeItemFocus = new GameObject[makeitemListCount];
        for (int i = 0; i < makeitemListCount; ++i)
        {
            makeItemIcon[i] = GameUtil.Bind<UITexture>(makeItem[i].transform, "Icon");
            makeItemName[i] = GameUtil.Bind<UILabel>(makeItem[i].transform, "Name");
            makeItemPoint[i] = GameUtil.Bind<UILabel>(makeItem[i].transform, "Point");
            makeItemBg[i] = GameUtil.Bind<UISprite>(makeItem[i].transform, "Background");
            makeItemFocus[i] = GameUtil.Bind<Transform>(makeItem[i].transform, "Background/Focus").gameObject;
        }

        //`완료 이후 호출되는 코드 스크립트를 기본 invactive 상태로 전이
        var playTween = MonoBehaviourInstance<Ingame_MainCollider>.Instance.gameObject.AddComponent<UIPlayTween>();
        playTween.tweenTarget = skillTooltip.gameObject;
        playTween.playDirection = AnimationOrTween.Direction.Reverse;
    }

    /// <summary>
    /// Runs AutoAbandon before ClearAllHandItem because AutoAbandon reads handItems[0] to send the
    /// dump request. Clearing first would skip that request.
    /// </summary>
    protected override void OnClosed()
    {
        AutoAbandon();
        ClearAllHandItem();

        // Hides the icon and clears textures on close, including all three frames and every
        // craftable-list icon, so the hidden panel keeps no texture references.
        if (ItemIcon != null)
        {
            if (ItemIcon.gameObject.activeSelf)
            {
                ItemIcon.gameObject.SetActive(false);
            }
            ItemIcon.mainTexture = null;
        }

        foreach (FindedItemFrame itemFrame in FindedItemInfoObj)
        {
            itemFrame.ClearTex();
        }

        foreach (var tx in makeItemIcon)
        {
            tx.mainTexture = null;
        }

        // Returns the craftable list to its start, so the next opening does not show an old scroll
        // offset.
        scrollviewMakeItemList.ResetPosition();
    }

    protected override void OnOpen()
    {
        //NOTE 팝업창을 열 준비가 되었으므로 OPENED 상태로 전이
        SetItemPopUpStatus(ItemPopupStatus.OPENED);
        // Resets the scroll again on open, because SetSItemAdditionalInfo may have refilled the
        // list while the panel was closed.
        scrollviewMakeItemList.ResetPosition();
    }

    /// <summary>
    /// Forces OPENED from any state, including CALL, without the transition checks in
    /// SetItemPopUpStatus.
    /// </summary>
    public void InitPopupStatus() //NOTE 팝업창의 상태를 초기화해준다.
    {
        CurrentStatus = ItemPopupStatus.OPENED;
    }

    /// <summary>
    /// Works as a small state machine. NONE is always accepted. OPENED is accepted from NONE,
    /// SUCCESS or CALL, and from CALL it also logs an error. CALL is accepted only from OPENED, and
    /// SUCCESS only from CALL. FAILED is accepted only from CALL and ends in OPENED. A rejected
    /// transition is logged and leaves the state unchanged. For example, OnClickUseItem moves
    /// OPENED to CALL; a later FAILED returns to OPENED, while SUCCESS holds until an OPENED or
    /// NONE arrives.
    /// </summary>
    public void SetItemPopUpStatus(ItemPopupStatus _NewStatus)
    {
        switch (_NewStatus)
        {
            case ItemPopupStatus.NONE:
                CurrentStatus = _NewStatus;
                break;

            case ItemPopupStatus.OPENED:
                if (CurrentStatus == ItemPopupStatus.NONE)
                {
                    CurrentStatus = _NewStatus;
                }
                else if (ItemPopupStatus.SUCCESS == CurrentStatus)
                {
                    CurrentStatus = _NewStatus;
                }
                else
                {
                    // Coming from CALL, the state is forced back to OPENED despite the error log,
                    // so a pending request no longer blocks the buttons.
                    if (CurrentStatus == ItemPopupStatus.CALL)
                    {
                        ArchLogger.Error("[Ingame_ItemPopup.SetItemPopUpStatus] set open status : current status is call");
                        CurrentStatus = _NewStatus;
                    }
                    ArchLogger.Debug("[ItemPopUp= STATUS]OPENED 비정상");
                    ArchLogger.Debug("[ItemPopUp= STATUS] {0} ---> {1}", CurrentStatus, _NewStatus);
                }
                break;

            case ItemPopupStatus.FAILED:
                if (CurrentStatus == ItemPopupStatus.CALL)
                {
                    CurrentStatus = _NewStatus;
                    // Replaces the FAILED value at once, so callers never read FAILED. The net
                    // effect of a failure is a return to OPENED, which lets the player try again.
                    CurrentStatus = ItemPopupStatus.OPENED;
                }
                else
                {
                    ArchLogger.Debug("[ItemPopUp= STATUS]FAILED 비정상");
                    ArchLogger.Debug("[ItemPopUp= STATUS] {0} ---> {1}", CurrentStatus, _NewStatus);
                }
                break;

            case ItemPopupStatus.SUCCESS:
                if (CurrentStatus == ItemPopupStatus.CALL)
                {
                    CurrentStatus = _NewStatus;
                }
                else
                {
                    ArchLogger.Debug("[ItemPopUp= STATUS]SUCCESS 비정상");
                    ArchLogger.Debug("[ItemPopUp= STATUS] {0} ---> {1}", CurrentStatus, _NewStatus);
                }
                break;

            case ItemPopupStatus.CALL:
                // Accepts CALL only from OPENED, so a second click while a request is pending does
                // not re-enter CALL. The handlers also check for OPENED before they send anything.
                if (CurrentStatus == ItemPopupStatus.OPENED)
                {
                    CurrentStatus = _NewStatus;
                }
                else
                {
                    ArchLogger.Debug("[ItemPopUp= STATUS]CALL 비정상");
                    ArchLogger.Debug("[ItemPopUp= STATUS] {0} ---> {1}", CurrentStatus, _NewStatus);
                }
                break;
        }
    }

    public ItemPopupStatus GetItemPopUpStatus()
    {
        //NOTE 팝업창의 상태값을 반홚나다.
        return CurrentStatus;
    }

    /// <summary>
    /// Applies the same two-slot rule as the frame version, to the single-item frame's badges.
    /// </summary>
    void AddOption(ItemOption _Option) //NOTE 설명 태그 1
    {
        if (!Tags[0])
        {
            SetTag(0, _Option);
        }
        else if (!Tags[1])
        {
            SetTag(1, _Option);
        }
    }

    void RefreshOption()
    {
        SetTag(0, ItemOption.NONE);
        SetTag(1, ItemOption.NONE);
    }

    /// <summary>
    /// Uses the same sprite name for every option, so only the color and the label text tell the
    /// tags apart.
    /// </summary>
    void SetTag(int index, ItemOption option)
    {
        if (index > 1)
        {
            return;
        }

        if (option == ItemOption.NONE)
        {
            Tags[index] = false;
            if (SprItemOption[index].gameObject.activeSelf)
            {
                SprItemOption[index].gameObject.SetActive(false);
            }
        }
        else
        {
            if (!SprItemOption[index].gameObject.activeSelf)
            {
                SprItemOption[index].gameObject.SetActive(true);
            }

            SprItemOption[index].spriteName = "Ingame_Info_Create_Frame";
            Tags[index] = true;
            SprItemOption[index].color = option.GetColor();
            LabelItemOption[index].text = option.GetDesc();
        }
    }

    public void Vibration(string _Text) //NOTE 인벤토리가 가득 찰 경우 진동 연출과 함께 문구를 표시
    {
        // Acts only when the panel's alpha is exactly 1; while it fades, the message is dropped.
        // The text replaces the title inside an NGUI color tag and stays there until
        // SetItemBtnStatus rewrites it. DOShakePosition shakes the panel for 0.5 seconds with
        // strength 5.
        if (getAlpha() == 1.0f)
        {
            Title.text = string.Format("[DD5817FF]{0}[-]", _Text);
            Title.effectColor = new Color(0.28f, 0.08f, 0.02f);
            transform.DOShakePosition(0.5f, 5f);
        }
    }

    void SetActiveFrames(bool isActiveOn)
    {
        // true shows the three compact frames and hides the single-item frame; false does the
        // reverse. The two layouts are never visible together.
        ItemFrameBasic.SetActive(!isActiveOn);
        FindedItemInfoObj[0].SetActive(isActiveOn);
        FindedItemInfoObj[1].SetActive(isActiveOn);
        FindedItemInfoObj[2].SetActive(isActiveOn);
    }

    public void SetItems(List<FieldItem> items, bool isOpenPopUp = false)
    {
        // Stores the caller's list itself, not a copy. ClearHandItem and ClearAllHandItem later
        // change that same list.
        handItems = items;

        // Uses the single-item frame only for exactly one item when isOpenPopUp is false. Any
        // other non-empty list fills the three frames in order and leaves the rest empty; items
        // past the third stay in handItems but are not drawn. For example, two items with
        // isOpenPopUp false fill frames 0 and 1 and empty frame 2. An empty list changes nothing
        // on screen.
        if (!isOpenPopUp && items.Count == 1)
        {
            SetActiveFrames(false);
            // Passes the single item through SetItemBasic with _Hand true, so it also becomes
            // handOneItem.
            SetItemBasic(items[0]);
        }
        else if(items.Count > 0)
        {
            //NOTE Find&FindMulti => 팝업 프레임 SetActive(true), ItemFrameBasic SetActive(false)
            SetActiveFrames(true);

            for(int i = 0; i < 3; ++i)
            {
                if(i < items.Count)
                {
                    FindedItemInfoObj[i].SetItemInfo(items[i]);
                }
                else
                {
                    FindedItemInfoObj[i].SetItemInfo();
                }
            }
        }
    }

    //태그 - 장비류
    void TagEquipable(FieldItem fieldItem)
    {
        // Applies the same rule as the frame version: a broken weapon is tagged BROKEN; otherwise
        // the item is recommended when nothing of its type is equipped or its valueScore is
        // strictly higher.
        if (!fieldItem.ItemData.IsEquipable())
        {
            return;
        }

        if (fieldItem.ItemData.itemType == ItemType.WEAPON && fieldItem.weaponAlmostBroken)
        {
            AddOption(ItemOption.BROKEN);
        }
        else
        {
            FieldItem equipedFieldItem = Ingame.inst.player.GetEquipedFieldItem(fieldItem.ItemData.itemType);
            if (equipedFieldItem == null || fieldItem.ItemData.valueScore > equipedFieldItem.ItemData.valueScore)
            {
                AddOption(ItemOption.RECOMMAND);
            }
        }
    }

    //태그 - 소모품류
    void TagConsumable(FieldItem fieldItem)
    {
        if (!fieldItem.ItemData.IsFoodItem())
        {
            return;
        }

        List<FieldItem> invenFieldItemList = Ingame.inst.player.inventory.GetAllItems();
        // Applies the same scaled comparison as the frame version: each inventory item of this
        // type but another code counts as valueScore times quantity over initialBundleQty.
        var findedList = invenFieldItemList.FindAll(t => t.ItemData.itemType == fieldItem.ItemData.itemType && t.ItemData.code != fieldItem.ItemData.code);
        float maxValue = 0f;
        foreach (var findFieldItem in findedList)
        {
            float foodScore = findFieldItem.ItemData.valueScore * findFieldItem.quantity / findFieldItem.ItemData.initialBundleQty;
            maxValue = Mathf.Max(maxValue, foodScore);
        }

        if (fieldItem.ItemData.valueScore > maxValue)
        {
            AddOption(ItemOption.RECOMMAND);
        }
    }

    //태그 - 네비 재료
    void TagNavigatorMaterial(FieldItem fieldItem)
    {
        // Tags only when a navigator exists and lists this code as a material.
        if (MonoBehaviourInstance<Ingame_TreeNavigator>.inst != null && MonoBehaviourInstance<Ingame_TreeNavigator>.inst.IsMaterial(fieldItem.ItemData.code))
        {
            AddOption(ItemOption.NAVI_MATERIAL);
        }
    }

    #region 메이크 아이템리스트 입력
    public void SetItemBasic(FieldItem item, bool _Hand = true)  //NOTE 첫번째 확인팝업에 보여줄 기본 데이터
    {
        // Resets the property rows before the null checks, so a null item or null data leaves an
        // emptied property panel with the previous name and icon still shown.
        properties.ResetProperty();

        if (item == null)
        {
            ArchLogger.Error("[ItemPopUp.SetItemBasic] item is null");
            return;
        }

        itemData = item.ItemData;
        if (itemData == null)
        {
            ArchLogger.Error("[ItemPopUp.SetItemBasic] itemData is null");
            return;
        }
        // Switches to the single-item layout even when this is called directly rather than through
        // SetItems.
        SetActiveFrames(false);

        //NOTE 전역에 현재 아이템 정보를 ㄱ억하고 있어야한다.
        //      추후에 ItemData기준으로 인벤에 아이템을 넣어주어야히므로.. 왜냐하면 서버에서 주는것만 넣게되면
        //      데이터가 넘어와도 표시하지못하는 문제가 발생한다.
        if (_Hand)
        {
            // With _Hand false, only the display is refreshed and the current handOneItem is kept.
            SetHandItemInfo(item);
        }

        ItemName.text = item.GetFieldCompleteName();
        GetItemType.text = itemData.GetItemTypeName();

        // Takes the base properties from the item data, then appends the field item's own offence
        // and defence bonuses after flooring. For example, offenceAdd 2.7 adds 2 as ITEM_AP, and
        // 0.6 floors to 0 and adds nothing.
        properties.UpdateProperty(itemData.properties);

        //무기류 특수처리
        if (Mathf.FloorToInt(item.offenceAdd) != 0)
        {
            properties.AddProperty(Mathf.FloorToInt(item.offenceAdd), ItemBaseAbility.ITEM_AP);
        }

        if (Mathf.FloorToInt(item.defenceAdd) != 0)
        {
            properties.AddProperty(Mathf.FloorToInt(item.defenceAdd), ItemBaseAbility.ITEM_DP);
        }

        // Runs SetItemIcon after itemData is set, because it also rebuilds the craftable list.
        // RefreshOption then clears the previous item's badges before the new tags are applied.
        SetItemIcon(itemData);
        RefreshOption();
        TagNavigatorMaterial(item);
        TagEquipable(item);
        TagConsumable(item);

        // 조합법이 없는 아이템이며 스크롤바가 필요없으면..
        if (false == itemData.IsLoadableItem() && Ingame_Panel<Ingame_Basic>.inst.HaveItemAll(item.ItemData.code))
        {
            AddOption(ItemOption.HAVE);
        }
    }

    /// <summary>
    /// Besides setting the texture, drives the craftable list. If no preview was just applied, it
    /// builds the list for previewItemData when one is pending, otherwise for this item. It then
    /// clears preApply, so the next call rebuilds normally.
    /// </summary>
    void SetItemIcon(ItemData itemData)
    {
        // NULL 체크후 CreateItemIcon 부분 예외처리
        CheckIconObject();

        if (null != itemData)
        {
            ItemIcon.mainTexture = itemData.GetIconTexture();
            // preApply true means SetPreviewItemData has already built the list, so this one call
            // skips the rebuild. SetSItemAdditionalInfo clears previewItemData when it finishes,
            // so after a completed preview the fallback is the item being shown.
            if (preApply == false)
            {
                if (previewItemData == null)
                    previewItemData = itemData;
                SetSItemAdditionalInfo(previewItemData);                
            }
            preApply = false;

            // Re-activates the icon object, which the null branch and OnClosed deactivate.
            if (!ItemIcon.gameObject.activeSelf)
            {
                ItemIcon.gameObject.SetActive(true);
            }
        }
        else
        {
            if (ItemIcon.gameObject.activeSelf)
            {
                ItemIcon.gameObject.SetActive(false);
            }
            ItemIcon.mainTexture = null;
        }
    }

    /// <summary>
    /// Acts only for a list of exactly one item: it builds the craftable list for that item at once
    /// and sets preApply, so the next SetItemIcon with data does not rebuild it. A null list or any
    /// other count is ignored.
    /// </summary>
    public void SetPreviewItemData(List<FieldItem> itemList)
    {
        if (null == itemList)
        {
            return;
        }

        // 팝업 열려 있는 상태에서만 고려
        if (itemList.Count != 1)
        {
            return;
        }

        previewItemData = itemList[0].ItemData;
        SetSItemAdditionalInfo(previewItemData);
        preApply = true;
    }

    /// <summary>
    /// Orders the craftable results so that items passing either Ingame_Basic material check come
    /// first, in resultList order, and are highlighted; the rest follow dimmed. For example,
    /// results [A, B, C] where only C passes become [C, A, B], with only slot 0 focused.
    /// </summary>
    public void SetSItemAdditionalInfo(ItemData itemData)
    {
        // NOTE 입력된 아이템을 조합할 수 있는 리스트
        resultList = itemData.GetSynthesizableItems();
        List<ItemData> sortedSynthesizableItems = new List<ItemData>();

        int synthesizableItemCount = 0;

        // Shows the empty mark exactly when the item has no craftable results.
        if (0 < resultList.Count)
        {
            emptyMark.SetActive(false);
        }
        else
        {
            emptyMark.SetActive(true);
        }

        // NOTE 가지고 있는 재료 계산
        for (int i = 0; i < resultList.Count; i++)
        {
            ItemData itemInStock = resultList[i];

            // 해킹 주사기에서 예외처리가 안됨...
            if (Ingame_Panel<Ingame_Basic>.inst != null)
            {
                // 인벤토리에 재료가 있는지 확인
                if (Ingame_Panel<Ingame_Basic>.inst.HaveItemMaterialInInventory(itemInStock, true))
                {
                    // The Contains check stops an item being added twice when both checks pass, or
                    // when resultList repeats it, so synthesizableItemCount counts distinct
                    // makeable items.
                    if (false == sortedSynthesizableItems.Contains(resultList[i]))
                    {
                        sortedSynthesizableItems.Add(resultList[i]);
                        ++synthesizableItemCount;
                    }
                }

                // 손에 든 아이템과 제작할 재료가 있는지 확인
                if (Ingame_Panel<Ingame_Basic>.inst.HaveItemMaterialInHand(itemInStock, itemData))
                {
                    if (false == sortedSynthesizableItems.Contains(resultList[i]))
                    {
                        sortedSynthesizableItems.Add(resultList[i]);
                        ++synthesizableItemCount;
                    }
                }
            }
        }

        // synthesizableItemCount 개수로 정렬해야함...
        for (int i = 0; i < resultList.Count; i++)
        {
            if (false == sortedSynthesizableItems.Contains(resultList[i]))
            {
                sortedSynthesizableItems.Add(resultList[i]);
            }
        }

        //NOTE 제작 아이템 슬립트 비활성화 시키기
        for (int i = 0; i < makeItem.Length; i++)
        {
            makeItemIcon[i].mainTexture = null;
            makeItem[i].SetActive(false);
        }

        // 제작 가능한 아이템 정보
        for (int i = 0; i < makeItem.Length; i++)
        {
            // Fills only as many slots as makeItem has, so extra results are not shown. Slot i is
            // highlighted exactly when i < synthesizableItemCount.
            if (i < sortedSynthesizableItems.Count)
            {
                makeItem[i].SetActive(true);
                bool isGetFocus = false;

                if (i < synthesizableItemCount)
                {
                    isGetFocus = true;
                }

                makeItem[i].transform.Find("Background/Focus").gameObject.SetActive(isGetFocus);
                SetGrayScale(i, isGetFocus);
                makeItemIcon[i].mainTexture = sortedSynthesizableItems[i].GetIconTexture();
                makeItemPoint[i].text = sortedSynthesizableItems[i].GetCompletePoint();
                // Builds an NGUI color tag from the grade color: {1} is the color and {0} the item
                // name.
                makeItemName[i].text = string.Format("[{1}]{0}", sortedSynthesizableItems[i].GetItemName(), sortedSynthesizableItems[i].GetGradeColor(false));
            }
        }

        // Sets the wrap content's maxIndex to the filled count minus one. For example, 7 results
        // with 5 slots give a count of 5 and maxIndex 4; no results give -1.
        makeItemListmaxIndex = Mathf.Min(sortedSynthesizableItems.Count, makeItem.Length);
        wrapMakeItemList.maxIndex = makeItemListmaxIndex - 1;
        // Destroys any SpringPanel still on the list immediately, so spring motion started earlier
        // cannot move the freshly filled list.
        if (makeItemList.GetComponent<SpringPanel>() != null)
        {
            DestroyImmediate(makeItemList.GetComponent<SpringPanel>());
        }

        // NOTE 스킬설명 부분
        // 투척무기 이외에 타입은 스킬정보 표시 안하도록...
        if (0 < itemData.GetItemSkillName().Length)
        {
            // Shows the skill icon and tooltip only when the skill name is non-empty, and hides
            // both otherwise.
            ItemSkillIcon.gameObject.SetActive(true);
            ItemSkillIcon.spriteName = itemData.GetItemSkillIcon();
            skillTooltip.gameObject.SetActive(true);
            skillTooltip.UpdateLabel(itemData.GetItemSkillName(), itemData.GetItemSpecialtyCooltime(), itemData.GetItemSkillDescAdd(), itemData.GetItemSpecialtyDesc());
        }
        else
        {
            ItemSkillIcon.gameObject.SetActive(false);
            skillTooltip.gameObject.SetActive(false);
        }
        // Consumes the preview here, so SetItemIcon falls back to the displayed item next time.
        previewItemData = null;
    }

    /// <summary>
    /// true restores full color; false gray-scales the icon, dims icon, background and name to
    /// color_Half, and dims the point label further to color_Quater.
    /// </summary>
    public void SetGrayScale(int index, bool isActiveOn)
    {
        makeItemIcon[index].GrayScale(!isActiveOn);

        if (isActiveOn)
        {
            makeItemIcon[index].color = GlobalConfig.color_Full;
            makeItemBg[index].color = GlobalConfig.color_Full;
            makeItemName[index].color = GlobalConfig.color_Full;
            makeItemPoint[index].color = GlobalConfig.color_Full;
        }
        else
        {
            makeItemIcon[index].color = GlobalConfig.color_Half;
            makeItemBg[index].color = GlobalConfig.color_Half;
            makeItemName[index].color = GlobalConfig.color_Half;
            makeItemPoint[index].color = GlobalConfig.color_Quater;   
        }
    }
    #endregion

    void CheckIconObject()
    {
        // Does work only when ItemIcon is still null.
        if (null != ItemIcon)
        {
            return;
        }

        //테그 제작한값이 있으면 넣고.., 없으면 만들어주고...
        {   
            // Looks for a direct child named Tx_ItemIcon and reuses its UITexture, or adds one.
            // The else-if repeats the negated test, so exactly one branch runs.
            if(transform.Find("Tx_ItemIcon"))
            {
                ItemIconObj = transform.Find("Tx_ItemIcon").gameObject;
                if(ItemIconObj.GetComponent<UITexture>() != null)
                    ItemIcon = ItemIconObj.GetComponent<UITexture>();
                else
                    ItemIcon = ItemIconObj.AddComponent<UITexture>();
            }

            else if (!transform.Find("Tx_ItemIcon")) //자식으로 하나 만들어줘요...
            {
                //없으면 프리팹에서 만들어준다.
                GameObject obj = Resources.Load("PoolPrefab/Tx_ItemIcon") as GameObject;
                GameObject iconObj = Instantiate(obj);
                // Sets the parent first, so the scale and position below are relative to this
                // panel.
                iconObj.transform.parent = transform;
                iconObj.transform.localScale = GlobalConfig.InitScale;
                iconObj.transform.localPosition = GlobalConfig.ItemLocalPos;
                iconObj.name = "Tx_ItemIcon";
                ItemIcon = iconObj.GetComponent<UITexture>();
            }
        }
    }

    public void SetHandItemInfo(FieldItem _Item)  //NOTE 책가방에서 꺼낸 아이템의  정보를 가지고 있는다. 값복사를 해주어 보유한다.
    {
        // Sets the item that Use, Drop, Mix and CastingToGet act on.
        handOneItem = (FieldItem)_Item.DeepCopy();
    }

    /// <summary>
    /// Stays null until SetHandItemInfo runs. ClearOneHandItem resets it, and so does
    /// ClearAllHandItem, but only when handItems is non-empty.
    /// </summary>
    private FieldItem handOneItem = null; //NOTE 손에 들고있는(선택한) 한개의 아이템
    /// <summary>
    /// Created empty in _Awake, then replaced by the caller's list in SetItems.
    /// </summary>
    private List<FieldItem> handItems; //NOTE 3개 초과라 Find&FindMulti 구분이 필요하기 때문에 만든 배열
    // NOTE 가방 or 찾은 아이템에서 아이템을 계략해서 list에 담아서 뿌려주는데
    //      이 과정에서 손에 들고있는(선택한) 아이템이 변경되는 문제를 해결하기 위해 추가함..


    Equipments Equips;
    FieldItem EquipedItem;
    ItemData EquipedItemData;
    int Familiarity = 0;

    //NOTE List에 data를 출력         
    void SetHandItemsInfo(List<FieldItem> _Item)
    {
        handItems.Clear();
        handItems.AddRange(_Item);
    }

    /// <summary>
    /// With no code, returns handOneItem when it is set. With a code, searches handItems by
    /// fieldItemCode; handOneItem is matched by code only when handItems is null or empty. So a
    /// code held only by handOneItem returns null while handItems has entries.
    /// </summary>
    public FieldItem GetHandItem(string _ItemCode = "")
    {
        if (string.IsNullOrEmpty(_ItemCode) && handOneItem != null)
        {
            return handOneItem;
        }

        if (handItems != null && handItems.Count > 0)
        {
            for (int i = 0; i < handItems.Count; ++i)
            {
                if (handItems[i].fieldItemCode.Equals(_ItemCode))
                {
                    return handItems[i];
                }
            }
        }
        else if (handOneItem != null && _ItemCode == handOneItem.fieldItemCode)
        {
            return handOneItem;
        }

        return null;
    }

    /// <summary>
    /// Clears handOneItem only when handItems is non-empty. An inventory popup with an empty list
    /// therefore keeps handOneItem across a close.
    /// </summary>
    void ClearAllHandItem()
    {
        if (handItems != null && handItems.Count > 0)
        {
            handItems.Clear();
            handOneItem = null;
        }
    }

    /// <summary>
    /// Also hides the icon and clears its texture through SetItemIcon(null).
    /// </summary>
    public void ClearOneHandItem()
    {
        handOneItem = null;
        SetItemIcon(null);
    }

    public void ClearHandItem(string fieldItemCode)
    {
        // An empty or null code is logged and ignored rather than matched.
        if (string.IsNullOrEmpty(fieldItemCode))
        {
            ArchLogger.Error("[ItemPopUp.ClearHandItem] code is empty.");
            return;
        }

        // Removes every entry with this code from the shared list. If any remain, they are redrawn
        // in the three-frame layout, even a single one, because isOpenPopUp is true. If none
        // remain, the display is left as it was.
        handItems.RemoveAll(x => x.fieldItemCode.Equals(fieldItemCode));
        if (handItems.Count > 0)
        {
            SetItems(handItems, true);
        }
    }

    public bool IsEmptyHandItems()
    {
        // Treats a null list and an empty list alike.
        if (handItems == null || handItems.Count <= 0)
        {
            ArchLogger.Debug("[ItemPopUp.IsEmptyHandItems] IsEmptyHandItems = true");
            return true;
        }
        else
        {
            ArchLogger.Debug("[ItemPopUp.IsEmptyHandItems] IsEmptyHandItems = false");
            return false;
        }
    }

    //NOTE Event 발생시 아이템의 정보를 가지고 Popup을 열도록(열 준비가 되도록) 하는 함수
    //     아이템의 정보를 보고 버튼의 Status Setting을 갱신시켜준다.
    public void SetItemBtnStatus(PopupType popupType, FieldItem selectedItem = null) 
    {
        // popup 타입을 저장해서 Open 할때 구분하도록 처리
        this.popupType = popupType;
        // Also tries to move the state to OPENED, which succeeds from NONE, SUCCESS or CALL; from
        // OPENED it stays as it is.
        SetItemPopUpStatus(ItemPopupStatus.OPENED);
        // Resets the title outline that Vibration darkens.
        Title.effectColor = new Color(0.42f, 0.21f, 0.15f);

        switch (this.popupType)
        {
            // Supply items use CastingToGet in slot 0, a disabled Mix in slot 1 and DropSupplyItem
            // in slot 2. Found items below use Get, a disabled Mix and Abandon.
            case PopupType.SupplyItem:
                Title.text = "보급 아이템을 발견!";
                SetBtnActive(0, true );
                SetBtnActive(1, false);
                SetBtnActive(2, true );
                SetBtnStatus(0, ItemUseType.CastingToGet);
                SetBtnStatus(1, ItemUseType.Mix );
                SetBtnStatus(2, ItemUseType.DropSupplyItem );
                break;

            case PopupType.FindItem:
            case PopupType.FindMultipleItem:
                Title.text = string.Format(LocalizationDB.Dynamic("아이템을 발견했다"));
                SetBtnActive(0, true );
                SetBtnActive(1, false);
                SetBtnActive(2, true );
                SetBtnStatus(0, ItemUseType.Get);
                SetBtnStatus(1, ItemUseType.Mix);
                SetBtnStatus(2, ItemUseType.Abandon);
                break;

            case PopupType.Inventory:
                // 무기의 경우 내구도가 부족하면 부서질 수 있다고 표기해줌..
                ItemData itemData = selectedItem.ItemData;

                if (selectedItem.weaponAlmostBroken)
                    Title.text = string.Format(LocalizationDB.Dynamic("무기가 부서질지도 모르겠어..."));                
                else
                    Title.text = string.Format(LocalizationDB.Dynamic("가지고 있는 아이템을..."));
                        
                // Button 0 is enabled for items whose IsLoadableItem is true and for types other
                // than SPECIAL and MATERIAL. Among SPECIAL and MATERIAL items, only the listed
                // codes enable it, and 53011 only where the current field allows fishing.
                if (itemData.IsLoadableItem())
                {
                    SetBtnActive(0, true);
                }
                else
                {
                    // 통신기는 조합식이 없으면서 버튼 비활성화 시켜야 함
                    if( itemData.itemType == ItemType.SPECIAL || itemData.itemType == ItemType.MATERIAL)
                    {
                        switch(selectedItem.item)
                        {
                            case 53005:
                            case 53007:
                            case 53008:
                            case 53009:
                            case 53010:
                            case 53012:
                            case 53001:
                                SetBtnActive(0, true);
                                break;
                            case 53011:
                                if (Ingame.inst.player.CurrentfieldData.EnableFishing)
                                    SetBtnActive(0, true);
                                else
                                    SetBtnActive(0, false);
                                break;
                            default:
                                SetBtnActive(0, false);
                                break;
                        }
                    }
					else
                    {
                        SetBtnActive(0, true);
                    }

                }
                // Mix and Drop are always enabled for inventory items.
                SetBtnActive(1, true);
                SetBtnActive(2, true);

                // Sets button 0's action: Equip for equipable items, Install for TRAP, Use
                // otherwise.
                if (itemData.IsEquipable())
                {
                    SetBtnStatus(0, ItemUseType.Equip);
                }
                else
                {
                    if (itemData.itemType == ItemType.TRAP)
                    {
                        SetBtnStatus(0, ItemUseType.Install);
                    }
                    else
                    {
                        SetBtnStatus(0, ItemUseType.Use);
                    }
                }
                SetBtnStatus(1, ItemUseType.Mix);
                SetBtnStatus(2, ItemUseType.Drop);
                break;
        }
    }

    void SetBtnActive(int _Select, bool _Flag)
    {
        //NOTE Collider는 false될 경우 GrayScale효과가 적용되도록 한다.
        ItemBtnObj[_Select].GetComponent<Collider2D>().enabled = _Flag;
        SprItemBtn[_Select].GrayScale(!_Flag);
    }

    void SetBtnStatus(int _Select, ItemUseType _Type)
    {
        ItemBtnType[_Select] = _Type;

        switch (_Type)
        {
            case ItemUseType.CastingToGet: BtnLabel = "줍기 시전"; break;
            case ItemUseType.DropSupplyItem: BtnLabel = LocalizationDB.Dynamic("버림");break;
            case ItemUseType.Get           : BtnLabel = LocalizationDB.Dynamic("획득"); break;
            case ItemUseType.Mix           : BtnLabel = LocalizationDB.Dynamic("제작"); break;
            case ItemUseType.Abandon       : BtnLabel = LocalizationDB.Dynamic("버림"); break;
            case ItemUseType.Use           : BtnLabel = LocalizationDB.Dynamic("사용"); break;
            case ItemUseType.Drop          : BtnLabel = LocalizationDB.Dynamic("버림"); break;
            case ItemUseType.UnEquip       : BtnLabel = LocalizationDB.Dynamic("해제"); break;
            case ItemUseType.Equip         : BtnLabel = LocalizationDB.Dynamic("장착"); break;
            case ItemUseType.Install       : BtnLabel = LocalizationDB.Dynamic("설치"); break;
        }

        // None hides the whole button; any other type shows it with the label chosen above.
        if(_Type == ItemUseType.None)
        {
            ItemBtnObj[_Select].SetActive(false);
        }
        else
        {
            ItemBtnObj[_Select].SetActive(true);
        }
        
        ItemBtn[_Select].text = BtnLabel;
    }
 
    //NOTE 버튼 Status(View화면을 변경)로 어떤 버튼을 눌렀는지 판정하여 Excute => 부분이 필요
    public void OnClickExcute(ButtonProperty property)
    {
        // Uses optionNumber as a 0-based button index here, ignoring values out of range; the
        // frame buttons in FocusControl are 1-based instead. UnEquip and None have no handler, and
        // Equip and Install both run OnClickUseItem.
        if(property.optionNumber < 0 || ItemBtnType.Length <= property.optionNumber)
        {
            return;
        }

        switch (ItemBtnType[property.optionNumber])
        {
            case ItemUseType.CastingToGet: OnClickCastingToGet(); break;
            case ItemUseType.DropSupplyItem: OnCickDropSupplyItem(); break;
            case ItemUseType.Get           : OnClickGetNewItem(); break;
            case ItemUseType.Mix           : OnClickMakeItemPopup();   break;
            case ItemUseType.Abandon       : OnClickDumpItem(); break;
            case ItemUseType.Use           : OnClickUseItem(); break;
            case ItemUseType.Drop          : OnClickDropItem();  break;
            case ItemUseType.Equip         : OnClickUseItem(); break;
            case ItemUseType.Install       : OnClickUseItem(); break;
        }
    }

    // 보급 아이템 전용
    public void OnClickCastingToGet()
    {
        // Has no OPENED check. Its SUCCESS request is accepted only from CALL, so from OPENED it
        // is logged and the state is left unchanged.
        if (handOneItem == null)
        {
            ArchLogger.Error("[Ingame_ItemPopup.OnCickCastinToGet] handItem is null");
            return;
        }

        // Copies the reference into a local, so the callback still has the item after handOneItem
        // is cleared.
        FieldItem playerAddItem = handOneItem;

        if (!Ingame.inst.player.inventory.IsAddableItem(playerAddItem))
        {
            Vibration(LocalizationDB.Dynamic("인벤토리가 가득 찼어"));
            return;
        }
        // success 로 마무리 할수 없음. 다른조작 불가할 예정
        SetItemPopUpStatus(ItemPopupStatus.SUCCESS);
        MonoBehaviourInstance<Ingame_MainCollider>.Instance.Close();

        // Shows a five-second casting UI. Its callback sends a deep copy of the captured item with
        // GetSupplyItem.
        MonoBehaviourInstance<IngameUIManager>.inst.ShowCastingUI(5.0f, // Durring
            "Ingame_Skill_Icon_06002",
            "보급아이템 줍기! 두근두근..",
            () =>
            {
                if (playerAddItem != null)
                {
                    FieldItem desc = (FieldItem)playerAddItem.DeepCopy();
                    Ingame_Socket.Instance.GetSupplyItem(desc);
                }
                else
                {
                    ArchLogger.Error("[Ingame_ItemPopup.ShowCastingUI.Callback] handItem is null");
                }
            });
    }

    // 보급 아이템 획득 거절(버림) - 확인없이 닫음
    public void OnCickDropSupplyItem()
    {
        // Plays the dump sound and closes, with no server message and no status check.
        SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.ITEM_DUMP);
        SetItemPopUpStatus(ItemPopupStatus.SUCCESS);
        MonoBehaviourInstance<Ingame_MainCollider>.Instance.Close();
    }

    public void AutoAbandon()
    {
        // Runs from OnClosed. It sends DumpFindItem only when the state is OPENED, the game is
        // neither won nor ended, the type is FindItem or FindMultipleItem, a socket exists and
        // handItems has entries. A handler that has already moved to CALL makes it return early.
        ArchLogger.Debug("AutoAbandon : GetItemPopUpStatus() = " + GetItemPopUpStatus());

        if (GetItemPopUpStatus() != ItemPopupStatus.OPENED)
        {
            return;
        }
        // 게임이 끝났는데, 아이템을 그만 찾으라는 메시지가 날아오므로 버그발생... 누를까?...
        if (GlobalData.isGameWin || GlobalData.ModeStatus == GameMode.PLAYEND)
        {
            return;
        }

        if (popupType == PopupType.SupplyItem)
        {
            return;
        }

        if (popupType == PopupType.FindItem || popupType == PopupType.FindMultipleItem )
        {
            if (Ingame_Socket.Instance != null)
            {
                if (handItems != null && handItems.Count > 0)
                {
                    ArchLogger.Debug("AutoAbandon : HandItems = Call");
                    // Moves to CALL before sending, then sends only the first hand item's field
                    // code, whatever its list length.
                    SetItemPopUpStatus(ItemPopupStatus.CALL);
                    FieldItem desc = (FieldItem)handItems[0].DeepCopy();
                    Ingame_Socket.Instance.DumpFindItem(desc.fieldItemCode);
                }
                else
                {
                    ArchLogger.Debug("AutoAbandon : HandItems = NULL");
                }
            }
            return;
        }
    }

    //NOTE #2-2. Find&Find Multi Frame들 Control
    public int GetFocusIndex()
    {
        // Returns the 0-based index of the first focused frame, or -1 when none is focused.
        for(int i = 0; i < FindedItemInfoObj.Length; ++i)
        {
            if(FindedItemInfoObj[i].IsFocused())
            {
                return i;
            }
        }
        return -1;
    }

    public int GetFindItemCount()
    {
        // Returns 1 for the single-item layout. Otherwise it counts filled frames up to the first
        // empty one, or returns 3 when all are filled. SetItems fills frames from index 0 without
        // gaps, so this equals the number drawn.
        if(ItemFrameBasic.activeSelf)
        {
            return 1;
        }

        for(int i = 0; i < FindedItemInfoObj.Length; ++i)
        {
            if(false == FindedItemInfoObj[i].IsActiveItem())
            {
                return i;
            }
        }

        return 3;
    }

    public void FocusControl(int _Select = 0)
    {
        ArchLogger.Log("FocustControl = _Select = " + _Select);

        // _Select is 1-based: 1..3 focuses that frame and unfocuses the others, while 0, the
        // default, or any other value unfocuses all of them. For example, 2 focuses
        // FindedItemInfoObj[1].
        for (int i = 0; i < 3; i++)
        {
            if (_Select > 0 && i == _Select - 1)
            {
                FindedItemInfoObj[i].SetFocus(true);
            }
            else
            {
                FindedItemInfoObj[i].SetFocus(false);
            }
        }
    }

    public void OnClickFocusItem(ButtonProperty property)
    {
        // Passes the button's optionNumber unchanged, so frame buttons carry 1..3.
        FocusControl(property.optionNumber);
    }

    public void OnClickGetFocusItem(ButtonProperty property)
    {
        GetFocusItem(property.optionNumber);
    }

    public void GetFocusItem(int nSelect)
    {
        ArchLogger.Debug("[OnClickGetFocusItem] ItemPopupStatus = " + GetItemPopUpStatus());
        ArchLogger.Debug("OnClickGetFocusItem = _Select = " + nSelect);

        if (handItems == null)
        {
            ArchLogger.Error("[OnClickGetFocusItem] handItems is null");
            return;
        }

        ArchLogger.Debug("[OnClickGetFocusItem] handItems.Count = " + handItems.Count);
        // nSelect is 1-based, so item nSelect - 1 is taken; with 2 items, nSelect 3 is rejected
        // here.
        if (handItems.Count <= (nSelect - 1))
        {
            ArchLogger.Error("[OnClickGetFocusItem] error index");
            return;
        }

        FieldItem playerAddItem = handItems[nSelect - 1];
        if (handItems.Count > 0)
        {
            // Checks inventory room before the state, so a full inventory still shakes the panel
            // while a request is pending.
            if (!Ingame.inst.player.inventory.IsAddableItem(playerAddItem))
            {
                Vibration(LocalizationDB.Dynamic("인벤토리가 가득 찼어"));
                return;
            }
        }

        if (GetItemPopUpStatus() != ItemPopupStatus.OPENED)
        {
            return;
        }

        // NOTE 1. 클릭한 포커스에 따른 아이템을 확정한다.
        FocusControl();
        SetItemPopUpStatus(ItemPopupStatus.CALL);

        // NOTE 2. 확정된 값을 가지고, Socket으로 서버에게 보내준다.
        Ingame_Socket.Instance.GetItemInFoundItems((FieldItem)playerAddItem.DeepCopy());
    }

    //NOTE #4-1. 단일 아이템 팝업에서 확인버튼을 눌렀을 때(=> Find일 경우에만)
    public void OnClickGetNewItem()
    {
        ArchLogger.Debug("[OnClickGetNewItem] ItemPopupStatus = " + GetItemPopUpStatus());
        // Always takes handItems[0]. It returns silently when the list is empty, shakes when the
        // inventory is full, and goes on only in OPENED.
        if (handItems.Count <= 0)
        {
            return;
        }

        FieldItem playerAddItem = handItems[0];
        if (handItems.Count > 0)
        {
            if (!Ingame.inst.player.inventory.IsAddableItem(playerAddItem))
            {
                Vibration(LocalizationDB.Dynamic("인벤토리가 가득 찼어"));

                return;
            }
        }

        if (GetItemPopUpStatus() != ItemPopupStatus.OPENED)
        {
            return;
        }

        if (Ingame_Socket.Instance != null)
        {
            if (handItems.Count > 0)
            {
                // With a socket: CALL, send a deep copy, remove that code from handItems
                // (redrawing any remaining items), then close.
                SetItemPopUpStatus(ItemPopupStatus.CALL);
                // 로컬 모드와는 다르게 확인 아이템을 체크하도록 처리하자...
                Ingame_Socket.Instance.GetFindItem((FieldItem)playerAddItem.DeepCopy()); 
                ClearHandItem(playerAddItem.fieldItemCode);

                MonoBehaviourInstance<Ingame_MainCollider>.Instance.Close();
            }
        }
        else
        {
            Ingame_Panel<Ingame_ItemPopup>.inst.SetItemPopUpStatus(ItemPopupStatus.CALL);
            // Without a socket, more than five held items counts as full. With 6 held, the get
            // fails and the state returns to OPENED; with 5, the item is added and the state
            // becomes SUCCESS.
            if (Ingame.inst.player.inventory.FieldItems.Count > 5)
            {
                Vibration(LocalizationDB.Dynamic("인벤토리가 가득 찼어"));
                Ingame_Panel<Ingame_ItemPopup>.inst.SetItemPopUpStatus(ItemPopupStatus.FAILED);
            }
            else
            {
                (Ingame.inst.player as ScenarioPlayerContext).AddItem(playerAddItem);
                Ingame_Panel<Ingame_ItemPopup>.inst.SetItemPopUpStatus(ItemPopupStatus.SUCCESS);
                MonoBehaviourInstance<Ingame_MainCollider>.Instance.Close();
            }
        }
    }

    //NOTE #5. 제작하기 버튼을 누르면
    public void OnClickMakeItemPopup()
    {
        ArchLogger.Debug("[OnClickMakeItemPopup] ItemPopupStatus = " + GetItemPopUpStatus());

        if (GetItemPopUpStatus() != ItemPopupStatus.OPENED)
        {
            return;
        }

        // Closes the main collider for every type except FindItem and FindMultipleItem, which stay
        // open while the make panel opens. The state stays OPENED.
        switch (popupType)
        {
            case PopupType.None:
            case PopupType.SupplyItem:
            case PopupType.Inventory:
            case PopupType.CharacterEquipment:
                MonoBehaviourInstance<Ingame_MainCollider>.Instance.Close();
                break;
        }

        if (handOneItem == null)
        {
            ArchLogger.Error("[OnClickMakeItemPopup] handItem is null");
            return;
        }

        // Looks the data up in GameDB by the item id instead of taking the copy's ItemData, then
        // sets up and opens the make panel with SetActiveMakeOrSearch(false).
        itemData = GameDB.item.Find(handOneItem.item);
        Ingame_Panel<Ingame_MakeItem>.inst.SetupAllMakeInfo(itemData);

        Ingame_Panel<Ingame_MakeItem>.inst.SetActiveMakeOrSearch(false);
        Ingame_Panel<Ingame_MakeItem>.inst.openPopup();
    }

    //NOTE #6. 버리기 버튼을 누르면 아이템 삭제 시킴.
    public void OnClickDropItem()
    {
        ArchLogger.Debug("[OnClickDropItem] ItemPopupStatus = " + GetItemPopUpStatus());

        if (GetItemPopUpStatus() != ItemPopupStatus.OPENED)
        {
			return;
		}
        if (handOneItem == null)
        {
            ArchLogger.Error("[OnClickDropItem] handItem is null");
            return;
        }

        // Code 53009 cannot be dropped while the hacking panel is open and enabled; an action log
        // is written and the popup closes.
        if (handOneItem.ItemData.code == 53009 && MonoBehaviourInstance<IngameUIManager>.inst.panelHacking.IsOpened() && MonoBehaviourInstance<IngameUIManager>.inst.panelHacking.isEnable)
        {
            Ingame_Panel<Ingame_Basic>.inst.MakeActionLog(AllLogType.LOG, LocalizationDB.Dynamic("해킹중에는 네트워크PC를 버릴 수 없습니다."), string.Empty);
            MonoBehaviourInstance<Ingame_MainCollider>.Instance.Close();
            return;
        }

        if (Ingame_Socket.Instance != null)
        {
            //NOTE 1. 클릭시, GetItemPopUpStatus 설정, 서버로 보냄
            SetItemPopUpStatus(ItemPopupStatus.CALL);
            SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.ITEM_DUMP);
            Ingame_Socket.Instance.DropMyItem((FieldItem)handOneItem.DeepCopy());

            Ingame_Panel<Ingame_ItemPopup>.inst.ClearOneHandItem();
            MonoBehaviourInstance<Ingame_MainCollider>.Instance.Close();
        }
        else
        {
            //NOTE 1. 클릭시, GetItemPopUpStatus 설정
            SetItemPopUpStatus(ItemPopupStatus.CALL);

            //NOTE 2. 손에 든 아이템 코드로 가지고 있는 Inventory의 아이템을 찾는다.
            FieldItem invenFieldItem = Ingame.inst.player.inventory.Find(handOneItem.item);

            //NOTE 3. 아이템 삭제 결과가 true, false일때 => SetItemPopUpStatus 설정
            bool result = (Ingame.inst.player as ScenarioPlayerContext).RemoveItem(invenFieldItem);
            // Offline: the inventory entry was looked up by handOneItem.item, the item id, rather
            // than by fieldItemCode. A failed removal logs and goes through FAILED back to OPENED
            // before the close.
            if (result == true)
            {
                SetItemPopUpStatus(ItemPopupStatus.SUCCESS);
            }
            else
            {
                Ingame_Panel<Ingame_Basic>.inst.MakeActionLog(AllLogType.LOG, LocalizationDB.Dynamic("아이템을 버릴 수 없어"), string.Empty);
                SetItemPopUpStatus(ItemPopupStatus.FAILED);
            }
            MonoBehaviourInstance<Ingame_MainCollider>.Instance.Close();
        }
    }

    //NOTE #6. 사용 버튼을 누르면 아이템을 사용한다.
    public void OnClickUseItem()
    {
        ArchLogger.Debug("[OnClickUseItem] ItemPopupStatus = " + GetItemPopUpStatus());

        // Needs OPENED and a hand item. The online checks below reject locally with a shake,
        // before any state change, so a rejected use leaves the state at OPENED.
        if (GetItemPopUpStatus() != ItemPopupStatus.OPENED)
        {
            return;
        }

        if (handOneItem == null)
        {
            ArchLogger.Error("[Ingame_ItemPopup.OnClickUseItem] handOneItem is null");
            return;
        }

        if (Ingame_Socket.Instance != null)
        {
            // 소음기 중복 처리
            if (handOneItem.ItemData.code == 53001 || handOneItem.ItemData.code == 53012)//(suppressor)
            {
                if (!Ingame.inst.player.equipments.IsUsableSilencer())
                {
                    Ingame_Panel<Ingame_ItemPopup>.inst.Vibration(LocalizationDB.Dynamic("소음기는 총에만 장착할 수 있어."));
                    return;
                }

                if (Ingame.inst.player.equipments.UseSilencer(handOneItem.ItemData.code))
                {
                    Ingame_Panel<Ingame_ItemPopup>.inst.Vibration(LocalizationDB.Dynamic("이미 소음기가 부착돼있어."));
                    return;
                }
            }

            switch (handOneItem.ItemData.itemType)
            {
                case ItemType.HEALTH_FOOD:
                    // Rejects food when the stat is already at its maximum, for example health 100
                    // of 100; 99 of 100 passes.
                    if (Ingame.inst.player.ability.health >= Ingame.inst.player.ability.maxHealth)
                    {
                        Ingame_Panel<Ingame_ItemPopup>.inst.Vibration(LocalizationDB.Dynamic("배불러서 더 먹을수 없어"));
                        return;
                    }
                    break;

                case ItemType.STAMINA_FOOD:
                    if (Ingame.inst.player.ability.stamina >= Ingame.inst.player.ability.maxStamina)
                    {
                        Ingame_Panel<Ingame_ItemPopup>.inst.Vibration(LocalizationDB.Dynamic("목마르지 않아"));
                        return;
                    }
                    break;

                case ItemType.AMMO:
                    if (Ingame.inst.player.equipments != null)
                    {
                        // Rejects ammo when the loadable quantity is not above the current one.
                        // For example, 6 against 6 is rejected and 6 against 4 passes. A null
                        // equipments object skips the check.
                        if (Ingame.inst.player.equipments.LoadableProjectileQuantity() <= Ingame.inst.player.equipments.GetProjectileQuantity())
                        {
                            Ingame_Panel<Ingame_ItemPopup>.inst.Vibration(LocalizationDB.Dynamic("장전할 수 없어"));
                            return;
                        }
                    }
                    break;
            }

            //NOTE 1. 클릭시, GetItemPopUpStatus 설정, 서버로 보냄
            SetItemPopUpStatus(ItemPopupStatus.CALL);
            // Sends the data and the field code, then leaves the popup open in CALL.
            Ingame_Socket.Instance.UseMyItem(handOneItem.ItemData, handOneItem.fieldItemCode);
        }
        else
        {
            //NOTE 1. 클릭시, GetItemPopUpStatus 설정
            SetItemPopUpStatus(ItemPopupStatus.CALL);

            //NOTE 2. 아이템 사용 결과가 true, false일때 => SetItemPopUpStatus 설정
            bool result = (Ingame.inst.player as ScenarioPlayerContext).UseItem(handOneItem);
            // Offline success closes the popup, and in tutorial mode it also reports the use to
            // Ingame_Basic. A failure returns to OPENED through FAILED and keeps the popup open.
            if (result == true)
            {
                SetItemPopUpStatus(ItemPopupStatus.SUCCESS);
                MonoBehaviourInstance<Ingame_MainCollider>.Instance.Close();

                if(GlobalData.isTutorial)
                {
                    Ingame_Panel<Ingame_Basic>.inst.ResultUseItem(handOneItem.ItemData, 25f, 0f);
                }
            }
            else
            {
                SetItemPopUpStatus(ItemPopupStatus.FAILED);
            }
        }
    }

    //NOTE #7. 버리기 버튼을 누르면 [획득한 아이템]을 버림처리.
    public void OnClickDumpItem()
    {
        ArchLogger.Debug("[OnClickDumpItem] ItemPopupStatus = " + GetItemPopUpStatus());

        // Sends nothing itself and leaves the state at OPENED, which is the state AutoAbandon
        // requires before it sends DumpFindItem.
        if (GetItemPopUpStatus() != ItemPopupStatus.OPENED)
        {
            return;
        }
        
        MonoBehaviourInstance<Ingame_MainCollider>.Instance.Close();
    }

    /// <summary>
    /// Counts the filled craftable slots, capped at makeItem.Length.
    /// </summary>
    int makeItemListmaxIndex;
    /// <summary>
    /// 가변 리스트에서 보여줄 최대 갯수
    /// </summary>
    const int makeitemListCount = 5;
    /// <summary>
    /// 실제로 사용자에게 보여지는 칸의 개수(클리핑이 되는 것을 제외한 개수)
    /// </summary>
    const int numberOfViewable = 3;
    /// <summary>
    /// 무빙 리스트를 생성하는 패널
    /// </summary>
    UIPanel makeItemList;
    UIScrollView scrollviewMakeItemList;
    UIWrapContent wrapMakeItemList;
    /// <summary>
    /// Set in the inspector. It needs exactly makeitemListCount (5) entries: _Awake binds indices
    /// 0..4, and SetSItemAdditionalInfo indexes the five-slot arrays up to makeItem.Length.
    /// </summary>
    public GameObject[] makeItem;     // UIWrapContent 에서 사용할 UI를 만들기 위한 오브젝트
    private GameObject[] makeItemFocus;
    private UITexture[] makeItemIcon;
    private UISprite[] makeItemBg;
    private UILabel[] makeItemName;
    private UILabel[] makeItemPoint;
    /// <summary>
    /// Set by SetPreviewItemData and cleared by the next SetItemIcon call that has data.
    /// </summary>
    bool preApply = false;
    ItempopupSkillTooptip skillTooltip;
    /// <summary>
    /// Holds the results of GetSynthesizableItems for the last item passed to
    /// SetSItemAdditionalInfo.
    /// </summary>
    List<ItemData> resultList;
    List<ItemData> sortedSynthesizableItems;
    /// <summary>
    /// Set only by SetPreviewItemData and cleared at the end of SetSItemAdditionalInfo.
    /// </summary>
    ItemData previewItemData;
}
