/*
 * Drives the on-screen opponent during a battle. EncounterEnemy is the entry point: it stores the
 * opponent, fills the enemy info panel, picks a position for some monsters and slides the skin
 * renderer in. PlayAttack plays one strike and returns the renderer's coroutine for the caller to
 * wait on. EndBattle slides the renderer off-screen, deactivates the object and then runs a
 * callback. The stored enemyInfo is shared state that PlayAttack and EnemySound read, so
 * EncounterEnemy has to run before either of them.
 */
using DG.Tweening;
using UnityEngine;
using System;

public class BattleCharacter : MonoBehaviourInstance<BattleCharacter>
{
    /// <summary>
    /// Only the x of the two monster positions is used, as the slide-in target in EncounterEnemy;
    /// the hide position is where EndBattle moves the renderer, far off to the left.
    /// </summary>
    public static Vector3 WICKELINE_POSITION = new Vector3(-9.0f, -30f, 0.0f);
    public static Vector3 HUNTING_DOG_POSITION = new Vector3(-9.0f, -18f, 0.0f);
    public static Vector3 CHARACTER_POSITION_HIDE = new Vector3(-1.4e+03f, 0.0f, 0.0f);

    private const float APPEAR_TIME = 0.25f;

    private IngameSkinRenderer skinRenderer;
    private GameObject watchWordLabelTransform;
    private UILabel watchWordLabel;

    public BattleUserInfo enemyInfo;
    float timeScale = 1f;

    protected override void _Awake()
    {
        // Reset runs last because it needs the label object and the enemy info panel, so the
        // character starts with both hidden.
        skinRenderer = GameUtil.Bind<IngameSkinRenderer>(transform, "Container/IngameSkinRenderer");
        watchWordLabelTransform = transform.Find("BattleWord_AppearChar").gameObject;
        watchWordLabel = transform.Find("BattleWord_AppearChar/Label_BattleWord").GetComponent<UILabel>();
        Reset();
    }

    public void Reset()
    {
        // Stops any attack coroutine still running on this object from an earlier battle before
        // the UI is hidden.
        StopAllCoroutines();
        ShowEnemyInfoPanel(false);
        ShowBattleWord(false);
    }

    public void ShowBattleWord(bool isVisible)
    {
        watchWordLabelTransform.gameObject.SetActive(isVisible);
    }

    void ShowEnemyInfoPanel(bool isVisible)
    {
        // With no enemy info panel the call only logs an error, so the rest of the battle still
        // runs without it.
        if (Ingame_EnemyInfo.inst == null)
        {
            ArchLogger.Error("Ingame_EnemyInfo is null");
            return;
        }

        if (isVisible)
        {
            Ingame_EnemyInfo.inst.AppearUI();
        }
        else
        {
            Ingame_EnemyInfo.inst.DisappearUI();
        }
    }

    /// <summary>
    /// Monsters are drawn from their class alone; player opponents need their skin, the Live2D flag
    /// and a health bucket from their enemyInfo.
    /// </summary>
    void SetupCharacterTexture(BattleUserInfo enemyInfo)
    {
        if (enemyInfo.isMonster)
        {
            skinRenderer.SetMonsterSkin(enemyInfo.monsterClass);
        }
        else
        {
            skinRenderer.SetSkin(enemyInfo.skinType, enemyInfo.enemyInfo.activeLive2D);
            skinRenderer.UpdateHealthStatus(EnemyHealthStatus(enemyInfo.enemyInfo.health, enemyInfo.enemyInfo.maxHealth));
        }
    }

    /// <summary>
    /// Rounds the health ratio up to the next 20% step, so the renderer only ever gets 0.2, 0.4,
    /// 0.6, 0.8 or 1.0. For example 30 of 100 gives 0.3 and returns 0.4; zero or negative health
    /// returns 0.2; a max health of zero counts as full health instead of dividing by zero.
    /// </summary>
    float EnemyHealthStatus(float health, float maxHealth)
    {
        if (maxHealth == 0)
            return 1.0f;

        var ratio = health / maxHealth;
        if (ratio <= 0.2f)
            return 0.2f;
        if (ratio <= 0.4f)
            return 0.4f;
        if (ratio <= 0.6f)
            return 0.6f;
        if (ratio <= 0.8f)
            return 0.8f;
        return 1.0f;
    }

