/*
 * A hub of C# events for in-game changes. Each public method raises its matching On... event with
 * the same arguments when at least one handler is subscribed, and otherwise does nothing; some
 * methods first write a trace log. The class keeps no state besides the events' handler lists.
 * Handlers run synchronously on the caller's thread in subscription order, and an exception thrown
 * by one handler reaches the caller of the raising method and skips the handlers after it.
 */
using System;
using System.Collections.Generic;
using BlackSurvival.Model;

public class IngameEventManager
{
    /// <summary>
    /// Several of these delegate types serve more than one event, so a handler written for one
    /// event, such as health through UpdateCharacterVitalHandler, also fits its siblings, such as
    /// stamina.
    /// </summary>
    public delegate void BattleEventHandler(BattleMode battleMode, BattleUserInfo enemyInfo);
    public delegate void BattleUpdateEventHandler();
    public delegate void UpdateCharacterLevelHandler(int level, float expPercent, bool isLevelUp);
    public delegate void UpdateCharacterOffenceAndDeffenceHandler(float offence, float defence);
    public delegate void EquipmentsUpdatedHandler(Equipments equipments);
    public delegate void UpdateCharacterVitalHandler(float delta, float current, float max);
    public delegate void UpdateInventoryHandler(Inventory inventory);
    public delegate void UseItemHandler(ItemData itemData, float hp, float st);
    public delegate void UpdateHealthStatusHandler(HealthStatus healthStatus);
    public delegate void UpdateBattleAbilityHandler(float offence, float defence);
    public delegate void UpdateCharacterStanceHandler(CharacterStance characterStance);
    public delegate void EnemyUpdatedHandler();
    public delegate void UpdateRestrictedFieldHandler(List<int> restricted, List<int> reserved);
    public delegate void FieldUpdateHandler();
    public delegate void DayAndNightHandler(bool isNight);
    public delegate void FieldUpdateBySkillHandler(MinimapSkillType type, float duration);
    public delegate void FieldEffectHandler();
    public delegate void StartSkillDurationHandler(SkillData data, int stack, float duration, float initialDuration);
    public delegate void StartSkillCooltimeHandler(SkillData data, float cooltime, float initialCooltime, int stack, int maxStack);
    public delegate void UpdateSkillStatusHandler(CharacterSkillContext ctx);
    public delegate void ChangeSkillButtonHandler(SkillData data, string name, string icon);
    public delegate void UpdateSkillStackHandler(SkillData data, int stack, int maxStack);
    public delegate void AnimationSkinHandler(String clipName);
    public delegate void ItemSkillHandler(ItemSkillContext itemSkillContext);
    public delegate void StatusEffectHandler(StatusEffect statusEffectStatus);
    public delegate void StatusEffectTypeHandler(int statusEffectStatus);
    public delegate void FieldStatusHandler(FieldStatusNoti fieldStatusNoti);
    public delegate void NotiMsgHandler(string message);
    public delegate void WoundEvent(WoundType woundType);
    public delegate void FamiliarityEvent(WeaponType familiarity, float value);

    /// <summary>
    /// The start and end of a battle share one handler type but are separate events, so subscribing
    /// to OnStartBattle does not deliver OnEndBattle.
    /// </summary>
    public event BattleEventHandler OnStartBattle;
    public void StartBattle(BattleMode battleMode, BattleUserInfo enemyInfo)
    {
        if (OnStartBattle != null) {
            OnStartBattle(battleMode, enemyInfo);
        }
    }
    
    public event BattleEventHandler OnEndBattle;
    public void EndBattle(BattleMode battleMode, BattleUserInfo enemyInfo)
    {
        if (OnEndBattle != null) {
            OnEndBattle(battleMode, enemyInfo);
        }
    }

    public event BattleUpdateEventHandler OnUpdateBattle;
    public void UpdateBattle()
    {
        // The trace is written before the subscriber check, so it appears even when no handler
        // listens.
        ArchLogger.LogTrace (typeof(IngameEventManager).Name, "OnUpdateBattle", String.Empty);

        if (OnUpdateBattle != null) {
            OnUpdateBattle();
        }
    }

