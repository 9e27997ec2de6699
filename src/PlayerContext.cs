/*
 * Keeps the local player's character state on the client and forwards each change to an
 * IngameEventManager. The public constructor adopts the fieldCharacter, status effects and current
 * area from MyInfoData. Init must follow it to build the character and item skill contexts,
 * because UpdateFieldCharacter iterates the character skill list that Init creates. Update then
 * applies new server data: it compares each part against the stored fieldCharacter, raises events
 * for what changed and replaces the stored character last. Helper methods answer questions about
 * equipment, familiarity, wounds, health and stamina from the same state.
 */
using BlackSurvival.Model;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Linq;
using UnityEngine;
using System;

public class PlayerContext
{
	/// <summary>
	/// Receives every change notification; the update, add and remove methods call it without a
	/// null check.
	/// </summary>
	public		IngameEventManager			eventManager;

	public		FieldCharacter				fieldCharacter;
    public      CharacterAbility            ability;
    public      Inventory                   inventory;
    public      Equipments                  equipments;
    /// <summary>
    /// Local wound list, kept in step by AddWound and RemoveWound so the event manager hears each
    /// change once.
    /// </summary>
    public		List<WoundType>				woundTypes;
    /// <summary>
    /// Cached so that UpdateFieldCharacter raises UpdateTopFamiliarity only when the
    /// highest-familiarity weapon type changes.
    /// </summary>
    public      WeaponType                  topFamiliarityType;
	public		List<StatusEffect>			statusEffects;
	public		List<FieldStatusSet>		fieldStatusSet;
	/// <summary>
	/// Area id that CurrentfieldData and the warning-field checks resolve.
	/// </summary>
	public		int							currentFieldType;
	public		List<FieldItem>				memoryFieldItem;

    public		List<CharacterSkillContext>	characterSkillContextList;
	public		List<ItemSkillContext>		itemSkillContextList;

	public		string						lastAttackTarget;
	public		bool						observer;

	protected PlayerContext()       // Dummy코드 방식
	{
        // Creates empty objects and links them, so fieldCharacter refers to the same ability,
        // inventory and equipments as the context; eventManager and the skill lists stay null.
        fieldCharacter = new FieldCharacter();
        ability = new CharacterAbility();
        inventory = new Inventory();
        equipments = new Equipments();
        fieldCharacter.characterAbility = ability;
        fieldCharacter.inventory = inventory;
        fieldCharacter.equipments = equipments;
        memoryFieldItem = new List<FieldItem>();
		woundTypes = new List<WoundType>();
		statusEffects = new List<StatusEffect>();
		fieldStatusSet = new List<FieldStatusSet>();
    }

	public PlayerContext(IngameEventManager eventManager, MyInfoData myInfoData)
    {       
        this.eventManager = eventManager;
		fieldCharacter = myInfoData.fieldCharacter;
        ability = fieldCharacter.characterAbility;
        // A missing inventory or equipment set falls back to a new empty object held only by the
        // context; fieldCharacter's own field stays null.
        inventory = fieldCharacter.inventory != null ? fieldCharacter.inventory : new Inventory();
        equipments = fieldCharacter.equipments != null ? fieldCharacter.equipments : new Equipments();
        currentFieldType = myInfoData.fieldType;
        memoryFieldItem = new List<FieldItem>();
        woundTypes = fieldCharacter.woundTypes != null ? fieldCharacter.woundTypes : new List<WoundType>();
		topFamiliarityType = fieldCharacter.GetTopFamiliarityType();
		statusEffects = myInfoData.statusEffects;
		fieldStatusSet = myInfoData.fieldStatusSet;
		observer = myInfoData.isObserverMode;

        // announceName reads fieldCharacter, so this call has to come after fieldCharacter is
        // assigned above.
        SoundManager.Instance.GetAnnounce().ChangeVoiceCharacter(announceName);
	}

	// getter;
	public int									SkinType										{ get { return fieldCharacter.activeCharacterSkinType; } }
	/// <summary>
	/// Looked up in GameDB on every access from currentFieldType.
	/// </summary>
	public FieldTypeData						CurrentfieldData								{ get { return GameDB.fieldType.Find (currentFieldType); } }
	public string								lanternName
	{	get
		{
			LanternType lanternType = GameDB.product.FindLantern(fieldCharacter.lanternSubtype);
			// Empty string when the lantern subtype has no entry.
			return lanternType == null ? string.Empty : lanternType.texture;
		}
	}

