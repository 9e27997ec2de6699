/*
 * Drives the opponent side of the observed battle view. It slides the opponent's skin renderer in
 * and out with DOTween, shows or hides the enemy info panel, and plays meet, attack and damage
 * voices. Appear stores the opponent, sets up either monster or player info and slides the
 * renderer in. PlayAttack passes the hit animation to the skin renderer and returns its coroutine
 * so the caller can wait on it. Disappear slides the renderer out and clears the stored opponent
 * before running its callback.
 */
using UnityEngine;
using BlackSurvival.Model;
using DG.Tweening;
using System;

public class Observer_CharacterAnim : MonoBehaviourInstance<Observer_CharacterAnim> {
	/// <summary>
	/// Current opponent, set by Appear and PlayAttack, cleared when Disappear finishes and read by
	/// EnemySound.
	/// </summary>
	BattleUserInfo enemyInfo;
	public IngameSkinRenderer skinRenderer;

    /// <summary>
    /// EXCEPTION_POSITION_X is the rest position for monster classes 4 and 8. INIT_POSITION_X is
    /// the off-screen position used when sliding out.
    /// </summary>
    public const float EXCEPTION_POSITION_X = -9.0f;
    public const float INIT_POSITION_X = -1400f;

    private const float APPEAR_TIME = 0.25f;

    protected override void _Awake() {
        Reset();
    }

    /// <summary>
    /// Stops this component's coroutines and hides the enemy panel; it also runs at awake.
    /// </summary>
    public void Reset() {
        StopAllCoroutines();
        ShowEnemyInfoPanel(false);
    }

    public void Appear(BattleUserInfo info) {
        skinRenderer.ResetCharacterPosition(false);
        enemyInfo = info;
        float posX = 0.0f;
        if (info.isMonster) {
            // Monster classes 4 and 8 rest at -9 instead of 0.
            if (enemyInfo.monsterClass == 4 || enemyInfo.monsterClass == 8) {
                posX = EXCEPTION_POSITION_X;
            }
            SetMonsterInfo(info.monsterInfo);
        } else {
            SetEnemyInfo(info.enemyInfo);
        }

        ShowEnemyInfoPanel(true);

        // After a 0.1 s delay the renderer slides to 20 units left of its rest point in 0.25 s,
        // snapping to whole values, then moves back to the rest point over 0.3 s. For class 4 that
        // is -29, then -9.
        skinRenderer.transform.DOLocalMoveX(posX - 20f, APPEAR_TIME, true)
            .SetDelay(0.1f)         // 약간 기다려ㅏ
            .OnComplete(() => {
                skinRenderer.transform.DOLocalMoveX(posX, 0.3f);
            });
    }

    public void Disappear(Action callback) {
        ShowEnemyInfoPanel(false);
        Ingame_Panel<EffectManager>.inst.StopAttackEffect();

        // The callback runs only after the 0.25 s slide-out completes, so it already sees
        // enemyInfo as null.
        skinRenderer.transform.DOLocalMoveX(INIT_POSITION_X, APPEAR_TIME)
            .OnComplete(() => {
                enemyInfo = null;
                if (callback != null)
                    callback();
            });
    }

    private void ShowEnemyInfoPanel(bool isVisible) {
        if (Ingame_Panel<Ingame_EnemyInfo>.inst == null) {
            ArchLogger.Error("Ingame_EnemyInfo is null");
            return;
        }
        if (isVisible) {
            Ingame_Panel<Ingame_EnemyInfo>.inst.AppearUI();
        } else {
            Ingame_Panel<Ingame_EnemyInfo>.inst.DisappearUI();
        }
    }

    /// <summary>
    /// Cancels this component's coroutines, resets the character position and records the opponent.
    /// On the target's own attack a skill voice or attack voice plays with the "attack" animation;
    /// otherwise the "damage" animation plays. The returned coroutine comes from the skin renderer.
    /// </summary>
    public Coroutine PlayAttack(ObserverBattleManager.AttackResultAttributes attributes, BattleUserInfo enemyInfo) {
        StopAllCoroutines();
        skinRenderer.ResetCharacterPosition(true);
        this.enemyInfo = enemyInfo;
        if (attributes.isMyAttack) {
            if (attributes.useSkill) {
                SoundManager.Instance.GetVoice().PlaySoundVoice_Character_Skill(Ingame.inst.observer.targetPlayerInfo.skinType, SoundTotalSituation.SKILL_COMBAT);
            } else {
                MySound(SoundTotalSituation.ATTACK);
            }
            Ingame.inst.observer.UpdateAnimationSkin("attack", Ingame.inst.observer.targetPlayerInfo.userName);
            return skinRenderer.Hit_Observe(enemyInfo, attributes);
        } else {
            Ingame.inst.observer.UpdateAnimationSkin("damage", Ingame.inst.observer.targetPlayerInfo.userName);
            return skinRenderer.EnemyAttack_Observe(enemyInfo, attributes);
        }
    }

	/// <summary>
	/// Plays the target player's voice for the given situation and does nothing when there is no
	/// SoundManager.
	/// </summary>
	void MySound(SoundTotalSituation situtation) {
		if (SoundManager.Instance == null)
			return;

		SoundManager.Instance.GetVoice().PlaySoundVoice_Character_InGame(Ingame.inst.observer.targetPlayerInfo.skinType, situtation);
	}

	/// <summary>
	/// Plays the opponent's voice: a monster voice by class or a character voice by skin. It is
	/// skipped when there is no SoundManager or no opponent.
	/// </summary>
	void EnemySound(SoundTotalSituation situation) {
		if (SoundManager.Instance == null)
			return;

		if (enemyInfo == null)
			return;

		if(enemyInfo.isMonster) {
			SoundManager.Instance.GetVoice().PlaySoundVoice_Monster(enemyInfo.monsterClass, situation);
		} else {
			SoundManager.Instance.GetVoice().PlaySoundVoice_Character_InGame(enemyInfo.skinType, situation, true);
		}
	}

	//상대방 정보 세팅
	public void SetEnemyInfo(EnemyInfomation info) {
		Ingame_Panel<Ingame_EnemyInfo>.inst.SetupEnemy(info);
		skinRenderer.SetSkin(info.activeCharacterSkinType, info.activeLive2D);
		SoundManager.Instance.GetVoice().PlaySoundVoice_Character_InGame(Ingame.inst.observer.targetPlayerInfo.skinType, SoundTotalSituation.MEET);
	}

	public void SetMonsterInfo(MonsterInfomation info) {
		Ingame_Panel<Ingame_EnemyInfo>.inst.SetupMonster(info);
		skinRenderer.SetMonsterSkin(info.monsterClass);
		MonsterSound(info.monsterClass);
	}

	/// <summary>
	/// Monster classes 8 and 9 play their own meet voice; for any other monster the target player's
	/// meet voice plays instead.
	/// </summary>
	void MonsterSound(int monsterClass) {
		if (SoundManager.Instance == null)
			return;

		if (monsterClass == 8 || monsterClass == 9) {
			SoundManager.Instance.GetVoice().PlaySoundVoice_Monster(monsterClass, SoundTotalSituation.MEET);
		} else {
			SoundManager.Instance.GetVoice().PlaySoundVoice_Character_InGame(Ingame.inst.observer.targetPlayerInfo.skinType, SoundTotalSituation.MEET);
		}
	}
}
