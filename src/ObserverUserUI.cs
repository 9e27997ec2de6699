/*
 * Detailed panel for the one player the observer follows. OnInit subscribes to the observer's
 * update, animation and death events, and _OnDestroy removes them. UpdateUI reads the current
 * target from Ingame.inst.observer.targetPlayerInfo each time it runs. It compares the shown name
 * with the new nickname to detect a change of target, the shown level text to detect a level-up,
 * and the cached field type to detect a move. In each case it ends any observed battle and
 * refreshes the portrait, background and sounds as needed. A death greys the portrait, closes the
 * casting, item and corpse views and shows the dead mark.
 */
using System.Collections;
using BlackSurvival.Model;
using UnityEngine;

public class ObserverUserUI : Ingame_Panel<ObserverUserUI> {
    #region Components
    public UILabel user_name;
    public UILabel user_level;
    public UILabel user_mastery;
    public UILabel user_offence;
    public UILabel user_defence;
    public UILabel user_health;
    public UILabel user_stamina;
    public UILabel current_place;
    public UILabel current_time;
    public SkinRenderer user_character_tex;

    public UserEquip[] equipmentTexs;

    public UITexture[] itemList;
    public UILabel[] itemLabels;

    public UIProgressBar expBar;

    public UIProgressBar healthBar;

    public UIProgressBar staminaBar;

    public GameObject weaponBrokenMark;

    public TweenAlpha ui_tween;

    /// <summary>
    /// Field type last shown. When UpdateUI sees a different one it runs the move effect and the
    /// background change. It starts at 0.
    /// </summary>
    int currentFieldtype;

	public GameObject sirenObject;
	public GameObject levelup_eff;
    public GameObject dead_mark;

    public GameObject inventory;

    public UISprite stance;
    #endregion

    #region Methods
    /// <summary>
    /// The panel is made closable at awake; OnOpen switches it to Static.
    /// </summary>
    protected override void _Awake() {
		SetOption(Options.Closable);
	}

	protected override void OnInit() {
		Ingame.inst.observer.OnUpdated += UpdateUI;
		Ingame.inst.observer.OnAnimateUpdate += PlayMotion;
		Ingame.inst.observer.OnDeadTarget += Dead;
	}

	/// <summary>
	/// Releases the equipment and item textures on close. UpdateUI fills them again on the next
	/// open.
	/// </summary>
	protected override void OnClose() {
		for (int i = 0; i < equipmentTexs.Length; i++)
			equipmentTexs[i].Clear();

		for (int k = 0; k < itemList.Length; k++)
			itemList[k].mainTexture = null;
	}


    /// <summary>
    /// Ingame.inst may already be gone during teardown, so the handlers are removed only when it
    /// still exists.
    /// </summary>
    protected override void _OnDestroy() {
		if (Ingame.inst != null) {
			Ingame.inst.observer.OnUpdated -= UpdateUI;
			Ingame.inst.observer.OnAnimateUpdate -= PlayMotion;
			Ingame.inst.observer.OnDeadTarget -= Dead;
		}
	}

    /// <summary>
    /// Restarts the fade tween from its beginning on each open, then fills the panel at once rather
    /// than waiting for the next update event.
    /// </summary>
    protected override void OnOpen() {

		SetOption(Options.Static);

		ui_tween.ResetToBeginning();
		ui_tween.PlayForward();

        this.UpdateUI();
    }

	/// <summary>
	/// Resets the panel for a newly targeted player. It sets the name and skin, undoes a previous
	/// target's grayscale and dead mark, and marks the boundary of the inventory slots.
	/// </summary>
	public void InitUI(string userNickname, int skinType, bool existLive2D, int inven_capacity) {
		user_name.text = userNickname;
		user_character_tex.SetSkin(skinType, existLive2D);

		if(user_character_tex.IsGrayScale())
			user_character_tex.GrayScale(false);

		if (dead_mark.activeSelf)
			dead_mark.SetActive(false);

		// When capacity is below the slot count, the slot at index capacity is cleared and given
		// the BG_02 background; for example, capacity 8 with 10 slots marks slot 8. Otherwise slot
		// capacity - 1, which is the last slot when the two counts are equal, gets BG_01.
		if(inven_capacity < itemList.Length) {
			itemLabels[inven_capacity].text = string.Empty;
			itemLabels[inven_capacity].transform.parent.GetComponent<UISprite>().spriteName = "Ingame_Navi_BG_02";
			itemList[inven_capacity].mainTexture = null;
		} else {
			itemLabels[inven_capacity - 1].transform.parent.GetComponent<UISprite>().spriteName = "Ingame_Navi_BG_01";
		}
	}