	public string								announceName
	{	get
		{
			AnnounceGoodsType announceGoods = GameDB.product.FindAnnounce(fieldCharacter.announceSubtype);
			return announceGoods == null ? string.Empty : announceGoods.texture;
		}
	}

	/// <summary>
	/// Builds skill contexts from game data in this order: the class's CHARACTER and POTENTIAL
	/// skills, then the character's potentialSkillId, then ITEM skills found in skillStatusList.
	/// Calling it again discards all earlier contexts.
	/// </summary>
	public void Init(){
		characterSkillContextList = new List<CharacterSkillContext> ();
		itemSkillContextList = new List<ItemSkillContext>();
		int characterClass = fieldCharacter.characterClass;
		List<SkillData> skills = GameDB.character.FindSkillData(characterClass);
		foreach (SkillData skill in skills) {
			if (skill.holder == SkillHolder.CHARACTER || skill.holder == SkillHolder.POTENTIAL) {
				CharacterSkillContext ctx = AddSkillContext (skill);
				fieldCharacter.FindSkillStatus(ctx.GetSkillId(), status => ctx.Init(status));
			}
		}
		SkillData potentialSkill = GameDB.skill.Find (fieldCharacter.potentialSkillId);
		// The potential skill is added only when its id resolves in GameDB.skill.
		if (potentialSkill != null) {
			CharacterSkillContext ctx = AddSkillContext (potentialSkill);
			fieldCharacter.FindSkillStatus(ctx.GetSkillId(), status => ctx.Init(status));
		}
		foreach (SkillStatus status in fieldCharacter.skillStatusList) {
            SkillData skill = status.skillData;
            // Only ITEM-held statuses become item contexts; statuses with no skillData are
            // skipped.
            if (skill != null && skill.holder == SkillHolder.ITEM) {
				AddItemSkillContext(status);
			}
		}
	}

	public void Update(MyInfoData myInfoData)
	{
		UpdateFieldCharacter (myInfoData.fieldCharacter);
		// Cooldowns are refreshed after the character update, from the incoming skill list.
		UpdateSkillCooltime (myInfoData.fieldCharacter.skillStatusList);
	}

	public void SetCurrentFieldType(int fieldType) {
		currentFieldType = fieldType;
	}

	public bool IsInWarningField() { return Ingame.inst.game.IsWarningField (currentFieldType); }
	public bool IsReservedForeverRestriction() { return Ingame.inst.game.IsReservedForeverRestriction (currentFieldType); }

	/// <summary>
	/// The comparisons read this.fieldCharacter, the previous state, so they have to run before it
	/// is replaced near the end; assigning it earlier would hide every change.
	/// </summary>
	public void UpdateFieldCharacter (FieldCharacter fieldCharacter)
	{
		if (fieldCharacter != null) {
			if (fieldCharacter.equipments != null) { UpdateEquipments (fieldCharacter.equipments); }
			if (fieldCharacter.inventory != null) { UpdateInventory (fieldCharacter.inventory); }
			if (fieldCharacter.characterAbility != null) { UpdateCharacterAbility (fieldCharacter.characterAbility); }
			// Health status and stance events fire only when the value differs from the stored
			// character.
			if (this.fieldCharacter.characterHealthStatus != fieldCharacter.characterHealthStatus) { UpdateHealthStatus (fieldCharacter.characterHealthStatus); }
			UpdateBattleAbility (fieldCharacter.CharacterOffence, fieldCharacter.CharacterDefence);
			// Each call removes at most one wound and adds at most one. For example, stored [A, B]
			// with incoming [C, D] become [B, C] after one call and [C, D] after the next. In the
			// first loop the break also matters, because RemoveWound changes the very list being
			// enumerated.
			if (fieldCharacter.woundTypes != null) {
				foreach (var woundType in this.woundTypes) {
					if (!fieldCharacter.woundTypes.Contains (woundType)) {
						RemoveWound (woundType);
						break;
					}
				}
				foreach (var woundType in fieldCharacter.woundTypes) {
					if (!woundTypes.Contains (woundType)) {
						AddWound (woundType);
						break;
					}
				}
			}
			if (this.fieldCharacter.characterStance != fieldCharacter.characterStance) { UpdateCharacterStance (fieldCharacter.characterStance); }
			// If any remembered item is missing from the incoming list, the context's memory list
			// is replaced with the incoming one; with several missing items the same replacement
			// simply repeats.
			if (fieldCharacter != null && fieldCharacter.memoryFieldItem != null && this.fieldCharacter.memoryFieldItem != null) {
				foreach (var fieldItem in this.fieldCharacter.memoryFieldItem) {
					if (fieldCharacter.memoryFieldItem.Find(target => target.fieldItemCode == fieldItem.fieldItemCode) == null) {
						UpdateMemoryFieldItem (fieldCharacter.memoryFieldItem);
					}
				}
			}
			if (topFamiliarityType != fieldCharacter.GetTopFamiliarityType()) {
				topFamiliarityType = fieldCharacter.GetTopFamiliarityType();
				float familiarity = Ingame.inst.player.fieldCharacter.GetFamiliarity(topFamiliarityType);
				eventManager.UpdateTopFamiliarity(topFamiliarityType, familiarity);
			}
            // The equipped weapon's familiarity is pushed on every update, whether it changed or
            // not.
            UpdateFamiliarity(GetEquipFamiliarity(), GetFamiliarity(GetEquipFamiliarity()));
			this.fieldCharacter = fieldCharacter;
			lastAttackTarget = fieldCharacter.lastFightUserNickName;
		}
		// Skill contexts refresh on every call. The next line reports the health status of the
		// incoming parameter, which shadows the field.
		foreach (var context in characterSkillContextList) { context.UpdateStatus(); }
		eventManager.UpdateHealthStatus(fieldCharacter.characterHealthStatus);
	}

