/*
 * Builds and tracks the client-side state of one character skill. A factory maps each skill id to
 * a context subclass. Each context holds cooldown, duration and stack values from server
 * SkillStatus snapshots passed to Init, Update, Activate and Deactivate. The constructor
 * subscribes every context to the IngameProgress tick and to the battle events. The tick counts
 * both timers down, and when one runs out the context asks Ingame_Socket for a fresh snapshot.
 * UpdateStatus combines the running flags, the stack and the overridable CheckEnable into one
 * Status and reports changes to the event manager.
 */
using BlackSurvival.Model;

using System;


using UnityEngine;

using DG.Tweening;

public class CharacterSkillContextFactory
{
	/// <summary>
	/// Casts skillId to the Skill enum and picks the subclass that holds that skill's extra rules.
	/// Some skills share a class: ARSON and NO_EXCAVATION share one, and LEGSHOT and ROZZI_COMBAT
	/// share another. An id that matches no listed case, including one with no enum member, gets
	/// the plain base context with only the base checks.
	/// </summary>
	public static CharacterSkillContext Create (SkillData skillData)
	{
		switch ((BlackSurvival.Model.Skill)skillData.skillId) {
		case BlackSurvival.Model.Skill.DOGFIGHT:
			return new CharacterSkillContext_DogFight (skillData);
		case BlackSurvival.Model.Skill.BREAKING_BALL:
			return new CharacterSkillContext_AttractBall (skillData);
		case BlackSurvival.Model.Skill.DESPERATE_THROW:
			return new CharacterSkillContext_Throw (skillData);
		case BlackSurvival.Model.Skill.HUMAN_TORPEDO:
			return new CharacterSkillContext_OnlyWaterside (skillData);
		case BlackSurvival.Model.Skill.FISHING:
			return new CharacterSkillContext_Fishing (skillData);
		case BlackSurvival.Model.Skill.DOUBLE_SHOT:
			return new CharacterSkillContext_DoubleBarreled (skillData);
		case BlackSurvival.Model.Skill.REVENGE_PLOT:
			return new CharacterSkillContext_RevengePlay (skillData);
		case BlackSurvival.Model.Skill.ROBOT:
			return new CharacterSkillContext_ManlessRobot (skillData);
		case BlackSurvival.Model.Skill.PEACEMAKER:
			return new CharacterSkillContext_FieldMinimapPeaceZone (skillData);
		case BlackSurvival.Model.Skill.ARSON:
            case BlackSurvival.Model.Skill.NO_EXCAVATION:
			return new CharacterSkillContext_FieldMinimapPublic (skillData);
		case BlackSurvival.Model.Skill.EYE_OF_AZRAEL:
			return new CharacterSkillContext_FieldMinimap (skillData);
		case BlackSurvival.Model.Skill.LEGSHOT:
			case BlackSurvival.Model.Skill.ROZZI_COMBAT:
			return new CharacterSkillContext_MissileWeapon (skillData);
		case BlackSurvival.Model.Skill.RELEASE:
			return new CharacterSkillContext_PassiveReference (skillData);
		case BlackSurvival.Model.Skill.KEEP_PAIN:
			return new CharacterSkillContext_KeepPain (skillData);
		case BlackSurvival.Model.Skill.PROMOTION:
			return new CharacterSkillContext_Promotion (skillData);
		case BlackSurvival.Model.Skill.TIME_TRAIL:
			return new CharacterSkillContext_TimeTrail (skillData);
		case BlackSurvival.Model.Skill.HAUTE_COUTURE:
			return new CharacterSkillContext_HauteCoutue (skillData);
		case BlackSurvival.Model.Skill.HIDE_AND_SEEK: 
			return new CharacterSkillContext_OpenMapSkill (skillData);
		case BlackSurvival.Model.Skill.CLAIRVOYANCE:
			return new CharacterSkillContext_MonsterLocation (skillData);
		case BlackSurvival.Model.Skill.ADJUSTING:
			return new CharacterSkillContext_Adjusting (skillData);
		case BlackSurvival.Model.Skill.HOT_BLOODED_COMBO:
			return new CharacterSkillContext_HotBloodCombination (skillData);
		case BlackSurvival.Model.Skill.SILENT_CLEANER:
			return new CharacterSkillContext_SilentCleaner (skillData);
		case BlackSurvival.Model.Skill.FINDBULLET:
			return new CharacterSkillContext_Bullet_Refill (skillData);
		case BlackSurvival.Model.Skill.FINDARROW:
			return new CharacterSkillContext_Arrow_Refill (skillData);
		case BlackSurvival.Model.Skill.FINDBREAD:
			return new CharacterSkillContext_FindBread (skillData);
		case BlackSurvival.Model.Skill.LEE_HUAZI :
			return new CharacterSkillContext_LeeHuazi (skillData);
		default :
			return new CharacterSkillContext (skillData);
		}
	}
}

/// <summary>
/// Holds one skill's live state between server snapshots. The three protected flags, not the public
/// fields, decide which Status is shown. duration and cooltime hold the remaining time in the same
/// units as the tick value passed to Progress.
/// </summary>
public class CharacterSkillContext
{
	public readonly SkillData skillData;

