/*
 * Shows the local player's character sheet and keeps it in sync with the running match. `_Awake`
 * binds every widget once by its hierarchy path. Each `OnOpen` then re-reads the player's
 * character and equipment and subscribes to the game event manager. `OnClose` removes those
 * subscriptions and unloads the assets of the equipment slots. Event handlers go through small
 * setters for labels, the skin renderer, the mastery rank section and the slots. Slot buttons
 * carry an option number from 1 to 6, which is mapped to an item type for the item popup or for
 * unequipping.
 */
using System;
using System.Collections.Generic;
using BlackSurvival.Model;
using DG.Tweening;
using Scenario;
using UnityEngine;

public class Ingame_CharInfo : Ingame_Panel<Ingame_CharInfo>
{
    //Full Character
    private SkinRenderer    FullCharacter = null;
    //Character Status
    private UILabel         NickName = null;
    private UILabel         Level = null;
    private UILabel         AttackValue = null;
    private UILabel         DefenseValue = null;
    private UILabel         Stance = null;
    private UISprite        StanceIcon = null;
    //Character Mastery Info
    private UILabel[] arrLabel_FamiliarityType;
    private UILabel[] arrLabel_FamiliarityValue;
    //Get FullCharacter Texture Flag
    private bool            isInitSkin = false;
    private bool            flagFirstSkillInserted = false;
    //Stat
    private Ingame_CharInfo_Stat stat;
    //Equipment
    private Dictionary<ItemType, CharInfoEquipItem> Equipitems;
    private BlackSurvival.Model.FieldCharacter  SavedCharacterInfo = null;
    private BlackSurvival.Model.Equipments      SavedEquipInfo = null;
    private bool                SetupSkill = false;

    /// <summary>
    /// Copied from the character in `SetCharInfo`, along with the grade below.
    /// </summary>
    public int                  nCharClass = 0;
    public int                  nCharGrade = 0;
    
    private int LoadedCount = 0;

    private GameObject mastery;
    private UILabel veteran;                    // 티어
    private UISprite sprFamiliarityType;        // 숙련화 상급
    private GameObject tooltipVeteran;

    // 숙련 마스터리.
    private MasteryUI currnetMastery;
	private UILabel lbCurrentMasteryOption;
    private MasteryUI nextMastery;
	private UILabel lbNextMasteryOption;
	private UIProgressBar masteryExpProgress;

    public CharInfo_ItemPopup popup;
    private UILabel labelTitle;
    private Transform info;