	public void UpdateFamiliarity(WeaponType weaponType, float value){
		fieldCharacter.SetFamilarityValue (weaponType, value);
		eventManager.UpdateEquipFamiliarity (weaponType, value);
	}

	public void UpdateInventory(Inventory inventory) {
        this.inventory = inventory;
        eventManager.UpdateInventory(inventory);
	}

	/// <summary>
	/// diff is new minus old: health 80 updated to 65 reports -15 together with the new values.
	/// </summary>
	public void UpdateCharacterHealth(float current, float max) {
		float diff = current - ability.health;
		ability.health = current;
		ability.maxHealth = max;
		eventManager.UpdateCharacterHealth(diff, ability.health, ability.maxHealth);
	}
	public void UpdateCharacterStamina(float current, float max) {
		float diff = current - ability.stamina;
		ability.stamina = current;
		ability.maxStamina = max;
		eventManager.UpdateCharacterStamina(diff, ability.stamina, ability.maxStamina);
	}
	
	/// <summary>
	/// isLevel is true only when the level rises: 3 to 4 gives true, while 4 to 4 gives false.
	/// </summary>
	public void UpdateLevelAndExp(int level, float expPercent) {
        bool isLevel = ability.level < level;
		ArchLogger.DebugHighlight ("{0} ab.level {1}, {2}", isLevel, ability.level, level);
		ability.level = level;
        eventManager.UpdateCharacterLevelAndExp(level, expPercent, isLevel);
    }

	/// <summary>
	/// Each incoming ability object is applied once, because isAlreadyUsed stops any repeat. Its
	/// values are first copied into the context's own ability, so the health and stamina diffs are
	/// measured from the previous values. Only after that is the incoming object stored on
	/// fieldCharacter.
	/// </summary>
	public void UpdateCharacterAbility(CharacterAbility ability) {
			if (ability.isAlreadyUsed) { return; }
            SetInherentMaxHealth(ability.inherentMaxHealth);
            UpdateLevelAndExp(ability.level, ability.exp);
            UpdateOffenceAndDeffence(ability.offence, ability.defence);
            UpdateCharacterHealth(ability.health, ability.maxHealth);
            UpdateCharacterStamina(ability.stamina, ability.maxStamina);
            fieldCharacter.characterAbility = ability;
            ability.isAlreadyUsed = true;
    }

    public void UpdateOffenceAndDeffence(float offence, float deffence)
    {
        ability.offence = offence;
        ability.defence = deffence;
        eventManager.UpdateCharacterOffenceAndDeffence(offence, deffence);
    }

    public float GetHealth() { return ability.health; }
    public float GeInherentMaxHealth() { return ability.inherentMaxHealth; }
    void SetInherentMaxHealth(float inherentMaxHealth) { ability.inherentMaxHealth = inherentMaxHealth; }
    public float GetMaxHealth() { return ability.maxHealth; }
    /// <summary>
    /// max is raised before health is clamped. Health 90 of 100 plus 20 ends at 100, yet the event
    /// still reports the requested 20.
    /// </summary>
    public void AddHealth(float health, float max = 0) {
        ability.health += health;
        ability.maxHealth += max;
        ability.health = Mathf.Min(ability.health, ability.maxHealth);
        eventManager.UpdateCharacterHealth(health, ability.health, ability.maxHealth);
    }