	/// <summary>
	/// Set once in the constructor from CheckEnable with no target, and not recomputed afterwards.
	/// status is the value that UpdateStatus keeps current.
	/// </summary>
	public bool isEnable;
	/// <summary>
	/// Set true by Activate and false by Deactivate or when the duration runs out. UpdateStatus
	/// does not read it.
	/// </summary>
	public bool isActivate;
	public float duration;
	public float cooltime;

	/// <summary>
	/// initialDuration and initialCooltime are assigned only in Init. They are sent with the
	/// remaining time to StartSkillDuration and StartSkillCooltime.
	/// </summary>
	public float initialDuration;
	public float initialCooltime;

	/// <summary>
	/// Written only through SetStack, which also recomputes isAvailableStack and broadcasts the
	/// pair.
	/// </summary>
	public int stack;
	public int maxStack;

	/// <summary>
	/// Compared by the DogFight subclass against the current target's BattleTargetName.
	/// </summary>
	public string lastTarget;

	/// <summary>
	/// The base constructor sets this to false. Map subclasses set it to true in their own
	/// constructors, which run after the base one.
	/// </summary>
	public bool isUsingMap;

	/// <summary>
	/// 현재의 스킬 상황
	/// </summary>
	public Status status;

	/// <summary>
	/// The members are listed in a different order from the precedence UpdateStatus uses: Activate
	/// beats RemainStack, which beats Cooldown, which beats Enable.
	/// </summary>
	public enum Status
	{
		Disable,
		//사용 불가능한 상태
		Enable,
		//사용 가능한 상태
		Activate,
		//발동 중인 상태
		Cooldown,
		//쿨다운 중인 상태
		RemainStack
		//쌓인 스택 존재
	}
	public enum CurseType
	{
		NONE,
		ENEMY,
		MYSELF
	}

	/// <summary>
	/// StartCooltime and StartDuration set the first two flags. They are cleared when their
	/// countdown finishes or Deactivate runs. Every SetStack call recomputes isAvailableStack.
	/// </summary>
	protected bool isCooltimeRunning;
	protected bool isDurationRunning;
	protected bool isAvailableStack;

	/// <summary>
	/// The opponent from the last battle start. It is null outside battle. UpdateStatus passes it
	/// to CheckEnable, so rules that need a target only pass during a battle.
	/// </summary>
	BattleUserInfo currentEnemy;

	/// <summary>
	/// Being private, it forces every context through the constructor that subscribes the handlers
	/// and stores skillData.
	/// </summary>
	CharacterSkillContext()
	{
	}

	/// <summary>
	/// Hooks Progress and the battle start, update and end events, so the timers and status stay
	/// current without outside calls.
	/// </summary>
	public CharacterSkillContext(SkillData skillData)
	{
		SingletonMonoBehaviour<IngameProgress>.Instance.UpdateObservers += Progress;
		Ingame.inst.eventManager.OnStartBattle += OnStartBattle;
		Ingame.inst.eventManager.OnUpdateBattle += UpdateStatus;
		Ingame.inst.eventManager.OnEndBattle += OnEndBattle;


		this.skillData = skillData;
		// CheckEnable is virtual, so a subclass override runs here before that subclass's
		// constructor body. Fields set in that body are still at their defaults at this point.
		isEnable = CheckEnable ();

		isUsingMap = false;
	}

	/// <summary>
	/// Copies a full server snapshot. duration comes from UpdateStack just above, and a remaining
	/// duration takes precedence over a cooldown. Example: with remainDuration 5 and remainCooltime
	/// 30, only the duration countdown starts. cooltime holds 30, but isCooltimeRunning stays false
	/// until the duration ends and the server is asked again.
	/// </summary>
	public void Init(BlackSurvival.Model.SkillStatus skillStatus)
	{
		isActivate = skillStatus.isActivated;
		UpdateStack (skillStatus);
		lastTarget = skillStatus.lastTarget;
		cooltime = skillStatus.remainCooltime;

		initialDuration = skillStatus.initialDuration;
		initialCooltime = skillStatus.initialCoolTime;

		if (duration > 0) {
			StartDuration (stack, duration);
		} else if (cooltime > 0)
			StartCooltime (cooltime);

		UpdateStatus ();
	}

	/// <summary>
	/// Overwrites duration without starting or stopping its countdown. Progress only decrements it
	/// while isDurationRunning is set.
	/// </summary>
	protected void UpdateStack(BlackSurvival.Model.SkillStatus skillStatus)
	{
		SetStack (skillStatus.stackCount, skillStatus.maxStack);
		duration = skillStatus.remainDuration;
	}

	public int GetSkillId()
	{
		return skillData.skillId;
	}

	public SkillActivateType GetActivateType()
	{
		return skillData.skillActivateType;
	}
	/// <summary>
	/// Refreshes the stack, the remaining duration and the last target, then recomputes status. The
	/// cooldown is left as it is.
	/// </summary>
	public void Update(BlackSurvival.Model.SkillStatus skillStatus)
	{
		ArchLogger.Debug ("[CharacterSkillContext] updated: {0}, count: {1}, target: {2}", GetSkillName (), skillStatus.stackCount, skillStatus.lastTarget);

		UpdateStack (skillStatus);
		SetLastTarget (skillStatus.lastTarget);

		UpdateStatus ();
	}