    /// <summary>
    /// `Transform.Find` returns null for a path that does not exist, so renaming any of these
    /// prefab children makes the `GetComponent` calls here throw.
    /// </summary>
    protected override void _Awake()
    {
        SetOption(Options.Closable);

        labelTitle = GameUtil.Bind<UILabel>(transform, "Label_Title");
        FullCharacter = GameUtil.Bind<SkinRenderer>(transform, "SkinRenderer");
        
        info = GameUtil.Bind<Transform>(transform, "Info");
        NickName = info.transform.Find("Spr_NameBox/Label_UserName").GetComponent<UILabel>();
        Level = info.transform.Find("Spr_NameBox/Label_UserLevel").GetComponent<UILabel>();
        AttackValue = info.transform.Find("StatusInfo/Label_ValueAtk").GetComponent<UILabel>();
        DefenseValue = info.transform.Find("StatusInfo/Label_ValueDfn").GetComponent<UILabel>();
        Stance = info.transform.Find("StatusInfo/Label_ValueStance").GetComponent<UILabel>();
        StanceIcon = info.transform.Find("StatusInfo/Spr_IconStance").GetComponent<UISprite>();

        mastery = info.Find("SkillInfo/Tooltip_Veteran/Mastery").gameObject;
        veteran = info.Find("SkillInfo/Obj_Familiarity/Label_Veteran").GetComponent<UILabel>();
        sprFamiliarityType = info.Find("SkillInfo/Obj_Familiarity/Spr_FamiliarityType").GetComponent<UISprite>();
        tooltipVeteran = info.Find("SkillInfo/Tooltip_Veteran").gameObject;
        
        currnetMastery = info.Find("SkillInfo/Obj_MasteryRank/Spr_CurrentRank/Obj_RankMark").GetComponent<MasteryUI>();
        lbCurrentMasteryOption = info.Find("SkillInfo/Obj_MasteryRank/Spr_CurrentRank/Pn_Scroll/Label_Effect").GetComponent<UILabel>();
        nextMastery = info.Find("SkillInfo/Obj_MasteryRank/Spr_NextRank/Obj_RankMark").GetComponent<MasteryUI>();
        lbNextMasteryOption = info.Find("SkillInfo/Obj_MasteryRank/Spr_NextRank/Pn_Scroll/Label_Effect").GetComponent<UILabel>();
        masteryExpProgress = info.Find("SkillInfo/Obj_Familiarity/Obj_ExpProgress").GetComponent<UIProgressBar>(); ;

        //Mastery
        arrLabel_FamiliarityValue = new UILabel[7];
        arrLabel_FamiliarityValue[0] = mastery.transform.Find("Label_TypeStat_01").GetComponent<UILabel>();
        arrLabel_FamiliarityValue[1] = mastery.transform.Find("Label_TypeStat_02").GetComponent<UILabel>();
        arrLabel_FamiliarityValue[2] = mastery.transform.Find("Label_TypeStat_03").GetComponent<UILabel>();
        arrLabel_FamiliarityValue[3] = mastery.transform.Find("Label_TypeStat_04").GetComponent<UILabel>();
        arrLabel_FamiliarityValue[4] = mastery.transform.Find("Label_TypeStat_05").GetComponent<UILabel>();
        arrLabel_FamiliarityValue[5] = mastery.transform.Find("Label_TypeStat_06").GetComponent<UILabel>();
        arrLabel_FamiliarityValue[6] = mastery.transform.Find("Label_TypeStat_07").GetComponent<UILabel>();
        
        arrLabel_FamiliarityType = new UILabel[7];
        arrLabel_FamiliarityType[0] = mastery.transform.Find("Label_Type_01").GetComponent<UILabel>();
        arrLabel_FamiliarityType[1] = mastery.transform.Find("Label_Type_02").GetComponent<UILabel>();
        arrLabel_FamiliarityType[2] = mastery.transform.Find("Label_Type_03").GetComponent<UILabel>();
        arrLabel_FamiliarityType[3] = mastery.transform.Find("Label_Type_04").GetComponent<UILabel>();
        arrLabel_FamiliarityType[4] = mastery.transform.Find("Label_Type_05").GetComponent<UILabel>();
        arrLabel_FamiliarityType[5] = mastery.transform.Find("Label_Type_06").GetComponent<UILabel>();
        arrLabel_FamiliarityType[6] = mastery.transform.Find("Label_Type_07").GetComponent<UILabel>();

        stat = GameUtil.Bind<Ingame_CharInfo_Stat>(transform, "Info/AbilityInfo");
        
        // `SetItemEquip` indexes this dictionary directly. Every type that `IsEquipable` accepts
        // must therefore have a key here, or it throws `KeyNotFoundException`.
        Equipitems = new Dictionary<ItemType, CharInfoEquipItem>();
        // Slots are added in the same order as the option numbers 1–6 that `ReleaseItem` and
        // `OnClickEquipedItem` switch on.
        Equipitems.Add(ItemType.WEAPON,          GameUtil.Bind<CharInfoEquipItem>(transform, "Info/Equip_1"));
        Equipitems.Add(ItemType.ARM_PROTECTOR,   GameUtil.Bind<CharInfoEquipItem>(transform, "Info/Equip_2"));
        Equipitems.Add(ItemType.TRINKET,         GameUtil.Bind<CharInfoEquipItem>(transform, "Info/Equip_3"));
        Equipitems.Add(ItemType.HEAD_PROTECTOR,  GameUtil.Bind<CharInfoEquipItem>(transform, "Info/Equip_4"));
        Equipitems.Add(ItemType.CHEST_PROTECTOR, GameUtil.Bind<CharInfoEquipItem>(transform, "Info/Equip_5"));
        Equipitems.Add(ItemType.LEG_PROTECTOR,   GameUtil.Bind<CharInfoEquipItem>(transform, "Info/Equip_6"));

        // popup BTN 세팅 
        transform.Find("ItemPopup/Btn_03").GetComponent<UISprite>().GrayScale(true);
        transform.Find("ItemPopup/Btn_01/Label_Btn_01").GetComponent<UILabel>().text = LocalizationDB.Dynamic("해제");
        transform.Find("ItemPopup/Btn_02/Label_Btn_02").GetComponent<UILabel>().text = LocalizationDB.Dynamic("제작");
        transform.Find("ItemPopup/Btn_03/Label_Btn_03").GetComponent<UILabel>().text = LocalizationDB.Dynamic("버리기");

        // Subscribed here rather than in `OnOpen`, so mastery keeps refreshing while the panel is
        // closed. It is only removed in `_OnDestroy`.
        Ingame.inst.eventManager.OnUpdateEquipFamiliarity += OnFamiliarityUpdated;
    }

