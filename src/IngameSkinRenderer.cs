/*
 * Shows the in-battle portrait of a character or monster, either as a pair of NGUI textures or as
 * a Live2D model, depending on renderType. SetTextureSkin and SetMonsterSkin load one texture into
 * both textureSkin and textureSubSkin. EnemyAttack and Hit start coroutines that run timed phases
 * of DOTween moves and scales, hit effects, damage numbers and sounds. Each coroutine ends with
 * ResetCharacterPosition, which kills running tweens before restoring positions and scales.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using BlackSurvival.Model;

public class IngameSkinRenderer : SkinRenderer
{
	private const float DEFAULT_SCALE_X = 1f;
	private const float APPEAR_TIME = 0.25f;
	/// <summary>
	/// Holds the same texture as textureSkin, but during an attack the sub skin moves and scales
	/// while the main skin fades and enlarges, so the two layers animate differently.
	/// </summary>
	[SerializeField]
	protected UITexture textureSubSkin;
	/// <summary>
	/// These are the waits between the five phases of _EnemyAttack, each limited to 0..1 s in the
	/// inspector.
	/// </summary>
	[SerializeField]
	[Range(0f, 1f)]
	private float firstStepSeconds = 0.15f;
	[SerializeField]
	[Range(0f, 1f)]
	private float secondStepSeconds = 0.05f;
	[SerializeField]
	[Range(0f, 1f)]
	private float thirdStepSeconds = 0.05f;
	[SerializeField]
	[Range(0f, 1f)]
	private float fourthStepSeconds = 0.30f;
	[SerializeField]
	[Range(0f, 1f)]
	private float fifthStepSeconds = 0.2f;
	public static Vector3 CHARACTER_POSITION = new Vector3 (0, 0, 0);
	/// <summary>
	/// This is an off-screen spot to the left. Its y is overwritten with CHARACTER_POSITION.y
	/// whenever ResetCharacterPosition hides the character, and because it is static that change is
	/// shared by every instance.
	/// </summary>
	public static Vector3 CHARACTER_POSITION_HIDE = new Vector3 (-1400, 0, 0);
	public static Vector3 WICKELINE_POSITION = new Vector3 (-9, -30, 0);
	public static Vector3 HUNTING_DOG_POSITION = new Vector3 (-9, -18, 0);
	
	private static Vector3 DEFAULT_CHARACTER_SCALE = Vector3.one;
	private static Vector3 POSITION_PUNCH = new Vector3(-80, 0, 0);
	/// <summary>
	/// The two hit tints differ only in alpha: the main skin starts half transparent and the sub
	/// skin opaque, and both tween to white over 1 s.
	/// </summary>
	private static Color CHARACTER_COLOR_1 = new Color(1, 0.3764f, 0, 0.5882f);
	private static Color CHARACTER_COLOR_2 = new Color(1, 0.3764f, 0, 1);

	[ContextMenu("Reset Default Seconds")]
	private void ResetDefaultSeconds()
	{
		firstStepSeconds = 0.15f;
		secondStepSeconds = 0.05f;
		thirdStepSeconds = 0.05f;
		fourthStepSeconds = 0.30f;
		fifthStepSeconds = 0.2f;
	}
	
	/// <summary>
	/// Subscribes only when Ingame.inst already exists; OnDestroy removes the same handler.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		if(Ingame.inst != null)
			Ingame.inst.eventManager.OnEndBattle += EndBattle;
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		Clear();
		if(Ingame.inst != null)
			Ingame.inst.eventManager.OnEndBattle -= EndBattle;
	}

	void OnEnable()
	{
		InitializeL2DSkinList();
	}

	/// <summary>
	/// Returns early when the Live2D option is off or any link in the enemy information chain is
	/// null. Every enemy flagged activeLive2D passes its skin type to SetLive2DSkin, and Clear runs
	/// afterwards either way.
	/// </summary>
	public void InitializeL2DSkinList()
	{
		if(GlobalData.GetLive2DOption () == false)
			return;
		
		if(Ingame.inst == null || Ingame.inst.game == null || Ingame.inst.game.allEnemyInfomation == null || Ingame.inst.game.allEnemyInfomation.enemyInfos == null)
			return;
		foreach (EnemyInfomation item in Ingame.inst.game.allEnemyInfomation.enemyInfos.Values) {
			if(item.activeLive2D == true)
			{
				SetLive2DSkin(item.activeCharacterSkinType);
			}
		}
		
		Clear();
	}

	public override int TestSetSkin()
	{
		int skinCode = base.TestSetSkin();
		SetTextureSkin(skinCode);
		return skinCode;
	}

	/// <summary>
	/// Clears the base state and the sub skin texture before switching to texture mode. A material
	/// with the named shader is created only when textureSkin has none, so repeat calls reuse it.
	/// </summary>
	public override void SetTextureSkin(int skinCode)
	{
		base.Clear();
		Clear();
		renderType = SkinRenderType.TEXTURE;
		if(textureSkin.material == null)
		{
			Material newMaterial = new Material(Shader.Find("Unlit/Transparent Colored (Gray)"));
			textureSkin.material = newMaterial;
		}
		
		Texture2D tex = null;

		tex = GameDB.character.GetSkinTexture(skinCode);

		textureSkin.mainTexture = tex;
		textureSubSkin.mainTexture = tex;
	}

	public override void SetMonsterSkin(int monserClass)
	{
		base.Clear();
		Clear();
		renderType = SkinRenderType.TEXTURE;
		Texture2D tex = GameDB.monster.GetFullTexture(monserClass);
		textureSkin.mainTexture = tex;
		textureSubSkin.mainTexture = tex;
	}

	protected override void Clear()
	{
		base.Clear();
		if(textureSubSkin.mainTexture != null)
			textureSubSkin.mainTexture = null;
	}
	
	private void EndBattle(BattleMode battleMode, BattleUserInfo enemyInfo)
	{
		Clear();
	}

	public Coroutine EnemyAttack(BattleUserInfo enemyInfo, BattleManager.AttackResultAttributes attributes, bool test = false)
	{
		// StartCoroutine fails on an inactive GameObject, so callers get null instead and must
		// handle it.
		if(gameObject.activeInHierarchy == false) return null;
		return base.StartCoroutine(_EnemyAttack(enemyInfo, attributes, test));
	}
	
	public Coroutine EnemyAttack_Observe(BattleUserInfo enemyInfo, ObserverBattleManager.AttackResultAttributes attributes)
	{
		if(gameObject.activeInHierarchy == false) return null;
		// Copies the observer's attribute fields into the BattleManager type so the same
		// _EnemyAttack sequence runs, with test false so its sounds play.
		BattleManager.AttackResultAttributes newattributes = new	BattleManager.AttackResultAttributes(attributes.damage, attributes.isShowAttack, attributes.isMyAttack, 
		                                                                                      attributes.isCritical, attributes.isMissed, attributes.isDead, attributes.useSkill, attributes.showDamage, attributes.weaponType);
		return base.StartCoroutine(_EnemyAttack(enemyInfo, newattributes, false));
	}
	
	public Coroutine Hit(BattleUserInfo enemyInfo, BattleManager.AttackResultAttributes attributes)
	{
		if(gameObject.activeInHierarchy == false) return null;
		return base.StartCoroutine(_Hit(enemyInfo, attributes));
	}
	
	public Coroutine Hit_Observe(BattleUserInfo enemyInfo, ObserverBattleManager.AttackResultAttributes attributes)
	{
		if(gameObject.activeInHierarchy == false) return null;
		return base.StartCoroutine(_Hit_Observe(enemyInfo, attributes));
	}

	IEnumerator _EnemyAttack(BattleUserInfo enemyInfo, BattleManager.AttackResultAttributes attributes, bool test)
	{
		ArchLogger.Debug("[SkinRenderer] EnemyAttack");
		// Each step wait is subtracted from lastWaitingTime, so the final wait pads the sequence
		// to about 1 s; with the defaults, 1 - 0.15 - 0.05 - 0.05 - 0.30 - 0.2 leaves 0.25 s.
		float timePerStep = 0.1f;
		float lastWaitingTime = 1f;
		Vector2 characterPositionAfterAttack = new Vector2(0, -15);
		
		if(test == false)
			EnemySound(enemyInfo, SoundTotalSituation.ATTACK);
		if(renderType == SkinRenderType.TEXTURE)
		{
			// The main skin fades from 0 to 0.65 alpha over 0.5 s while the sub skin dips to (0,
			// -15) at 95% scale in 0.1 s.
			EffectControl.Play_Alpha_From_To(textureSkin.gameObject, timePerStep * 5, 0, 0.65f, UITweener.Style.Once);
			textureSubSkin.transform.DOLocalMove(characterPositionAfterAttack, timePerStep, false);
			textureSubSkin.transform.DOScale(0.95f, timePerStep);
		}
		else
		{
			PlayMotion("attack", 0.03f);
			live2DController.transform.parent.DOScale(0.9f, timePerStep);
		}
		yield return new WaitForSeconds(firstStepSeconds);
		lastWaitingTime -= firstStepSeconds;
		// The main skin swells to 1.6x and both layers return to the origin; in Live2D mode the
		// model's parent goes to 1.15x instead.
		if(renderType == SkinRenderType.TEXTURE)
		{
			textureSkin.transform.DOScale(1.6f, 0.2f);
			textureSubSkin.transform.DOLocalMove(Vector2.zero, timePerStep, false);
			textureSubSkin.transform.DOScale(1f, timePerStep);
			textureSkin.transform.DOLocalMove(Vector2.zero, timePerStep, false);
			textureSubSkin.transform.DOLocalMove(Vector2.zero, timePerStep, false);
		}
		else
		{
			live2DController.transform.parent.DOScale(1.15f, timePerStep);
			live2DController.transform.parent.DOLocalMove(Vector2.zero, timePerStep, false);
		}

		yield return new WaitForSeconds(secondStepSeconds);
		lastWaitingTime -= secondStepSeconds;
		if(DamageEffect.Instance != null)
			DamageEffect.Instance.SetHitDamage(attributes.damage, attributes.isCritical);

		if(Ingame_Panel<EffectManager>.inst != null)
			Ingame_Panel<EffectManager>.inst.OnStartHitEffect(true);


		yield return new WaitForSeconds(thirdStepSeconds);
		lastWaitingTime -= thirdStepSeconds;

		// Fades the main skin back from 0.65 to 0 over 0.5 s.
		if(renderType == SkinRenderType.TEXTURE)
		{
			EffectControl.Play_Alpha_From_To(textureSkin.gameObject, timePerStep * 5, 0.65f, 0f, UITweener.Style.Once);
		}

		if(BackGroundMapEffect.Instance != null)
			BackGroundMapEffect.Instance.MoveLeftRight(true);
		// A miss or a critical plays a shared effect sound; otherwise the player's own hit voice
		// plays, not the enemy's.
		if(SoundManager.Instance != null && test == false)
		{
			if(attributes.isMissed == true)
				SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.HIT_MISS);
			else if(attributes.isCritical == true)
				SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.HIT_CRITICAL);
			else
				MySound(SoundTotalSituation.HIT);
		}

		yield return new WaitForSeconds(fourthStepSeconds);
		lastWaitingTime -= fourthStepSeconds;
		if(renderType == SkinRenderType.TEXTURE)
		{
			textureSubSkin.transform.DOScale(1, timePerStep);
		}
		else
		{
			live2DController.transform.parent.DOScale(1, 0.2f);
		}

		yield return new WaitForSeconds(fifthStepSeconds);
		lastWaitingTime -= fifthStepSeconds;

		// The death voice comes from MySound, so it is the player's (or the observed player's)
		// character.
		if(attributes.isDead == true)
		{
			MySound(SoundTotalSituation.DIE);
		}

		ResetCharacterPosition(true);

		yield return new WaitForSeconds(lastWaitingTime);
	}
	
	IEnumerator _Hit(BattleUserInfo enemyInfo, BattleManager.AttackResultAttributes attributes)
	{
		// Texture mode tints both layers and punches this transform 80 units left over 0.63 s;
		// Live2D mode plays the hit motion instead.
		if(renderType == SkinRenderType.TEXTURE)
		{
			EffectControl.Play_Color_From_To(textureSkin.gameObject, 1.0f, CHARACTER_COLOR_1, Color.white, UITweener.Style.Once);
			EffectControl.Play_Color_From_To(textureSubSkin.gameObject, 1.0f, CHARACTER_COLOR_2, Color.white, UITweener.Style.Once);
			this.transform.DOPunchPosition(POSITION_PUNCH, 0.63f, 23, 5f, false);
		}
		else
		{
			PlayMotion(SkinRenderer.ANIMATION_STATE_HIT, 0.03f);
		}

		if(Ingame_Panel<EffectManager>.inst != null)
		{
			Ingame_Panel<EffectManager>.inst.OnStartHitEffect(false);
			Ingame_Panel<EffectManager>.inst.OnStartAttackEffect(attributes.weaponType);
		}
		
		if(DamageEffect.Instance != null)
			DamageEffect.Instance.SetAttackDamage(attributes.damage, attributes.isCritical);
		
		// The sound waits until just after the 0.63 s punch, and the position reset then cancels
		// any tween still left.
		yield return new WaitForSeconds(0.72999996f);
		
		// Here an ordinary hit plays the enemy's voice, the reverse of _EnemyAttack.
		if(attributes.isMissed == true)
			SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.HIT_MISS);
		else if(attributes.isCritical == true)
			SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.HIT_CRITICAL);
		else
			EnemySound(enemyInfo, SoundTotalSituation.HIT);
		
		ResetCharacterPosition(true);
	}
	
	public IEnumerator _Hit_Observe(BattleUserInfo enemyInfo, ObserverBattleManager.AttackResultAttributes attributes)
	{
		if(renderType == SkinRenderType.TEXTURE)
		{
			EffectControl.Play_Color_From_To(textureSkin.gameObject, 1.0f, CHARACTER_COLOR_1, Color.white, UITweener.Style.Once);
			EffectControl.Play_Color_From_To(textureSubSkin.gameObject, 1.0f, CHARACTER_COLOR_2, Color.white, UITweener.Style.Once);
			// Same as _Hit, but with a 0.35 s punch and a 0.45 s wait, and the attack effect comes
			// from the observer panel.
			this.transform.DOPunchPosition(POSITION_PUNCH, 0.35f, 23, 5f, false);
		}
		else
		{
			PlayMotion(SkinRenderer.ANIMATION_STATE_HIT, 0.03f);
		}

		if(Ingame_Panel<Ingame_Observer>.inst != null)
			Ingame_Panel<Ingame_Observer>.inst.OnStartAttackEffect(attributes.weaponType);
		MonoBehaviourInstance<DamageEffect>.Instance.SetAttackDamage(attributes.damage, attributes.isCritical);
		
		yield return new WaitForSeconds(0.45f);
		
		if(attributes.isMissed == true)
			SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.HIT_MISS);
		else if(attributes.isCritical == true)
			SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.HIT_CRITICAL);
		else
			EnemySound(enemyInfo, SoundTotalSituation.HIT);
		ResetCharacterPosition(true);
	}

	/// <summary>
	/// StopAllTweens runs first so that no tween overwrites these values later. When isShow is
	/// false the renderer moves to the hidden x while keeping the shown y. Either way, every layer
	/// returns to local zero at unit scale.
	/// </summary>
	public void ResetCharacterPosition(bool isShow = true)
	{
		StopAllTweens();
		if(isShow == false)
		{
			CHARACTER_POSITION_HIDE.y = CHARACTER_POSITION.y;
			this.transform.localPosition = CHARACTER_POSITION_HIDE;
		}
		else
		{
			this.transform.localPosition = CHARACTER_POSITION;
		}
		
		textureSkin.transform.localPosition = Vector3.zero;
		textureSkin.transform.localScale = DEFAULT_CHARACTER_SCALE;
		textureSubSkin.transform.localPosition = Vector3.zero;
		textureSubSkin.transform.localScale = DEFAULT_CHARACTER_SCALE;
		if(live2DController != null)
		{
			live2DController.transform.parent.localPosition = Vector3.zero;
			live2DController.transform.parent.localScale = DEFAULT_CHARACTER_SCALE;
		}
	}
	
	/// <summary>
	/// Kills tweens targeting each transform the coroutines animate, including the Live2D model's
	/// parent when one exists.
	/// </summary>
	private void StopAllTweens()
	{
		DOTween.Kill(this.transform);
		DOTween.Kill(textureSkin.transform);
		DOTween.Kill(textureSubSkin.transform);
		if(live2DController != null)
		{
			DOTween.Kill(live2DController.transform.parent);
		}
	}
	
	/// <summary>
	/// Monsters are voiced by monster class and characters by skin type. The last argument is true
	/// here and false in MySound.
	/// </summary>
	public void EnemySound(BattleUserInfo enemyInfo, SoundTotalSituation situation)
	{
		if(SoundManager.Instance == null) return;
		if(enemyInfo.isMonster == true)
			SoundManager.Instance.GetVoice().PlaySoundVoice_Monster(enemyInfo.monsterClass, situation);
		else
			SoundManager.Instance.GetVoice().PlaySoundVoice_Character_InGame(enemyInfo.skinType, situation, true);
	}
	
	public void MySound(SoundTotalSituation situation)
	{
		if(SoundManager.Instance == null) return;
		int skinType = Ingame.inst.player.SkinType;
		if(Ingame.inst.observer != null)
		{
			skinType = Ingame.inst.observer.targetPlayerInfo.skinType;
		}
		SoundManager.Instance.GetVoice().PlaySoundVoice_Character_InGame(skinType, situation, false);
	}
}