	/// <summary>
	/// Does nothing while a cooldown is already running, so it cannot restart or shorten one. A
	/// zero or negative value is also ignored.
	/// </summary>
	public void RetryCooltime(float cooltime)
	{
		if (isCooltimeRunning == true)
			return;

		if (cooltime > 0)
			StartCooltime (cooltime);
	}

	/// <summary>
	/// Both battle handlers only swap the enemy and recompute status, so target-dependent rules are
	/// re-evaluated at the battle edges.
	/// </summary>
	private void OnStartBattle(BattleMode battleMode, BattleUserInfo enemyInfo) {
		currentEnemy = enemyInfo;
		UpdateStatus ();
	}

	private void OnEndBattle(BattleMode battleMode, BattleUserInfo enemyInfo) {
		currentEnemy = null;
		UpdateStatus ();
	}

	/// <summary>
	/// Picks the first condition that holds, in this order: duration running, partial charge stack,
	/// cooldown running, then CheckEnable. Example: a charge skill at stack 1 of 3 that is cooling
	/// down reports RemainStack, not Cooldown.
	/// </summary>
	public void UpdateStatus()
	{
		Status newStatus = Status.Disable;
		if (isDurationRunning)
			newStatus = Status.Activate;
		else if (isAvailableStack)
			newStatus = Status.RemainStack;
		else if (isCooltimeRunning)
			newStatus = Status.Cooldown;
		else if (CheckEnable (currentEnemy))
			newStatus = Status.Enable;

		// RemainStack is always re-sent, so stack changes that keep the same status still reach
		// listeners. Other statuses are sent only when they change.
		if (status != newStatus || newStatus == Status.RemainStack)
		{
			status = newStatus;
			Ingame.inst.eventManager.UpdateSkillStatus(this);
		}
	}

	protected void ChangeSkillButton(string name, string icon)
	{
		Ingame.inst.eventManager.ChangeSkillButton(skillData, name, icon);
	}

	/// <summary>
	/// isAvailableStack is true only for the CHARGE stack type with a partial stack, 0 &lt; stack
	/// &lt; maxStack. Example: 2 of 3 gives true, while 3 of 3, 0 of 3 and any maxStack of 0 give
	/// false. The stack event is sent on every call, even if nothing changed.
	/// </summary>
	private void SetStack(int stack, int maxStack)
	{
		this.stack = stack;
		this.maxStack = maxStack;

		if (stack > 0 && stack < maxStack && maxStack > 0 && skillData.stackType == StackType.CHARGE) {
			isAvailableStack = true;
		} else
			isAvailableStack = false;

		Ingame.inst.eventManager.UpdateSkillStack(skillData, stack, maxStack);
	}

	private void SetLastTarget(string lastTarget)
	{
		this.lastTarget = lastTarget;
	}

	/// <summary>
	/// The stackCount from the snapshot is only forwarded to the duration event. stack and maxStack
	/// are not updated here.
	/// </summary>
	public void Activate(BlackSurvival.Model.SkillStatus skillStatus)
	{
		ArchLogger.Debug ("[SkillActivate] {0} duration: {1}", skillData.GetName (), skillStatus.remainDuration);

		isActivate = true;

		if (skillStatus.remainDuration > 0)
			StartDuration (skillStatus.stackCount, skillStatus.remainDuration);
		else // 스킬이 발동되었지만 지속시간은 0이므로 즉각 비활성화
			Deactivate (skillStatus);
	}

	/// <summary>
	/// When no cooldown remains, the else branch calls UpdateStatus itself, because only
	/// StartCooltime would otherwise do so.
	/// </summary>
	public void Deactivate(BlackSurvival.Model.SkillStatus skillStatus)
	{
		ArchLogger.Debug ("[SkillDeactivate] {0} cooltime: {1}", skillData.GetName (), skillStatus.remainCooltime);

		isActivate = false;

		if (isDurationRunning)
		{
			isDurationRunning = false;
			duration = 0;
		}

		if (skillStatus.remainCooltime > 0)
			StartCooltime (skillStatus.remainCooltime);
		else
		{
			isCooltimeRunning = false;
			cooltime = 0;
			UpdateStatus();
		}
	}

	/// <summary>
	/// Replaces any cooldown that is already running. The current stack values are sent along with
	/// the event.
	/// </summary>
	private void StartCooltime(float cooltime)
	{
		ArchLogger.Debug ("[SkillStartCooltime] {0}: {1}", skillData.GetName (), cooltime);

		this.cooltime = cooltime;
		isCooltimeRunning = true;

		Ingame.inst.eventManager.StartSkillCooltime (skillData, cooltime, initialCooltime, stack, maxStack);

		UpdateStatus ();
	}

	/// <summary>
	/// The cooldown is handled before the duration within one tick. Each counter is clamped to 0
	/// and its finish handler fires once, because that handler clears the running flag. Example:
	/// cooltime 0.3 with tick 0.5 gives -0.2, which is clamped to 0 before OnFinishCooltime runs.
	/// The leftover 0.2 is discarded.
	/// </summary>
	void Progress(float tick)
	{
		if (isCooltimeRunning && cooltime > 0)
		{
			cooltime -= tick;
			if (cooltime <= 0)
			{
				cooltime = 0;
				OnFinishCooltime ();
			}
		}

		if (isDurationRunning && duration > 0)
		{
			duration -= tick;
			if (duration <= 0)
			{
				duration = 0;
				OnFinishDuration ();
			}
		}
	}


