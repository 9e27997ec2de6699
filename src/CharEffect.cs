/*
 * Animates an enemy portrait made of a front and a back texture during combat. InitTexture must
 * run first, because every other method uses the transforms it caches. InitType and SetValue store
 * the skin, class, weapon, damage and critical flag used when effects fire. Attack resets the
 * portrait and runs ShowAttack2Me, which lunges toward the player, shows incoming damage, plays
 * sound and shakes the background. Damaged flashes and punches the portrait, then shows outgoing
 * damage and the counter weapon.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BlackSurvival.Model;
using DG.Tweening;

public class CharEffect : MonoBehaviour
{
	private UITexture texture_Front;
	private UITexture texture_Back;
	private Transform trans_Front;
	private Transform trans_Back;

	private int mobClass;
	private int charSkin;

	public WeaponType useWeapon;
	public int damage;
	public bool isCritical;

	/// <summary>
	/// Set on each Attack. Until then they are zero vectors, so InitValueForAttackToMe places the
	/// textures at the origin.
	/// </summary>
	private Vector2 EnemyPosBeforeAttack2Me;
	private Vector2 EnemyPosBeforeDownAttack2Me;

	/// <summary>
	/// Selects which pair of GlobalConfig positions Attack uses; false, the default, gives the
	/// regular pair.
	/// </summary>
	private bool PosException;

	// ******** //
	// 초기화
	// ******** //
	public void InitTexture(UITexture _front, UITexture _back)
	{
		// 미리 텍스쳐 캐싱
		texture_Front = _front;
		texture_Back = _back;

		trans_Front = _front.transform;
		trans_Back = _back.transform;
	}

	public void InitType(int _charSkin, int _mobClass)
	{
		charSkin = _charSkin;
		mobClass = _mobClass;
	}

	public void SetValue(WeaponType _useWeaponType, int _damage, bool _isCri)
	{
		useWeapon 	= _useWeaponType;
		damage 		= _damage;
		isCritical 	= _isCri;
	}

	public void InitValueForAttackToMe()
	{
		// Undoes what the attack and damage effects change: colour, the back texture's alpha,
		// position and scale. Setting white also restores the front texture's alpha after its fade
		// to 0.
		texture_Front.color = Color.white;
        texture_Back.color = Color.white;
		
		trans_Back.GetComponent<UITexture>().alpha = 1f;

		trans_Front.localPosition = EnemyPosBeforeAttack2Me;
		trans_Back.localPosition = EnemyPosBeforeAttack2Me;

		trans_Front.localScale = GlobalConfig.scale_Init;
		trans_Back.localScale = GlobalConfig.scale_Init;
	}
	
	// ****** //
	// 시작
	// ****** //
	public void Attack(bool _isCounter)
	{
		// Cancels any tweens left from an earlier attack or punch so they cannot pull the textures
		// away from the reset position.
		trans_Front.DOKill();
		trans_Back.DOKill();

		if (PosException)
		{
			EnemyPosBeforeAttack2Me = GlobalConfig.posV2_Character_AfterExceptionAppear;
			EnemyPosBeforeDownAttack2Me = GlobalConfig.posV2_Character_Down_AfterExceptionAppear;
		}
		else
		{
			EnemyPosBeforeAttack2Me = GlobalConfig.posV2_Character_AfterAppear;
			EnemyPosBeforeDownAttack2Me = GlobalConfig.posV2_Character_Down_AfterAppear;
		}
		
		trans_Front.localPosition = EnemyPosBeforeAttack2Me;
		trans_Back.localPosition = EnemyPosBeforeAttack2Me;

		InitValueForAttackToMe();

		// Stopping and then starting by name restarts the sequence if an attack arrives
		// mid-animation.
		StopCoroutine("ShowAttack2Me");
		StartCoroutine("ShowAttack2Me", _isCounter);
	}

	IEnumerator ShowAttack2Me(bool _isCounter)
	{
		// With 0.1s steps, a plain attack takes 0.05s to the hit, 0.025s to the fade, 0.075s to
		// the shake and 0.5s to the reset. A counter adds a 0.15s dip first.
		float timePerStep = 0.1f;

		// Counter반응이면,
		if (_isCounter)
		{
			trans_Front.DOLocalMove(EnemyPosBeforeDownAttack2Me, timePerStep);
			trans_Back.DOLocalMove(EnemyPosBeforeDownAttack2Me, timePerStep);

			// A counter first drops to the lower position at 0.9 scale before coming back up
			// during the lunge.
			trans_Front.DOScale(0.9f, timePerStep); // 하강에 따른 거리감을 표시하기위해 축소
            trans_Back.DOScale(0.9f, timePerStep);

			yield return new WaitForSeconds(timePerStep + 0.05f);
		}

		trans_Front.DOScale(1.4f, timePerStep); // 다가오는 효과를 위해 확대
		// Only the front grows, to 1.4, while the back goes to 1, so the front texture carries the
		// approach.
		trans_Back.DOScale(1f, timePerStep);

		if (_isCounter)
		{
			trans_Front.DOLocalMove(EnemyPosBeforeAttack2Me, timePerStep);
			trans_Back.DOLocalMove(EnemyPosBeforeAttack2Me, timePerStep);
		}

		yield return new WaitForSeconds(timePerStep*0.5f);

        MonoBehaviourInstance<DamageEffect>.Instance.SetHitDamage(damage, isCritical);
		Ingame_Panel<EffectManager>.inst.OnStartHitEffect(true);

		SoundManager.Instance.GetVoice().EnemySound(charSkin, mobClass, SoundTotalSituation.ATTACK);
		yield return new WaitForSeconds (timePerStep*0.25f);

        // The front fades from 1 to 0 over 0.5s. The 0.075s and 0.5s waits that follow outlast the
        // fade before the reset.
        EffectControl.Play_Alpha_From_To(trans_Front.gameObject, timePerStep*5, 1, 0);
		yield return new WaitForSeconds(timePerStep * 0.75f);

		MonoBehaviourInstance<BackGroundMapEffect>.Instance.MoveLeftRight(true);
		
        yield return new WaitForSeconds(timePerStep*5);

		InitValueForAttackToMe();
	}

	// ****** //
    // 맞는 이펙트
	// ****** //
	public void Damaged()
	{
		// 초기화
		InitValueForAttackToMe();
		
		// 바꿀 이미지와 색상 지정
		EffectControl.Play_Color_From_To(trans_Front.gameObject, 1, GlobalConfig.color_PlayChar_1, GlobalConfig.color_Full);
		EffectControl.Play_Color_From_To(trans_Back.gameObject, 1, GlobalConfig.color_PlayChar_2, GlobalConfig.color_Full);
		trans_Front.DOKill();
		// Punches the front for 0.5s with vibrato 23 and elasticity 5, then hides the back texture
		// by setting its alpha to 0. The colour tweens above are EffectControl calls, so this
		// DOKill does not cancel them.
		trans_Front.DOPunchPosition(GlobalConfig.posV3_Punch, 0.5f, 23, 5, false).OnComplete(() =>
		{
			SetAlphaTextureSub(0);
		});

		// 되치기 무기와 공격
		if (useWeapon != WeaponType.NONE) {
			Ingame_Panel<EffectManager>.inst.OnStartAttackEffect(useWeapon);
		}
		MonoBehaviourInstance<DamageEffect>.Instance.SetAttackDamage(damage, isCritical);
		
		// 맞는 보이스
		SoundManager.Instance.GetVoice().EnemySound(charSkin, mobClass, SoundTotalSituation.HIT);
	}

    public void SetAlphaTextureSub(float _alpha)
    {
        texture_Back.alpha = _alpha;
    }
}
