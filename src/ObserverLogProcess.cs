/*
 * Turns observed action results into log lines, sounds, and battle or effect scenes in the
 * spectator view. SearchProcess writes the search log line. For the observer's target it also ends
 * any running battle, stores the result in actionResult and starts the search animation. SearchEnd
 * later reads that stored result to show corpses, encounters, found items or effects.
 * UseItemProcess, Attack and LogProcess handle the other action kinds, and LogProcess tells them
 * apart by the string constants. Most paths end by refreshing the player list and the observer,
 * and many visuals run only when IsTarget holds for the acting player.
 */
using System.Text;
using BlackSurvival.Model;
using DG.Tweening;
using UnityEngine;

public class ObserverLogProcess
{
    public const string SHIFT_FIELD = "shiftField";
    public const string SEARCH = "search";
    public const string USE_ITEM = "useItem";
    public const string MAKE_ITEM = "makeItem";
    public const string ATTACK = "attack";
    public const string EQUIP_ITEM = "equip";
    public const string TAKE_ITEM = "takeItem";
    public const string CHANGE_STANCE = "changeStance";
    public const string ABANDON = "abandon";

    /// <summary>
    /// Holds the target player's last search result. SearchProcess sets it and SearchEnd reads it,
    /// so SearchEnd depends on SearchProcess having run for the target first.
    /// </summary>
    private ObserverActionResult actionResult;