	/// <summary>
	/// Clears the cooldown locally, then asks the server for the skill's status. If the reply still
	/// reports remaining cooldown, the countdown restarts with the server's value. It is virtual so
	/// a subclass can handle the reply differently.
	/// </summary>
	public virtual void OnFinishCooltime()
	{
		isCooltimeRunning = false;
		ArchLogger.Debug ("OnFinishCooltime");
		cooltime = 0;

		Ingame_Socket.Instance.FinishSkillDuration(skillData.skillId, delegate(BlackSurvival.Model.SkillStatus skillStatus) {
			UpdateStack(skillStatus);
			if(skillStatus.remainCooltime > 0f)
				StartCooltime(skillStatus.remainCooltime);
			UpdateStatus();
		});

	}


	private void StartDuration(int stack, float duration)
	{
		this.duration = duration;
		isDurationRunning = true;

		Ingame.inst.eventManager.StartSkillDuration (skillData, stack, duration, initialDuration);

		UpdateStatus ();
	}

	/// <summary>
	/// Ends the active phase locally. The server's reply then sets the stack and starts whatever
	/// cooldown it reports.
	/// </summary>
	private void OnFinishDuration()
	{
		ArchLogger.Debug ("OnFinishDuration");

		isActivate = false;
		isDurationRunning = false;
		duration = 0;

		Ingame_Socket.Instance.FinishSkillDuration(skillData.skillId, delegate(BlackSurvival.Model.SkillStatus skillStatus) {
			UpdateStack(skillStatus);
			if(skillStatus.remainCooltime > 0f)
				StartCooltime(skillStatus.remainCooltime);
			UpdateStatus();
		});
	}
		
	/// <summary>
	/// Shared rules that most overrides call first. The POWCAMP field blocks every skill. A
	/// PlayerTarget skill is blocked against a monster, but a null target passes that check. Either
	/// running countdown blocks the skill.
	/// </summary>
	public virtual bool CheckEnable(BattleUserInfo attackTarget = null)
	{
		FieldType currentFieldType = (FieldType)Ingame.inst.player.currentFieldType;
		if (currentFieldType == FieldType.POWCAMP)
			return false;
		if (skillData.PlayerTarget && attackTarget != null && attackTarget.isMonster)
			return false;
		if (isDurationRunning || isCooltimeRunning)
			return false;

		return true;
	}

	public virtual string GetNotiName()
    {
		return skillData.GetName();
    }

	public virtual string GetSkillName()
	{
		return skillData.GetName();
	}

	public virtual string GetSkillIcon()
	{
		return skillData.GetIconSprite();
	}
	/// <summary>
	/// Overridden where one button stands for two skills, so the caller gets the id of the one
	/// currently in use.
	/// </summary>
	public virtual int GetActivatedSkillId()
    {
		return skillData.skillId;
    }

	/// <summary>
	/// None means no map marker. Map-related subclasses return the kind of location they reveal.
	/// </summary>
	public virtual VarietyLocation GetVarietyLocation()
    {
		return VarietyLocation.None;
    }


	public string GetEffectSkillName()
	{
		return skillData.GetCaseByCaseName ();
	}

	public virtual bool IsSpecialSound()
	{
		return false;
	}
}

public class CharacterSkillContext_AttractBall : CharacterSkillContext
{
	public CharacterSkillContext_AttractBall(SkillData skillData): base(skillData)
	{
	}

	/// <summary>
	/// Usable only with a THROW weapon equipped, on top of the base rules.
	/// </summary>
	public override bool CheckEnable (BattleUserInfo attackTarget)
	{
		if (base.CheckEnable (attackTarget) == false)
			return false;

		if (Ingame.inst.player.GetEquipedWeaponType () != WeaponType.THROW)
			return false;

		return true;
	}
}

public class CharacterSkillContext_DogFight : CharacterSkillContext
{
	public CharacterSkillContext_DogFight(SkillData skillData): base(skillData)
	{
	}

	/// <summary>
	/// Needs a target whose BattleTargetName differs from the server-reported lastTarget. Example:
	/// if lastTarget is "A", attacking "A" again returns false, while "B" passes.
	/// </summary>
	public override bool CheckEnable (BattleUserInfo attackTarget)
	{
		if (base.CheckEnable (attackTarget) == false)
			return false;
		if (attackTarget == null)
			return false;

		if (lastTarget == attackTarget.BattleTargetName ())
			return false;

		return true;
	}
}

public class CharacterSkillContext_Throw : CharacterSkillContext
{
	public CharacterSkillContext_Throw(SkillData skillData): base(skillData)
	{
	}

	/// <summary>
	/// Needs an equipped weapon that is not of the THROW type. Having no weapon also fails.
	/// </summary>
	public override bool CheckEnable (BattleUserInfo attackTarget)
	{
		if (base.CheckEnable (attackTarget) == false)
			return false;

		FieldItem item = Ingame.inst.player.GetEquipedFieldItem (ItemType.WEAPON);
		if (item == null || item.ItemData.weaponType == WeaponType.THROW)
			return false;

		return true;
	}
}

public class CharacterSkillContext_OnlyWaterside : CharacterSkillContext
{
	public CharacterSkillContext_OnlyWaterside(SkillData skillData): base(skillData)
	{
	}