	public void UpdateUI() {
		FieldCharacter fChar = Ingame.inst.observer.targetPlayerInfo.fieldCharacter;
		int fieldType = Ingame.inst.observer.targetPlayerInfo.currentFieldType;

		if(fChar == null)
			ArchLogger.Error("CharInfo is Null");

		// A name mismatch means the observer switched targets. The battle ends, the panel is
		// reset, and the character plays a loss or start announcement depending on whether it is
		// dead. The level check is reached only when the target is unchanged, so a switch never
		// plays the level-up effect.
		if (!user_name.text.Equals(fChar.userNickname)) {
			SingletonMonoBehaviour<ObserverBattleManager>.Instance.EndBattle(null);
			InitUI(fChar.userNickname, fChar.activeCharacterSkinType, fChar.activeLive2D, fChar.inventory.capacity);
            if (fChar.IsDead()) {
				SoundManager.Instance.GetVoice().PlaySoundVoice_Character_InGame_Check_Announce(fChar.activeCharacterSkinType, SoundTotalSituation.LOSE);
			} else {
				SoundManager.Instance.GetVoice().PlaySoundVoice_Character_InGame_Check_Announce(fChar.activeCharacterSkinType, SoundTotalSituation.START);
			}
		} else if (!user_level.text.Equals(fChar.characterAbility.level.ToString())) {
			OnStartLevelUp();
		}

		// Dead runs again on every update while the target is dead, which restores the grey
		// portrait and dead mark that InitUI cleared.
		if (Ingame.inst.observer.targetPlayerInfo.IsDead()) {
			Dead(Ingame.inst.observer.targetPlayerInfo.userName, null);
        }

		// The level text is written after the comparison above, so the next update compares
		// against this value.
		user_level.text = fChar.characterAbility.level.ToString();
		expBar.value = fChar.characterAbility.exp;

		WeaponType type = Ingame.inst.observer.targetPlayerInfo.GetEquipFamiliarity();
		VeteranGrade veteranGrade = (VeteranGrade)fChar.GetVeteranGradeByWeaponType(type);
		user_mastery.text = string.Format("{0} {1}", type.GetName(), veteranGrade.GetName());

		user_offence.text = ((int)fChar.CharacterOffence).ToString();
		user_defence.text = ((int)fChar.CharacterDefence).ToString();

		stance.spriteName = fChar.characterStance.GetSpriteName();

		user_health.text = string.Format("{0} / {1}", (int)fChar.characterAbility.health, (int)fChar.characterAbility.maxHealth);
		healthBar.value = fChar.characterAbility.health / (float)fChar.characterAbility.maxHealth;

		user_stamina.text = string.Format("{0} / {1}", (int)fChar.characterAbility.stamina, (int)fChar.characterAbility.maxStamina);
		staminaBar.value = fChar.characterAbility.stamina / fChar.characterAbility.maxStamina;

		current_place.text = GameDB.fieldType.GetFieldName(fieldType);

		// On a field change the battle ends, the move effect starts if that panel exists, the
		// background is swapped after 0.75 s and the game is told the new place. The cache is then
		// updated, so this runs once per move.
		if (currentFieldtype != fieldType) {
			SingletonMonoBehaviour<ObserverBattleManager>.Instance.EndBattle(null);
			if (Ingame_Panel<MoveMapEffect>.inst != null)
				Ingame_Panel<MoveMapEffect>.inst.OnStartMoveEffect(fieldType);
			StartCoroutine(ChangeBackGround(fieldType));
			currentFieldtype = fieldType;
			Ingame.inst.game.UpdateMyPlace(fieldType);
		}

		UpdateEquipments(fChar.equipments);
		UpdateInventory(fChar.inventory);

		// The health status is cast to an int. Status 0 gives a rate of 1 and any other status
		// gives its reciprocal; for example, status 2 gives 0.5 and status 4 gives 0.25.
		float characterHealthRate = (int)fChar.characterHealthStatus == 0 ? 1f : 1f / (int)fChar.characterHealthStatus;
		user_character_tex.UpdateHealthStatus(characterHealthRate);
	}

	/// <summary>
	/// Animation events arrive for every player, but only the target's motion is played.
	/// </summary>
	public void PlayMotion(string name, string nick) {
		if (Ingame.inst.observer.IsTarget(nick))
			user_character_tex.PlayMotion(name, 0.03f);
	}

	//hp가 0이 되었을 때
	public void Dead(string name, DeadReasonResult dr) {
		// Death events for other players are ignored. For the target, the battle and the casting,
		// item and corpse views close before the portrait turns grey. The death reason argument is
		// not read here.
		if (!Ingame.inst.observer.IsTarget(name))
			return;

		SingletonMonoBehaviour<ObserverBattleManager>.Instance.EndBattle(null);
		MonoBehaviourInstance<CastingUI>.inst.Close();
		MonoBehaviourInstance<ObserverItemPopup>.inst.Close();
		MonoBehaviourInstance<ObserverCorpse>.inst.ClearCorpseItem();

		user_character_tex.GrayScale(true);

        dead_mark.SetActive(true);
	}

