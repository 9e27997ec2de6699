/*
 * Test harness for battle visuals: Awake turns on Live2D, gives both characters a test skin and
 * sets the hit object, and public handlers play motions, switch skin mode, slide the enemy in or
 * run attacks. Each attack goes through BattleSequence, which waits for the enemy renderer's hit
 * or attack coroutine and then pauses.
 */
using BlackSurvival.Model;
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class testBattleManager : MonoBehaviour
{
    /// <summary>
    /// Duration of the enemy's slide to local x -20 in Encounter.
    /// </summary>
    private const float APPEAR_TIME = 0.25f;


    public SkinRenderer myCharacter;
    public IngameSkinRenderer enemyCharacter;

    public EffectManager eff;
    public DamageEffect dEff;
    public ParticleScaleManager particle;

    /// <summary>
    /// Skin codes returned by TestSetSkin in Awake, reused by ChangeSkin.
    /// </summary>
    private int mySkinCode;
    private int enemySkinCode;


    private void Awake()
    {
        GlobalData.SetLive2DOption(true);

        mySkinCode = myCharacter.TestSetSkin();
        enemySkinCode = enemyCharacter.TestSetSkin();

        Ingame_Panel<EffectManager>.inst.SetHitObject();
    }


    public void ChangeSkin(ButtonProperty property)
    {
        // Only the option text texture passes false to SetSkin; any other value passes true.
        if (property.optionText == "texture") {
            enemyCharacter.SetSkin(enemySkinCode, false);
        }
        else {
            enemyCharacter.SetSkin(enemySkinCode, true);
        }
    }


    public void Encounter()
    {
        enemyCharacter.ResetCharacterPosition(false);
        // Moves to local x -20 over 0.25 s after a 0.1 s delay, with snapping on, then moves to 0
        // over 0.3 s.
        enemyCharacter.transform.DOLocalMoveX(-20, APPEAR_TIME, true).SetDelay(0.1f).OnComplete(() => {
            enemyCharacter.transform.DOLocalMoveX(0, 0.3f);
        });
    }

    public void MyAttack(WeaponType weaponType)
    {
        myCharacter.PlayMotion("attack", 0.03f);
        // The first attributes get true and the second false, both with the chosen weapon; counter
        // is true, so BattleSequence runs _MyAttack.
        StartCoroutine(BattleSequence(true, new BattleManager.AttackResultAttributes(true, true, weaponType), new BattleManager.AttackResultAttributes(false, true, weaponType)));
    }

    public void EnemyAttack()
    {
        myCharacter.PlayMotion("damage", 0.03f);
        // Always uses PUNCH with counter false, so BattleSequence runs _EnemyAttack.
        StartCoroutine(BattleSequence(false, new BattleManager.AttackResultAttributes(true, true, WeaponType.PUNCH), new BattleManager.AttackResultAttributes(false, true, WeaponType.PUNCH)));
    }

    public void Idle()
    {
        myCharacter.SetTri("idle");
    }

    public void Rest()
    {
        myCharacter.SetTri("rest");
    }

    public void Success()
    {
        myCharacter.PlayMotion("E_success", 0.03f);
    }

    public void Failed()
    {
        myCharacter.PlayMotion("E_failed", 0.03f);
    }

    public void Surprise()
    {
        myCharacter.PlayMotion("E_surprise", 0.03f);
    }

    public void Exhaustion()
    {
        myCharacter.PlayMotion("exhaustion", 0.03f);
    }

    public void Touch()
    {
        enemyCharacter.PlayMotion("touch", 0.03f);
    }

    public void Victory()
    {
        enemyCharacter.PlayMotion("victory", 0.03f);

    }

    public void Dead()
    {
        enemyCharacter.PlayMotion("dead", 0.03f);
    }


    IEnumerator BattleSequence(bool counter, BattleManager.AttackResultAttributes myAttackAttributes,
        BattleManager.AttackResultAttributes enemyAttackAttributes)
    {
        var motionChangeDuration = 0.15f;

        if (counter) {
            var attributes = myAttackAttributes;
            yield return StartCoroutine(_MyAttack(attributes));


            if (enemyAttackAttributes.isShowAttack) {
                motionChangeDuration = 0.15f;
            }


            // Counter case: after _MyAttack waits 0.15 s, plus 0.1 s when the enemy attack is
            // shown, giving 0.25 s in total.
            yield return new WaitForSeconds(motionChangeDuration);

            if (enemyAttackAttributes.isShowAttack) {
                yield return new WaitForSeconds(0.1f);
            }
        }
        else {
            // Non-counter case: after _EnemyAttack waits 0.15 s only when my attack is shown.
            yield return StartCoroutine(_EnemyAttack(enemyAttackAttributes));

            if (myAttackAttributes.isShowAttack) {
                yield return new WaitForSeconds(motionChangeDuration);
            }
        }
    }

    IEnumerator _MyAttack(BattleManager.AttackResultAttributes attributes)
    {


        // Yields the enemy renderer's hit routine with the same BattleUserInfo as _EnemyAttack, so
        // the sequence waits for it to finish.
        yield return enemyCharacter.Hit(new BattleUserInfo(2202), attributes);
    }

    IEnumerator _EnemyAttack(BattleManager.AttackResultAttributes attributes)
    {
        yield return enemyCharacter.EnemyAttack(new BattleUserInfo(2202), attributes, true);
    }


    public void LoadUI()
    {

    }

}