    public bool IsFullHealth()
    {
        if (ability.health >= ability.maxHealth)
            return true;
        return false;
    }

    /// <summary>
    /// Clamps stamina to the new maximum and reports a change of 0.
    /// </summary>
    public void SetStamina(float current, float max) {
        ability.stamina = current;
        ability.maxStamina = max;
        ability.stamina = Mathf.Min(ability.stamina, ability.maxStamina);
        eventManager.UpdateCharacterStamina(0f, ability.stamina, ability.maxStamina);
    }

    /// <summary>
    /// Unlike SetStamina, the result is not clamped to maxStamina.
    /// </summary>
    public void AddStamina(float stamina, float max) {
        ability.stamina += stamina;
        ability.maxStamina += max;
        eventManager.UpdateCharacterStamina(stamina, ability.stamina, ability.maxStamina);
	}

    public float GetStamina() { return ability.stamina; }
    public float GetMaxStamina() { return ability.maxStamina; }

    public void UpdateHealthStatus(HealthStatus healthStatus) {
        fieldCharacter.characterHealthStatus = healthStatus;
        eventManager.UpdateHealthStatus(healthStatus);
    }

    public void UpdateBattleAbility(float offence, float defence) {
        eventManager.UpdateBattleAbility(offence, defence);
    }

    public void UpdateMemoryFieldItem(List<FieldItem> memoryFieldItem) {
        this.memoryFieldItem = memoryFieldItem;
    }

    public void UpdateCharacterStance(CharacterStance characterStance) {
        eventManager.UpdateCharacterStance(characterStance);
    }

    // Skill
    public CharacterSkillContext AddSkillContext(SkillData skillData) {
		// Returns null with a warning when a context for this skill id already exists, so each
		// skill id has at most one character context.
		if (FindSkillContext (skillData.skillId) != null)
		{
			ArchLogger.Warning ("[PlayerContext] Duplciated specialty");
			return null;
		}
		CharacterSkillContext skillContext = CharacterSkillContextFactory.Create (skillData);
        characterSkillContextList.Add(skillContext);
        return skillContext;
    }

	public CharacterSkillContext FindSkillContext(int skillId, Action<CharacterSkillContext> callback = null) {
        CharacterSkillContext ret = this.characterSkillContextList.Find(status => status.skillData.skillId == skillId);
		// The callback runs only when a context is found.
		if (ret != null && callback != null) { callback (ret); }
        return ret;
    }

	ItemSkillContext FindItemSkillContext(int skillId) {
        return this.itemSkillContextList.Find(target => target.data.skillId == skillId);
    }

    public bool IsExistItemSkill(int SkillId)
    {
        return this.itemSkillContextList.Exists(x => x.data.skillId == SkillId);
    }

	public void AddItemSkillContext(SkillStatus skillStatus){
		SkillData data = GameDB.skill.Find (skillStatus.skillId);
		ItemSkillContext context = ItemSkillContextFactory.Create (skillStatus.skillData);
		context.Activate (skillStatus);
        itemSkillContextList.Add(context);
	}

	public void UpdateItemSkillContext(SkillStatus skillStatus){
		ItemSkillContext context = FindItemSkillContext (skillStatus.skillId);
		// Ignored when no item context exists for the id.
		if (context == null) { return; }
		context.Update (skillStatus);
	}

	public void RemoveItemSkillContext(int skillId){
		ItemSkillContext context = FindItemSkillContext (skillId);
		if (context == null) { return; }
		// Deactivates the first match, then removes every context with that id.
		context.Deactivate ();
        itemSkillContextList.RemoveAll(target => target.data.skillId == skillId);
	}

    public void RemoveEquipment(ItemType itemType) {
		ArchLogger.Log ("[PlayerContext.RemoveEquipment] {0}", itemType);
		equipments.RemoveEquipItem ((int) itemType);
        eventManager.EquipmentsUpdated(equipments);
    }

    public void UpdateEquipments(Equipments equipments) {
        // A null set is logged as an error but still stored on both the context and fieldCharacter
        // and forwarded.
        if (equipments == null) {
            ArchLogger.Error("[UpdateEquipments] Equipments is null");
        }
		this.equipments = equipments;
		fieldCharacter.equipments = this.equipments;        
		eventManager.EquipmentsUpdated(this.equipments);
    }