	/// <summary>
	/// Passes only on the four listed field types.
	/// </summary>
	public override bool CheckEnable (BattleUserInfo attackTarget)
	{
		if (base.CheckEnable (attackTarget) == false)
			return false;

		FieldType currentFieldType = (FieldType)Ingame.inst.player.currentFieldType;
		switch (currentFieldType)
		{
		case FieldType.SANDY_BEACH:
		case FieldType.LIGHTHOUSE:
		case FieldType.HARBOR:
		case FieldType.POND:
			return true;
		default:
			return false;
		}
	}
}
public class CharacterSkillContext_Fishing : CharacterSkillContext
{
	public CharacterSkillContext_Fishing(SkillData skillData): base(skillData)
	{
	}

	/// <summary>
	/// Needs at least one empty inventory slot and one of the same four field types used by
	/// OnlyWaterside.
	/// </summary>
	public override bool CheckEnable (BattleUserInfo attackTarget)
	{
		if (base.CheckEnable (attackTarget) == false)
			return false;

		if (Ingame.inst.player.inventory.hasEmptyInven () == false)
			return false;

		FieldType currentFieldType = (FieldType)Ingame.inst.player.currentFieldType;
		switch (currentFieldType)
		{
		case FieldType.SANDY_BEACH:
		case FieldType.LIGHTHOUSE:
		case FieldType.HARBOR:
		case FieldType.POND:
			return true;
		default:
			return false;
		}
	}
}

public class CharacterSkillContext_DoubleBarreled : CharacterSkillContext
{
	public CharacterSkillContext_DoubleBarreled(SkillData skillData): base(skillData)
	{
	}

	/// <summary>
	/// With a gun whose item is not a magazine item, ammo is not checked. Otherwise the gun needs
	/// at least 2 projectiles. Example: a magazine gun with 1 round returns false, and with 2 it
	/// returns true.
	/// </summary>
	public override bool CheckEnable (BattleUserInfo attackTarget)
	{
		if (base.CheckEnable (attackTarget) == false)
			return false;

		if (Ingame.inst.player.GetEquipedWeaponType () == WeaponType.GUN &&
			Ingame.inst.player.GetEquipedFieldItem (ItemType.WEAPON) != null &&
			Ingame.inst.player.GetEquipedFieldItem (ItemType.WEAPON).ItemData.IsMagazineItem () == false)
			return true;

		if (Ingame.inst.player.GetEquipedWeaponType () == WeaponType.GUN && Ingame.inst.player.equipments.GetProjectileQuantity () >= 2)
			return true;

		return false;
	}
}

public class CharacterSkillContext_MissileWeapon : CharacterSkillContext
{
	public CharacterSkillContext_MissileWeapon(SkillData skillData): base(skillData)
	{
	}

	/// <summary>
	/// Passes for a non-magazine gun, a gun or bow with at least one projectile, or any THROW
	/// weapon. Every other weapon type fails.
	/// </summary>
	public override bool CheckEnable (BattleUserInfo attackTarget)
	{
		if (base.CheckEnable (attackTarget) == false)
			return false;

		if (Ingame.inst.player.GetEquipedWeaponType () == WeaponType.GUN && 
			Ingame.inst.player.GetEquipedFieldItem (ItemType.WEAPON) != null &&
			Ingame.inst.player.GetEquipedFieldItem (ItemType.WEAPON).ItemData.IsMagazineItem () == false)
			return true;

		if (Ingame.inst.player.GetEquipedWeaponType () == WeaponType.GUN && Ingame.inst.player.equipments.GetProjectileQuantity () > 0)
			return true;

		if (Ingame.inst.player.GetEquipedWeaponType () == WeaponType.BOW && Ingame.inst.player.equipments.GetProjectileQuantity () > 0)
			return true;

		if (Ingame.inst.player.GetEquipedWeaponType () == WeaponType.THROW)
			return true;

		return false;
	}
}

public class CharacterSkillContext_RevengePlay : CharacterSkillContext
{
	public CharacterSkillContext_RevengePlay(SkillData skillData): base(skillData)
	{
	}

	/// <summary>
	/// Needs a target whose nickname equals the player's lastAttackTarget.
	/// </summary>
	public override bool CheckEnable (BattleUserInfo attackTarget)
	{
		if (base.CheckEnable (attackTarget) == false)
			return false;

		if (attackTarget == null)
			return false;

		ArchLogger.Debug (Ingame.inst.player.lastAttackTarget);
		return Ingame.inst.player.lastAttackTarget == attackTarget.nickname;
	}
}

public class CharacterSkillContext_ManlessRobot : CharacterSkillContext
{
	/// <summary>
	/// Looked up by fixed ids when the object is built. They supply the icon and id for each of the
	/// two button states.
	/// </summary>
	SkillData install = GameDB.skill.Find (2012);
	SkillData use = GameDB.skill.Find (2013);

	/// <summary>
	/// The button state last pushed to the UI, used to detect weapon switches inside CheckEnable.
	/// </summary>
	bool previousInstallationState;

	public CharacterSkillContext_ManlessRobot(SkillData skillData): base(skillData)
	{
		previousInstallationState = IsInstallationState ();
	}