    public event UseItemHandler OnUseItem;
    /// <summary>
    /// hp and st are forwarded with the item data unchanged, and no trace is written.
    /// </summary>
    public void UseItem(ItemData itemData, float hp, float st)
    {
        if (OnUseItem != null) {
            OnUseItem(itemData, hp, st);
        }
    }

    public event UpdateCharacterLevelHandler OnUpdateCharacterLevelAndExp;
	public void UpdateCharacterLevelAndExp(int level, float expPercent, bool isLevelUp)
	{
        // Level, experience percentage and the level-up flag are traced before dispatch, whether
        // or not anyone listens.
        ArchLogger.LogTrace(typeof(IngameEventManager).Name, "UpdateCharacterLevelAndExp", "level {0} / exp {1} / isLevelUp {2}", level, expPercent, isLevelUp);
        if (OnUpdateCharacterLevelAndExp != null) {
			OnUpdateCharacterLevelAndExp(level, expPercent, isLevelUp);
		}
	}

    public event UpdateCharacterOffenceAndDeffenceHandler OnUpdateCharacterOffenceAndDeffence;
    /// <summary>
    /// Carries the same two floats as UpdateBattleAbility but raises a different event and writes
    /// no trace, so listeners of one do not hear the other.
    /// </summary>
    public void UpdateCharacterOffenceAndDeffence(float offence, float defence)
    {
        if (OnUpdateCharacterOffenceAndDeffence != null) {
            OnUpdateCharacterOffenceAndDeffence(offence, defence);
        }
    }

    public event EquipmentsUpdatedHandler OnEquipmentsUpdated; 
    public void EquipmentsUpdated(Equipments equipments)
    {
        if (OnEquipmentsUpdated != null) {
            OnEquipmentsUpdated(equipments);
        }
    }

    // OnUpdateCharacterHealth
    public event UpdateCharacterVitalHandler OnUpdateCharacterHealth;
    /// <summary>
    /// Arguments are forwarded unchanged, and nothing here checks that current lies within max or
    /// that delta matches an earlier value.
    /// </summary>
    public void UpdateCharacterHealth(float delta, float current, float max)
    {
        if (OnUpdateCharacterHealth != null) {
            OnUpdateCharacterHealth(delta, current, max);
        }
    }

    // OnUpdateCharacterStamina
    public event UpdateCharacterVitalHandler OnUpdateCharacterStamina;
    public void UpdateCharacterStamina(float delta, float current, float max)
    {
        if (OnUpdateCharacterStamina != null) {
            OnUpdateCharacterStamina(delta, current, max);
        }
    }

    public event UpdateInventoryHandler OnUpdateInventory;
    public void UpdateInventory(Inventory inventory)
    {
        if (OnUpdateInventory != null) {
            OnUpdateInventory(inventory);
        }
    }

    public event UpdateHealthStatusHandler OnUpdateHealthStatus;
    public void UpdateHealthStatus(HealthStatus healthStatus)
    {
        // The argument is formatted for the trace before the subscriber check, so ToString runs on
        // every call.
        ArchLogger.LogTrace(typeof(IngameEventManager).Name, "UpdateHealthStatus", healthStatus.ToString());
        if (OnUpdateHealthStatus != null) {
            OnUpdateHealthStatus(healthStatus);
        }
    }

    public event UpdateBattleAbilityHandler OnUpdateBattleAbility;
    /// <summary>
    /// Traced as offence/defence; for example, offence 12.5 and defence 8 are logged as 12.5/8.
    /// </summary>
    public void UpdateBattleAbility(float offence, float defence)
    {
        ArchLogger.LogTrace(typeof(IngameEventManager).Name, "UpdateBattleAbility", "{0}/{1}", offence, defence);
        if (OnUpdateBattleAbility != null) {
            OnUpdateBattleAbility(offence, defence);
        }
    }

