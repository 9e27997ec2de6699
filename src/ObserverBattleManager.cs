/*
 * Plays one observed fight as a timed animation. UpdateEnemy must be called first to store the
 * opponent, because StartBattle, the attack coroutines and the corpse display all read it.
 * StartBattle saves both results, shows any combat skill, starts BattleSequence and plays the
 * damage bar on the enemy panel. BattleSequence plays the two attacks in the order that
 * fightinfoList gives. PostProcessBattle then reports a death, and EndBattle hides the characters
 * and shows the corpse when the saved own result is a kill.
 */
using System.Collections;
using System.Collections.Generic;
using BlackSurvival.Model;
using UnityEngine;

public class ObserverBattleManager : SingletonMonoBehaviour<ObserverBattleManager>
{
    /// <summary>
    /// Kept for EndBattle's callback and ShowCorpseItems, which run after the sequence ends. Each
    /// StartBattle overwrites both fields.
    /// </summary>
    private FightInfo savedMyResult;
    private FightInfo savedEnemyResult;
    private BattleUserInfo enemyInfo;

    public ObserverBattleManager()
    {
    }

    public void UpdateEnemy(BattleUserInfo enemyinfo)
    {
        enemyInfo = enemyinfo;
    }

    /// <summary>
    /// myResult is the observed player's attack and enemyResult is the opponent's. Either one may
    /// be null when that side did not attack.
    /// </summary>
    public void StartBattle(List<FightInfo> fightinfoList, FightInfo myResult, FightInfo enemyResult, List<FieldItem> items, WeaponType weaponType, FieldItem weapon, int killCount)
    {

        savedMyResult = myResult;
        savedEnemyResult = enemyResult;
        var useSkill = myResult == null ? false : myResult.useCombatSkill();

        if (useSkill)
        {
            Ingame_Socket.Instance.ShowSkillEffect(myResult.CombatSkillName);
        }

        StartCoroutine(BattleSequence(fightinfoList, myResult, enemyResult, items, weaponType, weapon, killCount, useSkill));

        // When the opponent strikes first, the damage effect on the enemy panel waits 1 second so
        // that it lines up with the observed player's later attack. When the observed player
        // strikes first, it plays at once.
        float delay = 0;
        if (!MyFirstAttck(fightinfoList,myResult,enemyResult))
        {
            delay = 1;
        }

        // A null myResult gives 0 damage, so the panel still plays the effect but with no health
        // loss.
        var totalDamage = myResult == null ? 0 : myResult.totalDamage;
        if (enemyInfo.isMonster)
        {
            Ingame_Panel<Ingame_EnemyInfo>.inst.PlaytDamageEffect(enemyInfo.monsterInfo.sigendHealth, enemyInfo.monsterInfo.maxHealth, totalDamage, delay);
        }
        else
        {
            Ingame_Panel<Ingame_EnemyInfo>.inst.PlaytDamageEffect(enemyInfo.enemyInfo.signedHealth, enemyInfo.enemyInfo.maxHealth, totalDamage, delay);
        }
    }

    /// <summary>
    /// Each attack coroutine is awaited before the next step, so the two attacks never overlap.
    /// When the observed player goes first, 0.15 seconds pass between the attacks, and another 0.1
    /// seconds follow a shown enemy attack. Otherwise the 0.15 second pause comes only after a
    /// shown own attack. PostProcessBattle and EndBattle run only after both attacks.
    /// </summary>
    private IEnumerator BattleSequence(List<FightInfo> fightInfoList, FightInfo myResult, FightInfo enemyResult, List<FieldItem> items, WeaponType weaponType, FieldItem weapon, int killCount, bool useSkill)
    {
        AttackResultAttributes myAttackAttributes = new AttackResultAttributes(useSkill,true, myResult);
        AttackResultAttributes enemyAttackAttributes = new AttackResultAttributes(false,false, enemyResult);

        float motionChangeDuration = 0.15f;
        if (MyFirstAttck(fightInfoList, myResult, enemyResult)) // 내가 공격
        {
            myAttackAttributes.weaponType = weaponType;
            myAttackAttributes.weapon = weapon;
            myAttackAttributes.killCount = killCount;

            yield return StartCoroutine(MyAttack(myAttackAttributes));
            if (enemyAttackAttributes.isShowAttack)
            {
                motionChangeDuration = 0.15f;
            }

            yield return new WaitForSeconds(motionChangeDuration);
            yield return StartCoroutine(EnemyAttack(enemyAttackAttributes));
            if (enemyAttackAttributes.isShowAttack)
            {
                yield return new WaitForSeconds(0.10f);
            }
        }
        else
        {
            yield return StartCoroutine(EnemyAttack(enemyAttackAttributes));
            // When the opponent goes first, the weapon type is read from the current target's
            // equipped weapon and the weaponType argument is not used.
            myAttackAttributes.weaponType = Ingame.inst.observer.targetPlayerInfo.fieldCharacter.GetEquipedWeaponType();
            myAttackAttributes.weapon = weapon;
            myAttackAttributes.killCount = killCount;
            yield return StartCoroutine(MyAttack(myAttackAttributes));
            if (myAttackAttributes.isShowAttack)
            {
                yield return new WaitForSeconds(motionChangeDuration);
            }
        }

        PostProcessBattle(myResult, enemyResult);
        EndBattle(items);
    }
    /// <summary>
    /// Decides whether the observed player struck first. A missing own result gives false, even
    /// when the enemy result is also missing, and a missing enemy result gives true. Otherwise the
    /// earlier position in fightInfoList wins. For the list [enemy, mine] the indices are 1 and 0,
    /// so the result is false. If neither result is in the list, both indices are -1 and the result
    /// is false.
    /// </summary>
    private bool MyFirstAttck(List<FightInfo> fightInfoList, FightInfo myFightResult, FightInfo enemyFightResult)
    {
        if (myFightResult == null)
        {
            // 내캐릭이 공격을 안했다.
            return false;
        }
        if (enemyFightResult == null)
        {
            // 상대가 공격을 안했다.
            return true;
        }
        var myIndex = fightInfoList.IndexOf(myFightResult);
        var enemyIndex = fightInfoList.IndexOf(enemyFightResult);

        return myIndex < enemyIndex;
    }
    /// <summary>
    /// Does nothing when there is no own result. After the animation, a kill plays the kill effect
    /// with the given kill count and a flag saying whether the victim is a monster.
    /// </summary>
    private IEnumerator MyAttack(AttackResultAttributes attributes)
    {
        if (!attributes.isShowAttack)
        {
            yield break;
        }

        yield return MonoBehaviourInstance<Observer_CharacterAnim>.inst.PlayAttack(attributes, enemyInfo);
        if (attributes.isDead)
        {
            Ingame_Panel<EffectManager>.inst.OnStartKillEffect(attributes.killCount, enemyInfo.isMonster);
        }
        yield return null;
    }