    protected override void _OnDestroy()
    {
        // The game singleton may already be gone during teardown; the check keeps the unsubscribe
        // from throwing.
        if (Ingame.inst != null)
        {
            Ingame.inst.eventManager.OnUpdateEquipFamiliarity -= OnFamiliarityUpdated;
        }    
    }

    /// <summary>
    /// State is re-read before subscribing, so changes that happened while the panel was closed are
    /// still shown.
    /// </summary>
    protected override void OnOpen()
    {
        SetCharInfo(Ingame.inst.player.fieldCharacter);
        EquipItemUpdate(Ingame.inst.player.equipments, true);        

        Ingame.inst.eventManager.OnEquipmentsUpdated += OnEquipmentsUpdated;
        Ingame.inst.eventManager.OnUpdateCharacterLevelAndExp += OnUpdateCharacterLevel;
        Ingame.inst.eventManager.OnUpdateCharacterOffenceAndDeffence += OnUpdateCharacterOffenceAndDeffence;
        Ingame.inst.eventManager.OnUpdateHealthStatus += SetStatus;
        Ingame.inst.eventManager.OnAnimationUpdate += PlayMotion;
        Ingame.inst.eventManager.OnAnimationSetTrigger += PlayTrigger;

        labelTitle.text = LocalizationDB.Dynamic("내 상태를 살펴볼까");
        // The veteran tooltip is hidden again on every open.
        SetVeteran(Ingame.inst.player.GetEquipFamiliarity());
        if (tooltipVeteran.activeSelf == true)
            tooltipVeteran.SetActive(false);
    }
    /// <summary>
    /// Unsubscribes exactly the six handlers added in `OnOpen`. The slot assets unloaded afterwards
    /// are set up again by `EquipItemUpdate` on the next open.
    /// </summary>
    protected override void OnClose()
    {
        if (Ingame.inst != null)
        {
            Ingame.inst.eventManager.OnEquipmentsUpdated -= OnEquipmentsUpdated;
            Ingame.inst.eventManager.OnUpdateCharacterLevelAndExp -= OnUpdateCharacterLevel;
            Ingame.inst.eventManager.OnUpdateCharacterOffenceAndDeffence -= OnUpdateCharacterOffenceAndDeffence;
            Ingame.inst.eventManager.OnAnimationUpdate -= PlayMotion;
            Ingame.inst.eventManager.OnUpdateHealthStatus -= SetStatus;
            Ingame.inst.eventManager.OnAnimationSetTrigger -= PlayTrigger;
        }

        Unload();    
    }

    private void Unload()
    {
        foreach (var e  in Equipitems)
        {
            e.Value.UnloadAllAssets();
        }
    }

    
    /// <summary>
    /// Closes the innermost layer first: the veteran tooltip, then the item popup, then the panel
    /// itself.
    /// </summary>
    public void OnClickBackKey()
    {
        if (this.tooltipVeteran.activeSelf == true)
        {
            this.tooltipVeteran.SetActive(false);
        }
        else if (popup.visiblePopup == true)
        {
            popup.OnClickClosePopup();
        }
        else 
        {
            base.close();
        }
    }

    /// <summary>
    /// Null equipment empties the visible slots but leaves the mastery highlight and rank
    /// untouched. Otherwise the slots, highlight and rank section are all refreshed.
    /// </summary>
    public void OnEquipmentsUpdated(Equipments equipments)
    {
        ArchLogger.LogTrace ("Ingame_CharInfo", "OnEquipmentsUpdated", string.Empty); 
        if (equipments == null)
        {
            ClearEquipments ();
            return;
        }

        EquipItemUpdate (equipments, true);
        
        SetColorEquipedFamiliarityText();
        SetVeteran(Ingame.inst.player.GetEquipFamiliarity());
    }

    public void OnClickReleaseItem (ButtonProperty property)
    {
        // 실시간 소켓케이스!
        ReleaseItem(property.optionNumber);
    }