	/// <summary>
	/// Any weapon switch since the last check renames and re-icons the button once, then flips the
	/// cached state. With a gun, the skill is enabled while stack &lt; maxStack. Without one, it is
	/// enabled while stack &gt; 0. Example: with maxStack 2 and stack 2, holding a gun returns
	/// false, and putting the gun away returns true.
	/// </summary>
	public override bool CheckEnable (BattleUserInfo attackTarget)
	{
		if (previousInstallationState != IsInstallationState ())
		{
			ChangeSkillButton (GetSkillName (), GetSkillIcon ());
			previousInstallationState = !previousInstallationState;
		}

		if (base.CheckEnable (attackTarget) == false)
			return false;

		if (Ingame.inst.player.GetEquipedWeaponType () == WeaponType.GUN && stack < maxStack)
			return true;

		if (Ingame.inst.player.GetEquipedWeaponType () != WeaponType.GUN && stack > 0)
			return true;

		return false;
	}

	bool IsInstallationState()
	{
		return Ingame.inst.player.GetEquipedWeaponType () == WeaponType.GUN;
	}

	/// <summary>
	/// Returns one of two localized names, chosen by whether a gun is equipped.
	/// </summary>
	public override string GetSkillName ()
	{
		return IsInstallationState () ? LocalizationDB.Dynamic ("무인로봇 설치") : LocalizationDB.Dynamic ("무인로봇 폭파");
	}

	public override string GetSkillIcon ()
	{
		return IsInstallationState () ? install.GetIconSprite () : use.GetIconSprite () ;
	}

	public override int GetActivatedSkillId ()
	{
		return IsInstallationState () ? install.skillId : use.skillId; 
	}

	public override VarietyLocation GetVarietyLocation()
	{
		return VarietyLocation.InstalledRobot;
	}

	/// <summary>
	/// True in the state where no gun is equipped.
	/// </summary>
	public override bool IsSpecialSound()
	{
		return IsInstallationState() == false;
	}
}

public class CharacterSkillContext_TimeTrail : CharacterSkillContext
{
	public CharacterSkillContext_TimeTrail(SkillData skillData): base(skillData)
	{
	}

	/// <summary>
	/// Passes null to the base check, so the monster-target rule never applies. The current field's
	/// trailStatus must still be BEFORE_USING.
	/// </summary>
	public override bool CheckEnable (BattleUserInfo attackTarget)
	{
		if (base.CheckEnable (null) == false)
			return false;

		if (Ingame.inst.game.GetCurrentFieldData ().trailStatus != TrailStatus.BEFORE_USING)
			return false;

		return true;
	}

	public override VarietyLocation GetVarietyLocation()
	{
		return VarietyLocation.TimeTrail;
	}
}
public class CharacterSkillContext_FieldMinimap : CharacterSkillContext
{
	/// <summary>
	/// Reveals corpse locations on the map.
	/// </summary>
	public CharacterSkillContext_FieldMinimap(SkillData skillData) : base (skillData)
	{
		isUsingMap = true;
	}

	public override VarietyLocation GetVarietyLocation()
    {
		return VarietyLocation.Corpse;
    }
}

public class CharacterSkillContext_FieldMinimapPeaceZone : CharacterSkillContext
{
	//평화의 사도

	public CharacterSkillContext_FieldMinimapPeaceZone(SkillData skillData) : base (skillData)
	{

	}

	/// <summary>
	/// Decided by the field alone: POWCAMP and LABORATORY fail, and every other field passes. A
	/// running duration or cooldown still shows, because UpdateStatus checks those flags before it
	/// calls this.
	/// </summary>
	public override bool CheckEnable (BattleUserInfo attackTarget)
	{
		FieldType currentFieldType = (FieldType)Ingame.inst.player.currentFieldType;
		switch (currentFieldType)
		{
		case FieldType.POWCAMP:
		case FieldType.LABORATORY:
			return false;
		default :
			return true;
		}
	}

	public override VarietyLocation GetVarietyLocation()
	{
		return VarietyLocation.PublicMark;
	}
}
public class CharacterSkillContext_HauteCoutue : CharacterSkillContext
{
	/// <summary>
	/// Inventory item code that must be held for the skill to be usable.
	/// </summary>
	const int febric_code = 51011;
	public CharacterSkillContext_HauteCoutue (SkillData skillData) : base (skillData)
	{
	}

	/// <summary>
	/// If the context found by FindSkillContext exists, its stack must be above 0. A chest
	/// protector must be equipped and the item febric_code must be in the inventory. Only these
	/// conditions are checked.
	/// </summary>
	public override bool CheckEnable (BattleUserInfo attackTarget)
	{
		if(GetPatternCollectContext () != null && GetPatternCollectContext ().stack <= 0)
			return false;

		if (Ingame.inst.player.equipments.GetEquipItem (ItemType.CHEST_PROTECTOR) == null)
			return false;

		return Ingame.inst.player.inventory.HaveItem (febric_code);
	}

	CharacterSkillContext GetPatternCollectContext()
	{
		return Ingame.inst.player.FindSkillContext (3021);
	}
}

/// <summary>
/// Shows the PublicMark marker with no extra usage rule.
/// </summary>
public class CharacterSkillContext_FieldMinimapPublic : CharacterSkillContext
{
	//방화, 무장해제 황야지대 지도 가시화
	public CharacterSkillContext_FieldMinimapPublic (SkillData skillData) : base (skillData)
	{

	}