    /// <summary>
    /// Works like MyAttack but never plays a kill effect.
    /// </summary>
    private IEnumerator EnemyAttack(AttackResultAttributes attributes)
    {
        if (!attributes.isShowAttack)
        {
            yield break;
        }

        yield return MonoBehaviourInstance<Observer_CharacterAnim>.inst.PlayAttack(attributes, enemyInfo);

        yield return null;
    }

    /// <summary>
    /// Only the defender of the enemy's attack is checked here. Its name and death reason go to the
    /// observer context, which marks that player dead.
    /// </summary>
    public void PostProcessBattle(FightInfo myResult, FightInfo enemyResult)
    {
        // 상대가 죽으면 살해로그를 출력한다.
        if (enemyResult != null && enemyResult.IsDead())
        {
            Ingame.inst.observer.PlayerIsDead(enemyResult.defenderInfo.GetName(), enemyResult.defenderInfo.deadReasonResult);
        }
    }

    /// <summary>
    /// Does nothing when no character animator exists. The blur is turned off, and the corpse is
    /// shown, only inside the Disappear callback, so both happen after the characters are gone. The
    /// corpse needs a saved own result that reports a death and a non-null item list.
    /// </summary>
    public void EndBattle(List<FieldItem> items = null)
    {
        if (MonoBehaviourInstance<Observer_CharacterAnim>.inst != null)
        {
            MonoBehaviourInstance<Observer_CharacterAnim>.inst.Disappear(() =>
            {
                MonoBehaviourInstance<BackGroundMapEffect>.Instance.SetBlurEffect(false);

                if (savedMyResult != null && savedMyResult.IsDead() && items != null)
                {
                    ShowCorpseItems(items);
                }
            });
        }
    }

    /// <summary>
    /// The killer name comes from the attacker of the saved own result. A monster opponent's corpse
    /// uses its monster class, and a player's corpse uses the skin type and nickname.
    /// </summary>
    private void ShowCorpseItems(List<FieldItem> items)
    {
        if (enemyInfo.isMonster)
        {
            MonoBehaviourInstance<ObserverCorpse>.inst.SetCorpse_Monster(enemyInfo.monsterClass, savedMyResult.attackerInfo.GetName(), items);
        }
        else
        {
            MonoBehaviourInstance<ObserverCorpse>.inst.SetCorpse_Player(enemyInfo.skinType, enemyInfo.nickname, savedMyResult.attackerInfo.GetName(), items);
        }
    }

    /// <summary>
    /// Turns one FightInfo into the flags that PlayAttack reads. A null result gives isShowAttack
    /// false, zero damage and every flag off, which makes the attack coroutines skip it.
    /// </summary>
    public class AttackResultAttributes
    {
        public int damage;
        public bool isShowAttack;
        public bool isMyAttack;
        public bool isCritical;
        public bool isMissed;
        public bool isDead;
        public FieldItem weapon;
        public bool useSkill;
        public bool showDamage; 
        public WeaponType weaponType;
        public int killCount;

        public AttackResultAttributes(bool useSkill,bool isMyAttack,  FightInfo targetResult)
        {
            this.isMyAttack = isMyAttack;
            this.isShowAttack = targetResult != null;

            if (targetResult != null)
            {
                damage = (int)targetResult.totalDamage;
                // Only NOT_DAMAGED counts as a miss; every other result type counts as a hit.
                isMissed = targetResult.fightResultType == FightResultType.NOT_DAMAGED;
                isCritical = targetResult.isCritical;
                showDamage = true;
                isDead = targetResult.IsDead();
                // The skill flag is kept only when there is a result. The enemy's attributes are
                // always built with false.
                this.useSkill = useSkill;
            }
            else
            {
                damage = 0;
                isMissed = false;
                isCritical = false;
                showDamage = false;
                isDead = false;
                this.useSkill = false;
            }
        }
    }
}