	/// <summary>
	/// Delays the background swap by 0.75 s from when UpdateUI starts it, the same moment the move
	/// effect begins.
	/// </summary>
	IEnumerator ChangeBackGround(int fieldType) {
		yield return new WaitForSeconds(0.75f);
		MonoBehaviourInstance<BackGroundMapEffect>.inst.ChangeBackGround(fieldType, true);
	}

	//제한구역 이어펙트
	public void SetRestrictionAlert(bool isOn, bool isRestricted) {
		// Sets the siren object to match isOn and only touches it when its state differs.
		if(isOn) {
			if (!sirenObject.activeSelf)
				sirenObject.SetActive(true);
		} else {
			if (sirenObject.activeSelf)
				sirenObject.SetActive(false);
		}
	}

	void UpdateEquipments(Equipments equips) {
		// The broken-weapon mark is toggled only when its state differs from IsWeaponAlmostBroken.
		if (weaponBrokenMark.activeSelf != equips.IsWeaponAlmostBroken())
			weaponBrokenMark.SetActive(equips.IsWeaponAlmostBroken());

		// Each slot index is mapped to an item type through GetEquipType. A slot with an equipped
		// item shows its icon, colour name and field active point; an empty slot is cleared.
		for (int i = 0; i < equipmentTexs.Length; i++) {
			if(equips.GetEquipItem(GetEquipType(i)) != null) {
				var item = equips.GetEquipItem(GetEquipType(i)).ItemData;

				equipmentTexs[i].Updated(item.GetIconTexture(), item.GetDicItemColorName(), equips.GetEquipItem(GetEquipType(i)).GetFieldActivePoint());
			}
			else {
				equipmentTexs[i].Clear();


			}
				
		}
	}

	/// <summary>
	/// Slots 0 to 5 are weapon, head, chest, arm, leg and trinket; any other index returns NONE.
	/// </summary>
	ItemType GetEquipType(int slotNum) {
		switch (slotNum) {
			case 0: //무기
				return ItemType.WEAPON;
			case 1: // 머리
				return ItemType.HEAD_PROTECTOR;
			case 2: // 몸
				return ItemType.CHEST_PROTECTOR;
			case 3: // 손
				return ItemType.ARM_PROTECTOR;
			case 4: // 다리
				return ItemType.LEG_PROTECTOR;
			case 5: // 악세
				return ItemType.TRINKET;
		}
		return ItemType.NONE;
	}

	void UpdateInventory(Inventory inventory) {
		// Loops up to the inventory capacity, not the label count. Slots past the item count are
		// blanked, and the others show the icon and text in the form "colour name quantity".
		for(int i = 0; i < inventory.capacity; i ++) {
			if(inventory == null || i >= inventory.FieldItems.Count) {
				itemList[i].mainTexture = null;
				itemLabels[i].text = string.Empty;
			} else {
				var item = inventory.FieldItems[i].ItemData;
				itemList[i].mainTexture = item.GetIconTexture();
				itemLabels[i].text = string.Format("{0} {1}", item.GetItemColorName(), inventory.FieldItems[i].quantity);
			}
		}
	}

    /// <summary>
    /// Stopping the coroutine by name first makes an effect that is already playing start over, so
    /// two copies never run at once.
    /// </summary>
    public void OnStartLevelUp() {
        SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.EFFECT_LEVELUP);

        StopCoroutine("ShowLevelUp");
        StartCoroutine("ShowLevelUp");
    }

    /// <summary>
    /// Resets the fade tween, shows the effect fully opaque and holds it for 0.8 s. It then fades
    /// the alpha to 0 through EffectControl and hides the object 1.0 s later, about 1.8 s in all.
    /// </summary>
    System.Collections.IEnumerator ShowLevelUp() {

        if (this.levelup_eff.gameObject.GetComponent<TweenAlpha>()) {
            this.levelup_eff.gameObject.GetComponent<TweenAlpha>().ResetToBeginning();
        } 
        this.levelup_eff.SetActive(true);

        this.levelup_eff.GetComponent<UISprite>().alpha = 1.0f;
        this.levelup_eff.GetComponent<UISpriteAnimation>().EndActive = true;

        yield return new WaitForSeconds(0.8f);
        EffectControl.Play_Alpha_From_To(this.levelup_eff.gameObject, 1.0f, 1.0f, 0.0f);

        yield return new WaitForSeconds(1.0f);
        this.levelup_eff.SetActive(false);
    }
	#endregion
}