    public void EncounterEnemy(BattleUserInfo enemyInfo, BattleMode battleMode, float timeScale)
    {
        gameObject.SetActive(true);
        this.timeScale = timeScale;
        this.enemyInfo = enemyInfo;
        if (enemyInfo.isMonster)
        {
            Ingame_EnemyInfo.inst.SetupMonster(enemyInfo.monsterInfo);
        }
        else
        {
            Ingame_EnemyInfo.inst.SetupEnemy(enemyInfo.enemyInfo);
        }
        watchWordLabel.text = enemyInfo.watchWord;
        // Stays at zero for player opponents and for every monster class other than the two
        // checked below.
        var characterPosition = Vector3.zero;
        if (enemyInfo.isMonster)
        {
            if (enemyInfo.monsterClass == (int)Monster_Class.WIKLINE)
            {
                characterPosition = WICKELINE_POSITION;
            }
            else if (enemyInfo.monsterClass == (int)Monster_Class.HUNTING_DOG)
            {
                characterPosition = HUNTING_DOG_POSITION;
            }
        }

        // A surprise attack plays no meet voice. The two wikline classes use the monster's own
        // voice; every other opponent triggers the local player's voice instead.
        if (battleMode != BattleMode.SurpriseAttack)
        {
            if (enemyInfo.isMonster && (enemyInfo.monsterClass == (int)Monster_Class.WIKLINE || enemyInfo.monsterClass == (int)Monster_Class.STRONG_WIKLINE))
            {
                EnemySound(SoundTotalSituation.MEET);
            }
            else
            {
                MySound(SoundTotalSituation.MEET);
            }
        }

        // The renderer is reset before the new skin is set and before the slide tween starts from
        // it.
        skinRenderer.ResetCharacterPosition();
        SetupCharacterTexture(enemyInfo);
        ShowEnemyInfoPanel(true);
        // Slides in two steps: after a 0.1 s delay it moves to 20 units left of the target x over
        // APPEAR_TIME with snapping, then shows the battle word and eases to the target x over 0.3
        // s. For a hunting dog that is x -29, then -9.
        skinRenderer.transform.DOLocalMoveX(characterPosition.x - 20f, APPEAR_TIME, true).SetDelay(0.1f).OnComplete(() =>
        {
            ShowBattleWord(true);
            skinRenderer.transform.DOLocalMoveX(characterPosition.x, 0.3f);
        });
    }

    public void EndBattle(Action callback)
    {
        ShowBattleWord(false);
        ShowEnemyInfoPanel(false);
        Ingame_Panel<EffectManager>.inst.StopAttackEffect();
        // The object is deactivated and the callback run only when the 0.25 s hide tween
        // completes, so the caller's cleanup waits for the exit animation.
        skinRenderer.transform.DOLocalMove(CHARACTER_POSITION_HIDE, APPEAR_TIME).OnComplete(() =>
        {
            gameObject.SetActive(false);
            if (callback != null)
            {
                callback();
            }
        });
    }

    public Coroutine PlayAttack(BattleManager.AttackResultAttributes attributes, BattleMode battleMode)
    {
        // Stopping coroutines first keeps a previous strike from overlapping this one.
        StopAllCoroutines();
        skinRenderer.ResetCharacterPosition(true);
        if (attributes.isMyAttack)
        {
            if (attributes.useSkill)
            {
                SoundManager.Instance.GetVoice().PlaySoundVoice_Character_Skill(Ingame.inst.player.SkinType, SoundTotalSituation.SKILL_COMBAT);
            }
            else
            {
                MySound(SoundTotalSituation.ATTACK);
            }
            Ingame.inst.eventManager.AnimationUpdate("attack");
            // The returned coroutine is what BattleManager yields on, so the battle sequence waits
            // for this animation to finish.
            return skinRenderer.Hit(enemyInfo, attributes);
        }
        Ingame.inst.eventManager.AnimationUpdate("damage");
        return skinRenderer.EnemyAttack(enemyInfo, attributes, false);
    }

    /// <summary>
    /// Both singletons are checked because the player's skin type comes from Ingame.
    /// </summary>
    public void MySound(SoundTotalSituation situtation)
    {
        if (SoundManager.Instance == null)
            return;
        if (Ingame.inst == null)
            return;

        SoundManager.Instance.GetVoice().PlaySoundVoice_Character_InGame(Ingame.inst.player.SkinType, situtation);
    }

    public void EnemySound(SoundTotalSituation situation)
    {
        if (SoundManager.Instance == null)
            return;

        // Uses the enemyInfo stored by EncounterEnemy; player opponents pass true as the extra
        // flag to the in-game voice call.
        if (enemyInfo.isMonster)
        {
            SoundManager.Instance.GetVoice().PlaySoundVoice_Monster(enemyInfo.monsterClass, situation);
        }
        else
        {
            SoundManager.Instance.GetVoice().PlaySoundVoice_Character_InGame(enemyInfo.skinType, situation, true);
        }
    }
}