    public bool HasWound(WoundType woundType) { return fieldCharacter.woundTypes.Contains(woundType); }
	public float GetFamiliarity(WeaponType weaponType) { return fieldCharacter.GetFamiliarity(weaponType); }
	public FieldItem GetEquipedFieldItem(ItemType itemType) { return equipments.GetEquipItem(itemType); }
	public WeaponType GetEquipedWeaponType() {
        FieldItem equip = equipments.GetEquipItem(ItemType.WEAPON);
		// Having no weapon equipped counts as PUNCH.
		if (equip == null) {
			return WeaponType.PUNCH;
		}
		return equip.ItemData.weaponType;        
	}
	/// <summary>
	/// Resolves the familiarity type of the equipped weapon. BLADE_STAB becomes the better of BLADE
	/// and STAB, with ties going to BLADE. A bow that takes arrows, or a gun that takes bullets,
	/// counts as BLUNT while the projectile quantity is 0.
	/// </summary>
	public WeaponType GetEquipFamiliarity(){
        WeaponType weaponType = GetEquipedWeaponType();
		if (weaponType == WeaponType.BLADE_STAB) {
			return GetFamiliarity (WeaponType.BLADE) >= GetFamiliarity (WeaponType.STAB)
				? WeaponType.BLADE : WeaponType.STAB;
		}
        else if (weaponType == WeaponType.BOW
            && equipments.GetEquipItem(ItemType.WEAPON).ItemData.loadableType == LoadableType.ARROW
            && equipments.GetProjectileQuantity() == 0) {
			return WeaponType.BLUNT;
		}
        else if (weaponType == WeaponType.GUN 
            && equipments.GetEquipItem(ItemType.WEAPON).ItemData.loadableType == LoadableType.BULLET
            && equipments.GetProjectileQuantity() == 0) {
			return WeaponType.BLUNT;
		}
		return weaponType;
	}
    /// <summary>
    /// Same BLADE_STAB resolution as GetEquipFamiliarity but without the empty-ammo rule, so an
    /// empty gun stays GUN.
    /// </summary>
    public WeaponType GetEquipedWeaponCategory() {
        WeaponType weaponType = GetEquipedWeaponType();
        if (weaponType == WeaponType.BLADE_STAB)
        {
            return GetFamiliarity(WeaponType.BLADE) >= GetFamiliarity(WeaponType.STAB)
                ? WeaponType.BLADE : WeaponType.STAB;
        }
        return weaponType;
    }

    public bool IsHaveItem(ItemData itemData)
    {
        // True when the item code is either equipped or in the inventory.
        return equipments.HaveItem(itemData.code) || inventory.HaveItem(itemData.code);
    }

    public int GetEquipedItem(ItemType itemType)
    {
        // Returns the equipped item's code field, or 0 when the slot is empty.
        var item = equipments.GetEquipItem(itemType);
        if (item != null)
        {
            return item.item;
        }
        return 0;
    }

    public int GetTotalKill() { return fieldCharacter.characterKillCount; }
	public string GetWatchWord() { return fieldCharacter.userWatchword; }
	public string GetLastWord() { return fieldCharacter.userLastword; }
	public string GetMyNickname() { return fieldCharacter.userNickname; }

	public StatusEffect GetActivatedStatus(int target){
		// Returns the first effect whose skillId matches, or null when none matches or the list is
		// null.
		if (statusEffects == null) { return null; }
		if (statusEffects.Exists (x => x.skillId == target)) { return statusEffects.Find (x => x.skillId == target); }
		return null;
	}

	public void AddWound(WoundType woundType){
        // NONE and duplicates are ignored, so the event fires once per new wound.
        if (woundType == WoundType.NONE)
            return;
        if (!woundTypes.Contains (woundType)) {
			woundTypes.Add (woundType);
			eventManager.AddWound (woundType);
		}
	}
	public void RemoveWound(WoundType woundType){
        // The event fires only if the wound was present.
        if (woundTypes.Contains (woundType)) {
			woundTypes.Remove (woundType);
			eventManager.RemoveWound (woundType);
		}
	}

	void UpdateSkillCooltime(List<SkillStatus> skillList) {
		foreach (SkillStatus status in skillList) {
            // Entries with skillId 0 are skipped, and statuses without a matching character
            // context are ignored.
            if (status.skillId == 0)
                continue;
			FindSkillContext (status.skillId, ctx => ctx.RetryCooltime (status.remainCooltime));  
		}
	}
}