    public event UpdateCharacterStanceHandler OnUpdateCharacterStance;
    public void UpdateCharacterStance(CharacterStance characterStance)
    {
        // The stance is formatted for the trace on every call, before dispatch.
        ArchLogger.LogTrace(typeof(IngameEventManager).Name, "UpdateCharacterStance", characterStance.ToString());
        if (OnUpdateCharacterStance != null) {
            OnUpdateCharacterStance(characterStance);
        }
    }

    public event EnemyUpdatedHandler OnEnemyUpdated;
    /// <summary>
    /// Carries no data; the trace is written even with no listener.
    /// </summary>
    public void EnemyUpdated()
    {
        ArchLogger.LogTrace(typeof(IngameEventManager).Name, "OnEnemyUpdated", String.Empty);

        if (OnEnemyUpdated != null) {
            OnEnemyUpdated();
        }
    }

    public event UpdateRestrictedFieldHandler OnUpdateRestrictedField;
    /// <summary>
    /// The two lists are passed by reference, so a handler that changes them changes the caller's
    /// lists, and each handler sees any changes made by the handlers before it.
    /// </summary>
    public void UpdateRestrictedField(List<int> restricted, List<int> reserved)
    {
        ArchLogger.LogTrace(typeof(IngameEventManager).Name, "UpdateRestrictedField", String.Empty);

        if (OnUpdateRestrictedField != null) {
            OnUpdateRestrictedField(restricted, reserved);
        }
    }

    public event FieldUpdateHandler OnFieldUpdate;
    /// <summary>
    /// Carries no data, and the trace is written before the subscriber check.
    /// </summary>
    public void UpdateField()
    {
        ArchLogger.LogTrace(typeof(IngameEventManager).Name, "OnFieldUpdate", String.Empty);

        if (OnFieldUpdate != null) {
            OnFieldUpdate();
        }
    }

    public event FieldUpdateBySkillHandler OnFieldUpdateBySkill;
    /// <summary>
    /// duration is 0 when the caller omits it, and the type is traced on every call.
    /// </summary>
    public void UpdateFieldBySkill(MinimapSkillType type, float duration = 0f)
    {
        ArchLogger.LogTrace(typeof(IngameEventManager).Name, "UpdateFieldBySkill", type.ToString());

        if (OnFieldUpdateBySkill != null) {
            OnFieldUpdateBySkill(type, duration);
        }
    }

    public event StartSkillDurationHandler OnStartSkillDuration;
    /// <summary>
    /// Both durations are forwarded unchanged, and nothing here checks that duration stays within
    /// initialDuration.
    /// </summary>
    public void StartSkillDuration(SkillData data, int stack, float duration, float initialDuration)
    {
        if (OnStartSkillDuration != null) {
            OnStartSkillDuration(data, stack, duration, initialDuration);
        }
    }

    public event StartSkillCooltimeHandler OnStartSkillCooltime;
    /// <summary>
    /// Forwarded unchanged; stack and maxStack are not compared here, and no trace is written.
    /// </summary>
    public void StartSkillCooltime(SkillData data, float cooltime, float initialCooltime, int stack, int maxStack)
    {
        if (OnStartSkillCooltime != null) {
            OnStartSkillCooltime(data, cooltime, initialCooltime, stack, maxStack);
        }
    }

    public event UpdateSkillStatusHandler OnUpdateSkillStatus;
    public void UpdateSkillStatus(CharacterSkillContext ctx)
    {
        // The trace reads ctx.skillData.GetName() and ctx.status before the subscriber check, so
        // ctx and its skillData must be usable on every call, even with no listeners.
        ArchLogger.LogTrace(typeof(IngameEventManager).Name, "UpdateSkillStatus", "{0}: {1}", ctx.skillData.GetName(), ctx.status);

        if (OnUpdateSkillStatus != null) {
            OnUpdateSkillStatus(ctx);
        }
    }