    /// <summary>
    /// Option numbers 1–6 map to the six slots, and any other number is ignored. With an item code,
    /// the unequip request goes over the socket and the panel stays open. Without one, the scenario
    /// player unequips locally only when there is no socket. That path assumes the player is a
    /// `ScenarioPlayerContext`, because otherwise the `as` cast gives null. With a socket but no
    /// item code, nothing happens.
    /// </summary>
    public void ReleaseItem(int select)
    {
        string itemCode = string.Empty;
        ItemType type = ItemType.NONE;

        ArchLogger.Debug("[OnClickReleaseItem] :: " + select);

        switch (select)
        {
            // 무기
            case 1: type = ItemType.WEAPON; break;
            // 방어구(팔)
            case 2: type = ItemType.ARM_PROTECTOR; break;
            // 장신구
            case 3: type = ItemType.TRINKET; break;
            // 방어구(모자)
            case 4: type = ItemType.HEAD_PROTECTOR; break;
            // 방어구(쪼끼)
            case 5: type = ItemType.CHEST_PROTECTOR; break;
            // 방어구(신발)
            case 6: type = ItemType.LEG_PROTECTOR; break;
        }

        if (type == ItemType.NONE)
            return;

        var fieldItem = Ingame.inst.player.GetEquipedFieldItem(type);
        itemCode = fieldItem != null ? fieldItem.fieldItemCode : string.Empty;

        if(string.IsNullOrEmpty(itemCode) == true)
        {
            // 1인모드...
            if(Ingame_Socket.Instance == null)
            {
                (Ingame.inst.player as ScenarioPlayerContext).UnEquipItem(type);
                close();
            }

            return;
        }
        
        Ingame_Socket.Instance.UnEquipMyItem(itemCode);
    }

    /// <summary>
    /// The value is not needed, because `SetVeteran` re-reads the familiarity. Updates for weapon
    /// types other than the equipped one are ignored.
    /// </summary>
    public void OnFamiliarityUpdated(BlackSurvival.Model.WeaponType weaponType, float value)
    {
        if (weaponType == Ingame.inst.player.GetEquipFamiliarity())
        {
            SetVeteran(Ingame.inst.player.GetEquipFamiliarity());
        }
    }

    public void OnUpdateCharacterOffenceAndDeffence(float offence, float deffence)
    {
        SetAtkValue(offence);
        SetDfnValue(deffence);    
    }

    public void OnUpdateCharacterLevel(int level, float exp, bool isLevelUp)
    {
        SetCharacterLevel(level);
    }

