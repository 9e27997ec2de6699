/*
 * Shows the player's active conditions as a grid of status icons: skills, item skills, wounds,
 * status effects, food effects, field effects, a weapon-condition icon and one ammo icon. `_Awake`
 * builds one dictionary per kind and subscribes the handlers to the in-game event manager. It then
 * calls `InitSkillContext`, which replays the player's current state through those same handlers.
 * Every icon is created through `CreateIcon` and destroyed through `RemoveIcon`. Both re-lay out
 * the grid and move the shared tooltip to the grid's top. The dictionaries stop the same skill id
 * or wound from getting a second icon.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BlackSurvival.Model;

public class PanelStatusIcon : MonoBehaviourInstance<PanelStatusIcon> {
    /// <summary>
    /// Key in `edibleItems` for the weapon-condition icon, and the numeric part of its sprite name.
    /// It shares that dictionary with food-effect skill ids.
    /// </summary>
    const int banpa = 300080;

    public GameObject prefabStatusIcon;

    StatusIconGrid grid;
    StatusIconTooltip tooltip;

    /// <summary>
    /// Running counter handed to each new icon's `Init`. It is incremented once per icon created
    /// and never reset.
    /// </summary>
    int iconIndex;

    #region Skill Attributes
    /// <summary>
    /// Character skill icons keyed by skill id. `SetStack`, `StartCooltime`, `StartDuration` and
    /// `ShowEffect` silently ignore ids not in here.
    /// </summary>
    Dictionary<int,StatusIcon> skills;
    #endregion

    #region ItemSkill Attributes
    Dictionary<int, StatusIcon> itemSkills;
    #endregion

    #region Projectile Attributes
    /// <summary>
    /// Id of the projectile icon currently shown, or 0 when none is shown. It is kept together with
    /// `projectileIcon` so `UpdateEquipments` can tell a count change from a change of icon.
    /// </summary>
    int projectileIconId;
    StatusIcon projectileIcon;
    #endregion

    #region Wound Attributes
    Dictionary<WoundType, StatusIcon> wounds;
    #endregion

    #region Edible Attribites

    /// <summary>
    /// Cast to int and passed to `StatusIcon.Init` as the icon's sorting group.
    /// </summary>
    public enum IconGroup
    {
        Passive = 0,
        Field,
        Combat,
        ItemSkill,
        Projectile,
        StatusBuff,
        Wound,
        StatusEffect,
        EdibleStatus,
        FieldEffect,
        
    }

    Dictionary<int, StatusIcon> statusEffects;
    Dictionary<int, StatusIcon> edibleItems;
    Dictionary<int, StatusIcon> fieldStatus;

    #endregion
    public enum Projectile { Bullet = 0, Arrow, Throwing }

    /// <summary>
    /// Does nothing when the wound already has an icon, so repeated add events for one wound type
    /// leave a single icon.
    /// </summary>
    public void OnAddWound(WoundType woundType) {
        
        if (wounds.ContainsKey(woundType) == true) {
            return;            
        }

        wounds[woundType] = CreateIcon(
            woundType.GetIconSprite(),
            (int)IconGroup.Wound,
            SkillColor.RED.GetColor(),
            woundType.GetName(),
            0,
            woundType.GetDesc(),
            string.Empty);
    }

    /// <summary>
    /// Ignores wound types that have no icon. Otherwise it destroys the icon and drops the entry so
    /// the type can be added again later.
    /// </summary>
    public void OnRemoveWound(WoundType woundType) {
        if (wounds.ContainsKey(woundType) == false) {
            return;
        }

        RemoveIcon(wounds[woundType]);
        wounds.Remove(woundType);
    }

    const int STATUS_EFFECT_BUFF = 1000;

    /// <summary>
    /// The dictionaries and the grid and tooltip bindings must exist before `InitSkillContext` runs
    /// at the end. Its replay goes through `CreateIcon`, which uses `grid` and `tooltip`.
    /// </summary>
    protected override void _Awake() {
        skills = new Dictionary<int, StatusIcon>();
        wounds = new Dictionary<WoundType, StatusIcon>();
        itemSkills = new Dictionary<int, StatusIcon>();
        edibleItems = new Dictionary<int, StatusIcon>();
        statusEffects = new Dictionary<int, StatusIcon>();
        fieldStatus = new Dictionary<int, StatusIcon>();
        projectileIconId = 0;
        projectileIcon = null;

        grid = GameUtil.Bind<StatusIconGrid>(transform, "Container/Grid");

        tooltip = GameUtil.Bind<StatusIconTooltip>(transform, "Container/ToolTip");

        Ingame.inst.eventManager.OnAddWound += OnAddWound;
        Ingame.inst.eventManager.OnRemoveWound += OnRemoveWound;

        Ingame.inst.eventManager.OnUpdateSkillStatus += UpdateSkillStatus;
        Ingame.inst.eventManager.OnStartSkillDuration += StartDuration;
        Ingame.inst.eventManager.OnStartSkillCooltime += StartCooltime;
        Ingame.inst.eventManager.OnUpdateSkillStack += SetStack;

        Ingame.inst.eventManager.OnItemSkillActivated += ItemSkillActivated;
        Ingame.inst.eventManager.OnItemSkillUpdated += ItemSkillUpdated;
        Ingame.inst.eventManager.OnItemSkillDeactivated += ItemSkillDeactivated;
        
        Ingame.inst.eventManager.OnStatusEffectActivated += StatusEffectActivated;
        Ingame.inst.eventManager.OnStatusEffectUpdated += StatusEffectUpdate;
        Ingame.inst.eventManager.OnStatusEffectDeactivated += StatusEffectDeactivated;
        
        // The equipment event has two handlers: one for the projectile icon and one for the
        // weapon-condition icon.
        Ingame.inst.eventManager.OnEquipmentsUpdated += UpdateEquipments;
        Ingame.inst.eventManager.OnFieldStatusActivated += FieldControlActivated;
        Ingame.inst.eventManager.OnFieldStatusDeactivated += FieldControlDeactivated;
        
        Ingame.inst.eventManager.OnEquipmentsUpdated += UpdateWeaponStatus;

        InitSkillContext();
    }

    protected override void _OnDestroy() {
        // When the in-game instance is already gone there is nothing to unsubscribe from, so
        // teardown skips it instead of dereferencing null.
        if (Ingame.inst != null) {
            Ingame.inst.eventManager.OnAddWound -= OnAddWound;
            Ingame.inst.eventManager.OnRemoveWound -= OnRemoveWound;

            Ingame.inst.eventManager.OnUpdateSkillStatus -= UpdateSkillStatus;
            Ingame.inst.eventManager.OnStartSkillDuration -= StartDuration;
            Ingame.inst.eventManager.OnStartSkillCooltime -= StartCooltime;
            Ingame.inst.eventManager.OnUpdateSkillStack -= SetStack;

            Ingame.inst.eventManager.OnItemSkillActivated -= ItemSkillActivated;
            Ingame.inst.eventManager.OnItemSkillUpdated -= ItemSkillUpdated;
            Ingame.inst.eventManager.OnItemSkillDeactivated -= ItemSkillDeactivated;
            Ingame.inst.eventManager.OnEquipmentsUpdated -= UpdateEquipments;
            
            Ingame.inst.eventManager.OnStatusEffectActivated -= StatusEffectActivated;
            Ingame.inst.eventManager.OnStatusEffectUpdated -= StatusEffectUpdate;
            Ingame.inst.eventManager.OnStatusEffectDeactivated -= StatusEffectDeactivated;

            Ingame.inst.eventManager.OnFieldStatusActivated -= FieldControlActivated;
            Ingame.inst.eventManager.OnFieldStatusDeactivated -= FieldControlDeactivated;

            Ingame.inst.eventManager.OnEquipmentsUpdated -= UpdateWeaponStatus;
        }
    }

    /// <summary>
    /// Rebuilds the icons from the player's current state by running the same handlers the live
    /// events use. For each skill, an active duration takes priority over a cooltime, and only a
    /// skill with neither gets a plain enable or disable update. For example, duration 2 with
    /// cooltime 5 starts only the duration.
    /// </summary>
    public void InitSkillContext() {


        foreach (CharacterSkillContext skillContext in Ingame.inst.player.characterSkillContextList) {
            AddSkillIcon(skillContext);
            SetStack(skillContext.skillData, skillContext.stack, skillContext.maxStack);
            if (skillContext.duration > 0f) {
                StartDuration(skillContext.skillData, skillContext.stack, skillContext.duration, skillContext.initialDuration);
            }
            else if (skillContext.cooltime > 0f) {
                StartCooltime(skillContext.skillData, skillContext.cooltime, skillContext.initialCooltime, skillContext.stack, skillContext.maxStack);
            }
            else {
                UpdateSkillStatus(skillContext);
            }
        }


        foreach (var itemSkillContext in Ingame.inst.player.itemSkillContextList) {
            ItemSkillActivated(itemSkillContext);
        }

        UpdateEquipments(Ingame.inst.player.equipments);
        UpdateWeaponStatus(Ingame.inst.player.equipments);

        foreach (var woundType in Ingame.inst.player.woundTypes) {
            OnAddWound(woundType);
        }

        // Effects that are timed (`isDuration`) but have no time left are skipped. Untimed effects
        // are replayed even when their duration is 0.
        if (Ingame.inst.player.statusEffects != null && Ingame.inst.player.statusEffects.Count > 0) {
            for (int i = 0; i < Ingame.inst.player.statusEffects.Count; i++) {
                if ( ( Ingame.inst.player.statusEffects[i].duration <= 0f ) && Ingame.inst.player.statusEffects[i].isDuration == true )
                    continue;

                Ingame.inst.eventManager.StatusEffectActivated(Ingame.inst.player.statusEffects[i]);
            }
        }

        if(Ingame.inst.player.fieldStatusSet != null && Ingame.inst.player.fieldStatusSet.Count > 0) {
            for (int i = 0; i < Ingame.inst.player.fieldStatusSet.Count; i++) {
                // Field statuses are wrapped in a `FieldStatusNoti` and raised through the event
                // manager, not passed to `FieldControlActivated` directly.
                FieldStatusNoti fs = new FieldStatusNoti(Ingame.inst.player.fieldStatusSet[i]);

                Ingame.inst.eventManager.FieldStatusActivated(fs);
            }
        }
    }

    /// <summary>
    /// Instantiates the icon prefab under the grid and initialises it with the shared tooltip and
    /// the next `iconIndex`. It then re-lays out the grid at once, because a newly added child can
    /// be positioned immediately. Returns null when no child object could be created.
    /// </summary>
    private StatusIcon CreateIcon(
        string iconSpriteName,
        int sortingGroup,
        Color color,
        string name,
        int cooltime,
        string desc,
        string desc_affect,
        string atlasName = "StatusIcons"
    ) {
        var newIcon = NGUITools.AddChild(grid.gameObject, prefabStatusIcon);

        if (newIcon != null) {
            var newBtn = newIcon.GetComponent<StatusIcon>();
            newBtn.InitAtlas(atlasName);
            newBtn.Init(
                iconSpriteName,
                sortingGroup,
                color,
                name,
                cooltime,
                desc,
                desc_affect,
                tooltip,
                iconIndex++
            );
            grid.Reposition();
            ResetTooltipPosition();

            return newBtn;
        }

        return null;
    }

    public void Reposition() {
        if (grid != null) {
            grid.Reposition();
        }
    }

    /// <summary>
    /// Unity destroys the object only after the current update, so the re-layout and tooltip move
    /// are deferred. Otherwise the grid would still count the dying icon.
    /// </summary>
    public void RemoveIcon(StatusIcon statusIcon) {
        Destroy(statusIcon.gameObject);
        ReserveJob(() => {
            grid.Reposition();
            ResetTooltipPosition();
        });
    }

    private void ReserveJob(Action action) {
        StartCoroutine(_ReserveJob(action));
    }

    /// <summary>
    /// Waits for the end of two frames before running the action. A null action is allowed and does
    /// nothing.
    /// </summary>
    private IEnumerator _ReserveJob(Action action) {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        if (action != null) {
            action();
        }
    }

    #region Context Methods
    /// <summary>
    /// Keeps the tooltip's x and z and sets its y to the grid's top. As icons are added or removed
    /// the tooltip follows the grid's changing height.
    /// </summary>
    public void ResetTooltipPosition() {
        var topPosition = grid.GetTopPosition();
        var tooltipTransform = tooltip.transform;
        tooltipTransform.localPosition = new Vector3(tooltipTransform.localPosition.x, topPosition, tooltipTransform.localPosition.z);
    }
    #endregion

    #region Field Context
    /// <summary>
    /// Returns an empty string for zero or negative values. Otherwise, for `coolTime` 3, it builds
    /// "(label text)" from a localized label and a localized seconds format filled with 3.
    /// </summary>
    private string MakeToolTipCondition(int coolTime) {
        if (coolTime <= 0) {
            return string.Empty;
        }

        return string.Format("({0} {1})" , LocalizationDB.Dynamic( "시전시간"), LocalizationDB.StringFormat("{0}초" , coolTime));
    }

    #endregion

    #region Skill Context Methods
    /// <summary>
    /// Logs and returns on a duplicate id, so replaying the same context twice leaves one icon.
    /// </summary>
    public void AddSkillIcon(CharacterSkillContext ctx) {
        // Check Skill Context is already exist
        if (skills.ContainsKey(ctx.GetSkillId()) == true) {
            ArchLogger.Warning("[PanelStatusIcon] tried to create duplicated icon");
            return;
        }

        var skillData = ctx.skillData;

        // The local int shares its name with the enum, which is why the cases spell out
        // `PanelStatusIcon.IconGroup`. Activation types other than Passive and Field fall into the
        // Combat group.
        int IconGroup;
        switch (ctx.GetActivateType()) {
            case SkillActivateType.Passive:
                IconGroup = (int)PanelStatusIcon.IconGroup.Passive;
                break;
            case SkillActivateType.Field:
                IconGroup = (int)PanelStatusIcon.IconGroup.Field;
                break;
            case SkillActivateType.Combat:
            default:
                IconGroup = (int)PanelStatusIcon.IconGroup.Combat;
                break;
        }

        skills[skillData.skillId] = CreateIcon(
            skillData.GetIconSprite(),
            IconGroup,
            skillData.GetFrameColor(),
            skillData.GetName(),
            skillData.coolTime,
            skillData.GetDesc(),
            skillData.GetDescAdd(),
            skillData.GetAtlas()
        );
    }

    /// <summary>
    /// Only the Enable and Disable statuses change the icon. Any other status leaves it as it is.
    /// </summary>
    private void UpdateSkillStatus(CharacterSkillContext ctx) {

        if (ctx == null || ctx.skillData == null) {
            ArchLogger.Warning("[PanelStatusIcon.UpdateSkillStatus] data is null");
            return;
        }

        if (skills.ContainsKey(ctx.skillData.skillId) == false) {
            return;
        }

        var statusIcon = skills[ctx.skillData.skillId];

        if (ctx.status == CharacterSkillContext.Status.Enable) {
            statusIcon.Enable();
        }
        else if (ctx.status == CharacterSkillContext.Status.Disable) {
            statusIcon.Disable();
        }
    }

    public void SetStack(SkillData data, int stack, int maxStack) {
        if (skills.ContainsKey(data.skillId) == false) {
            return;
        }
        StatusIcon statusIcon = skills[data.skillId];
        statusIcon.SetStack(stack, maxStack);
    }

    /// <summary>
    /// Makes the stack count visible only for skills whose notice type is `StackAndCooltime`. Other
    /// skills run the cooltime with the stack display untouched.
    /// </summary>
    public void StartCooltime(SkillData data, float cooltime, float initialCooltime, int stack, int maxStack) {
        if (skills.ContainsKey(data.skillId) == false) {
            return;
        }

        var statusIcon = skills[data.skillId];

        if(data.skillLogNotiType == SkillLogNotiType.StackAndCooltime) {
            statusIcon.ShowStack();
        }

        statusIcon.StartCooltime(cooltime, initialCooltime);
    }

    /// <summary>
    /// Shows the stack when there is a positive stack, or when the notice type is
    /// `StackAndDuration` even at stack 0.
    /// </summary>
    public void StartDuration(SkillData data, int stack, float duration, float initalDuration) {
        if (skills.ContainsKey(data.skillId) == false) {
            return;
        }

        var statusIcon = skills[data.skillId];

        if(stack > 0 || data.skillLogNotiType == SkillLogNotiType.StackAndDuration) {
            statusIcon.ShowStack();
        }

        statusIcon.StartDuration(duration, initalDuration);
    }

    public void ShowEffect(SkillData data) {
        if (skills.ContainsKey(data.skillId) == false) {
            return;
        }
        var statusIcon = skills[data.skillId];
        statusIcon.ShowEffect();
    }
    #endregion

    #region ItemSkill Context Methods

    /// <summary>
    /// Does nothing for an item skill that already has an icon. Later changes go through
    /// `ItemSkillUpdated`.
    /// </summary>
    public void ItemSkillActivated(ItemSkillContext itemSkillContext) {

        if (itemSkills.ContainsKey(itemSkillContext.data.skillId) == true)
            return;

        itemSkills[itemSkillContext.data.skillId] = CreateIcon(
                itemSkillContext.data.GetIconSprite(),
                (int)IconGroup.ItemSkill,
                itemSkillContext.data.GetFrameColor(),
                itemSkillContext.data.GetName(),
                itemSkillContext.data.coolTime,
                itemSkillContext.data.GetDesc(),
                itemSkillContext.data.GetDescAdd()
        );

        var newStatusIcon = itemSkills[itemSkillContext.data.skillId];

        if (itemSkillContext.initialDuration > 0)
        {
            // When the duration runs out, a disposable item skill context is removed from the
            // player by skill id.
            newStatusIcon.StartDuration(itemSkillContext.duration, itemSkillContext.initialDuration, () => {
                if (itemSkillContext.disposable()) {
                    Ingame.inst.player.RemoveItemSkillContext(itemSkillContext.data.skillId);
                }
            });
        }

        if (itemSkillContext.initialCooltime > 0)
            newStatusIcon.StartCooltime(itemSkillContext.cooltime, itemSkillContext.initialCooltime);

        // A positive maximum shows the stack as count out of maximum. Without a maximum, a
        // positive count is still passed with -1 as the maximum, without calling `ShowStack`.
        if (itemSkillContext.maxStackCount > 0)
        {
            newStatusIcon.ShowStack();
            newStatusIcon.SetStack(itemSkillContext.stackCount, itemSkillContext.maxStackCount);
        }
        else if (itemSkillContext.stackCount > 0)
        {
            newStatusIcon.SetStack(itemSkillContext.stackCount, -1);
        }
    }

    /// <summary>
    /// Unlike `ItemSkillActivated`, this creates the icon if it is missing instead of returning. It
    /// also passes a count of 0 through, so a stack that drops to 0 is written to the icon instead
    /// of being skipped.
    /// </summary>
    public void ItemSkillUpdated(ItemSkillContext itemSkillContext) {

        if (itemSkills.ContainsKey(itemSkillContext.data.skillId) == false)
        {
            itemSkills[itemSkillContext.data.skillId] = CreateIcon(
                    itemSkillContext.data.GetIconSprite(),
                    (int)IconGroup.ItemSkill,
                    itemSkillContext.data.GetFrameColor(),
                    itemSkillContext.data.GetName(),
                    itemSkillContext.data.coolTime,
                    itemSkillContext.data.GetDesc(),
                    itemSkillContext.data.GetDescAdd()
            );
        }

        var statusIcon = itemSkills[itemSkillContext.data.skillId];
        
        if (itemSkillContext.initialDuration > 0) {
            statusIcon.StartDuration(itemSkillContext.duration, itemSkillContext.initialDuration, () => {
                if (itemSkillContext.disposable()) {
                    Ingame.inst.player.RemoveItemSkillContext(itemSkillContext.data.skillId);
                }
            });
        }

        if (itemSkillContext.initialCooltime > 0) {
            statusIcon.StartCooltime(itemSkillContext.cooltime, itemSkillContext.initialCooltime);
        }

        if (itemSkillContext.maxStackCount > 0) {
            statusIcon.ShowStack();
            statusIcon.SetStack(itemSkillContext.stackCount, itemSkillContext.maxStackCount);
        } else if (itemSkillContext.stackCount >= 0) {
            statusIcon.SetStack(itemSkillContext.stackCount, -1);
        }
    }

    /// <summary>
    /// Removes the icon and the dictionary entry together, so a later activation creates a fresh
    /// icon.
    /// </summary>
    public void ItemSkillDeactivated(ItemSkillContext itemSkillContext)
    {
        if (itemSkills.ContainsKey(itemSkillContext.data.skillId) == false)
        {
            return;
        }

        RemoveIcon(itemSkills[itemSkillContext.data.skillId]);
        itemSkills.Remove(itemSkillContext.data.skillId);
    }

    #endregion

    /// <summary>
    /// Adds the weapon-condition icon once when `IsWeaponAlmostBroken` turns true and removes it
    /// once when it turns false. Both branches check the key, so repeated equipment events in the
    /// same state do nothing.
    /// </summary>
    void UpdateWeaponStatus(Equipments equipments) {
        var isAlmostBroken = equipments.IsWeaponAlmostBroken();

        if(isAlmostBroken == true && edibleItems.ContainsKey(banpa) == false) {
            var resourceName = "S" + banpa;
            var name = LocalizationDB.Dynamic("Status_Effect/Name/반파");
            var desc = LocalizationDB.Dynamic("Status_Effect/Desc/반파");

            var icon = CreateIcon(
                resourceName,
                (int)IconGroup.EdibleStatus,
                SkillColor.RED.GetColor(),
                name,
                0,
                desc,
                string.Empty);

            edibleItems.Add(banpa, icon);
        } else if(isAlmostBroken == false && edibleItems.ContainsKey(banpa) == true) {
            RemoveAlmostBrokenIcon();
        }
    }

    void RemoveAlmostBrokenIcon() {
        RemoveIcon(edibleItems[banpa]);
        edibleItems.Remove(banpa);        
    }

    /// <summary>
    /// Builds a food-effect icon from one of three fixed sprite names chosen by skill id, with a
    /// timer of `cooltime` seconds. The icon is stored in `edibleItems`, which
    /// `IsRecoveryItemUsable` checks, so the matching food stays blocked while the icon lives.
    /// </summary>
    void AddEdibleItemIcon(SkillData skillData, float cooltime) {
        var iconId = string.Empty;

        switch ((Skill)skillData.skillId) {
            case Skill.STUFFED_E:
                iconId = "S" + 300020;
                break;
            case Skill.OVERHYDRATION_E:
                iconId = "S" + 300010;
                break;
            case Skill.HANGOVER_E:
                iconId = "S" + 300070;
                break;
        }

        var name = skillData.GetName();
        var desc = skillData.GetDesc();
        var icon = CreateIcon(
            iconId,
            (int)IconGroup.EdibleStatus,
            SkillColor.RED.GetColor(),
            name,
            0,
            desc,
            string.Empty);

        // The new icon is created before the old one for the same id is removed, and then takes
        // over the dictionary slot.
        StatusIcon oldIcon;
        if (edibleItems.TryGetValue(skillData.skillId, out oldIcon) && oldIcon != null) {
            RemoveIcon(oldIcon);
        }
        edibleItems[skillData.skillId] = icon;
        // On expiry the entry is removed only if it still points to this icon. An older timer
        // ending after a refresh then cannot drop the newer icon. Food effects are not in
        // `statusEffects`, so `StatusEffectDeactivated` never removes them.
        icon.StartDuration(cooltime, cooltime, () => {
            RemoveIcon(icon);
            StatusIcon currentIcon;
            if (edibleItems.TryGetValue(skillData.skillId, out currentIcon) && currentIcon == icon) {
                edibleItems.Remove(skillData.skillId);
            }
        });
    }

    /// <summary>
    /// True only for ids tracked in `statusEffects` whose icon stack is above 0. Food effects live
    /// in `edibleItems`, so they return false.
    /// </summary>
    public bool IsAvailableStack(int skillId) {

        if(statusEffects != null && statusEffects.ContainsKey(skillId) == true) {
            return 0 < statusEffects[skillId].Stack;
        }

        return false;
    }
    /// <summary>
    /// 현재 (상태계열 - 버프, 디버프)에 대한 갱신 처리
    /// - 상태효과에 대한 보유 스택값 갱신 ( 해당 이벤트는 데미지나 회복량에 따른 스택 조정으로 스택량이 증가하는 경우에만 호출된다. 
    /// 감퇴되는 경우는 해당 로직을 타지 않고 바로 CounterChange로 반영됨 )
    /// </summary>
    public void StatusEffectUpdate(StatusEffect statusEffectStatus) {
        //기본 효과라 판단되면 처리하지 않는다
        if (statusEffectStatus.skillId == 0)
            return;

        // Requires the id to have been activated first. It only logs for unknown ids, but does
        // recreate an icon when the stored value is null.
        if (statusEffects.ContainsKey(statusEffectStatus.skillId) == false) {
            ArchLogger.Warning($"StatusEffects is not Contain :: {statusEffectStatus.skillId}");
            return;
        }

        var statusEffectIcon = statusEffects[statusEffectStatus.skillId];

        if(statusEffectIcon == null) {
            var IconGroup = PanelStatusIcon.IconGroup.StatusEffect;
            if (statusEffectStatus.skillData.IsBuffEffect()) {
                IconGroup = PanelStatusIcon.IconGroup.StatusBuff;
            }

            statusEffectIcon = CreateIcon(
                                statusEffectStatus.GetIconSprite(),
                                (int)IconGroup,
                                statusEffectStatus.skillData.GetFrameColor(),
                                statusEffectStatus.GetName(),
                                0,
                                statusEffectStatus.GetDesc(),
                                statusEffectStatus.GetDesc_Add(),
                                statusEffectStatus.GetAtlas()
                            );
            statusEffects[statusEffectStatus.skillId] = statusEffectIcon;
        }

        // Updates the count without calling `ShowStack`. Visibility of the stack stays as the
        // activation left it.
        statusEffectIcon.SetStack(statusEffectStatus.stack, statusEffectStatus.maxStack);

        // Restarts the timer with the full remaining time as both the current and initial value.
        // On expiry the deactivation is raised through the event manager, not by removing the icon
        // here.
        if (statusEffectStatus.duration > 0.0f) {
            statusEffectIcon.StartDuration(statusEffectStatus.duration, statusEffectStatus.duration, () => {
                Ingame.inst.eventManager.StatusEffectDeactivated(statusEffectStatus.skillId);
            });
        }
    }

    /// <summary>
    /// 현재 (상태계열 - 버프, 디버프)에 대한 갱신 처리
    /// </summary>
    public void StatusEffectActivated(StatusEffect statusEffectStatus) {
        //기본 효과라 판단되면 처리하지 않는다
        if (statusEffectStatus.skillId == 0)
            return;

        // Only a new id gets an icon. For an id already shown, the existing icon's stack and timer
        // are refreshed below.
        if (statusEffects.ContainsKey(statusEffectStatus.skillId) == false) {

            var IconGroup = PanelStatusIcon.IconGroup.StatusEffect;

            //먹는 회복물에 대한 처리- 포만감, 수분공급, 숙취.
            if (statusEffectStatus.skillData.IsRecoveryDeduff() == true) {
                // Food effects bypass `statusEffects` entirely and return before the stack and
                // timer handling below.
                AddEdibleItemIcon(statusEffectStatus.skillData, statusEffectStatus.duration);
                return;
            }
            //일반적인 디버프 효과에 대한 추가 처리
            if (statusEffectStatus.skillData.IsBuffEffect()) {
                IconGroup = PanelStatusIcon.IconGroup.StatusBuff;
            }

            statusEffects[statusEffectStatus.skillId] = CreateIcon(
                                                        statusEffectStatus.GetIconSprite(),
                                                        (int)IconGroup,
                                                        statusEffectStatus.skillData.GetFrameColor(),
                                                        statusEffectStatus.GetName(),
                                                        0,
                                                        statusEffectStatus.GetDesc(),
                                                        statusEffectStatus.GetDesc_Add(),
                                                        statusEffectStatus.GetAtlas()
                                                    );
        }

        var statusEffectIcon = statusEffects[statusEffectStatus.skillId];

        //-1은 갯수에 대한 템플릿이 없는 경우 이므로 Stack모드에서 제외된다.
        if (statusEffectStatus.stack >= 0) {
            statusEffectIcon.ShowStack();
            statusEffectIcon.SetStack(statusEffectStatus.stack, statusEffectStatus.maxStack);
        }

        if (statusEffectStatus.duration > 0.0f) {
            statusEffectIcon.StartDuration(statusEffectStatus.duration, statusEffectStatus.duration, () => {
                Ingame.inst.eventManager.StatusEffectDeactivated(statusEffectStatus.skillId);
            });
        }

    }

    /// <summary>
    /// Ignores id 0 and ids that have no icon, so a repeated deactivation for the same id does
    /// nothing.
    /// </summary>
    public void StatusEffectDeactivated(int skillId) {

        if (skillId == 0)
            return;

        var isContain = statusEffects.ContainsKey(skillId);

        if (isContain == false)
            return;

       
        RemoveIcon(statusEffects[skillId]);
        statusEffects.Remove(skillId);
        
    }

    /// <summary>
    /// Reuses the existing icon for a repeated activation. With a positive duration, expiry raises
    /// both field deactivation events, then removes the icon and its entry. With no duration, the
    /// icon stays until `FieldControlDeactivated`.
    /// </summary>
    public void FieldControlActivated(FieldStatusNoti fieldStatusNoti) {
        if (fieldStatus.ContainsKey(fieldStatusNoti.fieldStatusSet.skillId) == false) {
            fieldStatus[fieldStatusNoti.fieldStatusSet.skillId] = CreateIcon(
                                                                    fieldStatusNoti.fieldStatusSet.GetIconSprite(),
                                                                    (int)IconGroup.FieldEffect,
                                                                    fieldStatusNoti.fieldStatusSet.skillData.GetFrameColor(),
                                                                    fieldStatusNoti.fieldStatusSet.GetName(),
                                                                    0,
                                                                    fieldStatusNoti.fieldStatusSet.GetDesc(),
                                                                    fieldStatusNoti.fieldStatusSet.GetDesc_Add()
                                                                );
        }

        var newIcon = fieldStatus[fieldStatusNoti.fieldStatusSet.skillId];

        if(fieldStatusNoti.fieldStatusSet.duration > 0) {
            newIcon.StartDuration(fieldStatusNoti.fieldStatusSet.duration, fieldStatusNoti.fieldStatusSet.duration, () => {
                Ingame.inst.eventManager.FieldStatusDeactivated(fieldStatusNoti);
                Ingame.inst.eventManager.FieldEffectDeactivated(fieldStatusNoti);
                RemoveIcon(newIcon);
                fieldStatus.Remove(fieldStatusNoti.fieldStatusSet.skillId);
            });
        }
    }

    public void FieldControlDeactivated(FieldStatusNoti fieldStatusNoti) {

        // Id 0 and ids without an icon are ignored. This covers a deactivation arriving after the
        // timer path has already removed the entry.
        if (fieldStatusNoti.fieldStatusSet.skillId == 0)
            return;

        var isContain = fieldStatus.ContainsKey(fieldStatusNoti.fieldStatusSet.skillId);

        if (isContain == false)
            return;

        RemoveIcon(fieldStatus[fieldStatusNoti.fieldStatusSet.skillId]);
        fieldStatus.Remove(fieldStatusNoti.fieldStatusSet.skillId);
    }

    /// <summary>
    /// Health food is blocked while the `OVERHYDRATION_E` icon exists. Stamina food is blocked by
    /// `STUFFED_E`, and alcoholic stamina food also by `HANGOVER_E`. Every other item type is
    /// allowed.
    /// </summary>
    public bool IsRecoveryItemUsable(ItemData itemData) {
        switch (itemData.itemType) {
            case ItemType.HEALTH_FOOD:
                return edibleItems.ContainsKey((int)Skill.OVERHYDRATION_E) == false;
            case ItemType.STAMINA_FOOD:
                if (itemData.IsAlcoholItem()) {
                    return (
                        edibleItems.ContainsKey((int)Skill.STUFFED_E) == false &&
                        edibleItems.ContainsKey((int)Skill.HANGOVER_E) == false
                    );
                }
                return edibleItems.ContainsKey((int)Skill.STUFFED_E) == false;
            default:
                return true;
        }
    }

    #region Projectile Icons

    /// <summary>
    /// Picks at most one projectile icon id from the equipped weapon. Guns count only with a
    /// magazine item and bows only with a quiver item, and a quantity of 0 switches to the matching
    /// empty variant. For example, a quiver firing its last arrow changes `TYPE_QUIVER` to
    /// `TYPE_QUIVER_NULL`, which replaces the icon.
    /// </summary>
    public void UpdateEquipments(Equipments equipments) {
        var weaponType = equipments.GetEquipedWeaponType();
        var weapon = equipments.GetEquipItem(ItemType.WEAPON) == null ? null : equipments.GetEquipItem(ItemType.WEAPON).ItemData;

        int iconId = 0;

        switch (weaponType) {
            case WeaponType.THROW:
                iconId = (int)Skill.TYPE_THROWTYPE;
                break;
            case WeaponType.GUN:
                if (weapon != null && weapon.IsMagazineItem()) {
                    iconId = (int)Skill.TYPE_MAGAZINE;
                    if(equipments.GetProjectileQuantity() == 0) {
                        iconId = (int)Skill.TYPE_MAGAZINE_NULL;
                    }
                }
                break;
            case WeaponType.BOW:
                if (weapon != null && weapon.IsQuiverItem()) {
                    iconId = (int)Skill.TYPE_QUIVER;
                    if (equipments.GetProjectileQuantity() == 0) {
                        iconId = (int)Skill.TYPE_QUIVER_NULL;
                    }
                }
                break;
        }

        // No applicable weapon removes any shown projectile icon and resets the id to 0.
        if (iconId == 0) {
            if (projectileIcon != null) {
                RemoveIcon(projectileIcon);
                projectileIcon = null;
                projectileIconId = 0;
            }

            return;
        }

        // Same icon as before: only the count is refreshed, with 99999 passed as the maximum.
        if (projectileIconId == iconId) {
            projectileIcon.SetStack(equipments.GetProjectileQuantity(), 99999);
            return;
        }

        // A different id replaces the icon. The old one is removed before a new one is created
        // with a localized name and description looked up by the id.
        projectileIconId = iconId;
        if (projectileIcon != null) {
            RemoveIcon(projectileIcon);
            projectileIcon = null;
        }

        var resourceName = "S" + iconId;        
        var name = LocalizationControl.GetTextData(eTextPath_01.Concept, eTextPath_02.Status_Name, iconId.ToString());

        var desc = LocalizationControl.GetTextData(eTextPath_01.Concept, eTextPath_02.Status_Desc, iconId.ToString());
                   
        projectileIcon = CreateIcon(
            resourceName,
            (int)IconGroup.Projectile,
            SkillColor.BLUE.GetColor(),
            name,
            0,
            desc,
            string.Empty);
        
        projectileIcon.SetStack(equipments.GetProjectileQuantity(), 99999);
    }

    #endregion
}