    public event ChangeSkillButtonHandler OnChangeSkillButton;
    public void ChangeSkillButton(SkillData data, string name, string icon)
    {
        ArchLogger.LogTrace(typeof(IngameEventManager).Name, "ChangeSkillButton: {0}", name);

        if (OnChangeSkillButton != null) {
            OnChangeSkillButton(data, name, icon);
        }
    }

    public event UpdateSkillStackHandler OnUpdateSkillStack;
    public void UpdateSkillStack(SkillData data, int stack, int maxStack)
    {
        if (OnUpdateSkillStack != null) {
            OnUpdateSkillStack(data, stack, maxStack);
        }
    }

    public event ItemSkillHandler OnItemSkillActivated;
    /// <summary>
    /// Activation, update and deactivation of item skills use three separate events of the same
    /// handler type, so a listener must subscribe to each one it needs.
    /// </summary>
    public void ItemSkillActivated(ItemSkillContext itemSkillContext)
    {
        if (OnItemSkillActivated != null) {
            OnItemSkillActivated(itemSkillContext);
        }
    }

    public event ItemSkillHandler OnItemSkillUpdated;
    public void ItemSkillUpdated(ItemSkillContext itemSkillContext)
    {
        if(OnItemSkillUpdated != null) {
            OnItemSkillUpdated(itemSkillContext);
        }
    }

    public event ItemSkillHandler OnItemSkillDeactivated;
    public void ItemSkillDeactivated(ItemSkillContext itemSkillContext)
    {
        if (OnItemSkillDeactivated != null) {
            OnItemSkillDeactivated(itemSkillContext);
        }
    }
    
    public event StatusEffectHandler OnStatusEffectActivated;
    public void StatusEffectActivated (StatusEffect statusEffectStatus)
    {
        // Here the trace sits inside the subscriber check, so the argument's skillId is read and
        // logged only when a handler is subscribed.
        if(OnStatusEffectActivated != null){
            ArchLogger.LogTrace(typeof(IngameEventManager).Name, "StatusEffectActivated", statusEffectStatus.skillId.ToString());
            OnStatusEffectActivated (statusEffectStatus);
        }
    }

    public event StatusEffectHandler OnStatusEffectUpdated;
    public void StatusEffectUpdated (StatusEffect statusEffectStatus)
    {
        if (OnStatusEffectUpdated != null) {
            ArchLogger.LogTrace (typeof(IngameEventManager).Name, "StatusEffectUpdated", statusEffectStatus.skillId.ToString());
            OnStatusEffectUpdated (statusEffectStatus);
        }
    }

    public event StatusEffectTypeHandler OnStatusEffectDeactivated; 
    /// <summary>
    /// Deactivation passes an int rather than a StatusEffect, so handlers identify the effect by
    /// that number alone.
    /// </summary>
    public void StatusEffectDeactivated (int statusEffectStatus)
    {
        if(OnStatusEffectDeactivated != null)
        {
            ArchLogger.LogTrace(typeof(IngameEventManager).Name, "StatusEffectDeactivated", statusEffectStatus.ToString());
            OnStatusEffectDeactivated (statusEffectStatus);
        }
    }

    public event FieldStatusHandler OnFieldStatusActivated;
    /// <summary>
    /// Field status activation, field status deactivation and field effect deactivation share
    /// FieldStatusHandler but are distinct events.
    /// </summary>
    public void FieldStatusActivated(FieldStatusNoti fieldStatusNoti)
    {
        if (OnFieldStatusActivated != null) {
            OnFieldStatusActivated(fieldStatusNoti);
        }
    }

    public event FieldStatusHandler OnFieldStatusDeactivated;
    public void FieldStatusDeactivated(FieldStatusNoti fieldStatusNoti)
    {
        if (OnFieldStatusDeactivated != null) {
            OnFieldStatusDeactivated(fieldStatusNoti);
        }
    }

    public event FieldStatusHandler OnFieldEffectDeactivated;
    public void FieldEffectDeactivated(FieldStatusNoti fieldStatusNoti)
    {
        if(OnFieldEffectDeactivated != null) {
            OnFieldEffectDeactivated(fieldStatusNoti);
        }
    }