    /// <summary>
    /// Runs only while the panel is active. The title is replaced with NGUI red-tagged text and
    /// stays that way until `OnOpen` sets it again. The panel then shakes for 0.5 s with strength 5
    /// and vibrato 10.
    /// </summary>
    public void Vibration(string desc)
    {
        if(this.gameObject.activeSelf == true)
        {
            labelTitle.text = string.Format("[FF0000]{0}[-]", desc);
            transform.DOShakePosition(0.5f, 5, 10);
        }
    }
    /// <summary> 캐릭터 정보로 갱신 </summary>
    public void SetCharInfo(FieldCharacter _Character)
    {
        // The stat list is cleared before the null check. A null character therefore leaves an
        // empty stat list while the other labels keep their previous values.
        stat.Reset();

        if (_Character == null)
            return;

        SetAtkValue(_Character.characterAbility.offence);
        SetDfnValue(_Character.characterAbility.defence);
        SetCharacterLevel(_Character.characterAbility.level);
        NickName.text = _Character.userNickname;

        SetStance(_Character.characterStance);

        // Each label shows the grade name of the rank data that matches the character's
        // familiarity value for that weapon type.
        arrLabel_FamiliarityValue[0].text = GameDB.battle.GetMasteryRankDataByWeaponType(WeaponType.PUNCH, _Character.GetFamiliarity(WeaponType.PUNCH)).grade.GetName();
        arrLabel_FamiliarityValue[1].text = GameDB.battle.GetMasteryRankDataByWeaponType(WeaponType.THROW, _Character.GetFamiliarity(WeaponType.THROW)).grade.GetName();
        arrLabel_FamiliarityValue[2].text = GameDB.battle.GetMasteryRankDataByWeaponType(WeaponType.BLUNT, _Character.GetFamiliarity(WeaponType.BLUNT)).grade.GetName();
        arrLabel_FamiliarityValue[3].text = GameDB.battle.GetMasteryRankDataByWeaponType(WeaponType.BOW, _Character.GetFamiliarity(WeaponType.BOW)).grade.GetName();
        arrLabel_FamiliarityValue[4].text = GameDB.battle.GetMasteryRankDataByWeaponType(WeaponType.BLADE, _Character.GetFamiliarity(WeaponType.BLADE)).grade.GetName();
        arrLabel_FamiliarityValue[5].text = GameDB.battle.GetMasteryRankDataByWeaponType(WeaponType.GUN, _Character.GetFamiliarity(WeaponType.GUN)).grade.GetName();
        arrLabel_FamiliarityValue[6].text = GameDB.battle.GetMasteryRankDataByWeaponType(WeaponType.STAB, _Character.GetFamiliarity(WeaponType.STAB)).grade.GetName();

        nCharClass = _Character.characterClass;
        nCharGrade = (int)_Character.characterGrade;

        // Applied only on the first call (see `isInitSkin`).
        SetupFullCharacterTexture(_Character.activeCharacterSkinType, _Character.activeLive2D);
        SetColorEquipedFamiliarityText();

        SetStatus(_Character.characterHealthStatus);

        stat.UpdateStat(_Character.properties);

        // While a `CastingUI` exists, the rest motion plays only if resting; not resting plays
        // nothing. The idle trigger fires only when there is no `CastingUI` at all.
        if ( MonoBehaviourInstance<CastingUI>.inst != null )
        {
            if (MonoBehaviourInstance<CastingUI>.inst.GetRestStatus() == true)
            {
                PlayMotion("E_rest");
            }
        }
        else
        {        
            PlayTrigger("idle");
        }
    }

    /// <summary> 전신 Char에 표현될 텍스쳐 등록(이미 세팅이 되어있는지 확인 후 처리됨.) </summary>
    public void SetupFullCharacterTexture(int _Skin, bool existLive2D)
    {
        if (FullCharacter != null && isInitSkin == false)
        {
            FullCharacter.SetSkin(_Skin, existLive2D);
            isInitSkin = true;
        }
    }

    /// <summary>
    /// A level of 7, for example, reads "Lv.7".
    /// </summary>
    public void SetCharacterLevel(int level)
    {
        Level.text = string.Format("Lv.{0}", level);
    }

    public void PlayMotion(string stateName)
    {
        if (FullCharacter != null)
        {
            FullCharacter.PlayMotion(stateName, 0f);
        }
    }

    public void PlayTrigger(string triggerName)
    {
        if (FullCharacter != null)
        {
            FullCharacter.SetTri(triggerName);
        }
    }

    /// <summary>
    /// `NONE` gives full brightness; any other status gives 1 divided by its underlying value. For
    /// example, a value of 2 gives 0.5 and 4 gives 0.25. Unlike `PlayMotion`, this expects
    /// `FullCharacter` to be bound.
    /// </summary>
    public void SetStatus(HealthStatus _healthStatus)
    {
        float brightness = _healthStatus == HealthStatus.NONE ? 1f : 1f / (int)_healthStatus;

        FullCharacter.UpdateHealthStatus(brightness);
    }

    /// <summary>
    /// 숙련도 설정.
    /// </summary>
    /// <param name="equipWeaponType">Equip weapon type.</param>
    public void SetVeteran(BlackSurvival.Model.WeaponType equipWeaponType)
    {
        BlackSurvival.Model.VeteranGrade grade = (VeteranGrade)Ingame.inst.player.fieldCharacter.GetVeteranGradeByWeaponType(equipWeaponType);
        ArchLogger.Debug("[SetVeteran] Type  = " + equipWeaponType.ToString() + " / Grade = " + grade.GetName());

        veteran.text = equipWeaponType.GetName();

        var data = GameDB.battle.GetMasteryRankDataByWeaponType(equipWeaponType, grade);

        currnetMastery.UpdateRank(data);
        lbCurrentMasteryOption.text = LocalizationDB.Dynamic(string.Format("rank_option/{0}", data.masteryId));

        // At SS there is no next rank, so the next slot shows `NONE` with empty text.
        if(grade == VeteranGrade.SS)
        {
			nextMastery.UpdateRank(VeteranGrade.NONE);
			lbNextMasteryOption.text = string.Empty;
        }
        else
        {
            // The next rank's option key is taken to be the current `masteryId` plus one; for
            // example, 12 reads "rank_option/13".
            nextMastery.UpdateRank((VeteranGrade)(grade + 1));
            lbNextMasteryOption.text = LocalizationDB.Dynamic(string.Format("rank_option/{0}", data.masteryId + 1));
        }

        sprFamiliarityType.spriteName = equipWeaponType.GetIconName();
        // The bar shows how far the current familiarity has progressed toward the next rank, as
        // computed by the rank data.
        masteryExpProgress.value = data.GetLevelUpPercent(Ingame.inst.player.fieldCharacter.GetFamiliarity(equipWeaponType));
    }

