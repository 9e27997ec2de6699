/*
 * Fills one row of the observer's player list from an ObservePlayerInfo snapshot: portrait, name,
 * level, location, weapon mastery, health, stamina, experience, offence, defence and stance.
 * UpdateInfo is called repeatedly. It builds the skill icons once, switches the row from its empty
 * layout to its playing layout, and re-crops the portrait only when the skin type changes.
 * UpdateDead greys the portrait and shows the dead mark, and SetEmpty switches the row back to
 * empty. OnClick checks for an empty row before asking Ingame_Observer to select the player by the
 * stored nickname.
 */
using UnityEngine;
using BlackSurvival.Model;

public class ObserverUserInfo : MonoBehaviour {
	public GameObject isPlaying, alive, isEmpty;
	public UITexture char_tex;
	public UITexture char_shadow;
	public UILabel user_name;
	public UILabel user_level;
	public UILabel current_place;
	public UISprite weapon_mark;
	public RankMark mastery;

	public UIProgressBar healthBar;
	public UILabel healthLabel;

	public UILabel staminaLabel;
	public UIProgressBar staminaBar;

	public UILabel offence;
	public UILabel defence;

	public Observer_PlayerSkill skillList;

	public GameObject deadMark;

	public UISprite expBar;

	// 검색 로그
	public UILabel log;

	public UILabel deadReason;

	public UISprite stance;

	/// <summary>
	/// Nickname cached on every UpdateInfo so OnClick can select this player; it stays empty until
	/// the first update.
	/// </summary>
	string _nickName = string.Empty;
	public string nickName {
		get {
			return _nickName;
		}
	}

	/// <summary>
	/// Last skin type applied to the portrait UV rect. It starts at 0, so the first update with a
	/// nonzero skin type re-crops the portrait.
	/// </summary>
	int skinType;

	/// <summary>
	/// Set once the skill icons are built, so InitSkillIcons runs at most once per row, on the
	/// first snapshot whose skill list is not null.
	/// </summary>
	bool init;

	public void TexClear() {
		char_tex.mainTexture = null;
		char_shadow.mainTexture = null;
	}

	public void UpdateInfo(ObservePlayerInfo info) {

		if (init == false && info.fieldCharacter.skillStatusList != null) {
			skillList.InitSkillIcons(info.fieldCharacter.skillStatusList);
			init = true;
		}
		

		_nickName = info.fieldCharacter.userNickname;
		// The first snapshot after start or after SetEmpty swaps the empty layout for the playing
		// layout.
		if (isEmpty.activeSelf) {
			isPlaying.SetActive(true);
			isEmpty.SetActive(false);
		}

		if(skinType != info.skinType) {
			skinType = info.skinType;
			// The portrait and its shadow get the same rect so they stay aligned.
			Rect r = GameDB.character.GetCharacterObserverDetailListRect(skinType);
			char_tex.uvRect = r;
			char_shadow.uvRect = r;
		}

		// For a dead player the search log is cleared and UpdateDead is called with empty text.
		// That turns the dead mark back on, greys the portrait and zeroes the health bar, and
		// leaves any earlier death reason label as it was.
		if (info.IsDead()) {
			this.deadMark.SetActive(false);
			this.UpdateSearchLog(string.Empty);
			this.UpdateDead(string.Empty);
		} else {
			// For a live player the portrait tint is restored to white, which undoes the grey set
			// by UpdateDead.
			this.deadMark.SetActive(false);
			this.alive.SetActive(true);
			(char_tex as UITexture).color = Color.white;
		}

		user_name.text = info.fieldCharacter.userNickname;
        var sTexture = GameDB.character.GetSkinTexture(info.skinType);
        char_tex.mainTexture = sTexture;
        char_shadow.mainTexture = sTexture;

        user_level.text = info.fieldCharacter.characterAbility.level.ToString();
        current_place.text = GameDB.fieldType.GetFieldName(info.currentFieldType);

		mastery.SetMark((VeteranGrade)info.fieldCharacter.GetVeteranGradeByWeaponType(info.GetEquipFamiliarity()));

		// The location colour is grey (70,70,70) for restricted fields, orange (252,175,42) for
		// warning fields and white otherwise. Restricted is tested first, so a field that is both
		// shows grey.
		if (Ingame.inst.game.IsRestrictedField(info.currentFieldType)) {
			current_place.color = new Color32(70, 70, 70, 255);
        } else if (Ingame.inst.game.IsWarningField(info.currentFieldType)) {
            current_place.color = new Color32(252, 175, 42, 255);
        } else {
			current_place.color = Color.white;
		}

		weapon_mark.spriteName = info.GetEquipFamiliarity().GetIconName();

		healthBar.value = info.fieldCharacter.characterAbility.health / info.fieldCharacter.characterAbility.maxHealth;
		healthLabel.text = string.Format("{0}/{1}", info.fieldCharacter.characterAbility.health, info.fieldCharacter.characterAbility.maxHealth);

		staminaBar.value = (float)info.fieldCharacter.characterAbility.stamina / (float)info.fieldCharacter.characterAbility.maxStamina;
		staminaLabel.text = string.Format("{0}/{1}", info.fieldCharacter.characterAbility.stamina, info.fieldCharacter.characterAbility.maxStamina);

		// exp is used directly as the sprite fill amount, so it is treated as a fraction from 0 to
		// 1.
		expBar.fillAmount = info.fieldCharacter.characterAbility.exp;

		offence.text = ((int)info.fieldCharacter.CharacterOffence).ToString(); ;
		defence.text = ((int)info.fieldCharacter.CharacterDefence).ToString();


		stance.spriteName = info.fieldCharacter.characterStance.GetSpriteName();
	}

	public void SetEmpty() {
		isPlaying.SetActive(false);
		isEmpty.SetActive(true);
	}

	bool IsEmpty() {
		return isEmpty.activeSelf;
	}

	/// <summary>
	/// Marks the row dead. The death reason label is only shown and set when the text is non-empty.
	/// </summary>
	public void UpdateDead(string deadReasonText) {
		alive.SetActive(false);
		(char_tex as UITexture).color = Color.gray;
		healthBar.value = 0f;
		deadMark.SetActive(true);

		if (!string.IsNullOrEmpty(deadReasonText)) {
			this.deadReason.gameObject.SetActive(true);
			this.deadReason.text = deadReasonText;
		}
	}

	/// <summary>
	/// Clicks on an empty row are ignored; otherwise the cached nickname selects this player.
	/// </summary>
	public void OnClick() {
		if (this.IsEmpty())
			return;

		Ingame_Observer.inst.SelectUser(_nickName);
	}

	public void UpdateSearchLog(string text) {
		this.log.text = text;
	}
}