    public event FieldEffectHandler OnFieldEffectForceDeactivated;
    /// <summary>
    /// Carries no argument, so handlers get no notice of which field effect ended.
    /// </summary>
    public void FieldEffectForceDeactivated()
    {
        if (OnFieldEffectForceDeactivated != null) {
            OnFieldEffectForceDeactivated();
        }
    }

    public event WoundEvent OnAddWound;
    /// <summary>
    /// Wounds are added and removed through separate events, and each call traces the wound type
    /// before dispatch.
    /// </summary>
    public void AddWound(WoundType woundType)
    {
        ArchLogger.LogTrace(typeof(IngameEventManager).Name, "AddWound", woundType.ToString());
        if (OnAddWound != null) {
            OnAddWound(woundType);
        }
    }

    public event WoundEvent OnRemoveWound;
    public void RemoveWound(WoundType woundType)
    {
        ArchLogger.LogTrace(typeof(IngameEventManager).Name, "RemoveWound", woundType.ToString());
        if (OnRemoveWound != null) {
            OnRemoveWound(woundType);
        }
    }

    public event FamiliarityEvent OnUpdateTopFamiliarity;
    /// <summary>
    /// Top and equipped familiarity share FamiliarityEvent but are separate events; the value is
    /// forwarded unchanged and not traced.
    /// </summary>
    public void UpdateTopFamiliarity(WeaponType familiarity, float value)
    {
        ArchLogger.LogTrace(typeof(IngameEventManager).Name, "OnUpdateTopFamiliarity", familiarity.ToString());

        if (OnUpdateTopFamiliarity != null) {
            OnUpdateTopFamiliarity(familiarity, value);
        }
    }

    public event FamiliarityEvent OnUpdateEquipFamiliarity;
    public void UpdateEquipFamiliarity(BlackSurvival.Model.WeaponType weaponType, float value)
    {
        ArchLogger.LogTrace(typeof(IngameEventManager).Name, "OnUpdateEquipFamiliarity", weaponType.ToString());

        if (OnUpdateEquipFamiliarity != null) {
            OnUpdateEquipFamiliarity(weaponType, value);
        }
    }

    public event DayAndNightHandler OnDayAndNightUpdated; 
    public void DayAndNightUpdated(bool isNight)
    {
        // isNight is traced on every call before dispatch.
        ArchLogger.LogTrace(typeof(IngameEventManager).Name, "OnDayAndNightUpdated", "{0}", isNight);

        if (OnDayAndNightUpdated != null) {
            OnDayAndNightUpdated (isNight);
        }
    }

    public event AnimationSkinHandler OnAnimationUpdate;
    /// <summary>
    /// Clip names and trigger names both travel as plain strings through AnimationSkinHandler; the
    /// two events differ only in which one is raised.
    /// </summary>
    public void AnimationUpdate(string clipName)
    {
        ArchLogger.LogTrace(typeof(IngameEventManager).Name, "OnAnimationUpdate", "{0}", clipName);

        if (OnAnimationUpdate != null) {
            OnAnimationUpdate(clipName);
        }
    }

    public event AnimationSkinHandler OnAnimationSetTrigger;
    public void AnimationSetTrigger(string triggerName)
    {
        ArchLogger.LogTrace(typeof(IngameEventManager).Name, "OnAnimationSetTrigger", "{0}", triggerName);

        if (OnAnimationSetTrigger != null) {
            OnAnimationSetTrigger(triggerName);
        }
    }

    public event NotiMsgHandler OnSendNotiMsg;
    public void SendNotiMsg(string message)
    {
        // The message is traced before dispatch, so it is logged even when no handler is
        // subscribed.
        ArchLogger.LogTrace(typeof(IngameEventManager).Name, "OnSendNotiMsg", "{0}", message);

        if (OnSendNotiMsg != null) {
            OnSendNotiMsg(message);
        }
    }
}