    /// <summary>
    /// 장착된 무기에 대한 숙련도 대분류 텍스르 색상을 설정합니다.
    /// </summary>
    private void SetColorEquipedFamiliarityText()
    {
        var currentWeaponType = Ingame.inst.player.GetEquipFamiliarity();
        int index = (int)ModelEncoder.ConvertToModel< WeaponType_GameObject_Index>(currentWeaponType.ToString());
        
        for(byte i=0; i<arrLabel_FamiliarityValue.Length; ++i)
        {
            if(index == i)
            {
                arrLabel_FamiliarityValue[i].color = GlobalConfig.color32_Orange;
                arrLabel_FamiliarityType[i].color = GlobalConfig.color32_Orange;
            }
            else
            {
                arrLabel_FamiliarityValue[i].color = new Color(0.71f,0.68f,0.63f); 
                arrLabel_FamiliarityType[i].color = new Color(0.71f,0.68f,0.63f); 
            }
        }
    }

    #region Set Stats

    /// <summary>
    /// The cast truncates toward zero, so 12.9 shows "12" and -0.5 shows "0".
    /// </summary>
    private void SetAtkValue(float _fAtk)
    {
        AttackValue.text = ((int)_fAtk).ToString();
    }

    private void SetDfnValue(float _fDfn)
    {
        DefenseValue.text = ((int)_fDfn).ToString();
    }

    /// <summary>
    /// An unlisted stance leaves the text empty and the icon unchanged.
    /// </summary>
    private void SetStance(CharacterStance _Stance)
    {
        string strStance = string.Empty;
        switch(_Stance)
        {
            case CharacterStance.NORMAL: 
                strStance = LocalizationDB.Dynamic("보통태세");
                StanceIcon.spriteName = "Ingame_Main_Icon_Stance_Normal";
                break;

            case CharacterStance.ATTACK: 
                strStance = LocalizationDB.Dynamic("공격중시");
                StanceIcon.spriteName = "Ingame_Main_Icon_Stance_Attack";
                break;

            case CharacterStance.SEARCH: 
                strStance = LocalizationDB.Dynamic("탐색중시");
                StanceIcon.spriteName = "Ingame_Main_Icon_Stance_Discover";
                break;

            case CharacterStance.HIDE:   
                strStance = LocalizationDB.Dynamic("은밀행동");
                StanceIcon.spriteName = "Ingame_Main_Icon_Stance_Hide";
                break;
        }

        Stance.text = strStance;
    }

    #endregion

    /// <summary>
    /// 전부 초기화.
    /// </summary>
    /// <param name="equipments">Equipments.</param>
    public void EquipItemUpdate(Equipments equipments, bool update = false)
    {
        if (equipments == null)
        {
            return;
        }

        // Walks the fourteen type values above `NONE`, from highest to lowest, and skips those
        // that are not equipable.
        for (int n = (int)ItemType.NONE + 14; n > (int)ItemType.NONE; n--)
        {
            var type = (ItemType)n;
            if (type.IsEquipable() == false)
                continue;

            var item = equipments.GetEquipItem((ItemType)n);
            // An empty slot gets a blank item, so it is shown as empty instead of keeping the
            // previous item.
            if (item == null) 
                item = new FieldItem();
            SetItemEquip(item, (ItemType)n, update);
        }
    }