	public override VarietyLocation GetVarietyLocation()
	{
		return VarietyLocation.PublicMark;
	}
}
public class CharacterSkillContext_PassiveReference : CharacterSkillContext
{
	public CharacterSkillContext_PassiveReference(SkillData skillData): base(skillData)
	{
	}

	/// <summary>
	/// Blocked when the context found under the looked-up id exists and its stack is 0 or less. If
	/// that context is absent, this check does not apply.
	/// </summary>
	public override bool CheckEnable (BattleUserInfo attackTarget)
	{
		if (GetKeepPainContext () != null
			&& GetKeepPainContext ().stack <= 0)
			return false;

		if (base.CheckEnable (attackTarget) == false)
			return false;

		return true;
	}

	CharacterSkillContext GetKeepPainContext()
	{
		return Ingame.inst.player.FindSkillContext (1023);
	}
}

public class CharacterSkillContext_KeepPain : CharacterSkillContext
{
	public CharacterSkillContext_KeepPain(SkillData skillData): base(skillData)
	{
	}

	/// <summary>
	/// Refreshes the other context's status whenever this one is checked. That keeps the other
	/// button in step with changes here, since its own CheckEnable reads stack from a linked
	/// context.
	/// </summary>
	public override bool CheckEnable (BattleUserInfo attackTarget)
	{
		if (GetReleaseContext () != null)
			GetReleaseContext ().UpdateStatus ();

		if (base.CheckEnable (attackTarget) == false)
			return false;

		return true;
	}

	CharacterSkillContext GetReleaseContext()
	{
		return Ingame.inst.player.FindSkillContext (2016);
	}
}

public class CharacterSkillContext_Promotion : CharacterSkillContext
{
	public CharacterSkillContext_Promotion(SkillData skillData): base(skillData)
	{
	}

	/// <summary>
	/// Usable only with a full stack. Example: 3 of 3 passes, 2 of 3 fails, and a maxStack of 0
	/// always fails.
	/// </summary>
	public override bool CheckEnable (BattleUserInfo attackTarget)
	{
		if (maxStack <= 0)
			return false;
		if (stack < maxStack)
			return false;

		if (base.CheckEnable (attackTarget) == false)
			return false;

		return true;
	}
}

public class CharacterSkillContext_OpenMapSkill : CharacterSkillContext
{
	//숨바꼭질
	public CharacterSkillContext_OpenMapSkill(SkillData skillData):base(skillData)
	{
		isUsingMap = true;
	}
}

public class CharacterSkillContext_MonsterLocation : CharacterSkillContext
{
	public CharacterSkillContext_MonsterLocation(SkillData skillData): base(skillData)
	{
		isUsingMap = true;
	}


	/// <summary>
	/// Needs at least 20 stamina before the base rules are checked.
	/// </summary>
	public override bool CheckEnable (BattleUserInfo attackTarget)
    {
		//스태미나 체크
		if (Ingame.inst.player.ability.stamina < 20)
			return false;

		if (base.CheckEnable (attackTarget) == false)
			return false;

		return true;
    }

	public override VarietyLocation GetVarietyLocation()
    {
		return VarietyLocation.Monster;
    }
}
public class CharacterSkillContext_Adjusting : CharacterSkillContext
{
	public CharacterSkillContext_Adjusting(SkillData skillData) : base(skillData)
    {

    }

	/// <summary>
	/// Needs health at its maximum.
	/// </summary>
	public override bool CheckEnable(BattleUserInfo attackTarget)
    {
		//Full hp
		if (Ingame.inst.player.ability.health < Ingame.inst.player.ability.maxHealth)
			return false;

		if (base.CheckEnable(attackTarget) == false)
			return false;


		return true;
	}

}
public class CharacterSkillContext_HotBloodCombination : CharacterSkillContext
{
	public CharacterSkillContext_HotBloodCombination(SkillData skillData) : base(skillData)
    {

    }

	public override bool CheckEnable(BattleUserInfo attackTarget)
    {
		//남은 스택
		if (IsAvailableBloodWillStack() == false)
			return false;

		if (base.CheckEnable(attackTarget) == false)
			return false;

		return true;
	}
	/// <summary>
	/// Returns false when the PanelStatusIcon instance is missing. Otherwise it asks that instance
	/// whether the given status id has a stack available.
	/// </summary>
	private bool IsAvailableBloodWillStack()
    {
		//비활성화되어있으면 끝
		if (MonoBehaviourInstance<PanelStatusIcon>.inst == null)
			return false;

		return MonoBehaviourInstance<PanelStatusIcon>.inst.IsAvailableStack(13002);
	}

}

public class CharacterSkillContext_SilentCleaner : CharacterSkillContext
{
	public CharacterSkillContext_SilentCleaner (SkillData skillData) : base (skillData)
	{
		
	}

	/// <summary>
	/// Same as the base handler, except the server reply never restarts a cooldown. It only
	/// refreshes the stack and status.
	/// </summary>
	public override void OnFinishCooltime()
	{
		isCooltimeRunning = false;
		ArchLogger.Debug ("OnFinishCooltime");
		cooltime = 0;

		Ingame_Socket.Instance.FinishSkillDuration(skillData.skillId, delegate(BlackSurvival.Model.SkillStatus skillStatus) {
			UpdateStack(skillStatus);
			UpdateStatus();
		});
	}
}