    /// <summary>
    /// Starts from the plain localized text for the result type. For types that have a subject, it
    /// formats that same key with the enemy nickname, the monster name, the item list or the trap
    /// name.
    /// </summary>
    public void SearchProcess(ObserverActionResult result)
    {
        var effectMsg = LocalizationDB.Dynamic(result.searchResultType.GetObserverLog());
        switch (result.searchResultType)
        {
            case BattleSearchResultType.FIND_DEAD_ENEMY:
                effectMsg = LocalizationDB.StringFormat(
                    result.searchResultType.GetObserverLog(),
                    result.enemyNickname
                );
                break;
            case BattleSearchResultType.FIND_DEAD_MONSTER:
                effectMsg = LocalizationDB.StringFormat(
                    result.searchResultType.GetObserverLog(),
                    GameDB.monster.GetName(result.monsterClass.Value)
                );
                break;
            case BattleSearchResultType.ENCOUNTER_ENEMY:
                effectMsg = LocalizationDB.StringFormat(
                    result.searchResultType.GetObserverLog(),
                    result.enemyNickname
                );
                break;
            case BattleSearchResultType.FIND_FIELD_ITEM:
                // Joins the colored names of the found items with commas, so items A and B give
                // "A, B"; a separator is added only once the builder already holds text.
                var itemBuilder = new StringBuilder();
                foreach (var item in result.itemList)
                {
                    if (itemBuilder.Length > 0)
                        itemBuilder.Append(", ");

                    itemBuilder.Append(item.ItemData.GetItemColorName());
                }

                effectMsg = LocalizationDB.StringFormat(
                    result.searchResultType.GetObserverLog(),
                    itemBuilder
                );
                break;
            case BattleSearchResultType.ENCOUNTER_MONSTER:
                effectMsg = LocalizationDB.StringFormat(
                    result.searchResultType.GetObserverLog(),
                    GameDB.monster.GetName(result.monsterClass.Value)
                );
                break;
            case BattleSearchResultType.TRAP:
                effectMsg = LocalizationDB.StringFormat(
                    result.searchResultType.GetObserverLog(),
                    result.trap.ItemData.GetItemColorName()
                );
                // Plays only when the effect manager exists and the trapped player is the target.
                // The damage is cast to int, so 12.7 shows as 12, and the map blur is removed when
                // the effect completes.
                if (Ingame_Panel<EffectManager>.inst != null && Ingame.inst.observer.IsTarget(result.me.userNickname))
                    Ingame_Panel<EffectManager>.inst.OnStartTrapEffect(
                        (int)result.damage,
                        delegate
                        {
                            MonoBehaviourInstance<BackGroundMapEffect>.instance.SetBlurEffect(false);
                        }
                    );

                break;
        }

        // The log line is written for every player's search, while the steps below run only for
        // the target.
        Ingame.inst.observer.UpdateSearchLog(result.me.userNickname, effectMsg);

        if (Ingame.inst.observer.IsTarget(result.me.userNickname))
        {
            // Any running battle view is closed before the new search starts, and the result is
            // kept for SearchEnd.
            SingletonMonoBehaviour<ObserverBattleManager>.Instance.EndBattle();
            actionResult = result;

            SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.SEARCH);

            // 배속적용
            MonoBehaviourInstance<BackGroundMapEffect>.Instance.Search(Ingame.inst.game.PlayMode.GetSearchTimeScale(),
                Ingame.inst.game.PlayMode.GetSearchTimeScale());
        }
    }

    /// <summary>
    /// Runs the second stage of a search from the stored actionResult. Each result type chooses its
    /// own scene. The player list and observer are refreshed at the end, except when an enemy
    /// encounter that starts a fight returns early.
    /// </summary>
    public void SearchEnd()
    {
        var result = actionResult;

        switch (result.searchResultType)
        {
            case BattleSearchResultType.FIND_DEAD_ENEMY:
                SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.SEARCH_BODY);
                // A player killed by a monster has a nonzero killerMonsterClass and is shown with
                // that monster; otherwise the corpse is shown with the killer's nickname.
                if (result.killerMonsterClass != null && result.killerMonsterClass != 0)
                    MonoBehaviourInstance<ObserverCorpse>.inst.SetCorpse_Player(result.enemySkinType,
                        result.enemyNickname, result.killerMonsterClass.Value, result.items);
                else
                    MonoBehaviourInstance<ObserverCorpse>.inst.SetCorpse_Player(result.enemySkinType,
                        result.enemyNickname, result.killerNickname, result.items);
                break;

            case BattleSearchResultType.FIND_DEAD_MONSTER:
                SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.SEARCH_BODY);
                // When the monster class is missing or zero, no corpse is shown.
                if (result.monsterClass != null && result.monsterClass != 0)
                    MonoBehaviourInstance<ObserverCorpse>.inst.SetCorpse_Monster(result.monsterClass.Value,
                        result.killerNickname, result.items);
                break;

            case BattleSearchResultType.ENCOUNTER_ENEMY:
                if (Ingame.inst.observer.IsTarget(result.me.userNickname))
                {
                    // The enemy's details come from the searcher's own enemyInformations, keyed by
                    // nickname, so that key must be present.
                    var info = result.me.enemyInformations[result.enemyNickname];
                    var user = new BattleUserInfo(info);
                    SingletonMonoBehaviour<ObserverBattleManager>.Instance.UpdateEnemy(user);
                    MonoBehaviourInstance<Observer_CharacterAnim>.inst.Appear(user);

                    // An enemy fight result means combat began on encounter. The battle starts
                    // with the target's character kill count, and the method returns before the
                    // final refresh.
                    if (result.enemyFightResult != null)
                    {
                        MonoBehaviourInstance<BackGroundMapEffect>.Instance.SetBlurEffect(true);
                        Ingame_Panel<EffectManager>.inst.OnStartBattleAppear(true);

                        SingletonMonoBehaviour<ObserverBattleManager>.Instance.StartBattle(result.fightInfoList,
                            result.myFightResult, result.enemyFightResult, result.items,
                            Ingame.inst.observer.targetPlayerInfo.GetEquipFamiliarity(),
                            Ingame.inst.observer.targetPlayerInfo.equipments.GetEquipItem(ItemType.WEAPON),
                            Ingame.inst.observer.targetPlayerInfo.characterKillCount);
                        return;
                    }
                    else
                    {
                        // Without a fight result, only the appear effect plays.
                        Ingame_Panel<EffectManager>.inst.OnStartBattleAppear();
                    }
                }

                break;

            case BattleSearchResultType.FIND_FIELD_ITEM:
                if (Ingame.inst.observer.IsTarget(result.me.userNickname))
                    MonoBehaviourInstance<ObserverItemPopup>.inst.SetInfo(result.itemList);

                break;

            case BattleSearchResultType.EXP_ACQUISITION:
                Ingame_Panel<EffectManager>.inst.OnStartGetExpEffect();
                break;

            case BattleSearchResultType.ENCOUNTER_MONSTER:
                if (Ingame.inst.observer.IsTarget(result.me.userNickname))
                {
                    // The opponent is built from the result's monster fields, so monsterClass must
                    // hold a value here.
                    var user = new BattleUserInfo(new MonsterInfomation
                    {
                        health = result.monsterHealth,
                        maxHealth = result.monsterMaxHealth,
                        monsterClass = result.monsterClass.Value,
                        dropItemInfo = new DropItemInfo(result.monsterDropItems, result.monsterRandomDropCount)
                    });
                    SingletonMonoBehaviour<ObserverBattleManager>.Instance.UpdateEnemy(user);

                    MonoBehaviourInstance<BackGroundMapEffect>.Instance.SetBlurEffect(true);
                    MonoBehaviourInstance<Observer_CharacterAnim>.inst.Appear(user);

                    // Unlike the enemy case, this branch does not return, so the final refresh
                    // still runs; it passes the monster kill count instead.
                    if (result.enemyFightResult != null)
                    {
                        Ingame_Panel<EffectManager>.inst.OnStartBattleAppear(true);
                        SingletonMonoBehaviour<ObserverBattleManager>.Instance.StartBattle(result.fightInfoList,
                            result.myFightResult, result.enemyFightResult, result.items,
                            Ingame.inst.observer.targetPlayerInfo.GetEquipFamiliarity(),
                            Ingame.inst.observer.targetPlayerInfo.equipments.GetEquipItem(ItemType.WEAPON),
                            Ingame.inst.observer.targetPlayerInfo.monsterKillCount);
                    }
                    else
                        Ingame_Panel<EffectManager>.inst.OnStartBattleAppear();
                }

                break;

            case BattleSearchResultType.TRAP:
                break;
            case BattleSearchResultType.NONE:
                // A search that found nothing plays the failure animation on the searcher.
                Ingame.inst.observer.UpdateAnimationSkin("E_failed", result.me.userNickname);
                break;
        }

        Ingame.inst.observer.PlayerInfos.UpdatePlayer(result.me);
        Ingame.inst.observer.Updated();
    }

    /// <summary>
    /// For the target, ends the battle and plays the item sounds, then chooses a log line. The
    /// checks below run in order and each match overwrites the message, so a trap item's placement
    /// message wins over a health gain message.
    /// </summary>
    public void UseItemProcess(ObserverActionResult result)
    {
        if (Ingame.inst.observer.IsTarget(result.me.userNickname))
        {
            SingletonMonoBehaviour<ObserverBattleManager>.Instance.EndBattle();
            UseItem(result);
        }

        if (result == null) return;
        if (Ingame_Panel<Ingame_Observer>.inst == null) return;

        // When the item code has no entry in the item table, nothing is logged or refreshed.
        var item = GameDB.item.Find(result.item);
        if (item == null) return;

        var logMessage = LocalizationDB.Dynamic(result.searchResultType.GetObserverLog());
        var hackResult = HackResult.NONE;

        //해킹 - 진행 / 성공 / 실패 / 쿨타임
        if (result.hackResult != null)
        {
            // Hack success or death returns without logging or refreshing. Broken PC, failure and
            // cooldown all use the hacking-failed message.
            switch (result.hackResult.Value)
            {
                case HackResult.SUCCESS:
                case HackResult.DEAD:
                    return;
                case HackResult.PC_BROKEN:
                case HackResult.FAIL:
                case HackResult.COOL_TIME:
                    logMessage = LocalizationDB.Dynamic("dead_reason/gameover/hackingfailed");
                    break;
            }

            hackResult = result.hackResult.Value;
        }

        //흑철 - 성공 / 약화 / 파괴
        if (result.weaponEnhanceResult != null)
        {
            // A weapon enhancement picks one of three keys; any result other than succeed or
            // weakened uses the third key.
            if (result.weaponEnhanceResult == WeaponEnhanceResult.SUCCEED)
            {
                logMessage = LocalizationDB.StringFormat(
                    "강화아이템사용_성공",
                    item.GetItemColorName()
                );
            }
            else if(result.weaponEnhanceResult == WeaponEnhanceResult.WEAKENED)
            {
                logMessage = LocalizationDB.StringFormat(
                    "강화아이템사용_실패",
                    item.GetItemColorName()
                );
            }
            else
            {
                logMessage = LocalizationDB.StringFormat(
                    "강화아이템사용_파괴",
                    item.GetItemColorName()
                );
            }
        }


        //특수
        if (item.itemType == ItemType.SPECIAL)
            logMessage = LocalizationDB.StringFormat(
                "특수아이템사용로그",
                item.GetItemColorName()
            );

        //포션(체력)
        if (result.increaseHealth > 0f)
            logMessage = LocalizationDB.StringFormat(
                "관전회복로그",
                item.GetItemColorName(),
                LocalizationDB.Dynamic("체력"),
                (int)result.increaseHealth
            );

        //포션(스테미너)
        if (result.increaseStamina > 0f)
            logMessage = LocalizationDB.StringFormat(
                "관전회복로그",
                item.GetItemColorName(),
                LocalizationDB.Dynamic("스태미너"),
                (int)result.increaseStamina
            );

        //트랩설치
        if (item.itemType == ItemType.TRAP)
        {
            // Trap items are checked last, so their message replaces any earlier choice.
            logMessage = LocalizationDB.StringFormat(
                "트랩설치로그",
                item.GetItemColorName()
            );
        }

        Ingame.inst.observer.PlayerInfos.UpdatePlayer(result.me);
        Ingame.inst.observer.Updated();

        Ingame.inst.observer.UpdateSearchLog(result.me.userNickname, logMessage);
    }

    /// <summary>
    /// Picks sounds the same way UseItemProcess picks its log line, except that several sounds can
    /// play for one result. For example, a gain in both health and stamina plays both the eat and
    /// drink sounds. Hack success plays the laptop sound and returns.
    /// </summary>
    private void UseItem(ObserverActionResult result)
    {
        var item = GameDB.item.Find(result.item);
        if (item == null) return;

        var hackResult = HackResult.NONE;

        if (result.hackResult != null)
        {
            switch (result.hackResult.Value)
            {
                case HackResult.SUCCESS:
                    SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.USE_LAPTOP);
                    return;
                case HackResult.DEAD:
                    return;
                case HackResult.PC_BROKEN:
                case HackResult.FAIL:
                case HackResult.COOL_TIME:
                    SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.USE_LAPTOP_FAIL);
                    break;
            }

            hackResult = result.hackResult.Value;
        }

        if (result.weaponEnhanceResult != null)
        {
            if (result.weaponEnhanceResult == WeaponEnhanceResult.SUCCEED)
            {
                SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.USE_BLACKIRON);
            }
            else if(result.weaponEnhanceResult == WeaponEnhanceResult.WEAKENED)
            {
                SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.USE_BLACKIRON_FAIL);
            }
            else
            {
                // Any enhancement result other than succeed or weakened plays the broken effect
                // sound.
                SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.EFFECT_BROKEN);
            }
        }

        if (result.increaseHealth > 0f) SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.USE_EAT);

        if (result.increaseStamina > 0f) SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.USE_DRINK);

        if (item.itemType == ItemType.TRAP) SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.USE_TRAP);
    }

    /// <summary>
    /// For the target attacker, rebuilds the opponent and starts the battle view. The opponent is a
    /// monster when monsterClass is set and otherwise the named enemy. The kill count passed is the
    /// target's monster count for monsters and the acting player's character count for players.
    /// </summary>
    public void Attack(ObserverActionResult result)
    {
        // The target check reads the attacker name from myFightResult, so myFightResult must be
        // set here; the log line at the end also reads it.
        if (Ingame.inst.observer.IsTarget(result.myFightResult.attackerInfo.GetName()))
        {
            if (MonoBehaviourInstance<Observer_CharacterAnim>.inst == null) return;

            BattleUserInfo user = null;

            if (result.monsterClass != null)
            {
                user = new BattleUserInfo(new MonsterInfomation
                {
                    health = result.monsterHealth,
                    sigendHealth = result.monsterSignedHealth,
                    maxHealth = result.monsterMaxHealth,
                    monsterClass = result.monsterClass.Value,
                    dropItemInfo = new DropItemInfo(result.monsterDropItems, result.monsterRandomDropCount)
                });
            }
            else
            {
                // The enemy details are also passed to the game's enemy update before the opponent
                // is built.
                var info = result.me.enemyInformations[result.enemyNickname];
                Ingame.inst.game.EnemyFindUpdated(info);
                user = new BattleUserInfo(info);
            }

            SingletonMonoBehaviour<ObserverBattleManager>.Instance.UpdateEnemy(user);

            SingletonMonoBehaviour<ObserverBattleManager>.Instance.StartBattle(result.fightInfoList,
                result.myFightResult, result.enemyFightResult, result.items,
                Ingame.inst.observer.targetPlayerInfo.GetEquipFamiliarity(),
                Ingame.inst.observer.targetPlayerInfo.equipments.GetEquipItem(ItemType.WEAPON),
                result.monsterClass != null
                    ? Ingame.inst.observer.targetPlayerInfo.monsterKillCount
                    : result.me.characterKillCount);

            // A combat skill effect plays with the target's skin and the skill's name.
            if (result.myFightResult != null && result.myFightResult.useCombatSkill())
                Ingame_Panel<Ingame_Observer>.inst.PlaySkillEffect(Ingame.inst.observer.targetPlayerInfo.skinType,
                    result.myFightResult.CombatSkillName);

            // Only character and potential skills go to the observer's status display, each with
            // its stack count, remaining duration and cooldown.
            foreach (var skillStatus in result.me.skillStatusList)
            {
                if (skillStatus.skillData.holder == SkillHolder.CHARACTER ||
                    skillStatus.skillData.holder == SkillHolder.POTENTIAL)
                {
                    var targetStatus = new TargetStatus(StatusType.SKILL, skillStatus.skillId,
                        skillStatus.stackCount, skillStatus.maxStack, skillStatus.remainDuration,
                        skillStatus.remainCooltime);
                    Ingame.inst.observer.StatusUpdated(targetStatus, true);
                }
            }
        }

        Ingame.inst.observer.PlayerInfos.UpdatePlayer(result.me);
        Ingame.inst.observer.Updated();

        // The log line names the defender, not the attacker.
        Ingame.inst.observer.UpdateSearchLog(result.me.userNickname,
            string.Format("{0} 공격!", result.myFightResult.defenderInfo.GetName()));
    }

    /// <summary>
    /// Shows hits on the spectated player. A rest that is running and cancellable is ended first.
    /// When enemyFightResult is set, the battle starts with the enemy's result in the first result
    /// slot. Otherwise a hit effect and damage number are shown, taken from myFightResult when it
    /// is set and from enemyCast when it is not.
    /// </summary>
    private void Fight(ObserverActionResult _Data)
    {
        if (Ingame_Panel<Ingame_Observer>.inst == null) return;

        if (MonoBehaviourInstance<CastingUI>.inst != null &&
            MonoBehaviourInstance<CastingUI>.inst.GetRestStatus() &&
            MonoBehaviourInstance<CastingUI>.inst.IsCancelType())
            MonoBehaviourInstance<CastingUI>.inst.OnEventEndRest();

        if (MonoBehaviourInstance<Observer_EffectUI>.inst != null)
        {
            //전투개시 - 스킬
            if (_Data.enemyFightResult != null)
            {
                var info = _Data.me.enemyInformations[_Data.enemyNickname];
                var user = new BattleUserInfo(info);
                SingletonMonoBehaviour<ObserverBattleManager>.Instance.UpdateEnemy(user);
                MonoBehaviourInstance<Observer_CharacterAnim>.inst.Appear(user);
                SingletonMonoBehaviour<ObserverBattleManager>.Instance.StartBattle(_Data.fightInfoList,
                    _Data.enemyFightResult, _Data.myFightResult, _Data.items,
                    Ingame.inst.observer.targetPlayerInfo.GetEquipFamiliarity(),
                    Ingame.inst.observer.targetPlayerInfo.equipments.GetEquipItem(ItemType.WEAPON),
                    Ingame.inst.observer.targetPlayerInfo.characterKillCount);
            }
            else
            {
                var skillCode = 0;
                // Damage is cast to int, so 12.7 shows as 12. Critical hits use the critical
                // effect type and the critical damage flag.
                if (_Data.myFightResult != null)
                {
                    Ingame.inst.observer.UpdateAnimationSkin("damage", _Data.myFightResult.defenderInfo.GetName());
                    skillCode = _Data.myFightResult.CombatSkillCode;

                    if (_Data.myFightResult.isCritical)
                    {
                        // The attacker's skin is looked up in the game's enemy list by attacker
                        // name, so that name must be present there.
                        MonoBehaviourInstance<Observer_EffectUI>.inst.Show(
                            Observer_EffectUI.ObserverEffectType.HIT_CRITICAL,
                            Ingame.inst.game.allEnemyInfomation.enemyInfos[_Data.myFightResult.attackerInfo.GetName()]
                                .activeCharacterSkinType,
                            _Data.myFightResult.GetColorAttackName(), (int) _Data.myFightResult.totalDamage, skillCode);
                        MonoBehaviourInstance<DamageEffect>.inst.SetHitDamage((int) _Data.myFightResult.totalDamage,
                            true);
                    }
                    else
                    {
                        MonoBehaviourInstance<Observer_EffectUI>.inst.Show(
                            Observer_EffectUI.ObserverEffectType.HIT,
                            Ingame.inst.game.allEnemyInfomation.enemyInfos[_Data.myFightResult.attackerInfo.GetName()]
                                .activeCharacterSkinType,
                            _Data.myFightResult.GetColorAttackName(), (int) _Data.myFightResult.totalDamage, skillCode);
                        MonoBehaviourInstance<DamageEffect>.inst.SetHitDamage((int) _Data.myFightResult.totalDamage,
                            false);
                    }
                }
                else if (_Data.enemyCast != null)
                {
                    skillCode = _Data.enemyCast.CastSkillCode;
                    MonoBehaviourInstance<Observer_EffectUI>.inst.Show(Observer_EffectUI.ObserverEffectType.HIT,
                        Ingame.inst.game.allEnemyInfomation.enemyInfos[_Data.enemyCast.attackerInfo.GetName()]
                            .activeCharacterSkinType, _Data.enemyCast.GetColorAttackName(),
                        (int) _Data.enemyCast.totalDamage, skillCode);
                    MonoBehaviourInstance<DamageEffect>.inst.SetHitDamage((int) _Data.enemyCast.totalDamage, false);
                }

                // The hit voice plays for the target's skin in every non-battle branch, even when
                // neither result is set.
                SoundManager.Instance.GetVoice().PlaySoundVoice_Character_InGame(
                    Ingame.inst.observer.targetPlayerInfo.skinType, SoundTotalSituation.HIT, false);
            }
        }
    }

    /// <summary>
    /// Handles the remaining action kinds by processID. ABANDON returns at once, and every other id
    /// refreshes the player list. Only make, equip, take and stance change produce a log line;
    /// other ids leave logMessage empty.
    /// </summary>
    public void LogProcess(ObserverActionResult result, string processID)
    {
        if (processID.Equals(ABANDON)) return;

        // The lookup runs for every id, but only the make, equip and take cases read the item.
        var item = GameDB.item.Find(result.item);
        var logMessage = string.Empty;

        if (Ingame.inst.observer.IsTarget(result.me.userNickname))
        {
            SingletonMonoBehaviour<ObserverBattleManager>.Instance.EndBattle();

            // The item popup stays open while an item is being made and closes for any other
            // action of the target.
            if (!processID.Equals(MAKE_ITEM) &&
                MonoBehaviourInstance<ObserverItemPopup>.inst != null)
                MonoBehaviourInstance<ObserverItemPopup>.inst.Close();

            if (processID.Equals(CHANGE_STANCE))
                Ingame_Panel<EffectManager>.inst.OnStartStanceEffect(result.me.CharacterOffence,
                    result.me.CharacterDefence);
        }

        switch (processID)
        {
            case MAKE_ITEM:
                // Only items above middle grade play the success animation.
                if (item.itemGrade > ItemGrade.MIDDLE)
                {
                    Ingame.inst.observer.UpdateAnimationSkin("E_success", result.me.userNickname);
                }

                logMessage = LocalizationDB.StringFormat(
                    "{0} 제작",
                    item.GetItemColorName()
                );
                break;
            case EQUIP_ITEM:
                logMessage = LocalizationDB.StringFormat(
                    "{0} 장착",
                    item.GetItemColorName()
                );
                break;
            case TAKE_ITEM:
                logMessage = LocalizationDB.StringFormat(
                    "{0} 가져감",
                    item.GetItemColorName()
                );
                break;
            case CHANGE_STANCE:
                logMessage = LocalizationDB.StringFormat(
                    "{0}로 변경",
                    result.me.characterStance.GetName()
                );
                break;
        }

        // Ids with no case above write no log line.
        if (!string.IsNullOrEmpty(logMessage))
            Ingame.inst.observer.UpdateSearchLog(result.me.userNickname, logMessage);

        Ingame.inst.observer.PlayerInfos.UpdatePlayer(result.me);
        Ingame.inst.observer.Updated();
    }
}
