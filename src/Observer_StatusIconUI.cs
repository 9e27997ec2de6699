/*
 * Shows a row of status icons for whichever player the in-game observer is watching. On enable,
 * and whenever the watched user changes, InitSkillContext destroys the icons, replaces the
 * per-category dictionaries and rebuilds icons from the target's skill statuses, status effects
 * and field statuses. After that, the observer's activated, updated and deactivated events add,
 * refresh or remove single icons, routed by status type and, for skills, by whether the skill's
 * holder is an item. Each general observer update also refreshes the projectile, weapon-state and
 * wound icons. Icons are created through CreateIcon under the shared grid, and RemoveIcon defers
 * the grid relayout and tooltip move by two frames.
 */
using BlackSurvival.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Observer_StatusIconUI : MonoBehaviourInstance<Observer_StatusIconUI> {

    /// <summary>
    /// Each value is cast to int and passed to StatusIcon.Init as the icon's sorting group; the
    /// activation methods below decide which group a status lands in.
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

    public GameObject prefabStatusIcon;
    public StatusIconGrid grid;
    public StatusIconTooltip tooltip;

    /// <summary>
    /// Incremented on every CreateIcon call and handed to Init; Clear does not reset it, so it
    /// keeps growing across user changes.
    /// </summary>
    int iconIndex;
   
    /// <summary>
    /// Icons for skills not held by items, keyed by skill id; SkillDeactivated leaves entries here
    /// and only restarts their duration at zero.
    /// </summary>
    Dictionary<int, StatusIcon> skills;

    /// <summary>
    /// Icons for skills whose holder is ITEM, keyed by skill id; entries are removed together with
    /// their icon in ItemSkillDeactivated.
    /// </summary>
    Dictionary<int, StatusIcon> itemSkills;

    /// <summary>
    /// Id of the projectile status currently shown, or 0 when there is no projectile icon;
    /// UpdateEquipments compares against it to reuse the icon instead of recreating it.
    /// </summary>
    int projectileIconId;
    StatusIcon projectileIcon;
    public enum Projectile
    {
        Bullet = 0,
        Arrow = 1,
        Throwing = 2,
    }

    /// <summary>
    /// One icon per wound type currently reported for the target, reconciled against the full wound
    /// list in OnAddWound.
    /// </summary>
    Dictionary<WoundType, StatusIcon> wounds;

    /// <summary>
    /// Icons from DEBUFF statuses, keyed by skill id; both buff and debuff effects live here and
    /// differ only in icon group.
    /// </summary>
    Dictionary<int, StatusIcon> statusEffects;

    /// <summary>
    /// Keyed by TempEdibleType; the banpa entry is the weapon-state icon managed by
    /// UpdateWeaponStatus.
    /// </summary>
    Dictionary<TempEdibleType, StatusIcon> edibleItems;

    /// <summary>
    /// The non-zero values double as status ids: "S" plus the value forms the sprite name, and the
    /// value's digits key the localized text.
    /// </summary>
    private enum TempEdibleType
    {
        none = 0,
        mool = 300010,
        bab = 300020,
        sool = 300070,
        banpa = 300080,

    }

    /// <summary>
    /// Field-effect icons keyed by skill id, removed by FieldStatusDeactivated.
    /// </summary>
    Dictionary<int, StatusIcon> fieldStatus;

    /// <summary>
    /// Subscribes to the observer events once and assumes Ingame.inst and its observer already
    /// exist here; the matching unsubscribe happens in _OnDestroy.
    /// </summary>
    protected override void _Awake()
    {
        Ingame.inst.observer.OnStatusActivated += ObserverStatusActivated;
        Ingame.inst.observer.OnStatusUpdated += ObserverStatusUpdated;
        Ingame.inst.observer.OnStatusDeactivated += ObserverStatusDeactivated;
        Ingame.inst.observer.OnUpdated += Updated;
        Ingame.inst.observer.OnChangeUser += InitSkillContext;
    }

    /// <summary>
    /// Rebuilds from scratch on every enable, so a panel shown again reflects the target's current
    /// state.
    /// </summary>
    void OnEnable()
    {
        InitSkillContext();
    }

    protected override void _OnDestroy()
    {
        // Ingame.inst may already be gone during teardown, and unsubscribing is skipped in that
        // case.
        if (Ingame.inst != null)
        {
            Ingame.inst.observer.OnStatusActivated -= ObserverStatusActivated;
            Ingame.inst.observer.OnStatusUpdated -= ObserverStatusUpdated;
            Ingame.inst.observer.OnStatusDeactivated -= ObserverStatusDeactivated;
            Ingame.inst.observer.OnUpdated -= Updated;
            Ingame.inst.observer.OnChangeUser -= InitSkillContext;
        }
    }

    /// <summary>
    /// Icons are removed and the dictionaries replaced before the null checks, so a missing target
    /// still leaves an empty grid with ready dictionaries.
    /// </summary>
    public void InitSkillContext()
    {
        RemoveIconAll();
        Clear();

        if (Ingame.inst == null || Ingame.inst.observer == null ||
            Ingame.inst.observer.targetPlayerInfo == null || Ingame.inst.observer.targetPlayerInfo.fieldCharacter == null
            )
        {
            return;
        }

        if (Ingame.inst.observer.targetPlayerInfo.fieldCharacter.skillStatusList != null && Ingame.inst.observer.targetPlayerInfo.fieldCharacter.skillStatusList.Count > 0)
        {
            foreach (SkillStatus status in Ingame.inst.observer.targetPlayerInfo.fieldCharacter.skillStatusList)
            {
                if (status == null)
                {
                    ArchLogger.Warning(string.Format("[ObserverStatusIconUI]InitSkillContext:: skill is null"));
                    continue;
                }

                var skillData = GameDB.skill.Find(status.skillId);
                if (skillData == null)
                {
                    ArchLogger.Warning(string.Format("[ObserverStatusIconUI]InitSkillContext:: skillData is null id : {0}", status.skillId));
                    continue;
                }

                // Item-held skills are replayed through the live event path, so they land in
                // itemSkills with the ItemSkill group rather than in skills.
                if (skillData.holder == SkillHolder.ITEM)
                {
                    var newStatus = new TargetStatus(StatusType.SKILL, status.skillId, status.stackCount, status.maxStack, status.remainDuration, status.remainCooltime);
                    ObserverStatusActivated(newStatus, true);
                    continue;
                }

                AddSkillIcon(skillData);
                SetStack(status.skillId, status.stackCount, status.maxStack);

                // An active duration takes precedence over a remaining cooldown, so only one of
                // the two timers is started per skill.
                if (status.remainDuration > 0f)
                {
                    StartDuration(status.skillId, status.stackCount, status.remainDuration);
                }
                else if (status.remainCooltime > 0f)
                {
                    StartCooltime(status.skillId, status.remainCooltime);
                }
            }  
        }

        if (Ingame.inst.observer.targetPlayerInfo.statusEffects != null && Ingame.inst.observer.targetPlayerInfo.statusEffects.Count > 0)
        {
            for (int i = 0; i <Ingame.inst.observer.targetPlayerInfo.statusEffects.Count; i++)
            {
                var target = Ingame.inst.observer.targetPlayerInfo.statusEffects[i];
                // Skips timed effects that have already run out; effects that are not timed are
                // kept even when their duration is zero.
                if (target.duration <= 0f && target.isDuration)
                {
                    continue;
                }

                // Status effects are replayed as DEBUFF statuses with a fixed max stack of 99999
                // and no cooldown, and DebuffActivated decides between the buff and debuff groups.
                var newStatus = new TargetStatus(StatusType.DEBUFF, target.skillId, target.stack, 99999, target.duration, 0f);
                ObserverStatusActivated(newStatus, true);
            }
        }

        if (Ingame.inst.observer.targetPlayerInfo.fieldStatusSet != null && Ingame.inst.observer.targetPlayerInfo.fieldStatusSet.Count > 0)
        {
            for (int i = 0; i < Ingame.inst.observer.targetPlayerInfo.fieldStatusSet.Count; i++)
            {
                var target = Ingame.inst.observer.targetPlayerInfo.fieldStatusSet[i];
                // Field statuses with no remaining time are skipped; the rest are replayed with
                // stack 0 and max stack -1.
                if (target.duration <= 0)
                {
                    continue;
                }

                var newStatus = new TargetStatus(StatusType.FIELD_EFFECT, target.skillId, 0, -1, target.duration, 0f);
                ObserverStatusActivated(newStatus, true);
            }
        }

        // One relayout after the whole batch, on top of the per-icon repositioning CreateIcon
        // already does.
        Reposition();
    }

    /// <summary>
    /// Runs on every observer update and reads targetPlayerInfo directly, with no null check before
    /// the equipment and wound refreshes.
    /// </summary>
    public void Updated()
    {
        UpdateEquipments(Ingame.inst.observer.targetPlayerInfo.equipments);
        UpdateWeaponStatus(Ingame.inst.observer.targetPlayerInfo.equipments);

        OnAddWound(Ingame.inst.observer.targetPlayerInfo.wounds);
    }

    /// <summary>
    /// Replaces the dictionaries instead of clearing them and destroys no icon objects, which is
    /// why InitSkillContext calls RemoveIconAll first.
    /// </summary>
    public void Clear()
    {
        skills = new Dictionary<int, StatusIcon>();
        wounds = new Dictionary<WoundType, StatusIcon>();
        itemSkills = new Dictionary<int, StatusIcon>();
        edibleItems = new Dictionary<TempEdibleType, StatusIcon>();
        statusEffects = new Dictionary<int, StatusIcon>();
        fieldStatus = new Dictionary<int, StatusIcon>();

        projectileIconId = 0;
        projectileIcon = null;
    }

    /// <summary>
    /// Instantiates the prefab under the grid and initializes it with the shared tooltip and the
    /// next iconIndex, then relays out the grid and moves the tooltip right away. Returns null if
    /// AddChild gives no object; the activation methods check for null after looking up the stored
    /// entry.
    /// </summary>
    private StatusIcon CreateIcon(string iconSpriteName, int sortingGroup, Color color, string name, int cooltime, string desc, string desc_affect, string atlasName = "StatusIcons")
    {
        GameObject obj = NGUITools.AddChild(grid.gameObject, prefabStatusIcon);
        if (obj != null)
        {
            StatusIcon statusIcon = obj.GetComponent<StatusIcon>();
            statusIcon.InitAtlas(atlasName);
            statusIcon.Init(iconSpriteName, sortingGroup, color, name, cooltime, desc, desc_affect, tooltip, iconIndex++);

            grid.Reposition();

            ResetTooltipPosition();

            return statusIcon;
        }

        return null;
    }

    /// <summary>
    /// Unity's Destroy only takes effect at the end of the frame, so the relayout is deferred
    /// through ReserveJob until the destroyed icon has left the grid's children.
    /// </summary>
    public void RemoveIcon(StatusIcon statusIcon)
    {
        UnityEngine.Object.Destroy(statusIcon.gameObject);
        
        ReserveJob(() =>
        {
            Reposition();
            ResetTooltipPosition();
        });
    }

    private void Reposition()
    {
        if (grid != null)
        {
            grid.Reposition();
        }
    }

    /// <summary>
    /// Destroys each StatusIcon found under the grid, including those tracked in the dictionaries,
    /// but leaves the dictionaries themselves untouched.
    /// </summary>
    public void RemoveIconAll()
    {
        StatusIcon[] icons = grid.GetComponentsInChildren<StatusIcon>();
        foreach (StatusIcon icon in icons)
        {
            RemoveIcon(icon);
        }
    }

    private void ReserveJob(Action action)
    {
        StartCoroutine(_ReserveJob(action));
    }
    /// <summary>
    /// Waits for two end-of-frame points before running the action, which lets pending destroys
    /// finish before the grid is rebuilt; a null action is ignored.
    /// </summary>
    private IEnumerator _ReserveJob(Action action)
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        if (action != null)
        {
            action();
        }
    }

    /// <summary>
    /// Keeps the tooltip's x and z and sets its local y to the grid's top, so the tooltip follows
    /// the grid's height as icons come and go.
    /// </summary>
    public void ResetTooltipPosition()
    {
        float dy = grid.GetTopPosition();

        Transform tr = tooltip.transform;
        tr.localPosition = new Vector3(tr.localPosition.x, dy, tr.localPosition.z);
    }

    /// <summary>
    /// Returns an empty string for a zero or negative cooldown; otherwise it gives the localized
    /// label and the localized seconds text in parentheses.
    /// </summary>
    string MakeToolTipCondition(int coolTime)
    {
        if (coolTime <= 0)
        {
            return string.Empty;
        }
                                        
        return string.Format("({0} {1})", LocalizationDB.Dynamic("시전시간"), LocalizationDB.StringFormat("{0}초", coolTime));
    }
    
    /// <summary>
    /// Combat skills go to the Combat group and Field skills to Field; any other activation type
    /// falls back to 0, the Passive group. Unlike SkillActivated, it passes the descriptive add-on
    /// text and the skill's own atlas.
    /// </summary>
    public void AddSkillIcon(SkillData data)
    {
        int actType = 0;
        if (data.skillActivateType == SkillActivateType.Combat)
        {
            actType = (int)IconGroup.Combat;
        }
        else if (data.skillActivateType == SkillActivateType.Field )
        {
            actType = (int)IconGroup.Field;
        }
        skills[data.skillId] = CreateIcon(
                   data.GetIconSprite(),
                   actType,
                   data.GetFrameColor(),
                   data.GetName(),
                   data.coolTime,
                   data.GetDesc(),
                   data.GetDescAdd(),
                    data.GetAtlas());
        Reposition();
    }

    /// <summary>
    /// Ignores ids that have no icon in skills.
    /// </summary>
    public void SetStack(int skillId, int stack, int maxStack)
    {
        if (!skills.ContainsKey(skillId))
        {
            return;
        }

        StatusIcon icon = skills[skillId];
        icon.SetStack(stack, maxStack);
    }

    /// <summary>
    /// StackAndCooltime skills have their stack made visible before the cooldown starts, and the
    /// given value is passed as both remaining and total time.
    /// </summary>
    public void StartCooltime(int skillId, float cooltime)
    {
        if (!skills.ContainsKey(skillId))
        {
            return;
        }

        var data = GameDB.skill.Find(skillId);
        StatusIcon icon = skills[skillId];

        if (data.skillLogNotiType == SkillLogNotiType.StackAndCooltime)
        {
            icon.ShowStack();
        }

        icon.StartCooltime(cooltime, cooltime);
    }

    /// <summary>
    /// The stack is shown when the count is positive or when the skill is StackAndDuration; the
    /// given duration is used as both remaining and total time.
    /// </summary>
    public void StartDuration(int skillId, int stack, float duration)
    {
        if (!skills.ContainsKey(skillId))
        {
            return;
        }

        StatusIcon icon = skills[skillId];

        SkillData skillData = GameDB.skill.Find(skillId);
        if (stack > 0 || skillData.skillLogNotiType == SkillLogNotiType.StackAndDuration)
        {
            icon.ShowStack();
        }

        icon.StartDuration(duration, duration);
    }

    /// <summary>
    /// Reconciles wound icons with the full wound list. A null or empty list removes all of them,
    /// new types get red icons, and types no longer listed are removed. Example: with icons for A
    /// and B and a list of [B, C], C is created, B is kept and A is removed.
    /// </summary>
    public void OnAddWound(List<WoundType> woundType)
    {
        if (woundType == null || woundType.Count <= 0)
        {
            if (wounds != null && wounds.Count > 0)
            {
                OnRemoveWoundAll();
            }
            return;
        }

        foreach (WoundType type in woundType)
        {
            if (type == WoundType.NONE)
            {
                continue;
            }

            if (wounds.ContainsKey(type))
            {
                continue;
            }

            wounds[type] = CreateIcon(
                                type.GetIconSprite(),
                                (int)IconGroup.Wound,
                                SkillColor.RED.GetColor(),
                                type.GetName(),
                                0,
                                type.GetDesc(), string.Empty);
        }

        // Removals are gathered first because removing from wounds while enumerating its keys
        // would invalidate the enumerator.
        List<WoundType> removeTypeList = new List<WoundType>();
        foreach (WoundType type in wounds.Keys)
        {
            if (type == WoundType.NONE)
            {
                continue;
            }

            if (woundType.Contains(type))
            {
                continue;
            }

            removeTypeList.Add(type);
        }

        foreach (WoundType type in removeTypeList)
        {
            OnRemoveWound(type);
        }
    }

    public void OnRemoveWoundAll()
    {
        foreach (StatusIcon icon in wounds.Values)
        {
            RemoveIcon(icon);
        }
        // Cleared after the loop so the dictionary is not modified while its values are being
        // enumerated.
        wounds.Clear();
    }

    /// <summary>
    /// NONE is never stored, so it is ignored; any other type is expected to be a key of wounds.
    /// </summary>
    public void OnRemoveWound(WoundType woundType)
    {
        if (woundType == WoundType.NONE)
        {
            return;
        }

        RemoveIcon(wounds[woundType]);
        wounds.Remove(woundType);
    }

    /// <summary>
    /// Events about anyone but the watched target (target false) are dropped. SKILL statuses are
    /// split by the skill's holder, so item skills and other skills use separate dictionaries and
    /// groups; types not listed are ignored.
    /// </summary>
    public void ObserverStatusActivated(TargetStatus status, bool target)
    {
        if (!target)
        {
            return;
        }

        switch ((StatusType)status.statusType)
        {
            case StatusType.DEBUFF:
                DebuffActivated(status);
                break;
            case StatusType.SKILL:
                if (GameDB.skill.GetHolder(status.id) == SkillHolder.ITEM)
                {
                    ItemSkillActivated(status);
                }
                else
                {
                    SkillActivated(status);
                }
                break;
            case StatusType.FIELD_EFFECT:
                FieldStatusActivated(status);
                break;
        }
    }

    /// <summary>
    /// Only DEBUFF and SKILL updates change icons here; other status types pass through the switch
    /// untouched.
    /// </summary>
    public void ObserverStatusUpdated(TargetStatus status, bool target)
    {
        if (!target)
        {
            return;
        }

        switch ((StatusType)status.statusType)
        {
            case StatusType.DEBUFF:
                DebuffUpdated(status);
                break;
            case StatusType.SKILL:
                if (GameDB.skill.GetHolder(status.id) == SkillHolder.ITEM)
                {
                    ItemSkillUpdated(status);
                }
                else
                {
                    SkillUpdated(status);
                }
                break;
        }
    }

    public void ObserverStatusDeactivated(StatusType type, int id, bool target)
    {
        if (!target)
        {
            return;
        }

        switch (type)
        {
            case StatusType.DEBUFF:
                DebuffDeactivated(id);
                break;
            case StatusType.SKILL:
                if (GameDB.skill.GetHolder(id) == SkillHolder.ITEM)
                {
                    ItemSkillDeactivated(id);
                }
                else
                {
                    SkillDeactivated(id);
                }
                break;
            case StatusType.FIELD_EFFECT:
                FieldStatusDeactivated(id);
                break;
        }
    }

    /// <summary>
    /// Id 0 is ignored. The icon is created the first time the id is seen, grouped the same way as
    /// in AddSkillIcon, and stack, duration and cooldown are then applied only when each value is
    /// positive.
    /// </summary>
    public void SkillActivated(TargetStatus status)
    {
        if (status.id == 0)
        {
            return;
        }

        StatusIcon icon = null;

        if (!skills.ContainsKey(status.id))
        {
            SkillData skillData = GameDB.skill.Find(status.id);
            int actType = 0;
            if (skillData.skillActivateType == SkillActivateType.Combat)
            {
                actType = (int)IconGroup.Combat;
            }
            else if (skillData.skillActivateType == SkillActivateType.Field)
            {
                actType = (int)IconGroup.Field;
            }

            skills[status.id] = CreateIcon(
               skillData.GetIconSprite(),
               actType,
               skillData.GetFrameColor(), 
               skillData.GetName(),
               skillData.coolTime,
               skillData.GetDesc(),
               string.Empty);
        }

        icon = skills[status.id];

        if (icon == null)
        {
            return;
        }

        if (status.stack > 0)
        {
            icon.ShowStack();
            icon.SetStack(status.stack, status.maxStack);
        }
        
        if (status.duration > 0)
        {
            // When the duration ends, the stack is reapplied from the status captured in this
            // closure.
            icon.StartDuration(status.duration, status.duration, () => { icon.SetStack(status.stack, status.maxStack); });
        }

        if (status.cooltime > 0)
        {
            icon.StartCooltime(status.cooltime, status.cooltime);
        }
    }

    /// <summary>
    /// Field icons take their name and descriptions from the field-status localization rather than
    /// the skill data, with cooldown 0.
    /// </summary>
    public void FieldStatusActivated(TargetStatus status)
    {
        if (status.id == 0)
        {
            return;
        }

        StatusIcon icon = null;
        SkillData skillData = GameDB.skill.Find(status.id);

        if (!fieldStatus.ContainsKey(status.id))
        {
            IconGroup group = IconGroup.FieldEffect;

            fieldStatus[status.id] = CreateIcon(
               skillData.GetIconSprite(),
               (int)group,
               skillData.GetFrameColor(),
               LocalizationDB.FieldStatusName(status.id),
               0,
               LocalizationDB.FieldStatusDesc(status.id),
               LocalizationDB.FieldStatusDescAdd(status.id));
        }

        icon = fieldStatus[status.id];

        if (icon == null)
        {
            return;
        }
        if (status.duration > 0f)
        {
            // When a positive duration ends, the icon removes itself through
            // FieldStatusDeactivated, so no deactivate event is needed for it to disappear.
            icon.StartDuration(status.duration, status.duration, () => { FieldStatusDeactivated(status.id); });
        }
    }

    /// <summary>
    /// Id 0 and unknown ids are ignored, so a later deactivate event after the timer has already
    /// removed the icon does nothing.
    /// </summary>
    public void FieldStatusDeactivated(int id)
    {
        if (id == 0)
        {
            return;
        }

        bool status = fieldStatus.ContainsKey(id);
        if (!status)
        {
            return;
        }
        RemoveIcon(fieldStatus[id]);
        fieldStatus.Remove(id);
    }

    /// <summary>
    /// Refreshes only icons that already exist. Unlike SkillActivated, it sets the stack even when
    /// the stack is zero and does not call ShowStack.
    /// </summary>
    public void SkillUpdated(TargetStatus status)
    {
        if (status.id == 0)
        {
            return;
        }

        if (skills == null)
        {
            return;
        }
        if (!skills.ContainsKey(status.id))
        {
            return;
        }

        StatusIcon icon = skills[status.id];

        if (icon == null)
        {
            return;
        }

        icon.SetStack(status.stack, status.maxStack);

        if (status.duration > 0)
        {
            icon.StartDuration(status.duration, status.duration);
        }

        if (status.cooltime > 0)
        {
            icon.StartCooltime(status.cooltime, status.cooltime);
        }
    }

    /// <summary>
    /// Non-item skill icons are not removed on deactivation; the duration is restarted with zero
    /// length and the entry stays in skills.
    /// </summary>
    public void SkillDeactivated(int id)
    {
        if (id == 0)
        {
            return;
        }

        bool status = skills.ContainsKey(id);
        if (!status)
        {
            return;
        }

        skills[id].StartDuration(0f, 0f);
    }

    /// <summary>
    /// Item skill icons use the ItemSkill group and the skill's add-on description.
    /// </summary>
    public void ItemSkillActivated(TargetStatus status)
    {
        if (status.id == 0)
        {
            return;
        }

        StatusIcon icon = null;

        if (!itemSkills.ContainsKey(status.id))
        {
            IconGroup group = IconGroup.ItemSkill;
            SkillData skillData = GameDB.skill.Find(status.id);

            itemSkills[status.id] = CreateIcon(
               skillData.GetIconSprite(),
               (int)group,
               skillData.GetFrameColor(),
               skillData.GetName(),
               skillData.coolTime,
               skillData.GetDesc(),
               skillData.GetDescAdd());
        }

        icon = itemSkills[status.id];

        if (icon == null)
        {
            return;
        }
        // Looked up here so the duration callback below can check the skill id when the timer
        // ends.
        SkillData data = GameDB.skill.Find(status.id);

        if (status.stack > 0)
        {
            icon.ShowStack();
            icon.SetStack(status.stack, status.maxStack);
        }

        if (status.duration > 0)
        {
            // Only skill id 5029 removes its own icon when the duration ends; other item skills
            // keep their icon until a deactivate event arrives.
            icon.StartDuration(status.duration, status.duration, () => 
            {
                if (data.skillId == 5029)                
                {
                    ItemSkillDeactivated(status.id);
                }
            });
        }

        if (status.cooltime > 0)
        {
            icon.StartCooltime(status.cooltime, status.cooltime);
        }
    }

    /// <summary>
    /// Refreshes only existing item-skill icons; the stack is set even when zero, and the duration
    /// callback follows the same id 5029 rule as ItemSkillActivated.
    /// </summary>
    public void ItemSkillUpdated(TargetStatus status)
    {
        if (status.id == 0)
        {
            return;
        }

        if (itemSkills == null)
        {
            return;
        }
        if (!itemSkills.ContainsKey(status.id))
        {
            return;
        }

        StatusIcon icon = itemSkills[status.id];

        if (icon == null)
        {
            return;
        }

        SkillData data = GameDB.skill.Find(status.id);

        icon.SetStack(status.stack, status.maxStack);

        if (status.duration > 0)
        {
            
            icon.StartDuration(status.duration, status.duration, () =>
            {
                if (data.skillId == 5029)
                {
                    ItemSkillDeactivated(status.id);
                }
            });
        }

        if (status.cooltime > 0)
        {
            icon.StartCooltime(status.cooltime, status.cooltime);
        }
    }

    /// <summary>
    /// Removes both the icon and the entry, so a later activation creates a fresh icon.
    /// </summary>
    public void ItemSkillDeactivated(int id)
    {
        if (id == 0)
        {
            return;
        }

        bool status = itemSkills.ContainsKey(id);
        if (!status)
        {
            return;
        }
        RemoveIcon(itemSkills[id]);
        itemSkills.Remove(id);
    }

    /// <summary>
    /// Skills that IsBuffEffect reports as buffs get the StatusBuff group, and the rest get
    /// StatusEffect; an unknown skill id creates nothing. Stacks use a fixed max of 99999.
    /// </summary>
    public void DebuffActivated(TargetStatus status)
    {
        if (status == null || status.id == 0) 
        {
            return;
        }

        StatusIcon icon = null;

        if (!statusEffects.ContainsKey(status.id))
        {
            SkillData skillData = GameDB.skill.Find(status.id);

            if (skillData == null)
            {
                return;
            }

            IconGroup group = IconGroup.StatusEffect;
            if (skillData.IsBuffEffect())
            {
                group = IconGroup.StatusBuff;
            }

            statusEffects[status.id] = CreateIcon(
               skillData.GetIconSprite(),
               (int)group,
               skillData.GetFrameColor(),
               LocalizationDB.StatusEffectName(status.id),
               0,
               LocalizationDB.StatusEffectDesc(status.id),
               LocalizationDB.StatusEffectDescAdd(status.id));
        }

        icon = statusEffects[status.id];

        if (icon == null)
        {
            return;
        }
        if (status.stack > 0)
        {
            icon.ShowStack();
            icon.SetStack(status.stack, 99999);
        }

        if (status.duration > 0)
        {
            // When the duration ends, the deactivation is passed to the observer's
            // StatusDeactivated instead of the icon being removed here.
            icon.StartDuration(status.duration, status.duration, 
				() => { Ingame.inst.observer.StatusDeactivated((StatusType)status.statusType, status.id, true); }
            );
        }
    }

    /// <summary>
    /// Unlike SkillUpdated, an update for an unknown id creates the icon, so an effect first
    /// reported through an update still appears.
    /// </summary>
    public void DebuffUpdated(TargetStatus status)
    {
        if (status.id == 0)
        {
            return;
        }

        if (statusEffects == null)
        {
            return;
        }

        if (!statusEffects.ContainsKey(status.id))
        {
            SkillData skillData = GameDB.skill.Find(status.id);

            IconGroup group = IconGroup.StatusEffect;
            if (skillData.IsBuffEffect())
            {
                group = IconGroup.StatusBuff;
            }

            statusEffects[status.id] = CreateIcon(
               skillData.GetIconSprite(),
               (int)group,
               skillData.GetFrameColor(),
               LocalizationDB.StatusEffectName(status.id),
               0,
               LocalizationDB.StatusEffectDesc(status.id),
               LocalizationDB.StatusEffectDescAdd(status.id));
        }

        StatusIcon icon = statusEffects[status.id];

        if (icon == null)
        {
            return;
        }

        icon.SetStack(status.stack, 99999);

        if (status.duration > 0)
        {
            icon.StartDuration(status.duration, status.duration, 
				() => { Ingame.inst.observer.StatusDeactivated((StatusType)status.statusType, status.id, true); }
            );
        }
    }

    /// <summary>
    /// Id 0 and unknown ids are ignored; otherwise both the icon and the entry are removed.
    /// </summary>
    public void DebuffDeactivated(int id)
    {
        if (id == 0)
        {
            return;
        }

        bool status = statusEffects.ContainsKey(id);
        if (!status)
        {
            return;
        }
        RemoveIcon(statusEffects[id]);
        statusEffects.Remove(id);
    }

    /// <summary>
    /// Non-food items and food of any other type map to none. HEALTH_FOOD maps to bab, and
    /// STAMINA_FOOD maps to sool when it is alcoholic and to mool otherwise.
    /// </summary>
    TempEdibleType FromItemData(ItemData itemData)
    {
        if (!itemData.IsFoodItem())
        {
            return TempEdibleType.none;
        }

        if (itemData.itemType == BlackSurvival.Model.ItemType.HEALTH_FOOD)
        {
            return TempEdibleType.bab;
        }
        else if (itemData.itemType == BlackSurvival.Model.ItemType.STAMINA_FOOD)
        {
            if (itemData.IsAlcoholItem())
            {
                return TempEdibleType.sool;
            }
            else
            {
                return TempEdibleType.mool;

            }
        }
        return TempEdibleType.none;
    }

    #region [TEMP]음식 및 무기 특수 상태 

    /// <summary>
    /// Shows the banpa icon while the equipped weapon is almost broken and removes it once that
    /// stops; the ContainsKey checks keep at most one such icon. The edibleItems null check covers
    /// calls made before Clear has run.
    /// </summary>
    private void UpdateWeaponStatus(Equipments equipments)
    {
        if(equipments == null || edibleItems == null)
            return;

        bool almostBroken = equipments.IsWeaponAlmostBroken();
        var type = TempEdibleType.banpa;
        if (almostBroken && !edibleItems.ContainsKey(type))
        {
            // Sprite name is "S" followed by the enum value, and the text comes from fixed
            // localization keys.
            var spriteName = "S" + (int)type;
            var name = LocalizationDB.Dynamic("Status_Effect/Name/" + "반파");
            var desc = LocalizationDB.Dynamic("Status_Effect/Desc/" + "반파");

            var icon = CreateIcon(spriteName, (int)IconGroup.EdibleStatus, SkillColor.RED.GetColor(), name, 0, desc, string.Empty);

            edibleItems[type] = icon;
        }
        else if (!almostBroken && edibleItems.ContainsKey(type))
        {
            RemoveAlmostBrokenIcon();
        }
    }

    private void RemoveAlmostBrokenIcon()
    {
        RemoveIcon(edibleItems[TempEdibleType.banpa]);
        edibleItems.Remove(TempEdibleType.banpa);
    }

    /// <summary>
    /// Creates an icon for the type and stores it in edibleItems; when the given time runs out it
    /// removes both the icon and its entry. The id digits serve as the localization key.
    /// </summary>
    private void AddEdibleItemIcon(TempEdibleType type, float cooltime)
    {
        int id = (int)type;
        string spriteName = "S" + id;
        string name = LocalizationControl.GetTextData(eTextPath_01.Concept, eTextPath_02.Status_Name, id.ToString());
        string desc = LocalizationControl.GetTextData(eTextPath_01.Concept, eTextPath_02.Status_Desc, id.ToString());

        var icon = CreateIcon(spriteName, (int)IconGroup.EdibleStatus, SkillColor.RED.GetColor(), name, 0, desc, string.Empty);

        edibleItems[type] = icon;
        icon.StartDuration(cooltime, cooltime, () => { RemoveIcon(icon); edibleItems.Remove(type); });
    }
    #endregion

    /// <summary>
    /// Picks a projectile status id from the equipped weapon: throwing weapons always get one,
    /// while guns and bows get one only when the weapon item is a magazine or quiver item, with a
    /// different id when the projectile count is zero. Example: a gun with a magazine and 0 rounds
    /// gives 100020, and reloading switches to 100010, so the old icon is replaced by one showing
    /// the new count.
    /// </summary>
    public void UpdateEquipments(Equipments equipments)
    {
        WeaponType weaponType = equipments.GetEquipedWeaponType();
        
        ItemData weaponData    = equipments.GetEquipItem(BlackSurvival.Model.ItemType.WEAPON) == null ? null : equipments.GetEquipItem(BlackSurvival.Model.ItemType.WEAPON).ItemData;
        int projectId=0;

        switch (weaponType)
        {
            case BlackSurvival.Model.WeaponType.THROW:
                    projectId = 100050;
                break;

            case BlackSurvival.Model.WeaponType.GUN:

                if (weaponData == null || !weaponData.IsMagazineItem())
                break;
                    projectId = 100010;
                    if (equipments.GetProjectileQuantity() == 0)
                    {
                        projectId = 100020;
                    }
                break;

            case BlackSurvival.Model.WeaponType.BOW:

                if (weaponData == null || !weaponData.IsQuiverItem())
                break;
                    projectId = 100030;
                    if (equipments.GetProjectileQuantity() == 0)
                    {
                        projectId = 100040;
                    }
                break;
        }

        // Zero means no projectile icon should exist; any current one is removed and its id reset.
        if (projectId == 0)
        {
            if (projectileIcon != null)
            {
                RemoveIcon(projectileIcon);
                projectileIcon = null;
                projectileIconId = 0;
            }
            return;
        }

        // Same id as before: the icon is reused and only its count is refreshed.
        if (projectileIconId == projectId)
        {
            projectileIcon.SetStack(equipments.GetProjectileQuantity(), 99999);
            return;
        }

        // The new id is recorded before the old icon is removed and its replacement created.
        projectileIconId = projectId;

        if (projectileIcon != null)
        {
            RemoveIcon(projectileIcon);
            projectileIcon = null;
        }

        string spriteName = "S" + projectId;
        string name = LocalizationControl.GetTextData(eTextPath_01.Concept, eTextPath_02.Status_Name, projectId.ToString());// ID로 캐치
        string desc = LocalizationControl.GetTextData(eTextPath_01.Concept, eTextPath_02.Status_Desc, projectId.ToString());

        projectileIcon = CreateIcon(spriteName, (int)IconGroup.Projectile, SkillColor.BLUE.GetColor(), name, 0, desc, string.Empty);
        projectileIcon.SetStack(equipments.GetProjectileQuantity(), 99999);
    }

}
