/*
 * Drives the main in-game HUD panel for the player's character. _Awake binds every child widget by
 * its hierarchy path. OnInit loads the current character state and subscribes to the game's event
 * manager, and the debuff handlers are subscribed separately in InitDebuffEffect; _OnDestroy
 * removes all of these handlers, but only while Ingame.inst still exists. The event handlers push
 * inventory, health and stamina, level and exp, stance, skill cooldown and debuff data into the
 * widgets, mostly through coroutines that animate progress bars frame by frame. Button handlers
 * check battle status, the shared ActiveAction lock and IsReadySearch before they send requests
 * through Ingame_Socket, or run scenario fallbacks when no socket exists. SetBtnStatusBattle
 * switches between field mode and combat mode by flipping isBattleStatus and fading the two
 * command groups in opposite directions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BlackSurvival;
using BlackSurvival.Model;
using DG.Tweening;
using Scenario;
using System;

/// <summary>
/// Base class Ingame_Panel&lt;Ingame_Basic&gt; supplies the _Awake, OnInit, OnOpened and _OnDestroy
/// hooks overridden below; other code reaches this panel as Ingame_Panel&lt;Ingame_Basic&gt;.inst,
/// as OnClickGiveUp does.
/// </summary>
public class Ingame_Basic : Ingame_Panel<Ingame_Basic>
{
    #region debuff
    /// <summary>
    /// Display categories for the single debuff message line. GetDebuffType maps skill ids to
    /// these, and any id it does not list becomes None, which fades the message out.
    /// </summary>
    private enum DebuffType
    {
        None,
        Slow,
        Bleeding,
        FieldBurn,
        Groggy,
    }

    /// <summary>
    /// Records what kind of source set the visible message. While it is FieldDebuff,
    /// CheckDebugEffect ignores ordinary status effects, so a field debuff message is not replaced
    /// by a personal one.
    /// </summary>
    private enum DebuffStatus
    {
        None,
        Debuff,
        FieldDebuff,
    }

    private UIWidget debuffMsg;
    private UILabel debuffMsgLabel;

    /// <summary>
    /// Type of the message currently shown, recorded by SetDebuffMsg even when it is None. Both
    /// removal handlers hide the message only when the removed effect maps to this same type, so
    /// removing an unrelated effect leaves the message up.
    /// </summary>
    private DebuffType lastEffect;
    private DebuffStatus debuffStatus;
    #endregion

    #region Inventory
    private UIWidget InfoInventory;
    private TweenAlpha InfoInventoryTween;
    /// <summary>
    /// Six slot views kept index-aligned with InventoryItems and inven_slot, so slot i always
    /// displays InventoryItems[i].
    /// </summary>
    private BasicInventoryInfo[] InventoryInfo;
    /// <summary>
    /// The "Spr_InvenFull" marker objects; each is active exactly when its slot view reports an
    /// item after SetItemsByInventoryItems.
    /// </summary>
    private GameObject[] inven_slot;
    /// <summary>
    /// Local slot-ordered copy of the carried items. It stays null until initInventoryItems
    /// allocates it (OnInit does so only outside the tutorial), so SetItem, GetSelectItem,
    /// AddFieldItem and RemoveInventoryItem need that call first.
    /// </summary>
    private BlackSurvival.Model.FieldItem[] InventoryItems;

    /// <summary>
    /// Both view arrays always have this many entries. SetItemsByInventoryItems reads
    /// InventoryItems[0..5], so the array made by initInventoryItems needs at least six entries,
    /// and SetItem writes one slot per list element, so a list must not be longer than that.
    /// </summary>
    private const int maxInventoryCount = 6;

    /// <summary>
    /// Being a struct, every change must go through the array element itself, as in
    /// InventoryInfo[i].SetItemInfo(...); copying an element into a local variable and changing the
    /// copy would leave CurrentItem in the array stale.
    /// </summary>
    private struct BasicInventoryInfo
    {
        UITexture Icon;
        UILabel Name;
        UILabel Point;
        private GameObject broken_mark;
        /// <summary>
        /// Item code the icon currently shows, with 0 meaning empty. ChangeItemIcon compares
        /// against it to skip reloading the same texture, and IsHaveItem reads it to decide whether
        /// the slot is filled.
        /// </summary>
        int CurrentItem;
    #region SetBasicInventory
        /// <summary>
        /// Finds the four named children and blanks them. A struct constructor must assign every
        /// field before it may call an instance method, so CurrentItem is set before SetBrokenMark
        /// runs.
        /// </summary>
        public BasicInventoryInfo(GameObject _Target)
        {
            Icon = _Target.transform.Find("Tx_Icon").GetComponent<UITexture>();
            Name = _Target.transform.Find("Label_Name").GetComponent<UILabel>();
            Point = _Target.transform.Find("Label_Point").GetComponent<UILabel>();
            broken_mark = _Target.transform.Find("BrokenMark").gameObject;
            CurrentItem = 0;
            Name.text = string.Empty;
            Point.text = string.Empty;
            Icon.mainTexture = null;
            SetBrokenMark(false);
        }

        /// <summary>
        /// Blanks only the texture and the two texts; unlike SetItemInfo(null), it leaves
        /// CurrentItem, Icon.enabled and the broken mark as they were.
        /// </summary>
        public void SetEmptyInven()
        {
            Icon.mainTexture = null;
            Name.text = string.Empty;
            Point.text = string.Empty;
        }
        
        /// <summary>
        /// Null is turned into code 0. ChangeItemIcon runs first because it updates CurrentItem,
        /// and the branch below reads that updated value. For example, a placeholder FieldItem with
        /// item 0 from initInventoryItems is non-null but still shows as an empty slot.
        /// </summary>
        public void SetItemInfo(BlackSurvival.Model.FieldItem _ItemInfo)
        {
            // 아이템 없는 경우 처리 추가
            int itemCode = (_ItemInfo == null) ? 0 : _ItemInfo.item;
            ChangeItemIcon(itemCode);

            if (CurrentItem == 0)
            {
                Name.text = string.Empty;
                Point.text = string.Empty;
                SetBrokenMark(false);
            }
            else
            {
                Name.text = _ItemInfo.GetFieldCompleteName();
                Point.text = _ItemInfo.GetFieldCompletePoint();
                // Shows the broken mark when the item reports weaponAlmostBroken; the empty branch
                // above always turns the mark off.
                SetBrokenMark(_ItemInfo.weaponAlmostBroken);
            }
        }

        public void SetBrokenMark(bool isEnabled)
        {
            broken_mark.SetActive(isEnabled);
        }
        
        /// <summary>
        /// Code 0 clears and hides the icon. Any other code loads its texture from GameDB only when
        /// it differs from CurrentItem, so refreshing a slot with the same item skips the lookup
        /// and keeps the icon enabled.
        /// </summary>
        private void ChangeItemIcon(int _Item)
        {
            if (_Item == 0)
            {
                CurrentItem = 0;
                Icon.mainTexture = null;
                Icon.enabled = false;
            }
            else
            {
                if (CurrentItem != _Item)
                {
                    CurrentItem = _Item;
                    Icon.mainTexture = GameDB.item.GetIconTexture(CurrentItem);
                    Icon.enabled = true;
                }
            }
        }
    #endregion
        /// <summary>
        /// True whenever a non-zero item code has been shown through SetItemInfo;
        /// SetItemsByInventoryItems and RemoveInventoryItem rely on it.
        /// </summary>
        public bool IsHaveItem()
        {
            if (CurrentItem == 0) return false;
            return true;
        }
        
    }
    #endregion

    #region HPSP
    /// <summary>
    /// True while PlayExpAnimation is draining expAnimations. SetExpPercent starts a new drain only
    /// when this is false, so queued exp bar animations play one after another instead of fighting
    /// over ExpProgress.
    /// </summary>
    private bool isPlayingExp = false;
    private float hpPercent = 0f;
    /// <summary>
    /// Last health value passed to SetHealth. Its difference to the next value decides whether the
    /// health effect sprite is shown; 0 or less means the value has not been seeded yet.
    /// </summary>
    private float beforeHealthPoint;
    private bool isChangeHp = false;
    /// <summary>
    /// Set when MoveHealthBar starts a delay coroutine and cleared one frame later by that
    /// coroutine. Each step of IeMoveHPBarUp or IeMoveHPBarDown exits at once while it is set, so
    /// an older animation chain that reaches its check during a newer change stops.
    /// </summary>
    private bool HpBarMovingNow = false;
    /// <summary>
    /// Working values for the health and stamina bar steps: the animated bar's current value and
    /// the absolute gap to the target.
    /// </summary>
    private float HpBarCurrent = 0f;
    private float StBarCurrent = 0f;
    private float TempHpCurrent = 0f;
    private float TempStCurrent = 0f;
    /// <summary>
    /// Stamina ratio computed in SetStamina from the unclamped current value; the stamina delay
    /// coroutines read it as their target.
    /// </summary>
    private float fStaminaPercent = 0f;
    private float beforeStaminaPoint;
    private bool isChangeST = false;
    private bool StBarMovingNow = false;
    #endregion

    #region timer
    private UILabel TimeLeft = null;
    /// <summary>
    /// Seconds counted down locally by StartFakeTimer, once per second, starting from the value
    /// given to ShowFakeTime.
    /// </summary>
    private int fakeLeftTime;
    /// <summary>
    /// Last positive time shown by ShowTime, or 0 once it reached zero; GetTimer returns it.
    /// </summary>
    private int realLeftTime;
    #endregion

    #region Command
    private UIPanel BasicPanel;
    private Transform trBasicPanel;
    private UIWidget InfoCommand;
    private GameObject objLeftTime;
    private ActionLogUI actionLogUI;
    private UILabel aliveCount;
    /// <summary>
    /// No Init method here binds it; StartMoveCoolDown and IsRemianMoveCoolDown forward to it.
    /// </summary>
    public ButtonCoolDownControl moveButtonCoolDown;
    private GameObject BtnChat;
    private GameObject BtnAliveList;
    /// <summary>
    /// Its active state doubles as the flag IsReadySearch returns outside battle, which gates the
    /// chat, alive list, remember box, item and info buttons.
    /// </summary>
    private GameObject searchCollider;
    private UISprite remember_box;
    private UILabel remember_count_label;
    #endregion

    #region status
    private UIWidget InfoStatus;
    private TweenAlpha InfoStatusTween;
    [SerializeField]
    private SkinRenderer myCharacter;
    private UIProgressBar ExpProgress;
    private UILabel lbAttackValue;
    private UILabel lbDefenseValue;
    private UISprite sprMasteryType;
    private MasteryUI masteryUI;
    private UIProgressBar masteryExpProgress;
    private UISprite sprMasteryMark;
    private UILabel lbLevel;
    private UILabel lbHealthValue;
    private UILabel lbStaminaValue;
    private UISprite sprHealthBar;
    private UISprite sprStaminaBar;
    private UIProgressBar HealthProgress;
    private UIProgressBar StaminaProgress;
    private UIProgressBar HealthResultProgress;
    private UIProgressBar StaminaResultProgress;
    /// <summary>
    /// Health and stamina values last applied by SetHealth and SetStamina; the label and ratio are
    /// computed from them.
    /// </summary>
    private float CurrentHealthPoint = 0f;
    private float CurrentStaminaPoint = 0f;
    private float totalMaxHealthPoint = 0f;
    private float MaxStaminaPoint = 0f;
    /// <summary>
    /// Truncated attack and defence totals kept so RemoveStimulant can subtract from the values
    /// currently shown.
    /// </summary>
    private int CharTotalAttack = 0;
    private int CharTotalDefense = 0;

    /// <summary>
    /// Skill data per activation type, filled by InitCharacterSpecialty and partly replaced by
    /// OnChangeSkillButton. GetCurrentSkillData searches the combat, passive and field entries, and
    /// the use handlers read the field, potential and combat entries.
    /// </summary>
    private SkillData passiveSkillData;
    private SkillData fieldSkillData;
    private SkillData combatSkillData;
    private SkillData potentialData;
    private UISprite sirenIcon;
    private SkillEffectManager skillEffectManager;
    #endregion

    #region combat
    private Transform CombatCommand;
    private TweenAlpha CombatCommandTween;
    private SkillButton combatSkillButton;
    private GameObject FirstAttackBtn;
    private UILabel lbFirstAttackBtn;
    private UISprite FirstAttackBtnIcon;
    private GameObject SecondAttackBtn;
    private UILabel lbSecondAttackBtn;
    private UISprite SecondAttackBtnIcon;
    private GameObject RunAwayBtn;
    private UILabel lbRunAwayBtn;
    private UISprite sprRunAwayIcon;
    /// <summary>
    /// Weapon types sent with StartAttack. ReplaceAttackButtons sets the first to the equipped
    /// familiarity type and always sets the second to NONE.
    /// </summary>
    private WeaponType firstWeaponType;
    private WeaponType secondWeaponType;

    #endregion

    #region field
    private Transform FieldCommand;
    private TweenAlpha FieldCommandTween;
    private SkillButton fieldSkillButton;
    private SkillButton potentialButton;
    private UILabel lbCurrentPlace;
    private UISprite sprStanceIcon;
    private GameObject FieldBtn1;
    private GameObject FieldBtn2;
    private UISprite restButton;
    private BoxCollider2D restCollider;
    private GameObject FieldBtn3;
    #endregion

    /// <summary>
    /// Single-action lock for the battle buttons. Attack 1, attack 2, combat skill and run away
    /// each return early while it is set and set it themselves; OnEndBattle clears it, as does any
    /// external SetActiveAction(false).
    /// </summary>
    private bool ActiveAction = false;

    private string PassiveSkillName = string.Empty;
    private string FieldSkillName = string.Empty;

    /// <summary>
    /// Exp bar step added per frame: 0.025 means a full bar from 0 to 1 takes 40 frames.
    /// </summary>
    private float gagePerTic = 0.025f;
    /// <summary>
    /// Pending PlayExp iterators; PlayExpAnimation runs them in arrival order.
    /// </summary>
    private Queue<IEnumerator> expAnimations = new Queue<IEnumerator>();

    // Notes. Anchor Settings
    public LobbyCustomAnchor[] customAnchors;

    #region Minimap Icon
    /// <summary>
    /// Band of the restricted-area countdown set by SetMinimapState: Safe above 15 seconds, Warning
    /// from 11 to 15, Danger at 10 or less.
    /// </summary>
    enum MINIMAP_STATE
    {
        Safe,
        Warning,
        Danger,
    }
    /// <summary>
    /// Starting at Danger means the first ShowTime call raises neither the notice nor the siren; it
    /// only sets the band, and warnings fire only after the countdown has been seen in Safe or
    /// Warning.
    /// </summary>
    MINIMAP_STATE minimapState = MINIMAP_STATE.Danger;
    #endregion

    /// <summary>
    /// Highest level seen so far; SetLevel never lowers it, and the label is written from it by
    /// ShowCurrentLevel.
    /// </summary>
    int characterLevel = 1;  // cannot use UIlabel.text.

    /// <summary>
    /// Opponent of the current battle, set by OnStartBattle and cleared by OnEndBattle. The attack
    /// handlers and RequestUseCombatSkill return when it is null.
    /// </summary>
    private BattleUserInfo attackTargetInfo;

    protected override void _Awake()
    {
        // Static option plus PLAYING mode are set before any Init call, so later checks against
        // GameMode.PLAYEND see a running game.
        SetOption(Options.Static);

        GlobalData.ModeStatus = GameMode.PLAYING;

        //##################Init Start
        trBasicPanel = transform;
        BasicPanel = trBasicPanel.GetComponent<UIPanel>();

        // Order matters: SetBtnStatusBattle below uses fieldSkillButton, FieldCommandTween and
        // CombatCommandTween, so InitFieldCommand and InitCombatCommand must run before it.
        InitCommand();
        InitInventory();
        InitActionLog();
        InitStatus();
        InitFieldCommand();
        InitCombatCommand();
        // The panel always starts in field mode with the combat commands faded out.
        SetBtnStatusBattle(false);
        InitDebuffEffect();
        // The popup controller lives beside this panel under the same parent and is published as
        // PopUpControl.inst for the rest of the game.
        PopUpControl.inst = transform.parent.Find("PopUp").GetComponent<PopUpControl>();
        PopUpControl.inst.InitConnectObject();

        skillEffectManager = GameUtil.Bind<SkillEffectManager>(transform,"SkillEffect/SkillEffect");
        skillEffectManager.Init();

        ChangeAnchors();
        //##################Init End
    }

    /// <summary>
    /// Guard so StartGame launches _StartGame only once during this panel's lifetime, however often
    /// it is called.
    /// </summary>
    bool wasStartGame = false;

    // Notes. Change Anchors
    void ChangeAnchors()
    {
    }

    #region Animation
    public void PlayMotion(string ClipName)
    {
        // Handler for OnAnimationUpdate: forwards the clip name to the profile character with a
        // fixed 0.03 blend argument.
        myCharacter.PlayMotion(ClipName, 0.03f);
    }

    public void SetStatus(HealthStatus _healthStatus)
    {
        // NORMAL plays at speed 1; any other status divides 1 by the enum's integer value, so a
        // status whose value is 4 would give 0.25.
        float spd = _healthStatus == HealthStatus.NORMAL ? 1f : 1f / (int)_healthStatus;
        myCharacter.UpdateHealthStatus(spd);
    }

    public void PlayTrigger(string triggerName)
    {
        // Handler for OnAnimationSetTrigger; passes the trigger name straight to the profile
        // character.
        myCharacter.SetTri(triggerName);
    }
    #endregion

    #region debuff
    void InitDebuffEffect()
    {
        // Binds the message widget and its label, subscribes the four debuff handlers, then
        // replays effects already active on the player so a panel created mid-game shows them.
        debuffMsg = GameUtil.Bind<UIWidget>(this.transform, "DebuffMsg");
        debuffMsgLabel = GameUtil.Bind<UILabel>(debuffMsg.transform, "Label");

        Ingame.inst.eventManager.OnStatusEffectActivated += CheckDebugEffect;
        Ingame.inst.eventManager.OnStatusEffectDeactivated += RemoveDebufMsg;
        Ingame.inst.eventManager.OnFieldStatusActivated += CheckFieldDebugEffect;
        Ingame.inst.eventManager.OnFieldStatusDeactivated += RemoveFieldDebufMsg;

        // Only effects with a positive duration are replayed. Personal effects go first and field
        // statuses last, so when both exist the field debuff ends up shown.
        if (Ingame.inst.player.statusEffects != null && Ingame.inst.player.statusEffects.Count > 0)
        {
            foreach (StatusEffect item in Ingame.inst.player.statusEffects)
            {
                if (item.duration > 0)
                {
                    CheckDebugEffect(item);
                }
            }
        }

        if (Ingame.inst.player.fieldStatusSet != null && Ingame.inst.player.fieldStatusSet.Count > 0)
        {
            foreach (var item in Ingame.inst.player.fieldStatusSet)
            {
                if (item.duration > 0)
                {
                    // Field statuses are wrapped in a FieldStatusNoti so the same handler used by
                    // the OnFieldStatusActivated event can process them.
                    FieldStatusNoti fieldStatusNoti = new FieldStatusNoti(item);
                    CheckFieldDebugEffect(fieldStatusNoti);
                }
            }
        }
    }

    /// <summary>
    /// Ignored while a field debuff is shown. Otherwise it marks an ordinary debuff, falls back to
    /// None when the skill id is not mapped, and lets SetDebuffMsg set the text; that call can
    /// still switch the status to FieldDebuff for a burn.
    /// </summary>
    void CheckDebugEffect(StatusEffect statusEffectStatus)
    {
        //필드 디버프가 적용이 되어있는 상태에서 일반 디버프가 적용되었을때 필드 디버프 표시
        if (debuffStatus == DebuffStatus.FieldDebuff) return;

        debuffStatus = DebuffStatus.Debuff;
        DebuffType tempDebuff = GetDebuffType(statusEffectStatus.skillId);
        if (tempDebuff == DebuffType.None)
        {
            debuffStatus = DebuffStatus.None;
        }
        SetDebuffMsg(tempDebuff);
    }

    /// <summary>
    /// Field statuses always take over the message, whatever debuffStatus was; an unmapped id
    /// resets the status to None and hides the message.
    /// </summary>
    void CheckFieldDebugEffect(FieldStatusNoti fieldStatusNoti)
    {
        debuffStatus = DebuffStatus.FieldDebuff;
        DebuffType tempDebuff = GetDebuffType(fieldStatusNoti.fieldStatusSet.skillId);
        if (tempDebuff == DebuffType.None)
        {
            debuffStatus = DebuffStatus.None;
        }
        SetDebuffMsg(tempDebuff);
    }

    /// <summary>
    /// Receives the bare skill id. Example: with Slow shown, deactivating a Bleeding effect maps to
    /// Bleeding, which is not lastEffect, so the Slow message stays. It leaves debuffStatus as it
    /// is; only RemoveFieldDebufMsg and SetDebuffMsg(None) reset it.
    /// </summary>
    void RemoveDebufMsg(int statusEffectStatus)
    {
        if (lastEffect == GetDebuffType(statusEffectStatus))
        {
            SetDebuffLabel(null);
            lastEffect = DebuffType.None;
        }
    }

    /// <summary>
    /// Same match on lastEffect as RemoveDebufMsg, but it also resets debuffStatus, which lets
    /// later ordinary debuffs show again.
    /// </summary>
    void RemoveFieldDebufMsg(FieldStatusNoti fieldStatusNoti)
    {
        if (lastEffect == GetDebuffType(fieldStatusNoti.fieldStatusSet.skillId))
        {
            SetDebuffLabel(null);
            lastEffect = DebuffType.None;
            debuffStatus = DebuffStatus.None;
        }
    }

    void SetDebuffMsg(DebuffType debuff)
    {
        // Recorded before the switch, so even None becomes lastEffect. FieldBurn forces
        // FieldDebuff status whether it came from a personal effect or a field status, which keeps
        // ordinary debuffs from replacing it.
        lastEffect = debuff;

        switch (debuff)
        {
            case DebuffType.Slow:
                SetDebuffLabel("둔화에 걸려 탐색 속도가 느려졌습니다.");
                break;
            case DebuffType.Bleeding:
                SetDebuffLabel("출혈에 걸려 행동 당 피해를 입습니다.");
                break;
            case DebuffType.FieldBurn:
                SetDebuffLabel("방화로 인해 행동 당 피해를 받습니다");
                debuffStatus = DebuffStatus.FieldDebuff;
                break;
            case DebuffType.Groggy:
                SetDebuffLabel("그로기에 빠져 이동할 수 없습니다.");
                break;
            case DebuffType.None:
            default:
                SetDebuffLabel(null);
                debuffStatus = DebuffStatus.None;
                break;
        }
    }

    /// <summary>
    /// A non-null text is a localization key, resolved through LocalizationDB.Dynamic, that fades
    /// the message in. Null fades it out and leaves the old text in place during the fade.
    /// </summary>
    void SetDebuffLabel(string text)
    {
        if (text != null)
        {
            debuffMsgLabel.text = LocalizationDB.Dynamic(text);
            SetDebufMsgAlpha(1);
        }
        else
        {
            SetDebufMsgAlpha(0);
        }
    }

    void SetDebufMsgAlpha(float alpha)
    {
        // Fades to the given alpha over 0.5 seconds, played once.
        float t = 0.5f;
        EffectControl.Play_Alpha(debuffMsg.gameObject, t, alpha, UITweener.Style.Once);
    }

    DebuffType GetDebuffType(int id)
    {
        // The id is cast straight to the Skill enum; only the four listed skills produce a message
        // and every other id maps to None.
        var skill = (Skill)id;
        switch (skill)
        {
            case Skill.SLOWED_E:
                return DebuffType.Slow;
            case Skill.BLEEDING_E:
                return DebuffType.Bleeding;
            case Skill.GROGGY:
                return DebuffType.Groggy;
            case Skill.ARSON_E:
                return DebuffType.FieldBurn;
            default:
                return DebuffType.None;
        }
    }
    #endregion

    #region Socket event

    void InitInventory()
    {
        // Binds the six slot views explicitly, then builds the marker paths "Inven_01" to
        // "Inven_06" from i + 1. ClearInvenSlot then hides all markers so the panel starts with
        // empty slots.
        InfoInventory = trBasicPanel.Find("Inventory").GetComponent<UIWidget>();
        InfoInventoryTween = trBasicPanel.Find("Inventory").GetComponent<TweenAlpha>();
        InventoryInfo = new BasicInventoryInfo[maxInventoryCount];
        InventoryInfo[0] = new BasicInventoryInfo(trBasicPanel.Find("Inventory/InvenScroll/Inven_01").gameObject);
        InventoryInfo[1] = new BasicInventoryInfo(trBasicPanel.Find("Inventory/InvenScroll/Inven_02").gameObject);
        InventoryInfo[2] = new BasicInventoryInfo(trBasicPanel.Find("Inventory/InvenScroll/Inven_03").gameObject);
        InventoryInfo[3] = new BasicInventoryInfo(trBasicPanel.Find("Inventory/InvenScroll/Inven_04").gameObject);
        InventoryInfo[4] = new BasicInventoryInfo(trBasicPanel.Find("Inventory/InvenScroll/Inven_05").gameObject);
        InventoryInfo[5] = new BasicInventoryInfo(trBasicPanel.Find("Inventory/InvenScroll/Inven_06").gameObject);

        inven_slot = new GameObject[maxInventoryCount];
        for (int i = 0; i < maxInventoryCount; i++)
        {
            inven_slot[i] = trBasicPanel.Find(string.Format("Inventory/InvenSlots/Inven_0{0}/Spr_InvenFull", i + 1)).gameObject;
        }
        ClearInvenSlot();
    }

    /// <summary>
    /// Returns the first slot whose item code equals _Item, or null when none does. Null entries
    /// are logged as errors and skipped rather than ending the search.
    /// </summary>
    public FieldItem GetSelectItem(int _Item)
    {
        for (int i = 0; i < InventoryItems.Length; i++)
        {
            if(InventoryItems[i] == null)
            {
                ArchLogger.Error("[Ingame_Basic.GetSelectItem] Item is null");
                continue;
            }

            if (InventoryItems[i].item == _Item)
            {
                return InventoryItems[i];
            }
        }
        return null;
    }

    /// <summary>
    /// The loop does not break, so it returns the last matching slot index. Example: codes [5, 7,
    /// 5] and a search for 5 give 2; no match gives -1.
    /// </summary>
    public int GetSelectItemNumber(int _Item)
    {
        int result = -1;
        for (int i = 0; i < InventoryItems.Length; i++)
        {
            if (InventoryItems[i] == null)
            {
                continue;
            }
            if(InventoryItems[i].item == _Item)
            {
                result = i;
            }
        }
        return result;
    }

    /// <summary>
    /// Clears the data and the markers, copies the list by index while activating each marker, then
    /// SetItemsByInventoryItems derives the markers again from the slot views. An element with item
    /// code 0 therefore ends with its marker off, and a null or empty list leaves every slot empty.
    /// </summary>
    public void SetItem(List<BlackSurvival.Model.FieldItem> _Items)
    {
        ClearInvenList();
        ClearInvenSlot();
        if (_Items != null && _Items.Count > 0)
        {
            for (int i = 0; _Items.Count > i; i++)
            {
                InventoryItems[i] = _Items[i];
                inven_slot[i].SetActive(true);
            }
        }
        SetItemsByInventoryItems();
    }

    /// <summary>
    /// Nulls every entry. The null check inside the loop makes this a no-op before
    /// initInventoryItems has run, but once allocated the array needs at least six entries.
    /// </summary>
    public void ClearInvenList()
    {
        for (int i = 0; i < maxInventoryCount; i++)
        {
            if (InventoryItems != null)
                InventoryItems[i] = null;
        }
    }

    void ClearInvenSlot()
    {
        // Hides every fill marker without touching the slot views or the item data.
        for (int i = 0; i < inven_slot.Length; i++)
        {
            inven_slot[i].SetActive(false);
        }
    }

    /// <summary>
    /// 인벤토리의 FieldItem 리스트 중, 고유 필드 아이템 아이디가 있는 아이템을 제거하는 용도입니다.
    /// 아이템을 버리거나 소모했을 때 인벤토리 갱신용으로 사용합니다.
    /// </summary>
    /// <param name="fieldItemCode">필드 아이템을 제거하는 데 사용할 코드</param>
    public void RemoveInventoryItem( string fieldItemCode )
    {
        // Finds the slot whose fieldItemCode matches and empties both its view and its data entry.
        // If the matching slot's view already shows nothing, it logs and returns, leaving the data
        // entry and any later slots untouched.
        for (int i = 0; i < maxInventoryCount; ++i)
        {
            // 필드 아이템 코드는 한 인벤토리에 유일하다
            if (InventoryItems[ i ] != null && InventoryItems[ i ].fieldItemCode == fieldItemCode)
            {
                // 인벤토리 패널에서 아이템 제거
                if( InventoryInfo[ i ].IsHaveItem() == false )
                {
                    ArchLogger.Error( "[Ingame_Basic.RemoveInventoryItem] no having item" );
                    return;
                }
                InventoryInfo[ i ].SetItemInfo( null );

                // 인벤토리 필드 아이템 리스트에서 아이템 제거
                InventoryItems[ i ] = null;
            }
        }

    }

    /// <summary>
    /// 상위등급 아이템이 보유하고있는 재료 아이템이 가방에 있는지 체크합니다.
    /// </summary>
    public bool HaveItemMaterialInInventory(ItemData itemData, bool _All = true)
    {        
        // Non-high-rank items have no materials and always give false. With _All both materials
        // may sit in the inventory or the equipment (HaveItemAll); otherwise both must be in the
        // inventory itself.
        if (!itemData.IsHighRankItem())
        {
            return false;
        }
        
        if (_All)
        {
            if (HaveItemAll(itemData.GetMaterial1()) && HaveItemAll(itemData.GetMaterial2()))
            {
                return true;
            }
            return false;
        }
        else
        {
            if (HaveItem(itemData.GetMaterial1()) && HaveItem(itemData.GetMaterial2()))
            {
                return true;
            }
            return false;
        }

    }

    /// <summary>
    /// 사용 중으로 습득 가능 조건을 체크하기 위해 이중변수 아이템의 중복 판단 로직이 있습니다.
    /// </summary>
    public bool HaveItemMaterialInHand(ItemData itemData, ItemData handIteamData)
    {       
        // A material whose code equals the held item's code is skipped, because that item is the
        // one in use. Example: materials A and B with A in hand, so only B is checked, in
        // inventory or equipment. If neither material is held, either one being found returns
        // true.
        if (itemData.GetMaterial1() != handIteamData.code && HaveItemAll(itemData.GetMaterial1()))
        {
            return true;
        }
        
        if (itemData.GetMaterial2() != handIteamData.code && HaveItemAll(itemData.GetMaterial2()))
        {
            return true;
        }
        return false;
    }

    public bool HaveItem(ItemData itemData1, ItemData itemData2)
    {
        // Both codes must be in the inventory; equipment is not searched.
        if (HaveItem(itemData1.code) && HaveItem(itemData2.code))
        {
            return true;
        }
        return false;
    }

    public bool HaveItems(ItemData[] itemDatas)
    {
        // Once a check fails, the rest are not run and the result stays false. An empty array
        // returns true.
        bool result = true;
        for (int i = 0; i < itemDatas.Length; i++)
        {
            if (result)
            {
                result = HaveItem(itemDatas[i].code);
            }
        }
        return result;
    }

    public bool HaveItem(int itemCode)
    {
        return Ingame.inst.player.inventory.HaveItem(itemCode);
    }

    public bool HaveItemAll(int itemCode)
    {
        // Looks in the inventory first and only asks the equipment when the inventory does not
        // have the item.
        return Ingame.inst.player.inventory.HaveItem(itemCode) || Ingame.inst.player.equipments.HaveItem(itemCode);
    }

    public void SetItemsByInventoryItems()
    {
        // Pushes each data entry into its slot view, then sets the marker from the view's
        // IsHaveItem, so markers follow what the views actually show rather than whether an entry
        // is non-null.
        int _Numbering = 0;
        for (int i = 0; i < maxInventoryCount; i++)
        {
            InventoryInfo[i].SetItemInfo(InventoryItems[i]);
            if (InventoryInfo[i].IsHaveItem())
            {
                _Numbering++;
                inven_slot[i].SetActive(true);
            }
            else
            {
                inven_slot[i].SetActive(false);
            }
        }
    }

    public void SetActiveInventory(bool flagOn)
    {
        // The shown state is the tween's reverse direction, as in SetActiveStatusPanel, whereas
        // FieldBtnActive and CombatBtnActive play forward for active. The shared rotate status
        // follows the same flag.
        if (flagOn)
        {
            InfoInventoryTween.PlayReverse();
        }
        else
        {
            InfoInventoryTween.PlayForward();
        }

        InventoryRotate.Instance.SetRotateStatus(flagOn);
    }


    /// <summary>
    /// The parameter hides the maxInventoryCount constant; OnInit passes the player's inventory
    /// capacity.
    /// </summary>
    public void initInventoryItems(int maxInventoryCount)
    {
        InventoryItems = new BlackSurvival.Model.FieldItem[maxInventoryCount];

        for (int i = 0; i < maxInventoryCount; ++i)
        {
            // Slots start as placeholder items with code 0 and an empty fieldItemCode. The views
            // treat these as empty slots and AddFieldItem treats them as free.
            InventoryItems[i] = new BlackSurvival.Model.FieldItem();
            InventoryItems[i].item = 0;
            InventoryItems[i].fieldItemCode = string.Empty;
        }
    }

    public void SetInvnentroyRotate(bool rotateOn = true)
    {
        InventoryRotate.Instance.SetRotateStatus(rotateOn);
    }

    #endregion

    /// <summary>
    /// Yielding an IEnumerator runs it as a nested coroutine to the end, so each PlayExp finishes
    /// before the next one is taken off the queue. Calls to SetExpPercent that arrive during the
    /// drain join this same loop.
    /// </summary>
    private IEnumerator PlayExpAnimation()
    {
        ArchLogger.Debug("[Ingame_Basic.PlayExpAnimation]");

        isPlayingExp = true;

        while (expAnimations.Count > 0)
        {
            IEnumerator playExp = expAnimations.Dequeue();
            yield return playExp;
        }

        isPlayingExp = false;
    }

    private IEnumerator PlayExp(float exp, bool isLevelUp)
    {
        // Waits one frame before the bar starts moving.
        yield return null; // 다음 프레임에 시전

        ExpProgress.ForceUpdate();

        // Steps the bar once per frame by gagePerTic. Example with a level-up from 0.6 to 0.3: 16
        // steps fill the bar to 1, it resets to 0, the new level is shown, then after a 1 second
        // pause 12 steps reach 0.3. Without a level-up, a target below the current value snaps the
        // bar there at once.
        bool isChangedLevel = false;
        while (true)
        {
            if (isLevelUp)
            {
                if (isChangedLevel == false)
                {
                    if (ExpProgress.value < 1f)
                    {
                        ExpProgress.value += gagePerTic;
                    }
                    else // Up
                    {
                        isChangedLevel = true;
                        ExpProgress.value = 0f;
                        // The level label changes only at the moment the bar wraps, which is why
                        // SetLevel does not write it for every level.
                        ShowCurrentLevel();
                        Ingame_Panel<EffectManager>.inst.OnStartLevelUp();
                        Ingame.inst.eventManager.AnimationUpdate("E_success");
                        yield return new WaitForSeconds(1);
                        // After the level-up motion, the rest trigger is sent again when the
                        // player is resting.
                        if(MonoBehaviourInstance<CastingUI>.inst.GetRestStatus())
                        {
                            Ingame.inst.eventManager.AnimationSetTrigger("rest");
                        }
                    }
                }
                else
                {
                    if (ExpProgress.value < exp)
                    {
                        ExpProgress.value += gagePerTic;
                    }
                    else // Completed
                    {
                        ExpProgress.value = exp;
                        yield break;
                    }
                }
            }
            else
            {
                if (ExpProgress.value < exp)
                {
                    ExpProgress.value += gagePerTic;
                }
                else // Completed
                {
                    ExpProgress.value = exp;
                    yield break;
                }
            }

            yield return new WaitForEndOfFrame();
        }
    }

    private void SetHealthBar( float percent )
    {
        // HealthProgress is the front bar and HealthResultProgress the trailing one. On a loss the
        // trailing bar jumps and the front one shrinks; on a gain the front bar jumps and the
        // trailing one grows.
        HealthProgress.value = percent;
    }

    private void SetResultHealthBar( float percent )
    {
        HealthResultProgress.value = percent;
    }

    public void SetHealth( float current, float max )
    {
        // The first call, with nothing stored yet, seeds the previous value from the player's
        // ability health, unless the game has already ended.
        if (beforeHealthPoint <= 0 && GlobalData.ModeStatus != GameMode.PLAYEND)
        {
            beforeHealthPoint = Ingame.inst.player.ability.health;
        }

        isChangeHp = CheckEffect(beforeHealthPoint - current);
        // The effect sprite shows only when health moved by at least 0.1 in either direction since
        // the last call.
        sprHealthBar.gameObject.SetActive(CheckEffect(beforeHealthPoint - current));
        beforeHealthPoint = current;

        CurrentHealthPoint = current;
        // The value is clamped to max. Only inside that clamp, a negative max also forces current
        // to 0 and max to 1, which keeps the ratio at 0 instead of negative.
        if (CurrentHealthPoint > max)
        {
            CurrentHealthPoint = max;
            if (max < 0)
            {
                CurrentHealthPoint = 0f;
                max = 1;
            }
        }
        totalMaxHealthPoint = max;
        // The label truncates both values: 45.7 of 60 shows "45 / 60", and the ratio 0.7617 is
        // passed on to MoveHealthBar.
        lbHealthValue.text = string.Format("{0} / {1}", (int)CurrentHealthPoint, (int)totalMaxHealthPoint );
        hpPercent = CurrentHealthPoint / totalMaxHealthPoint;
        MoveHealthBar(hpPercent);
    }

    public float GetHealthEffectProgress()
    {
        // Fill amount of the effect sprite whose visibility SetHealth toggles.
        return sprHealthBar.fillAmount;
    }

    bool CheckEffect(float amount)
    {
        // 시각적 변화가 0.1 미만일 경우 반응하지 않음
        if (amount < 0.1f && amount > -0.1f)
        {
            return false;
        }
        return true;
    }

    IEnumerator RepeatHpMoveBar()
    {
        if (hpPercent > HealthProgress.value)
        {
            HealthProgress.value += .01f;
        }
        else if (hpPercent < HealthProgress.value)
        {
            HealthProgress.value = hpPercent;
        }

        if (hpPercent < HealthResultProgress.value)
        {
            HealthResultProgress.value -= .01f;
        }
        else if (hpPercent > HealthResultProgress.value)
        {
            HealthResultProgress.value = hpPercent;
        }
        yield return null;
        StartCoroutine(RepeatHpMoveBar());
    }

    /// <summary>
    /// The target is compared to the trailing bar: below it starts the drop animation, above it
    /// starts the rise animation, each with its own sprite colour, and an equal value starts
    /// nothing.
    /// </summary>
    public void MoveHealthBar(float _Percent)
    {
        if (_Percent < HealthResultProgress.value)
        {
            sprHealthBar.color = new Color32(0xA5, 0x2E, 0x2A, 0xFF);
            HpBarMovingNow = true;
            StartCoroutine(IeMoveHPBarDownDelay());
        }
        else if (_Percent > HealthResultProgress.value)
        {
            sprHealthBar.color = new Color32(0xF3, 0xF9, 0x9A, 0xFF);
            HpBarMovingNow = true;
            StartCoroutine(IeMoveHPBarUpDelay());

        }
        UpdateHealthBarTwinkle();

        // Blood overlay bands by ratio: below 0.2 CRITICAL, below 0.4 SERIOUS, below 0.6 SLIGHT,
        // below 0.8 SCRATCHED, otherwise NORMAL. Example: 0.75 gives SCRATCHED.
        if (_Percent < 0.2f)
        {
            Ingame_Panel<BloodEffect>.inst.SetStatus(HealthStatus.CRITICAL);
        }
        else if (_Percent < 0.4f)
        {
            Ingame_Panel<BloodEffect>.inst.SetStatus(HealthStatus.SERIOUS);
        }
        else if (_Percent < 0.6f)
        {
            Ingame_Panel<BloodEffect>.inst.SetStatus(HealthStatus.SLIGHT);
        }
        else if (_Percent < 0.8f)
        {
            Ingame_Panel<BloodEffect>.inst.SetStatus(HealthStatus.SCRATCHED);
        }
        else
        {
            Ingame_Panel<BloodEffect>.inst.SetStatus(HealthStatus.NORMAL);
        }
    }

    void UpdateHealthBarTwinkle()
    {
        // Reads the player's own health rather than SetHealth's arguments, and a max of 0 or less
        // returns early before the division.
        var maxHealth = Ingame.inst.player.GetMaxHealth();
        var myHealth = Ingame.inst.player.GetHealth();
        if (Ingame.inst.player.GetMaxHealth() <= 0f)
        {
            return;
        }

        var tweenColor = HealthResultProgress.GetComponent<TweenColor>();
        // Above 20% the colour tween is stopped on a fixed colour; at or below it restarts from
        // the beginning on every call. Example: 15 of 100 is 0.15 and blinks.
        if (myHealth / maxHealth > 0.2f)
        {
            tweenColor.value = new Color32(156, 239, 136, 255);
            tweenColor.enabled = false;
        }
        else
        {
            tweenColor.enabled = true;
            tweenColor.ResetToBeginning();
            tweenColor.PlayForward();
        }
    }

    void UpdateStaminaBarTwinkel()
    {
        var maxSP = Ingame.inst.player.GetMaxStamina();
        var curStamina = Ingame.inst.player.GetStamina();

        var tweenColor = StaminaResultProgress.GetComponent<TweenColor>();
        // Uses an absolute threshold of 20 points, not a ratio, and never blinks when max stamina
        // is below 40. Example: 18 of 30 stays still, while 18 of 100 blinks.
        if (curStamina > 20 || maxSP < 40)
        {
            tweenColor.value = new Color32(181, 218, 238, 255);
            tweenColor.enabled = false;
        }
        else if (curStamina <= 20)
        {
            tweenColor.enabled = true;
            tweenColor.ResetToBeginning();
            tweenColor.PlayForward();
        }
    }


    private IEnumerator IeMoveHPBarUpDelay()
    {
        // Snaps the front bar to the new ratio, waits one frame, clears HpBarMovingNow and starts
        // the trailing bar chain toward hpPercent as it is at that moment, which is the latest
        // target.
        SetHealthBar( hpPercent );
        yield return null;
        HpBarMovingNow = false;
        StartCoroutine( IeMoveHPBarUp( hpPercent ) );
    }

    /// <summary>
    /// Each frame moves the trailing bar up by gap × 4 × deltaTime, which eases in as the gap
    /// shrinks, and starts a fresh copy of itself for the next step. Example: gap 0.5 at 60 fps
    /// moves about 0.033 on the first frame. Once the gap is 0.011 or less it snaps to the target
    /// and the chain ends.
    /// </summary>
    private IEnumerator IeMoveHPBarUp( float _BarResult )
    {
        if ( HpBarMovingNow )
        {
            yield break;
        }
        HpBarCurrent = HealthResultProgress.value;
        if ( _BarResult >= HpBarCurrent )
        {
            TempHpCurrent = _BarResult - HpBarCurrent;
        }
        else
        {
            TempHpCurrent = HpBarCurrent - _BarResult;
        }
        if ( TempHpCurrent > .011f )
        {
            if ( _BarResult > HpBarCurrent )
            {
                HpBarCurrent += TempHpCurrent * 4f * Time.deltaTime;
            }
            SetResultHealthBar( HpBarCurrent );
            yield return null;
            StartCoroutine( IeMoveHPBarUp( _BarResult ) );

        }
        else
        {
            SetResultHealthBar( _BarResult );
        }
    }

    private IEnumerator IeMoveHPBarDownDelay()
    {
        // Mirror of the rise delay: the trailing bar snaps to the target, and after one frame the
        // front bar is animated down.
        SetResultHealthBar( hpPercent );
        yield return null;
        HpBarMovingNow = false;
        StartCoroutine( IeMoveHPBarDown( hpPercent ) );
    }

    /// <summary>
    /// Same easing as IeMoveHPBarUp, applied downward to the front bar; it moves only when the bar
    /// is above the target.
    /// </summary>
    private IEnumerator IeMoveHPBarDown( float _BarResult )
    {
        if ( HpBarMovingNow )
        {
            yield break;
        }

        HpBarCurrent = HealthProgress.value;
        if ( _BarResult >= HpBarCurrent )
        {
            TempHpCurrent = _BarResult - HpBarCurrent;
        }
        else
        {
            TempHpCurrent = HpBarCurrent - _BarResult;
        }
        if ( TempHpCurrent > .011f )
        {
            if ( HpBarCurrent > _BarResult )
            {
                HpBarCurrent -= TempHpCurrent * 4f * Time.deltaTime;
            }
            SetHealthBar( HpBarCurrent );
            yield return null;
            StartCoroutine( IeMoveHPBarDown( _BarResult ) );
        }
        else
        {
            SetHealthBar( _BarResult );
        }
    }

    private void SetStaminaBar( float _Percent )
    {
        StaminaProgress.value = _Percent;
    }

    private void SetResultStaminaBar( float _Percent )
    {
        StaminaResultProgress.value = _Percent;
    }

    public void SetStamina( float _Current, float _Max )
    {
        // Stored before the clamp, so CurrentStaminaPoint and fStaminaPercent use the raw value
        // while the label uses the clamped one. Example: 110 of 100 shows "100 / 100" with a ratio
        // of 1.1.
        CurrentStaminaPoint = _Current;
        MaxStaminaPoint = _Max;
        if ( _Current > _Max )
        {
            _Current = _Max;
        }

        if (beforeStaminaPoint <= 0 && GlobalData.ModeStatus != GameMode.PLAYEND)
        {
            beforeStaminaPoint = Ingame.inst.player.ability.stamina;
        }

        isChangeST = CheckEffect(beforeStaminaPoint - _Current);
        // The sprite uses CheckStaminaEffect (any gain, or a loss of 8 or more), while isChangeST
        // uses the ±0.1 test.
        sprStaminaBar.gameObject.SetActive(CheckStaminaEffect(beforeStaminaPoint - _Current));
        beforeStaminaPoint = _Current;

        lbStaminaValue.text = string.Format("{0} / {1}", (int)_Current, (int)_Max );
        fStaminaPercent = CurrentStaminaPoint / MaxStaminaPoint;
        MoveStaminaBar(fStaminaPercent);
    }

    bool CheckStaminaEffect(float damage)
    {
        // damage is the previous value minus the current one. Any gain (negative) returns true, a
        // loss of 8 or more returns true, and a loss of 5 returns false.
        if(damage < 0)
        {
            return true;
        }

        if(damage >= 8)
        {
            return true;
        }
        return false;
    }


    IEnumerator RepeatStaminaMoveBar()
    {
        if (fStaminaPercent > StaminaProgress.value)
        {
            StaminaProgress.value -= .01f;
        }
        else if (fStaminaPercent < StaminaProgress.value)
        {
            StaminaProgress.value = fStaminaPercent;
        }

        if (fStaminaPercent < StaminaResultProgress.value)
        {
            StaminaResultProgress.value -= .01f;
        }
        else if (fStaminaPercent > StaminaResultProgress.value)
        {
            StaminaResultProgress.value = fStaminaPercent;
        }
        yield return null;
        StartCoroutine(RepeatStaminaMoveBar());
    }

    /// <summary>
    /// Same split as MoveHealthBar, compared against the trailing stamina bar, and without a blood
    /// overlay.
    /// </summary>
    private void MoveStaminaBar(float _Percent)
    {
        if (_Percent < StaminaResultProgress.value)
        {
            sprStaminaBar.color = new Color32(0xA5, 0x2E, 0x2A, 0xFF);
            StBarMovingNow = true;
            StartCoroutine(IeMoveSTBarDownDelay());
        }
        else if (_Percent > StaminaResultProgress.value)
        {
            sprStaminaBar.color = new Color32(0xB6, 0xEA, 0xFF, 0xFF);
            StBarMovingNow = true;
            StartCoroutine(IeMoveSTBarUpDelay());
        }
        UpdateStaminaBarTwinkel();
    }

    private IEnumerator IeMoveSTBarUpDelay()
    {
        // Unlike health, the trailing stamina bar waits 0.2 seconds before it starts rising.
        SetStaminaBar(fStaminaPercent);
        yield return new WaitForSeconds(0.2f);
        StBarMovingNow = false;
        StartCoroutine(IeMoveSTBarUp(fStaminaPercent));
    }

    /// <summary>
    /// Same frame-by-frame easing as the health chain: the trailing stamina bar rises until it is
    /// within 0.011 of the target, then snaps to it.
    /// </summary>
    private IEnumerator IeMoveSTBarUp( float _BarResult )
    {
        if ( StBarMovingNow )
        {
            yield break;
        }

        StBarCurrent = StaminaResultProgress.value;
        if ( _BarResult >= StBarCurrent)
        {
            TempStCurrent = _BarResult - StBarCurrent;
        }
        else
        {
            TempStCurrent = StBarCurrent - _BarResult;
        }
        if ( TempStCurrent > .011f )
        {
            if ( _BarResult > StBarCurrent )
            {
                StBarCurrent += TempStCurrent * 4f * Time.deltaTime;
            }
            SetResultStaminaBar( StBarCurrent );
            yield return null;
            StartCoroutine( IeMoveSTBarUp( _BarResult ) );
        }
        else
        {
            SetResultStaminaBar( _BarResult );
        }
    }

    private IEnumerator IeMoveSTBarDownDelay()
    {
        SetResultStaminaBar( fStaminaPercent );
        yield return null;
        StBarMovingNow = false;
        StartCoroutine( IeMoveSTBarDown( fStaminaPercent ) );
    }

    /// <summary>
    /// Lowers the front stamina bar by the same easing; it stops at once whenever StBarMovingNow
    /// has been set again.
    /// </summary>
    private IEnumerator IeMoveSTBarDown( float _BarResult )
    {
        if ( StBarMovingNow )
        {
            yield break;
        }

        StBarCurrent = StaminaProgress.value;
        if ( _BarResult >= StBarCurrent )
        {
            TempStCurrent = _BarResult - StBarCurrent;
        }
        else
        {
            TempStCurrent = StBarCurrent - _BarResult;
        }
        if ( TempStCurrent > .011f )
        {
            if ( StBarCurrent > _BarResult )
            {
                StBarCurrent -= TempStCurrent * 4f * Time.deltaTime;
            }
            SetStaminaBar( StBarCurrent );
            yield return null;
            StartCoroutine( IeMoveSTBarDown( _BarResult ) );
        }
        else
        {
            SetStaminaBar( _BarResult );
        }
    }

    public void SetAlphaBasicPanel( float _Alpha )
    {
        // These setters write the alpha of one panel area directly, with no tween.
        BasicPanel.alpha = _Alpha;
    }

    public void SetAlphaInfoCommandPanel( float _Aplha )
    {
        InfoCommand.alpha = _Aplha;
    }

    public void SetAlphaSearchCollider( float _Alpha )
    {
        searchCollider.GetComponent<UIWidget>().alpha = _Alpha;
    }

    public void SetAlphaInventory( float _Alpha )
    {
        InfoInventory.alpha = _Alpha;
    }

    public void SetAlphaCharacterStatus( float _Alpha )
    {
        InfoStatus.alpha = _Alpha;
    }

    public void SetAlphaNavigator( float _Alpha )
    {
    }

    public void SetAppearNavigator()
    {
    }
    public void SetDisappearNavigator()
    {
    }

    public void SetAlphaFieldCommand( float _Alpha )
    {
        FieldCommand.GetComponent<UIWidget>().alpha = _Alpha;
    }

    public void SetAlphaCombatCommand( float _Alpha )
    {
        CombatCommand.GetComponent<UIWidget>().alpha = _Alpha;
    }

    /**
         * 군집서버에서 받은 time값을 활용한 flash 동작
         */
    public void ShowFakeTime(int leftTime)
    {
        // Started by name so StopFakeTimer can stop it, because the string form of StopCoroutine
        // stops only coroutines started with a string.
        fakeLeftTime = leftTime;
        StartCoroutine("StartFakeTimer");
    }


    public void StopFakeTimer()
    {
        StopCoroutine("StartFakeTimer");
    }

    IEnumerator StartFakeTimer()
    {

        // The time display is made visible before checking the value. A value of -1 or less then
        // ends without showing a time.
        if (!objLeftTime.activeSelf)
        {
            objLeftTime.SetActive(true);
        }

        if (fakeLeftTime <= -1)
        {
            yield break;
        }

        // One second per pass, and each pass starts the next. Example: 3 shows 0:03, 0:02 and
        // 0:01, and the display hides after the last wait. A pass stops the chain when the game
        // has ended or InfoCommand is not fully opaque.
        ShowTime(fakeLeftTime);
        yield return new WaitForSeconds(1f);
        fakeLeftTime--;

        if (fakeLeftTime <= 0)
        {
            objLeftTime.SetActive(false);
        }
        else
        {
            if (GlobalData.ModeStatus != GameMode.PLAYEND && InfoCommand.alpha == 1f)
            {
                StartCoroutine("StartFakeTimer");
            }
        }
    }

    private void SetMinimapState(int leftTime)
    {
        // The three conditions together cover every integer: 16 and above is Safe, 11 to 15
        // Warning, 10 and below Danger.
        if (15 < leftTime)
        {
            minimapState = MINIMAP_STATE.Safe;
        }
        else if (10 < leftTime && leftTime < 16)
        {
            minimapState = MINIMAP_STATE.Warning;
        }
        else if (leftTime < 11)
        {
            minimapState = MINIMAP_STATE.Danger;
        }
    }

    public void ShowTime(int _LeftTime)
    {
        // The minimap receives every value, including zero and negatives.
        Ingame_Panel<Ingame_MiniMap>.inst.SetSafetyEffect(_LeftTime);
        
        if (_LeftTime > 0)
        {
            realLeftTime = _LeftTime;
            // Minutes and zero-padded seconds: 75 becomes "1:15".
            int min = _LeftTime / 60;
            int sec = _LeftTime % 60;
            TimeLeft.text = string.Format("{0}:{1:00}", min, sec);
            
            // Both alerts depend on the band stored by the previous call, and the band is updated
            // only afterwards, so each alert fires once as the countdown falls. Example: 20, 15,
            // 10 logs the notice at 15 and sounds the siren at 10; a jump from 20 straight to 8
            // logs only the notice.
            if(_LeftTime < 16 && minimapState == MINIMAP_STATE.Safe)
            {
                var currentFieldStep = Ingame.inst.game.GetRestrictionFieldStep;
                var deltaTime = GameDB.fieldType.GetNextReducedTime(currentFieldStep);
                if (deltaTime > 0)
                {
                    // The localization key is formatted with the current restriction step and the
                    // time until the next reduction, and only when that time is positive.
                    var msg = LocalizationDB.StringFormat("금지구역이 지정될 예정입니다.", new object[] { currentFieldStep, deltaTime });
                    MakeActionLog(AllLogType.LOG, msg);
                }
            }

            if (_LeftTime < 11 && minimapState == MINIMAP_STATE.Warning)
            {
                Ingame_Panel<EventEffect>.inst.AddNewEventEffect(EventEffectType.BAN_MAP_SIREN);
            }

            SetMinimapState(_LeftTime);
        }
        else
        {
            realLeftTime = 0;
            TimeLeft.text = "0:00";
        }
    }

    public int GetTimer()
    {
        return realLeftTime;
    }

    protected override void OnOpened()
    {
        // Repositions the status icons each time the panel opens, when that panel exists.
        if (MonoBehaviourInstance<PanelStatusIcon>.inst != null)
        {
            MonoBehaviourInstance<PanelStatusIcon>.inst.Reposition();
        }
    }

    private void InitCommand()
    {
        InfoCommand = trBasicPanel.Find("InfoCommand").GetComponent<UIWidget>();
        objLeftTime = trBasicPanel.Find("InfoCommand/LeftTime").gameObject;
        TimeLeft = trBasicPanel.Find("InfoCommand/LeftTime/Label_Time").GetComponent<UILabel>();
        BtnChat = trBasicPanel.Find("InfoCommand/Chat/Btn_Chat").gameObject;
        BtnAliveList = trBasicPanel.Find("InfoCommand/Alive/Btn_Alive").gameObject;
        searchCollider = trBasicPanel.Find("SearchCollider").gameObject;
        sirenIcon = GameUtil.Bind<UISprite>(InfoCommand.transform, "LeftTime/SrirenIcon");

        remember_box = GameUtil.Bind<UISprite>(trBasicPanel, "FieldCommand/Remember/Btn_Rm");
        remember_count_label = GameUtil.Bind<UILabel>(remember_box.transform, "Remember_Count");

        aliveCount = GameUtil.Bind<UILabel>(InfoCommand.transform, "AliveCount/label");
        // Shown only when more than one player is alive at bind time; SetAliveCount later changes
        // only the text.
        InfoCommand.transform.Find("AliveCount").gameObject.SetActive(Ingame.inst.game.GetAliveCount() > 1);
    }

    private void InitStatus()
    {
        InfoStatus = trBasicPanel.Find("CharacterStatus").GetComponent<UIWidget>();
        InfoStatusTween = trBasicPanel.Find("CharacterStatus").GetComponent<TweenAlpha>();
        // Replaces the serialized myCharacter reference with the renderer found in the hierarchy.
        myCharacter = trBasicPanel.Find("ProfileObject/Container/SkinRenderer").GetComponent<SkinRenderer>();

        lbLevel = trBasicPanel.Find("CharacterStatus/Container/LevelObject/Label_Level").GetComponent<UILabel>();
        ExpProgress = trBasicPanel.Find("CharacterStatus/Container/ExpObject").GetComponent<UIProgressBar>();
        lbAttackValue = trBasicPanel.Find("CharacterStatus/Container/StatBox/Label_AtkPoint").GetComponent<UILabel>();
        lbDefenseValue = trBasicPanel.Find("CharacterStatus/Container/StatBox/Label_DfnPoint").GetComponent<UILabel>();
        sprMasteryType = trBasicPanel.Find("CharacterStatus/Container/MasteryBox/Bg_MasteryType/Spr_MasteryType").GetComponent<UISprite>();
        masteryUI = trBasicPanel.Find("CharacterStatus/Container/MasteryBox/Obj_Rank").GetComponent<MasteryUI>();
        masteryExpProgress = trBasicPanel.Find("CharacterStatus/Container/MasteryBox/Obj_MasteryExp").GetComponent<UIProgressBar>();
        lbHealthValue = trBasicPanel.Find("CharacterStatus/Container/HealthObject/Label_Point").GetComponent<UILabel>();
        lbStaminaValue = trBasicPanel.Find("CharacterStatus/Container/StaminaObject/Label_Point").GetComponent<UILabel>();
        sprHealthBar = trBasicPanel.Find("CharacterStatus/Container/HealthObject/Health").GetComponent<UISprite>();
        sprStaminaBar = trBasicPanel.Find("CharacterStatus/Container/StaminaObject/Stamina").GetComponent<UISprite>();
        HealthProgress = trBasicPanel.Find("CharacterStatus/Container/HealthObject").GetComponent<UIProgressBar>();
        StaminaProgress = trBasicPanel.Find("CharacterStatus/Container/StaminaObject").GetComponent<UIProgressBar>();
        HealthResultProgress = trBasicPanel.Find("CharacterStatus/Container/HealthObject/HealthResult").GetComponent<UIProgressBar>();
        StaminaResultProgress = trBasicPanel.Find("CharacterStatus/Container/StaminaObject/StaminaResult").GetComponent<UIProgressBar>();
    }

    private void InitFieldCommand()
    {
        FieldCommand = trBasicPanel.Find("FieldCommand");
        FieldCommandTween = trBasicPanel.Find("FieldCommand").GetComponent<TweenAlpha>();
        fieldSkillButton = trBasicPanel.Find("FieldCommand/Skill").GetComponent<SkillButton>();
        potentialButton = trBasicPanel.Find("FieldCommand/Potential").GetComponent<SkillButton>();
        FieldBtn1 = trBasicPanel.Find("FieldCommand/Button_01").gameObject;
        FieldBtn2 = trBasicPanel.Find("FieldCommand/Button_02").gameObject;
        restButton = FieldBtn2.GetComponent<UISprite>();
        restCollider = FieldBtn2.GetComponent<BoxCollider2D>();
        FieldBtn3 = trBasicPanel.Find("FieldCommand/Button_03").gameObject;
        sprStanceIcon = trBasicPanel.Find("FieldCommand/Button_03/Spr_Icon").GetComponent<UISprite>();
        lbCurrentPlace = trBasicPanel.Find("InfoCommand/LeftTime/Label_Place").GetComponent<UILabel>();
    }

    protected override void OnInit()
    {
        // Resets the surrounding UI: closes popups, clears the back key state, enables rotation,
        // greys the siren and disables the remember box.
        Singleton<IngamePanelManager>.inst.deactiveAllPopupPanel();
        GlobalData.BackKeyStatusInScence = BackKeyStatus.NONE;
        InventoryRotate.Instance.SetRotateStatus(true);
        sirenIcon.GrayScale(true);
        SetRememberButton(false, 0);

        if (Ingame_Panel<EffectManager>.inst != null)
        {
            Ingame_Panel<EffectManager>.inst.StopLantern();
            Ingame_Panel<EffectManager>.inst.StopAttackEffect();
        }

        // Outside the tutorial and with a field character, InventoryItems is allocated at the
        // player's capacity before UpdateInventory writes into it; in the tutorial it stays null
        // here.
        if (Ingame.inst.player.fieldCharacter != null && GlobalData.isTutorial == false)
        {
            initInventoryItems(Ingame.inst.player.inventory.capacity);
            UpdateInventory( Ingame.inst.player.inventory );
            UpdateEquipments(Ingame.inst.player.equipments);
            InitFieldCharacter(Ingame.inst.player.fieldCharacter);
            skillEffectManager.SetCharacter(Ingame.inst.player.fieldCharacter.activeCharacterSkinType);
            SetStatus(Ingame.inst.player.fieldCharacter.characterHealthStatus);
        }
        // Displays GetAliveCount() + 1, while InitCommand's visibility test used the raw count.
        SetAliveCount(Ingame.inst.game.GetAliveCount() + 1);

        //inventory
        Ingame.inst.eventManager.OnEquipmentsUpdated += UpdateEquipments;    // 아이템 획득/이동/삭제 이벤트 후 갱신
        // Every handler added here has a matching removal in _OnDestroy; keep the two lists in
        // step when adding events.
        Ingame.inst.eventManager.OnUpdateInventory += UpdateInventory;       // 아이템 획득/이동/삭제 이벤트 후 갱신
        //character
        Ingame.inst.eventManager.OnUpdateCharacterHealth += OnUpdateCharacterHealth;
        Ingame.inst.eventManager.OnUpdateCharacterStamina += OnUpdateCharacterStamina;
        Ingame.inst.eventManager.OnUpdateCharacterLevelAndExp += OnUpdateCharacterLevelAndExp;
        Ingame.inst.eventManager.OnUpdateCharacterStance += UpdateCharacterStance;
        //character status
        Ingame.inst.eventManager.OnUpdateBattleAbility += UpdateBattleAbility;   // 캐릭터 스텟 리프레쉬용
        Ingame.inst.eventManager.OnUpdateSkillStatus += OnUpdateSkillStatus;
        Ingame.inst.eventManager.OnStartSkillCooltime += OnStartButtonCooltime;

        Ingame.inst.eventManager.OnChangeSkillButton += OnChangeSkillButton;

        //useItem
        Ingame.inst.eventManager.OnUseItem += ResultUseItem;

        Ingame.inst.eventManager.OnUpdateBattle += ReplaceAttackButtons;

        Ingame.inst.eventManager.OnUpdateEquipFamiliarity += SetFamiliarity;

        Ingame.inst.eventManager.OnFieldStatusActivated += DisableRestButton;
        Ingame.inst.eventManager.OnFieldStatusDeactivated += EnableRestButton;

        Ingame.inst.eventManager.OnStatusEffectActivated += OnDisableBtn;
        Ingame.inst.eventManager.OnStatusEffectDeactivated += OnEnableBtn;

        Ingame.inst.eventManager.OnUpdateHealthStatus += SetStatus;
        Ingame.inst.eventManager.OnAnimationUpdate += PlayMotion;
        Ingame.inst.eventManager.OnAnimationSetTrigger += PlayTrigger;
    }

    protected override void _OnDestroy()
    {
        // Removal is skipped when the game object is already gone, because its eventManager cannot
        // be reached.
        if (Ingame.inst != null)
        {
            //inventory
            Ingame.inst.eventManager.OnEquipmentsUpdated -= UpdateEquipments;    // 아이템 획득/이동/삭제 이벤트 후 갱신
            Ingame.inst.eventManager.OnUpdateInventory -= UpdateInventory;       // 아이템 획득/이동/삭제 이벤트 후 갱신
            //character
            Ingame.inst.eventManager.OnUpdateCharacterLevelAndExp -= OnUpdateCharacterLevelAndExp;
            Ingame.inst.eventManager.OnUpdateCharacterHealth -= OnUpdateCharacterHealth;
            Ingame.inst.eventManager.OnUpdateCharacterStamina -= OnUpdateCharacterStamina;
            Ingame.inst.eventManager.OnUpdateCharacterStance -= UpdateCharacterStance;
            //character status
            Ingame.inst.eventManager.OnUpdateBattleAbility -= UpdateBattleAbility;   // 캐릭터 스텟 리프레쉬용
            Ingame.inst.eventManager.OnStartSkillCooltime -= OnStartButtonCooltime;
            Ingame.inst.eventManager.OnUpdateSkillStatus -= OnUpdateSkillStatus;

            Ingame.inst.eventManager.OnChangeSkillButton -= OnChangeSkillButton;

            //useItem
            Ingame.inst.eventManager.OnUseItem -= ResultUseItem;
            Ingame.inst.eventManager.OnUpdateBattle -= ReplaceAttackButtons;

            Ingame.inst.eventManager.OnUpdateEquipFamiliarity -= SetFamiliarity;

            Ingame.inst.eventManager.OnFieldStatusActivated -= DisableRestButton;
            Ingame.inst.eventManager.OnFieldStatusDeactivated -= EnableRestButton;

            Ingame.inst.eventManager.OnStatusEffectActivated -= OnDisableBtn;
            Ingame.inst.eventManager.OnStatusEffectDeactivated -= OnEnableBtn;

            Ingame.inst.eventManager.OnUpdateHealthStatus -= SetStatus;
            Ingame.inst.eventManager.OnAnimationUpdate -= PlayMotion;
            Ingame.inst.eventManager.OnAnimationSetTrigger -= PlayTrigger;

            Ingame.inst.eventManager.OnStatusEffectActivated -= CheckDebugEffect;
            Ingame.inst.eventManager.OnStatusEffectDeactivated -= RemoveDebufMsg;
            Ingame.inst.eventManager.OnFieldStatusActivated -= CheckFieldDebugEffect;
            Ingame.inst.eventManager.OnFieldStatusDeactivated -= RemoveFieldDebufMsg;
        }
    }

    public void SetAliveCount(int aliveCount)
    {
        // The parameter hides the field of the same name, so this. selects the label.
        this.aliveCount.text = LocalizationDB.StringFormat("{0}명", new object[] { aliveCount });
    }

    private void InitActionLog()
    {
        actionLogUI = transform.Find("ActionLog/ActionLog").GetComponent<ActionLogUI>();
    }

    public void InitFieldCharacter(FieldCharacter fieldCharacter)
    {
        // Level is set before exp so a first call at level 1 writes the label before the bar
        // animates.
        SetProfile(fieldCharacter.activeCharacterSkinType, fieldCharacter.activeLive2D);
        SetLevel( fieldCharacter.characterAbility.level );
        SetExpPercent( fieldCharacter.characterAbility.exp, false );

        UpdateCharacterStance( fieldCharacter.characterStance );

        // Set Character Health, Stamina Data
        OnUpdateCharacterHealth(0f, fieldCharacter.characterAbility.health, fieldCharacter.characterAbility.maxHealth );
        OnUpdateCharacterStamina(0f, fieldCharacter.characterAbility.stamina, fieldCharacter.characterAbility.maxStamina );

        // Set Character Atk, Def Value
        UpdateBattleAbility( fieldCharacter.CharacterOffence, fieldCharacter.CharacterDefence );

        // Set Character Skill Ctx(List)
        InitCharacterSpecialty();
        WeaponType type = Ingame.inst.player.GetEquipFamiliarity();
        float fam = Ingame.inst.player.fieldCharacter.GetFamiliarity(type);
        SetFamiliarity(type, fam);
    }

    void InitCharacterSpecialty()
    {
        // Each context is routed by activation type: passive only stores data, the others also set
        // up their button. OnUpdateSkillStatus then applies status and cooldown to every context,
        // and it ignores passive ones.
        for (int i = 0; i < Ingame.inst.player.characterSkillContextList.Count; i++)
        {
            CharacterSkillContext ctx = Ingame.inst.player.characterSkillContextList[i];
            switch (ctx.GetActivateType())
            {
                case SkillActivateType.Passive:
                    passiveSkillData = ctx.skillData;
                    ArchLogger.LogTrace("Ingame_Basic", "SetPassiveSkill", PassiveSkillName);
                    break;
                case SkillActivateType.Field:
                    ArchLogger.LogTrace("Ingame_Basic", "SetFieldSkill", FieldSkillName);
                    fieldSkillData = ctx.skillData;
                    fieldSkillButton.Init(ctx);
                    break;
                case SkillActivateType.Combat:
                    combatSkillData = ctx.skillData;
                    combatSkillButton.Init(ctx);
                    break;
                case SkillActivateType.Potential:
                    potentialData = ctx.skillData;
                    potentialButton.Init(ctx);
                    break;
            }

            OnUpdateSkillStatus(ctx);
        }
    }
    
    public void UpdateInventory( Inventory inventory )
    {
        // Handler for OnUpdateInventory; rebuilds all slots from the full list.
        SetItem( inventory.FieldItems );
    }

    public void UpdateEquipments(Equipments equipments)
    {
        // The argument is only null-checked; the mastery display is recomputed from the player's
        // equipped familiarity type.
        if(equipments == null)
        {
            ArchLogger.Warning("[Ingame.OnEquipmentsUpdated] equipments data null");
            return;
        }

        WeaponType type = Ingame.inst.player.GetEquipFamiliarity();
        float fam = Ingame.inst.player.fieldCharacter.GetFamiliarity(type);
        SetFamiliarity(type, fam);
    }

    public void UpdateCharacterStance( CharacterStance stance )
    {
        SetStance( stance );
    }

    public void OnUpdateCharacterHealth( float delta, float current, float max )
    {
        // The delta from the event is ignored; only the current and max values are used.
        SetHealth( current, max );
    }

    public void OnUpdateCharacterStamina( float delta, float current, float max )
    {
        SetStamina( current, max );
    }

    public void OnUpdateCharacterLevelAndExp(int level, float expPercent, bool isLevelUp)
    {
        SetLevel(level);
        SetExpPercent(expPercent, isLevelUp);
    }

    public void UpdateBattleAbility( float offence, float defence )
    {
        SetTotalAtkValue( offence );
        SetTotalDfnValue( defence );
    }

    public void OnChangeSkillButton(SkillData data, string name, string icon)
    {
        // Field and Potential also replace the stored SkillData used when their button is pressed;
        // Combat only relabels its button, and Passive or unknown types are ignored.
        switch (data.skillActivateType)
        {
            case SkillActivateType.Field:
                fieldSkillData = data;
                FieldSkillName = name;
                fieldSkillButton.OnChangeSkillButton(name, icon);
                break;
            case SkillActivateType.Combat:
                combatSkillButton.OnChangeSkillButton(name, icon);
                break;
            case SkillActivateType.Potential:
                potentialData = data;
                potentialButton.OnChangeSkillButton(name, icon);
                break;
                // 패시브는 버튼이 아닙니다.
            case SkillActivateType.Passive:
            default:
                return;
        }
    }

    public void OnUpdateSkillStatus(CharacterSkillContext ctx)
    {
        // A null context or null data is logged and ignored. Otherwise the button status is
        // updated and the cooldown display is started from the context's cooltime and stack
        // values.
        if (ctx == null || ctx.skillData == null)
        {
            ArchLogger.Warning("[Ingame_Basic.OnUpdateSkillStatus] data is null");
            return;
        }
        switch (ctx.skillData.skillActivateType)
        {
            case SkillActivateType.Field:
                fieldSkillButton.OnUpdateSkillStatus(ctx.status);
                break;
            case SkillActivateType.Combat:
                combatSkillButton.OnUpdateSkillStatus(ctx.status);
                break;
            case SkillActivateType.Potential:
                potentialButton.OnUpdateSkillStatus(ctx.status);
                break;
        }

        OnStartButtonCooltime(ctx.skillData, ctx.cooltime, ctx.initialCooltime, ctx.stack, ctx.maxStack);
    }

    private void OnStartButtonCooltime(SkillData data, float cooltime, float initCooltime, int stack, int maxStack)
    {
        // Passive and other types have no button and are dropped by the switch.
        if (data == null)
        {
            ArchLogger.Warning("[Ingame_Basic.OnStartButtonCooltime] data is null");
            return;
        }
        switch (data.skillActivateType)
        {
            case SkillActivateType.Field:
                fieldSkillButton.StartCoolTime(cooltime, initCooltime, stack, maxStack, data.stackType);
                break;
            case SkillActivateType.Combat:
                combatSkillButton.StartCoolTime(cooltime, initCooltime, stack, maxStack, data.stackType);
                break;
            case SkillActivateType.Potential:
                potentialButton.StartCoolTime(cooltime, initCooltime, stack, maxStack, data.stackType);
                break;
        }
    }

    public SkillData GetCurrentSkillData(int skillId)
    {
        // Searches combat, then passive, then field data; the potential data is not searched. A
        // miss logs an error and returns null.
        if (combatSkillData != null && combatSkillData.skillId == skillId)
        {
            return combatSkillData;
        }
        else if (passiveSkillData != null && passiveSkillData.skillId == skillId)
        {
            return passiveSkillData;
        }
        else if(fieldSkillData != null && fieldSkillData.skillId == skillId)
        {
            return fieldSkillData;
        }

        Debug.LogError("[IngameBasic.getSpecialtyDataBySpecialty] failed to find specialty data by specialty " + skillId);
        return null;
    }

    #region Button event
    public void ActiveSearchCollider(bool isActiveOn)
    {
        searchCollider.SetActive(isActiveOn);
    }

    public bool IsReadySearch()
    {
        // Always false during battle; otherwise the state of the search collider.
        if (isBattleStatus)
        {
            return false;
        }
        return searchCollider.activeSelf;
    }

    public void SetGrayScaleChatBtn( bool isGray )
    {
        BtnChat.GetComponent<UISprite>().GrayScale(isGray);
    }

    public void SetRememberButton(bool isEnabled, int count)
    {
        // The counter label is shown only while the button is enabled, and values above 4 display
        // as "4": a count of 7 shows "4".
        remember_box.GetComponent<ArchTweenButton>().isEnable(isEnabled);
        remember_box.GetComponent<BoxCollider2D>().enabled = isEnabled;
        remember_count_label.gameObject.SetActive(isEnabled);
        if (count > 4)
        {
            remember_count_label.text = "4";
            return;
        }
        remember_count_label.text = count.ToString();
    }

    public void SetGrayScaleAliveBtn(bool _flagGray)
    {
        BtnAliveList.GetComponent<UISprite>().GrayScale(_flagGray);
    }
    #endregion

    #region Object in Status Panel
    public void SetProfile( int _SkinType, bool existLive2D)
    {
        myCharacter.SetSkin(_SkinType, existLive2D);

        CharacterSkinData skinData = GameDB.character.FindSkinData(_SkinType);

        // A negative horizontal scale in the skin data turns the portrait 180° around Y. The X
        // position is 512 minus the pivot, so a pivot of 100 gives 412.
        float back_but_head = ( skinData.ingameScaleX < 0 ) ? 180f : 0f;

        myCharacter.transform.localPosition = new Vector3(512f - skinData.ingamePivotX, skinData.ingamePivotY);
        myCharacter.transform.localRotation = Quaternion.Euler( 0f, back_but_head, 0f );
    }

    public void SetLevel( int level )
    {
        // The level only rises. The label is written here only at level 1 or while it still shows
        // "?"; otherwise PlayExp writes it when the bar wraps. Example: going from 3 to 4 with a
        // level-up leaves "3" until the bar fills.
        if (characterLevel < level)
        {
            characterLevel = level;
        }
        // 처음 push 당시 1을 만나려면 부터 UI를 갱신시켜줌
        if (characterLevel == 1 || lbLevel.text == "?") ShowCurrentLevel();
    }

    void ShowCurrentLevel()
    {
        lbLevel.text = characterLevel.ToString();
    }

    public void RemoveStimulant()
    {
        // Subtracts 10 from both stored totals and redraws the labels.
        SetTotalAtkValue(CharTotalAttack - 10);
        SetTotalDfnValue(CharTotalDefense - 10);
    }

    private void SetTotalAtkValue( float _Value )
    {
        // Truncates toward zero: 12.9 becomes 12 and -0.5 becomes 0.
        CharTotalAttack = (int)Math.Truncate( _Value );
        SetTotalAtkValue( CharTotalAttack );
    }

    private void SetTotalAtkValue( int _Value )
    {
        lbAttackValue.text = _Value.ToString();
    }

    public void SetTotalDfnValue( float _Value )
    {
        CharTotalDefense = (int)Math.Truncate( _Value );
        SetTotalDfnValue( (int)_Value );
    }

    private void SetTotalDfnValue( int _Value )
    {
        lbDefenseValue.text = _Value.ToString();
    }

    public void SetFamiliarity( WeaponType weaponType, float familiarity )
    {
        // The veteran grade for the weapon type picks the rank data, which also turns the raw
        // familiarity into the mastery bar's fill.
        VeteranGrade curVeteranGrade = (VeteranGrade)Ingame.inst.player.fieldCharacter.GetVeteranGradeByWeaponType(weaponType);
        CharacterMasteryRankData masteryRankData = GameDB.battle.GetMasteryRankDataByWeaponType(weaponType, curVeteranGrade );
        masteryUI.UpdateRank( masteryRankData );
        sprMasteryType.spriteName = weaponType.GetIconName();
        masteryExpProgress.value = masteryRankData.GetLevelUpPercent( familiarity );
    }
    #endregion

    public void SetActiveStatusPanel(bool flagOn)
    {
        if (flagOn)
        {
            InfoStatusTween.PlayReverse();
        }
        else
        {
            InfoStatusTween.PlayForward();
        }
    }

    public void SetExpPercent(float exp, bool isLevelUp)
    {
        ArchLogger.Debug("[Ingame_Basic.SetExpPercent]  exp = {0}", exp);
        // While the panel is inactive, updates are dropped, not queued, because coroutines cannot
        // start on an inactive object.
        if (gameObject.activeSelf == false)
        {
            ArchLogger.Warning("[Ingame_Basic.SetExpPercent] this panel is deactive");
            return;
        }
        ArchLogger.Debug("[Ingame_Basic.SetExpPercent] exp = {0} / isLevelUp ={1}", exp, isLevelUp);

        // Enqueue expAnimations
        expAnimations.Enqueue(PlayExp(exp, isLevelUp));

        // 재생 중인 코루틴과 충돌하지 않도록 체크
        if (isPlayingExp == false)
        {
            StartCoroutine(PlayExpAnimation());
        }
    }

    public void SetCurMapPlace(int _Map)
    {
        FieldTypeData map = GameDB.fieldType.Find(_Map);
        // Null-checks only the label; the map record is read unconditionally.
        if (lbCurrentPlace != null)
            lbCurrentPlace.text = map.Name;
    }

    public void SetStance(CharacterStance _stance)
    {
        ArchLogger.LogTrace("Ingame_Basic", "SetStance", _stance.ToString());
        // Values other than the four listed leave the icon as it was.
        switch (_stance)
        {
            case CharacterStance.ATTACK:
                sprStanceIcon.spriteName = "Ingame_Main_Icon_Stance_Attack";
                break;
            case CharacterStance.HIDE:
                sprStanceIcon.spriteName = "Ingame_Main_Icon_Stance_Hide";
                break;
            case CharacterStance.NORMAL:
                sprStanceIcon.spriteName = "Ingame_Main_Icon_Stance_Normal";
                break;
            case CharacterStance.SEARCH:
                sprStanceIcon.spriteName = "Ingame_Main_Icon_Stance_Discover";
                break;
        }
    }

    public void StartMoveCoolDown(float cooltime)
    {
        moveButtonCoolDown.StartCoolDown(cooltime);
    }

    public bool IsRemianMoveCoolDown()
    {
        return moveButtonCoolDown.IsDuration();
    }

    public void SetActiveFieldBtn(byte _activeBtnNum)
    {
        // Values 1 and 2 both hide every field button. Any other value shows them, with the field
        // skill shown only when field skill data exists and the potential button always shown.
        switch (_activeBtnNum)
        {
            case 1:
                FieldBtn1.SetActive(false);
                FieldBtn2.SetActive(false);
                FieldBtn3.SetActive(false);
                remember_box.gameObject.SetActive(false);
                fieldSkillButton.SetActive(false);
                potentialButton.SetActive(false);
                break;
            case 2:
                FieldBtn1.SetActive(false);
                FieldBtn2.SetActive(false);
                FieldBtn3.SetActive(false);
                remember_box.gameObject.SetActive(false);
                fieldSkillButton.SetActive(false);
                potentialButton.SetActive(false);
                break;
            default:
                FieldBtn1.SetActive(true);
                FieldBtn2.SetActive(true);
                FieldBtn3.SetActive(true);
                remember_box.gameObject.SetActive(true);
                if (fieldSkillData != null)
                {
                    fieldSkillButton.SetActive(true);
                }
                else
                {
                    fieldSkillButton.SetActive(false);
                }
                potentialButton.SetActive(true);
                break;
        }
    }

    public void SetMoveBtnColliderEnabled(bool enabled)
    {
        FieldBtn1.GetComponent<BoxCollider2D>().enabled = enabled;
    }

    private void InitCombatCommand()
    {
        CombatCommand = trBasicPanel.Find("CombatCommand");
        CombatCommandTween = trBasicPanel.Find("CombatCommand").GetComponent<TweenAlpha>();
        combatSkillButton = trBasicPanel.Find("CombatCommand/Skill").GetComponent<SkillButton>();
        FirstAttackBtn = trBasicPanel.Find("CombatCommand/Button_01").gameObject;
        lbFirstAttackBtn = trBasicPanel.Find("CombatCommand/Button_01/Label_Atk").GetComponent<UILabel>();
        FirstAttackBtnIcon = trBasicPanel.Find("CombatCommand/Button_01/Spr_Icon").GetComponent<UISprite>();
        SecondAttackBtn = trBasicPanel.Find("CombatCommand/Button_02").gameObject;
        lbSecondAttackBtn = trBasicPanel.Find("CombatCommand/Button_02/Label_Atk").GetComponent<UILabel>();
        SecondAttackBtnIcon = trBasicPanel.Find("CombatCommand/Button_02/Spr_Icon").GetComponent<UISprite>();
        RunAwayBtn = trBasicPanel.Find("CombatCommand/Button_03").gameObject;
        lbRunAwayBtn = trBasicPanel.Find("CombatCommand/Button_03/Label_RunAway").GetComponent<UILabel>();
        sprRunAwayIcon = trBasicPanel.Find("CombatCommand/Button_03/Spr_Icon").GetComponent<UISprite>();
    }

    public void SetActiveAction( bool _flag )
    {
        ArchLogger.Debug("[Ingame_Basic.SetActiveAction] _flag = {0}", _flag);
        ActiveAction = _flag;
    }

    public bool GetActiveAction()
    {
        return ActiveAction;
    }

    public void SetActiveCombatBtn(byte _activeBtnNum)
    {
        // 1, 2 and 3 each show a single button; any other value shows all three.
        switch (_activeBtnNum)
        {
            case 1:
                FirstAttackBtn.SetActive(true);
                SecondAttackBtn.SetActive(false);
                RunAwayBtn.SetActive(false);
                break;
            case 2:
                FirstAttackBtn.SetActive(false);
                SecondAttackBtn.SetActive(true);
                RunAwayBtn.SetActive(false);
                break;
            case 3:
                FirstAttackBtn.SetActive(false);
                SecondAttackBtn.SetActive(false);
                RunAwayBtn.SetActive(true);
                break;
            default:
                FirstAttackBtn.SetActive(true);
                SecondAttackBtn.SetActive(true);
                RunAwayBtn.SetActive(true);
                break;
        }
    }

    public void SetRunAwayBtn(bool flag)
    {
        // true shows the run icon with localized text; false clears the icon and shows a
        // confirmation label instead.
        if (flag)
        {
            sprRunAwayIcon.spriteName = "Ingame_Battle_Icon_Run";
            lbRunAwayBtn.text = LocalizationDB.Dynamic("도망가기");
        }
        else
        {
            sprRunAwayIcon.spriteName = string.Empty;
            lbRunAwayBtn.text = "확인";
        }
    }

    private void SetFirstAttackType(WeaponType _type)
    {
        // NONE hides the button and leaves its label and icon unchanged.
        if (_type == WeaponType.NONE)
        {
            FirstAttackBtn.SetActive(false);
            return;
        }
        lbFirstAttackBtn.text = _type.GetName();
        FirstAttackBtnIcon.spriteName = _type.GetIconName();
        FirstAttackBtn.SetActive(true);
    }

    public void SetSecondAttackType(WeaponType _type)
    {
        if (_type == WeaponType.NONE)
        {
            SecondAttackBtn.SetActive(false);
            return;
        }
        lbSecondAttackBtn.text = _type.GetName();
        SecondAttackBtnIcon.spriteName = _type.GetIconName();
        SecondAttackBtn.SetActive(true);
    }

    private void ReplaceAttackButtons()
    {
        // The second weapon is always NONE here, and SetCombatBtn runs last, so the first attack
        // button ends active and the second hidden even when the familiarity type is NONE.
        WeaponType type = Ingame.inst.player.GetEquipFamiliarity();

        firstWeaponType = type;
        secondWeaponType = WeaponType.NONE;

        SetFirstAttackType(firstWeaponType);
        SetSecondAttackType(secondWeaponType);
        SetCombatBtn();
    }

    public void OnStartBattle(BattleMode battleMode, BattleUserInfo attackTargetInfo)
    {
        // The target is stored first because the attack and combat skill handlers read it as soon
        // as the buttons are usable.
        this.attackTargetInfo = attackTargetInfo;

        ReplaceAttackButtons();
        ActiveSearchCollider(false);
        SetActiveInventory(false);
        SetRunAwayBtn(true);
        FieldBtnActive(false);

        // Surprise and counter attacks hide the field buttons and keep the combat commands faded
        // out with isBattleStatus false; every other mode switches to combat mode.
        switch (battleMode)
        {
            case BattleMode.SurpriseAttack:
            case BattleMode.CounterAttack:
                SetActiveFieldBtn(2);
                SetBtnStatusBattle(false);
                break;
            default:
                SetBtnStatusBattle(true);
                break;
        }
    }

    public void OnEndBattle()
    {
        ArchLogger.DebugHighlight("[Ingame_Basic] OnEndBattle");
        // Undoes OnStartBattle: search and inventory come back, field buttons return through the
        // default branch, the casting UI is hidden, and both the target and the action lock are
        // cleared.
        ActiveSearchCollider(true);
        SetActiveInventory(true);
        SetActiveFieldBtn(0);
        SetBtnStatusBattle(false);
        MonoBehaviourInstance<IngameUIManager>.inst.HideCastingUI();
        attackTargetInfo = null;
        SetActiveAction(false);
    }

    public void MakeActionLog(AllLogType _Type, string _Text, string emoji = "")
    {
        // Empty text is dropped. If the particle replacement throws, the error is logged and the
        // text goes on unchanged, then it is mirrored into the chat log when a chat manager
        // exists.
        if (string.IsNullOrEmpty(_Text)) return;
        try
        {
            _Text = Korean.ReplaceJosa(_Text);
        }
        catch (Exception e)
        {
            ArchLogger.Exception(e);
        }

        actionLogUI.showLog(_Type, _Text, emoji);

        if (Ingame_Panel<ChattingManager>.inst != null)
        {
            Ingame_Panel<ChattingManager>.inst.MakeChatLog(_Type, _Text, emoji);
        }

    }

    public void OnPopupGiveup()
    {
        // Ignored once the game has ended. The tutorial uses its own prompt text; confirming
        // either prompt calls OnClickGiveUp.
        if (GlobalData.ModeStatus != GameMode.PLAYEND)
        {
            string desc = string.Empty;
            string title = LocalizationDB.Dynamic("알림");
           
            if (GlobalData.isTutorial == true)
            {
                desc = LocalizationDB.Dynamic("튜토리얼을 포기하시겠습니까? \\n튜토리얼을 클리어하면 [00A0FF]50다이아[-]를 받을 수 있습니다.");
            }
            else
            {
                title = LocalizationControl.GetTextData(eTextPath_01.Game_LUI, eTextPath_02.Interaction, "Exit_Head");
                desc = LocalizationDB.Dynamic("게임을 종료하시겠습니까?");
            }

            PopUpControl.inst.CustomSimplePopup(ButtonCountType.TWO, PopupTitleType.DEFAULT, title, desc, "예", "아니오",
                                    delegate ()
                                    {
                                        OnClickGiveUp();
                                    });
        }
    }

    public void ReadyGame()
    {
        // Starts the game only when the socket's Ready callback reports that the match has
        // started.
        Ingame_Socket.Instance.Ready(delegate ( bool wasStarted )
        {
            if (wasStarted) StartGame(false);
        });
    }

    public void StartGame(bool fromTitle)
    {
        // A second call only logs; the coroutine starts once per panel.
        if (wasStartGame)
        {
            ArchLogger.DebugHighlight("already was started game");
            return;
        }

        wasStartGame = true;
        ArchLogger.DebugHighlight("StartGame");
        StartCoroutine(_StartGame(fromTitle));
    }

    private IEnumerator _StartGame(bool fromTitle)
    {
        // The status is set to Idle before the intro finishes, then the coroutine polls every
        // frame until the intro stops playing.
        Ingame.inst.game.gameStatus = GameContext.IngameStatus.Idle;

        while (MonoBehaviourInstance<IntroEffect>.inst != null && MonoBehaviourInstance<IntroEffect>.inst.IsPlaying)
            yield return null;

        if (MonoBehaviourInstance<IntroEffect>.Instance != null) MonoBehaviourInstance<IntroEffect>.Instance.Clear(fromTitle);
        // Static panels open only outside the tutorial, and the opening message is logged only
        // when not starting from the title; after PLAYEND neither happens.
        if (GlobalData.ModeStatus != GameMode.PLAYEND)
        {
            if (GlobalData.isTutorial == false)
            {
                Singleton<IngamePanelManager>.inst.openAllStaticPanel();
            }
            if (!fromTitle)
            {
                var msg = LocalizationDB.Dynamic("통로가 개방되었습니다.");
                MakeActionLog(AllLogType.LOG, msg);
            }
        }
    }

    public void AutoChange()
    {
        // Flips the mode and applies it, using the same path as SetBtnStatusBattle.
        isBattleStatus = !isBattleStatus;
        SetBtnStatusBattle(isBattleStatus);
    }

    /// <summary>
    /// Mirrors the mode last applied by SetBtnStatusBattle; IsReadySearch returns false while it is
    /// true.
    /// </summary>
    bool isBattleStatus = false;    // is battle now

    public void SetBtnStatusBattle( bool isBattle )
    {
        // The two command groups always move in opposite directions, and the flag is stored first
        // so IsReadySearch reflects the new mode.
        isBattleStatus = isBattle;
        FieldBtnActive( !isBattle );
        CombatBtnActive( isBattle );
    }

    public void FieldBtnActive( bool _Active )
    {
        // The field skill button is enabled or disabled along with the fade of its group.
        if ( _Active )
        {            
            fieldSkillButton.EnableButton(true);            
            FieldCommandTween.PlayForward();
        }
        else
        {
            fieldSkillButton.EnableButton(false);
            FieldCommandTween.PlayReverse();
        }
    }

    void SetCombatBtn()
    {
        // Shows the combat skill only when combat data exists, then forces the fixed layout: first
        // attack and run away shown, second attack hidden.
        if (combatSkillData != null)
        {
            combatSkillButton.SetActive(true);
        }
        else
        {
            combatSkillButton.SetActive(false);
        }
        FirstAttackBtn.SetActive(true);
        SecondAttackBtn.SetActive(false);
        RunAwayBtn.SetActive(true);
    }

    public void CombatBtnActive( bool _Active )
    {
        if ( _Active )
        {
            // Forward is the shown state for combat commands, the opposite of the inventory and
            // status panels.
            CombatCommandTween.PlayForward();
        }
        else
        {
            CombatCommandTween.PlayReverse();
        }
    }
    #region Button EventHandler

    public void AddFieldItem(BlackSurvival.Model.FieldItem _NewItem)
    {
        // Null items, and items without ItemData, are ignored.
        if (_NewItem == null) return;

        ItemData data = _NewItem.ItemData;
        if (data == null) return;

        bool isStackable = data.IsStackableItem();

        bool isStacked = false;
        // Stackable items merge into the first slot with the same code. Example: two units of code
        // 300 with slot 3 holding five make slot 3 hold seven.
        for (int i = 0; isStackable && i < maxInventoryCount; i++)
        {
            if (InventoryItems[i] != null && InventoryItems[i].item == _NewItem.item)
            {
                InventoryItems[i].quantity = InventoryItems[i].quantity + _NewItem.quantity;
                isStacked = true;
                break;
            }
        }

        // Otherwise the item takes the first free slot, meaning null or code 0. With every slot
        // full, no slot changes, but the item is still added to the player's list below.
        for (int i = 0; !isStacked && i < maxInventoryCount; i++)
        {
            if (InventoryItems[i] == null || InventoryItems[i].item == 0)
            {
                InventoryItems[i] = _NewItem;
                break;
            }
            else if (isStackable && (InventoryItems[i].item == _NewItem.item))
            {
                InventoryItems[i].quantity = InventoryItems[i].quantity + _NewItem.quantity;
                break;
            }
        }

        // The player's own list gets the same object only when it is not already in it, so
        // repeated calls do not duplicate it.
        if (Ingame.inst.player.inventory.FieldItems != null)
        {
            if (!Ingame.inst.player.inventory.FieldItems.Contains(_NewItem))
            {
                Ingame.inst.player.inventory.FieldItems.Add(_NewItem);
            }
        }

        SetItemsByInventoryItems();
    }

    public void ResultUseItem(ItemData itemData, float health, float stamina)
    {
        if (itemData == null)
        {
            return;
        }

        string msg = string.Empty;
        string value = string.Empty;
        string extra = string.Empty;

        // The equip sound plays for any equipable item before the type switch, including weapons
        // that return early below.
        if (itemData.IsEquipable())
        {
            SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.ITEM_EQUIP);
        }

        switch (itemData.itemType)
        {
            case ItemType.HEALTH_FOOD:
                msg = "useitem/use_food";
                value = health.ToString();
                Ingame_Panel<EffectManager>.inst.PlayEatHP();
                SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.USE_EAT);
                break;
            case ItemType.STAMINA_FOOD:
                msg = "useitem/use_drink";
                value = stamina.ToString();
                Ingame_Panel<EffectManager>.inst.PlayEatSt();
                SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.USE_DRINK);
                break;
                // 특수 처리 - 마약류
            case ItemType.SPECIAL:
                if (stamina > 0)
                {
                    msg = "useitem/use_drink";
                    value = stamina.ToString();
                    Ingame_Panel<EffectManager>.inst.PlayEatSt();
                }
                // health 상승은 없음
                break;
            case ItemType.TRAP:
                msg = "useitem/install_trap";
                // 장비 아이템은 파란색으로 표시
                value = itemData.GetItemColorName();
                extra = Ingame.inst.player.CurrentfieldData.Name;
                SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.USE_TRAP);
                break;
            case ItemType.AMMO:
                msg = "useitem/use_reload";
                value = itemData.GetItemColorName();
                break;
            case ItemType.WEAPON:
                // 현재 타입의 지점이 아닌 경우 return. 
                if (Ingame.inst.player.currentFieldType == 23)
                {
                    return;
                }
                // Familiarity of 50 or less shows a mismatch tooltip naming the player's top type,
                // unless the league check on the user passes; otherwise any open tooltip is
                // hidden.
                if (Ingame.inst.player.GetFamiliarity(itemData.weaponType) <= 50 && !Lobby.inst.user.PlayUser.IsCarnivorousLeague())
                {
                    MonoBehaviourInstance<IngameUIManager>.inst.ShowTooltip(Korean.ReplaceJosa(LocalizationDB.StringFormat("[A0A0A0FF]{0} 타입[-] 무기는 현재 캐릭터에게 적합하지 않습니다.\\n [C24C13FF]{1} 타입[-] 무기를 사용하는 것을 추천합니다.", new object[] { itemData.weaponType.GetName(), Ingame.inst.player.topFamiliarityType.GetName() })), new Vector2(-286.7f, -107.9f), 10, PanelTooltip.ArrowDirection.BOTTOM_LEFT);
                }
                else
                {
                    MonoBehaviourInstance<IngameUIManager>.inst.HideTooltip();
                }
                break;
        }

        Item item = (Item)0;

        try
        {
            item = (Item)itemData.code;
        }
        catch (Exception e)
        {
            ArchLogger.Exception(e);
        }

        // The per-item sound plays for every type that reaches here; the log is written only when
        // a message key was chosen, so weapons and untyped items log nothing.
        SoundManager.Instance.GetFx().PlayItemEquip(item);
        if (string.IsNullOrEmpty(msg))
        {
            return;
        }
        // msg is a localization key formatted with the value and the extra text, such as the
        // current field name for traps.
        MakeActionLog(AllLogType.LOG, LocalizationDB.StringFormat(msg, new object[] { value, extra }));
    }

    public void OnClickChat()
    {
        // Blocked during battle, while the search collider is inactive, and in the tutorial.
        if (!IsReadySearch())
        {
            return;
        }
        if (GlobalData.isTutorial == true)
        {
            return;
        }

        SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN_WEAK);
        Ingame_Panel<ChattingManager>.inst.openPopup();
    }

    // 로컬전이라면 즉시 전투를 종료하고 포기처리를 합니다.
    public void OnClickGiveUp()
    {
        // Releases any running scenario first. With a socket, the exit is requested from the
        // server; without one, search is disabled, the local state exits with a give-up reason,
        // and the mode becomes PLAYEND immediately.
        if(MonoBehaviourInstance<ScenarioManager>.Instance != null)
        {
            MonoBehaviourInstance<ScenarioManager>.Instance.Release();
        }
        ArchLogger.Debug("[OnClickGiveUp]");
        SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN_WEAK);
        if (Ingame_Socket.Instance != null)
        {
            Ingame_Socket.Instance.ExitGame(new DeadReasonResult(DeadReasonResult.Type.GiveUp));
        }
        else
        {
            if (Ingame_Panel<Ingame_Basic>.inst != null)
                Ingame_Panel<Ingame_Basic>.inst.ActiveSearchCollider(false); // 탐색 불능

            DeadReasonResult dr = new DeadReasonResult(DeadReasonResult.Type.GiveUp);
            Ingame.inst.state.Exit(dr);

            GlobalData.ModeStatus = GameMode.PLAYEND;
        }
    }

    public void OnClickAliveList()
    {
        // Gated by IsReadySearch, like the other overlay buttons.
        if (!IsReadySearch())
        {
            return;
        }
        SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN_WEAK);

        Ingame_Panel<Ingame_AliveList>.inst.openPopup();
    }

    public void OnClickRememberButton()
    {
        if (!IsReadySearch())
        {
            return;
        }
        // Also requires the remember button's own collider state, which SetRememberButton
        // controls.
        if (!remember_box.GetComponent<ArchTweenButton>().isColliderEnabled)
        {
            return;
        }
        SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN_WEAK);
        Ingame_Panel<Ingame_RememberBox>.inst.openPopup();
    }

    public void OnUseFieldSkill()
    {
        // A field skill that uses the map is refused while the move cooldown is still running.
        if ( Ingame.inst.player.FindSkillContext( fieldSkillData.skillId ).isUsingMap == true && IsRemianMoveCoolDown() == true )
        {
            return;
        }
        UseSkill(fieldSkillData);
    }

    public void OnUsePotential()
    {
        // The potential is usable only from Idle, so not during casting or battle.
        if(Ingame.inst.game.gameStatus != GameContext.IngameStatus.Idle)
        {
            ArchLogger.DebugHighlight("[Ingame_basic.OnUsePotential] return : Ingame.inst.game.gameStatus  = {0}", Ingame.inst.game.gameStatus.ToString());
            return;
        }
        UseSkill(potentialData);
    }

    private void UseSkill(SkillData data)
    {
        // Checks run in order: battle, socket, then the click sound, then null data, so a null
        // skill still plays the sound.
        if (BattleManager.Instance.IsBattle())
        {
            return;
        }

        if (Ingame_Socket.Instance == null)
        {
            Debug.LogError("[Ingame_Basic.OnUseFieldSkill] Ingame_Socket null");
            return;
        }

        SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN_WEAK);

        if (data == null)
        {
            return;
        }

        // Using a skill ends rest first. Field skills with a cast time also play the character's
        // skill voice before casting starts.
        if (MonoBehaviourInstance<CastingUI>.inst.GetRestStatus())
        {
            ArchLogger.Debug("[Ingame_Basic.UseSkill] End rest");
            Ingame_Socket.Instance.EndRest();
        }
        if (data.castingTime > 0)
        {
            if (data.skillActivateType == SkillActivateType.Field)
            {
                if (SoundManager.Instance != null)
                {
                    SoundManager.Instance.GetVoice().PlaySoundVoice_Character_Skill(Ingame.inst.player.SkinType, SoundTotalSituation.SKILL_FIELD_1);
                }
            }

            StartCasting(data, delegate
                {
                    RequestUseFieldSkill(data);
                });
        }
        else
        {
            RequestUseFieldSkill(data);
        }
    }

    private void RequestUseFieldSkill(SkillData data)
    {
        if (data == null)
        {
            ArchLogger.Warning("[Ingame_Basic.RequestUseFieldSkill] Field skill data is null");
        }

        // Only field and potential skills are sent here; combat skills go through
        // RequestUseCombatSkill.
        if (data.skillActivateType != SkillActivateType.Field && data.skillActivateType != SkillActivateType.Potential)
        {
            ArchLogger.Warning("[Ingame_Basic.RequestUseFieldSkill] not a");
            return;
        }

        // The request is sent from the context callback. The local effect plays only for the two
        // Activated notify types.
        Ingame.inst.player.FindSkillContext(data.skillId, delegate (CharacterSkillContext ctx)
        {
            if (data.skillActiveNotiType == SkillActiveNotiType.Activated || data.skillActiveNotiType == SkillActiveNotiType.Activated_UseUI)
            {
                SkillEffectPlay(ctx.GetEffectSkillName());
            }

            Ingame_Socket.Instance.UseFieldSkill(ctx);
        });
    }

    public void SkillEffectPlay(string skillName)
    {
        skillEffectManager.Play(skillName);
    }

    public void StartCasting(SkillData data, Action callback)
    {
        // A cast time of 0 or less runs the callback at once, skipping it when null.
        if (data.castingTime <= 0)
        {
            if (callback != null)
            {
                callback();
            }
            return;
        }

        // Battle status is kept while casting in battle. When the cast ends, the status returns to
        // Idle only if it is still FieldCasting, so a battle that began during the cast is not
        // overwritten.
        if (Ingame.inst.game.gameStatus != GameContext.IngameStatus.Battle)
        {
            Ingame.inst.game.gameStatus = GameContext.IngameStatus.FieldCasting;
        }
        MonoBehaviourInstance<IngameUIManager>.inst.ShowCastingUI(data.castingTime, data.GetIconSprite(), string.Format(LocalizationDB.Dynamic("시전중"), data.GetName()), delegate ()
        {
            if (Ingame.inst.game.gameStatus == GameContext.IngameStatus.FieldCasting)
                Ingame.inst.game.gameStatus = GameContext.IngameStatus.Idle;
            callback();
        });
    }

    public void OnUseCombatSkill()
    {
        // Requires battle status and a free action lock, then takes the lock before any request is
        // sent.
        if (Ingame.inst.game.gameStatus != GameContext.IngameStatus.Battle)
        {
            ArchLogger.Warning("[OnUseCombatSkill] status is not battle");
            return;
        }

        if (GetActiveAction())
        {
            return;
        }
        SetActiveAction(true);

        SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN_WEAK);

        // For a cast against a player target, the server is told the target before casting starts;
        // monsters skip that step.
        if (combatSkillData.castingTime > 0)
        {
            if (!attackTargetInfo.isMonster)
            {
                Ingame_Socket.Instance.TargetingEnemy(attackTargetInfo.BattleTargetName());
            }
            StartCasting(combatSkillData, delegate ()
            {
                RequestUseCombatSkill();
            });
        }
        else
        {
            RequestUseCombatSkill();
        }
    }

    private void RequestUseCombatSkill()
    {
        // The target may have been cleared by OnEndBattle during the cast, hence the null check
        // before sending.
        if (attackTargetInfo == null)
        {
            ArchLogger.Log("[Ingame_Basic.OnUseCombatSkill] attackTargetInfo is null");
            return;
        }
        WeaponType type = Ingame.inst.player.GetEquipFamiliarity();
        Ingame_Socket.Instance.UseCombatAbility(attackTargetInfo.monsterClass, attackTargetInfo.BattleTargetName(), type, combatSkillData.skillId);
    }

    public void OnClickMoveBtn()
    {
        // Ignored until the intro has ended. The click sound plays before the cooldown and battle
        // checks.
        if (!MonoBehaviourInstance<IntroEffect>.inst.IsEnd)
            return;

        SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN_WEAK);


        if (IsRemianMoveCoolDown())
        {
            return;
        }

        if (BattleManager.Instance.IsBattle())
        {
            return;
        }

        ViewMap();
    }

    public void ViewMap()
    {
        // A running potential cast is ended before the map opens.
        if(MonoBehaviourInstance<CastingUI>.inst.IsPotentialCast())
        {
             Ingame_Socket.Instance.EndCast();
        }

        // After the game ends, a battle still marked active is force-ended instead of opening the
        // map.
        if (GlobalData.ModeStatus == GameMode.PLAYEND && Ingame.inst.game.gameStatus == GameContext.IngameStatus.Battle)
        {
            // 끼인 전투를 강제로 종료합니다.
            BattleManager.Instance.ForceEndBattle();
        }
        else if (Ingame_Panel<Ingame_MiniMap>.inst != null)
        {
            if (Ingame_Socket.Instance != null)
            {
                // Location data and the field skill view are requested only when a socket exists;
                // the field refresh and the popup happen either way.
                if (Ingame.inst.game.PlayMode == PlayMode.SCENARIO)
                {
                    Ingame_Socket.Instance.FindEverythingLocation(10);
                }
                else
                {
                    Ingame_Socket.Instance.FindEverythingLocation(4);
                }

                if (fieldSkillData != null && Ingame_Socket.Instance != null)
                {
                    Ingame_Socket.Instance.ViewFieldSkill(fieldSkillData.skillId);
                }
            }
            Ingame.inst.game.eventManager.UpdateField();
            Ingame_Panel<Ingame_MiniMap>.inst.openPopup();
            if (Ingame_Socket.Instance != null)
            {
                Ingame_Panel<Ingame_MiniMap>.inst.SetSafetyEffect(Ingame_Panel<Ingame_MiniMap>.inst.Time);
            }
            
        }
    }

    public void OnClickRestBtn()
    {
        if (BattleManager.Instance.IsBattle())
        {
            return;
        }

        SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN_WEAK);
        // The same button ends rest while resting, or opens the rest popup outside battle.
        if (MonoBehaviourInstance<CastingUI>.inst.GetRestStatus() == true)
        {
            if (Ingame_Socket.Instance != null)
            {
                Ingame_Socket.Instance.EndRest();
            }
        }
        else
        {
            if (Ingame.inst.game.gameStatus != GameContext.IngameStatus.Battle)
            {
                Ingame_Panel<Ingame_Rest>.inst.openPopup();
            }
            else
            {
                ArchLogger.Warning("[Ingame_Basic.OnClickRestBtn] game status is battle");
            }
        }
    }

    public void OnClickChangeStanceBtn()
    {
        if (BattleManager.Instance.IsBattle())
        {
            return;
        }
        SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN_WEAK);
        Ingame_Panel<Ingame_Stance>.inst.openPopup();
    }

    public void OnClickAttack1()
    {
        // Battle status, a target and a free action lock are required; the lock is taken before
        // the request.
        if (Ingame.inst.game.gameStatus != GameContext.IngameStatus.Battle)
        {
            ArchLogger.Warning("[OnClickAttack1] status is not battle");
            return;
        }

        if (attackTargetInfo == null)
        {
            ArchLogger.Log("[Ingame_Basic.OnClickAttack1] attackTargetInfo is null");
            return;
        }

        ArchLogger.Debug("OnClickAttack1 :: GetActiveAction() = " + GetActiveAction());
        if (GetActiveAction())
        {
            return;
        }
        SetActiveAction(true);
        SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN_WEAK);

        if (Ingame_Socket.Instance != null)
        {
            Ingame_Socket.Instance.StartAttack(attackTargetInfo.monsterClass, attackTargetInfo.BattleTargetName(), firstWeaponType);
        }
        else if (Ingame.inst.game.GetType() == typeof(ScenarioGameContext))
        {
            // Without a socket, scenario mode pops a reserved action result, applies its health
            // and monster data, and plays the battle locally; an empty stack logs an error and
            // force-ends the battle.
            var scenerioGameCtx = (ScenarioGameContext)Ingame.inst.game;

            if (scenerioGameCtx.actionResultStack.Count == 0)
            {
                ArchLogger.Error("[Ingame_Basic] 연출로 예약된 ActionResult가 존재하지 않습니다.");
                BattleManager.Instance.ForceEndBattle();
                return;
            }

            var ar = scenerioGameCtx.actionResultStack.Pop();
            Ingame.inst.player.UpdateCharacterHealth(ar.me.characterAbility.health, ar.me.characterAbility.maxHealth);

            BattleUserInfo monster = new BattleUserInfo(new MonsterInfomation
            {
                dropItemInfo = new DropItemInfo(ar.monsterDropItems, ar.monsterRandomDropCount),
                health = ar.monsterHealth,
                sigendHealth = ar.monsterSignedHealth,
                maxHealth = ar.monsterMaxHealth,
                monsterClass = ar.monsterClass.Value
            });

            BattleManager.Instance.UpdateEnemy(monster);

            BattleManager.Instance.StartBattle(
                ar.fightInfoList,
                ar.myFightResult,
                ar.enemyFightResult,
                ar.items,
                firstWeaponType
            );
        }
        else
        {
            ArchLogger.Error("시나리오 모드가 아닌 로컬 전투는 구현되지 않았습니다.");
        }
    }

    /// <summary>
    /// 추가타 클릭 시 Show/Hide 버튼이기 때문에 찾기(주택가) 버튼 클릭 시에도 한번 더 호출합니다.
    /// </summary>
    public void OnClickAttack2( GameObject _Target )
    {
        // Same gates as attack 1, uses the second weapon type, and clears the button's message
        // function so that button sends nothing more.
        if (Ingame.inst.game.gameStatus != GameContext.IngameStatus.Battle)
        {
            ArchLogger.Warning("[OnClickAttack2] status is not battle");
            return;
        }

        if (attackTargetInfo == null)
        {
            ArchLogger.Log("[Ingame_Basic.OnClickAttack2] attackTargetInfo is null");
            return;
        }

        if (GetActiveAction())
        {
            return;
        }
        SetActiveAction(true);
        SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN_WEAK);
        _Target.GetComponent<UIButtonMessage>().functionName = string.Empty;

        if (Ingame_Socket.Instance != null)
        {
            Ingame_Socket.Instance.StartAttack(attackTargetInfo.monsterClass, attackTargetInfo.BattleTargetName(), secondWeaponType);
        }
        else
        {
            ArchLogger.Error("아직 추가타입 로컬 전투가 미구현입니다.");
        }
    }

    public void OnClickRunAway()
    {
        // Needs battle status and a free action lock; ends the battle locally through
        // BattleManager.
        if (Ingame.inst.game.gameStatus != GameContext.IngameStatus.Battle)
        {
            ArchLogger.Warning("[OnClickRunAway] status is not battle");
            return;
        }

        if (GetActiveAction())
        {
            return;
        }
        SetActiveAction(true);
        SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN_WEAK);
        SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.SEARCH_MEET_RUNAWAY);
        BattleManager.Instance.ForceEndBattle();
    }

    public void OnClickHaveItem(GameObject _Target)
    {
        ArchLogger.Debug("[OnClickHaveItem] = " + _Target.name);
        // The slot number is the part after the first underscore: "Inven_03" gives 3. A failed
        // parse leaves 0, which the range check ignores.
        int _Select = -1;
        int.TryParse(_Target.name.Split('_')[1], out _Select);
        OnClickHaveItem(_Select);
    }

    FieldItem selectedHaveItem;

    public void OnClickHaveItem( int _Select )
    {
        if (InventoryItems == null)
        {
            ArchLogger.Error("[Ingame_Basic.OnClickHaveItem] InventoryItems is null");
            return;
        }
        SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN_WEAK);

        // Blocked while a casting UI is open, unless the cast is one of the three cure types.
        if (MonoBehaviourInstance<CastingUI>.inst.IsOpened() && 
            MonoBehaviourInstance<CastingUI>.inst.getCastingType() != CastingType.HP_CURE && 
            MonoBehaviourInstance<CastingUI>.inst.getCastingType() != CastingType.ST_CURE &&
            MonoBehaviourInstance<CastingUI>.inst.getCastingType() != CastingType.BANDAGE)
        {
            ArchLogger.Debug("[Ingame_Basic.OnClickHaveItem] when opened castingUI, can't open itemPopUp");
            return;
        }

        if (!IsReadySearch())
        {
            ArchLogger.Debug("[Ingame_Basic.OnClickHaveItem] when search item, can't open itemPopUp");
            return;
        }

        if (Ingame.inst.game.gameStatus == GameContext.IngameStatus.Battle)
        {
            ArchLogger.Debug("[Ingame_Basic.OnClickHaveItem] when game status is battle, can't open itemPopUp");
            return;
        }

        // Slots are numbered 1 to 6 and stored 0 to 5: 3 opens InventoryItems[2]. Empty or code 0
        // slots open nothing.
        if (_Select > 0 && _Select <= maxInventoryCount)
        {
            _Select = _Select - 1;
            selectedHaveItem = InventoryItems[_Select];
            if (selectedHaveItem != null && selectedHaveItem.item != 0)
            {
                Ingame_Panel<Ingame_ItemPopup>.inst.SetItemBasic(selectedHaveItem, true);
                Ingame_Panel<Ingame_ItemPopup>.inst.SetItemBtnStatus(Ingame_ItemPopup.PopupType.Inventory, selectedHaveItem);
                Ingame_Panel<Ingame_ItemPopup>.inst.openPopup();
            }
        }
    }

    private void DisableRestButton(FieldStatusNoti fieldstatusnoti)
    {
        // Only one specific field status id disables the rest button; any field status
        // deactivation re-enables it below.
        if (fieldstatusnoti.fieldStatusSet.skillId == 13503)
        {
            restButton.GrayScale(true);
            restCollider.enabled = false;
        }
    }

    private void EnableRestButton(FieldStatusNoti fieldStatusNoti)
    {
        if (restButton.IsGrayScale() == true)
        {
            restButton.GrayScale(false);
        }

        if (restCollider.enabled != true)
        {
            restCollider.enabled = true;
        }
    }

    public void OnClickMyInfo()
    {
        if (!IsReadySearch())
        {
            return;
        }
        SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN_WEAK);
        MonoBehaviourInstance<IngameUIManager>.inst.OpenCharInfo();
    }

    public void OnClickSearch()
    {
        MonoBehaviourInstance<SearchManager>.inst.Search();
    }


    public void OnExitGame()
    {
        Ingame_Socket.Instance.ExitGame(new DeadReasonResult(DeadReasonResult.Type.GiveUp));
    }

    public void MakeWound()
    {
        // Does nothing outside debug builds.
        if (Debug.isDebugBuild == false)
            return;

        if (Ingame_Socket.Instance != null)
        {
            Ingame_Socket.Instance.MakeWound();
        }
    }

    #region BtnActive / DisActive
    public void OnDisableBtn(StatusEffect statusEffectStatus)
    {
        // One status id blocks the combat skill button; another starts the move cooldown with a
        // cooltime of 3.
        switch (statusEffectStatus.skillId)
        {
            case 12506:
                combatSkillButton.SetBlockButton();
                break;
            case 13003:
                StartMoveCoolDown(3);
                break;
        }
    }

    public void OnEnableBtn(int statusEffectType)
    {
        // When the block is lifted, the combat skill context is read again so the button shows its
        // current status and cooldown instead of the blocked state.
        switch (statusEffectType)
        {
            case 12506:
                combatSkillButton.SetEnableButton();
                if (combatSkillData != null)
                {
                    Ingame.inst.player.FindSkillContext(combatSkillData.skillId, delegate (CharacterSkillContext ctx)
                   {
                       OnUpdateSkillStatus(ctx);
                   });

                }
                break;
        }
    }
    #endregion
    #endregion
}
