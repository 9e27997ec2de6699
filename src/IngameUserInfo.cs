/*
 * Animates a researcher level and experience bar for a battle result. Init derives the before and
 * after levels, and the fraction of each level already earned, from GameDB.researcherLevel. Show
 * runs a tween chain and waits for it, and Skip jumps straight to the final state. The chain
 * shares upCount, beforeLevel and isUp, and each completed fill uses up one level-up. Init must
 * run before Show, because Awake leaves the widget hidden.
 */
using DG.Tweening;
using System.Collections;
using BlackSurvival.Model;
using UnityEngine;

public class IngameUserInfo : MonoBehaviour {
	//==================================================================

	public GameObject effectLevelUp;
	public GameObject effectLevelUpBar;

	public UILabel nickName;
	public UILabel level;
	public UISprite rightLevelIcon;
	public UISprite leftLevelIcon;
	public UISlider silderExp;
	public UIWidget widget;

	//==================================================================

	private readonly Vector3 basicNickNamePos = new Vector3(-410, 224, 0);
	private readonly Vector3 tutorialNickNamePos = new Vector3(-437.5f, 224, 0);

	//==================================================================

	private const float normalDuration = 1f;
	private const float fastDuration = 0.5f;
	private const float barEffectDuration = 0.3f;

	//==================================================================

	private float currentExpValue;
	private int beforeLevel = 0;
	private int currentLevel = 0;
	private int upCount;
	/// <summary>
	/// Set once any level-up has played, so the final step also shows the level-up effect.
	/// </summary>
	private bool isUp;

	//==================================================================

	void Awake () {
		// Alpha 0 makes Show skip the animation unless Init later sets alpha to 1, which happens
		// only for non-scenario results.
		silderExp.value = 0;
		widget.alpha = 0;
	}

	//==================================================================

	public void Init (bool isScenario, BattleResult result) {
		if(result == null) return;

		nickName.transform.localPosition = isScenario ? tutorialNickNamePos : basicNickNamePos;
		if(!isScenario) {
			beforeLevel = GameDB.researcherLevel.GetLevel(result.beforeResearcherExp);
			currentLevel = GameDB.researcherLevel.GetLevel(result.researcherExp);

			var beforeExp = result.beforeResearcherExp - GameDB.researcherLevel.GetLevelData(beforeLevel).minExp;
			var currentExp = result.researcherExp - GameDB.researcherLevel.GetLevelData(currentLevel).minExp;

			var beforeLevelExp = GameDB.researcherLevel.GetNextLevelData(beforeLevel).minExp - GameDB.researcherLevel.GetLevelData(beforeLevel).minExp;
			var currentLevelExp = GameDB.researcherLevel.GetNextLevelData(currentLevel).minExp - GameDB.researcherLevel.GetLevelData(currentLevel).minExp;
				
			widget.alpha = 1;
			// Example: going from level 3 to 5 gives upCount 2, so the bar fills to full twice
			// before the final partial fill.
			upCount = (int)currentLevel - beforeLevel;
			UpdateLevel(beforeLevel);

			silderExp.value = beforeExp > 0 ? (float)beforeExp / beforeLevelExp : 0;
			currentExpValue = currentExp > 0 ? (float) currentExp / currentLevelExp : 0;

			// When the current level equals maxLevel - 1, the bar starts and ends full.
			if(currentLevel == GameDB.researcherLevel.maxLevel - 1) {
				silderExp.value = 1;
				currentExpValue = 1;
			}
		}
	}

	private void UpdateLevel (int level) {
		this.level.text = level.ToString();
		rightLevelIcon.spriteName = GameDB.researcherLevel.GetLevelIconName(level);
		leftLevelIcon.spriteName = GameDB.researcherLevel.GetLevelIconName(level);
	}

	public IEnumerator Show () {
		if(0 < widget.alpha) {
			PlayAnimation();
		}
		
		// The wait matches the chain: one fast fill per level-up plus one normal fill. For
		// example, upCount 2 waits 2 * 0.5 + 1 = 2 seconds.
		var time = upCount * fastDuration + normalDuration;
		yield return new WaitForSeconds(time);
	}

	public void Skip () {
		// Kills the tweens tagged with SetTarget(this), so no OnComplete runs after the final
		// values are written.
		StopAllCoroutines();
		DOTween.Kill(this);
		UpdateLevel(currentLevel);
		silderExp.value = currentExpValue;
	}

	//==================================================================

	private void PlayAnimation () {
		// While levels remain, the bar fills to 1 at fast speed; the last step fills to
		// currentExpValue at normal speed.
		var value = 0 < upCount ? 1 : currentExpValue;
		var duration = 0 < upCount ? fastDuration : normalDuration;

		DOTween.To(() => {
			return silderExp.value;
		}, (v) => {
			silderExp.value = v;
		}, value, duration).SetTarget(this).OnComplete(() => {
			if(0 < upCount) {
				SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.EFFECT_LEVELUP);

				isUp = true;
				--upCount;
				silderExp.value = 0;
				++beforeLevel;
				level.text = beforeLevel.ToString();
				StartCoroutine(ShowBarEffect());
				PlayAnimation();
			}
		});

		// This is checked when the last tween starts, so the final icons and the level-up effect
		// appear as the final partial fill begins, not after it ends.
		if(upCount == 0 && isUp) {
			UpdateLevel(currentLevel);
			effectLevelUp.SetActive(true);
		}
	}

	private IEnumerator ShowBarEffect () {
		effectLevelUpBar.SetActive(true);
		yield return new WaitForSeconds(barEffectDuration);
		effectLevelUpBar.SetActive(false);
	}
}