public class CharacterSkillContext_Arrow_Refill : CharacterSkillContext
{
	public CharacterSkillContext_Arrow_Refill (SkillData skillData) : base (skillData)
	{

	}

	/// <summary>
	/// Needs a bow or an arrow-type trinket. It sums the loaded quantity and the capacity of the
	/// arrow trinket and of the bow, counting either one as 0 when it does not apply. Example: a
	/// bow at 10/20 plus a trinket at 5/10 gives 15 &lt; 30, so the check passes. At 30/30 it
	/// fails.
	/// </summary>
	public override bool CheckEnable (BattleUserInfo attackTarget)
	{
		FieldItem trink = Ingame.inst.player.GetEquipedFieldItem(ItemType.TRINKET);

		if (Ingame.inst.player.GetEquipedWeaponType () != WeaponType.BOW) {
			if (trink == null || trink.ItemData.loadableType != LoadableType.ARROW) {
				return false;
			}
		}

		FieldItem wp = Ingame.inst.player.GetEquipedFieldItem(ItemType.WEAPON);
		int total = (trink == null || trink.ItemData.loadableType != LoadableType.ARROW ? 0 : trink.loadingQuantity) + (wp == null || Ingame.inst.player.GetEquipedWeaponType () != WeaponType.BOW ? 0 : wp.loadingQuantity);
		int totalCapacity = (trink == null || trink.ItemData.loadableType != LoadableType.ARROW ? 0 : trink.ItemData.loadingCapacity) + (wp == null || Ingame.inst.player.GetEquipedWeaponType () != WeaponType.BOW ? 0 : wp.ItemData.loadingCapacity);

		if (total >= totalCapacity) {
			return false;
		}

		if (base.CheckEnable (attackTarget) == false)
			return false;

		return true;
	}
}

public class CharacterSkillContext_Bullet_Refill : CharacterSkillContext_FindItem
{
	public CharacterSkillContext_Bullet_Refill (SkillData skillData) : base (skillData)
	{
	}

	public override int GetFindItem ()
	{
		return 53012;
	}

	/// <summary>
	/// Works like the arrow check but with guns and bullet trinkets. Example: a gun at 3/6 with no
	/// trinket gives 3 &lt; 6. The final base call goes to CharacterSkillContext_FindItem, so its
	/// full-inventory rule also applies.
	/// </summary>
	public override bool CheckEnable (BattleUserInfo attackTarget)
	{
		FieldItem trink = Ingame.inst.player.GetEquipedFieldItem(ItemType.TRINKET);

		if (Ingame.inst.player.GetEquipedWeaponType () != WeaponType.GUN) {
			if (trink == null || trink.ItemData.loadableType != LoadableType.BULLET) {
				return false;
			}
		}

		FieldItem wp = Ingame.inst.player.GetEquipedFieldItem(ItemType.WEAPON);

		CharacterSkillContext skillContext = Ingame.inst.player.FindSkillContext (5075);

		int total = (trink == null || trink.ItemData.loadableType != LoadableType.BULLET ? 0 : trink.loadingQuantity) + (wp == null || Ingame.inst.player.GetEquipedWeaponType () != WeaponType.GUN ? 0 : wp.loadingQuantity);
		int totalCapacity = (trink == null || trink.ItemData.loadableType != LoadableType.BULLET ? 0 : trink.ItemData.loadingCapacity) + (wp == null || Ingame.inst.player.GetEquipedWeaponType () != WeaponType.GUN ? 0 : wp.ItemData.loadingCapacity);


		if (total >= totalCapacity) {
			return false;
		}

		if (base.CheckEnable (attackTarget) == false)
			return false;

		return true;
	}
}

public class CharacterSkillContext_FindItem : CharacterSkillContext
{
	public CharacterSkillContext_FindItem (SkillData skillData) : base (skillData)
	{
	}

	/// <summary>
	/// The inventory item code to look for. Subclasses return their own code.
	/// </summary>
	public virtual int GetFindItem()
	{
		return 0;
	}

	/// <summary>
	/// With a full inventory, the result depends only on already holding the item and on
	/// FindAvailableItem returning one. The field and countdown rules are not checked on that path.
	/// With space free, only the base rules apply.
	/// </summary>
	public override bool CheckEnable (BattleUserInfo attackTarget = null)
	{
		if (Ingame.inst.player.inventory.hasEmptyInven () == false) {
			ItemData itemData = GameDB.item.Find (GetFindItem ());
			if (itemData == null) {
				return false;
			}

			if (Ingame.inst.player.inventory.HaveItem (itemData.code)) {
				FieldItem item = Ingame.inst.player.inventory.FindAvailableItem(itemData.code);
				if (item != null) {
					return true;
				}
			}

			return false;
		}

		if (base.CheckEnable (attackTarget) == false)
			return false;

		return true;
	}
}

public class CharacterSkillContext_FindBread : CharacterSkillContext_FindItem
{
	public CharacterSkillContext_FindBread (SkillData skillData) : base (skillData)
    {
    }


	public override int GetFindItem ()
    {
		return 31007;
    }
}

public class CharacterSkillContext_LeeHuazi : CharacterSkillContext_FindItem
{
	public CharacterSkillContext_LeeHuazi (SkillData skillData) : base (skillData)
    {
    }

	public override int GetFindItem ()
    {
		return 32014;
    }
}