    /// <summary>
    /// 개별 장비 셋팅.
    /// </summary>
    /// <param name="_Item">Item.</param>
    /// <param name="_Type">Type.</param>
    public void SetItemEquip(FieldItem _Item, ItemType _Type, bool _UpdateUI = false)
    {
        CharInfoEquipItem equipItem = Equipitems[_Type];
        equipItem.SetItemInfo(_Item, _UpdateUI);
        Equipitems[_Type] = equipItem;

        if (_Type == ItemType.WEAPON)
        {
            Equipitems[_Type].SetWeaponAlmostBroken(_Item.weaponAlmostBroken);
        }
    }

    /// <summary>
    /// 모든 장비창 비우기.
    /// </summary>
    public void ClearEquipments()
    {
        if( Equipitems == null )
            return;

        for (int n = (int)ItemType.NONE + 14; n > (int)ItemType.NONE; n--)
        {
            CharInfoEquipItem equipItem;
            if (Equipitems.TryGetValue((ItemType)n, out equipItem) && equipItem.IsEquip() == true)
            {
                FieldItem newitem = new FieldItem();
                Equipitems[(ItemType)n].SetItemInfo(newitem, true);
            }
        }
    }

    /// <summary>
    /// 포기하기.
    /// </summary>
    public void OnClickGiveUp()
    {
		Ingame_Panel<Ingame_Basic>.inst.OnPopupGiveup();
    }

    public void OnClickUnEquipItem()
    {
        popup.OnClickUnEquipItem();
    }

    public void OnClickMakeItem()
    {
        popup.OnClickMakeItem();
    }

    public void OnClickClosePopup()
    {
        popup.OnClickClosePopup();
    }

    public void OnClickVeteranTooltip()
    {
        //--[OnClick] tooltip
        ArchLogger.Debug("[OnClicked] vetenran tooltip");
        
        if (tooltipVeteran.activeSelf == true)
            tooltipVeteran.SetActive(false);
        else 
            tooltipVeteran.SetActive(true);
    }

    /// <summary>
    /// The number from the slot button selects both the item type and the item currently in that
    /// slot. Unknown numbers return before any popup opens.
    /// </summary>
    public void OnClickEquipedItem(ButtonProperty property)
    {
        int index = property.optionNumber;
        FieldItem item = new FieldItem();
        ItemType type = ItemType.NONE;

        switch (index)
        {
            // 무기
            case 1:
                type = ItemType.WEAPON;
                item = Equipitems[ItemType.WEAPON].GetEquipedItem();
                break;
            // 방어구(팔)
            case 2:
                type = ItemType.ARM_PROTECTOR;
                item = Equipitems[ItemType.ARM_PROTECTOR].GetEquipedItem();
                break;
            // 장신구
            case 3:
                type = ItemType.TRINKET;
                item = Equipitems[ItemType.TRINKET].GetEquipedItem();
                break;
            // 방어구(모자)
            case 4:
                type = ItemType.HEAD_PROTECTOR;
                item = Equipitems[ItemType.HEAD_PROTECTOR].GetEquipedItem();
                break;
            // 방어구(쪼끼)
            case 5:
                type = ItemType.CHEST_PROTECTOR;
                item = Equipitems[ItemType.CHEST_PROTECTOR].GetEquipedItem();
                break;
            // 방어구(신발)
            case 6:
                type = ItemType.LEG_PROTECTOR;
                item = Equipitems[ItemType.LEG_PROTECTOR].GetEquipedItem();
                break;
        }

        if (type == ItemType.NONE)
            return;

        popup.SetupPopup(item, type);
    }

    /// <summary>
    /// Debug Give Up
    /// </summary>
    public void OnDebugGiveUp()
    {
        if (Debug.isDebugBuild)
        {
            if(ScenarioManager.Instance != null)
            {
                ScenarioManager.Instance.Release();
            }

            BlackSurvival.Model.DeadReasonResult result = new BlackSurvival.Model.DeadReasonResult(BlackSurvival.Model.DeadReasonResult.Type.GiveUp);
            ArchLogger.Debug("[OnDebugGiveUp]");

            if (Ingame_Socket.Instance != null)
            {
                // Lobby.
                Ingame_Socket.Instance.ExitGame(result, () => GlobalData.LoadScene(SceneName.Lobby));
            }
            else
            {
                if(Ingame_Basic.inst != null)
                {
                    Ingame_Basic.inst.ActiveSearchCollider(false);
                }

                Ingame.inst.state.Exit(result);

                GlobalData.ModeStatus = GameMode.PLAYEND;

                // Lobby.
                GlobalData.LoadScene(SceneName.Lobby);
            }            
        }
    }
}
