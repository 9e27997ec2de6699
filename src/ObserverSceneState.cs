/*
 * Runs the observer (spectator) side of a match. Each method answers an in-game event by
 * forwarding it to observer panels, sound, effects or the socket, and many of them first check
 * that the target panel exists, so events that arrive while it is absent are dropped. The intro
 * ends through IntroEnd or SkipIntro, and ReadyGame then sets the shared game status to Idle.
 * RestrictField writes the new restriction state into Ingame.inst.game, refreshes the alert for
 * the player being watched, then logs and announces the round. Fight sends each combat report
 * either to Counter, which starts a full battle view, or to a single hit effect on the watched
 * player.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;

using BlackSurvival.Model;

/// <summary>
/// Keeps no fields of its own; all state it reads or changes lives in shared singletons such as
/// Ingame.inst, Ingame_Socket.Instance and the panel instances.
/// </summary>
internal class ObserverSceneState : SceneState
{
    public ObserverSceneState()
    {
    }

    /// <summary>
    /// Ends the door animation, plays the start announcement, then sends a fixed chat string as an
    /// Observer-type message, passing 0 as the last argument.
    /// </summary>
    public void IntroEnd()
    {
        DoorAnimationManager.inst.PlayEnd();

        SoundManager.Instance.GetAnnounce().PlayAnnounceStartSound();

        Ingame_Socket.Instance.SendChatMessage("관전자인사말", ChatType.Observer, 0);
    }

    public void RestartUI()
    {

        Singleton<IngamePanelManager>.inst.openPanel(Ingame_Panel<Ingame_Observer>.inst);
    }

    /// <summary>
    /// Removes the door animation only if it still exists, then opens the observer panel directly
    /// and clears the intro effect with true, where ReadyGame passes fromTitle false.
    /// </summary>
    public void SkipIntro()
    {
        if (DoorAnimationManager.inst != null)
            DoorAnimationManager.inst.Delete();

        Singleton<IngamePanelManager>.inst.openPanel(Ingame_Panel<Ingame_Observer>.inst);
        MonoBehaviourInstance<IntroEffect>.Instance.Clear(true);
    }

    /// <summary>
    /// Setting Idle here is what lets code that waits for an idle game proceed once the observer
    /// panel is open.
    /// </summary>
    public void ReadyGame()
    {
        Ingame.inst.game.gameStatus = GameContext.IngameStatus.Idle;

        Singleton<IngamePanelManager>.inst.openPanel(Ingame_Panel<Ingame_Observer>.inst);
        
        IntroEffect.inst.Clear(fromTitle : false);
    }

    public void Reconnect()
    {
    }

    /// <summary>
    /// The action log entry is dropped if the observer panel has not been created.
    /// </summary>
    public void MakeActionLog(AllLogType type, string message, string emoji = "")
    {
        if (Ingame_Panel<Ingame_Observer>.inst != null)
        {
            Ingame_Panel<Ingame_Observer>.inst.MakeActionLog(type, message, emoji);
        }
    }

    public void ShowTime(int time)
    {
        if (Ingame_Panel<Ingame_Observer>.inst != null)
        {
            Ingame_Panel<Ingame_Observer>.inst.ShowTime(time);
        }
    }

    /// <summary>
    /// Picks which character the result panel features as winner and always passes the total entry
    /// count as the second argument. For ranks [1, 3, 2] the single rank-1 entry is passed; for [1,
    /// 1, 3] the rank-1 count is 2, so null is passed; with no rank 1 at all an error is logged and
    /// null is passed. Nothing happens if the result panel does not exist.
    /// </summary>
    public void UpdatePlayerStatus(List<FieldCharacterStatus> fieldCharacterStatus)
    {
        if (Ingame_Panel<Observer_Result>.inst != null)
        {
            Ingame_Panel<Observer_Result>.inst.UpdatePlayerStatus(fieldCharacterStatus);

            if (!fieldCharacterStatus.Exists(data => data.rank == 1))
            {
                ArchLogger.Error("NOT 1ST");
                Ingame_Panel<Observer_Result>.inst.SetBasicPanel(null, fieldCharacterStatus.Count);
                return;
            }

            var firstGradeCount = fieldCharacterStatus.FindAll(data => data.rank == 1).Count;

            if (firstGradeCount > 1)
            {

                Ingame_Panel<Observer_Result>.inst.SetBasicPanel(null, fieldCharacterStatus.Count);
            }
            else
            {
                var firstChracterResult = fieldCharacterStatus.Find(data => data.rank == 1);

                Ingame_Panel<Observer_Result>.inst.SetBasicPanel(firstChracterResult, fieldCharacterStatus.Count);
            }
        }
    }

    /// <summary>
    /// Setting PLAYEND also makes SearchManager.IsSearchable refuse every later search. The BGM
    /// change uses the field of Ingame.inst.player, and the socket is told that observing has
    /// ended.
    /// </summary>
    public void WinEnd(string userNick)
    {
        GlobalData.ModeStatus = GameMode.PLAYEND;
        SoundManager.Instance.GetAnnounce().AllClearAnnounce();

        SoundManager.Instance.GetVoice().StopSoundVoice_Character_ChangeBGM(Ingame.inst.player.currentFieldType);

        Ingame_Socket.Instance.ObserverEnd();
    }

    /// <summary>
    /// Leaves the room through the socket, passing false.
    /// </summary>
    public void Exit(DeadReasonResult deadReasonResult)
    {

        Ingame_Socket.Instance.LeftRoom(false);

    }

    public void GiveUp()
    {
        if (Ingame_Panel<Ingame_Observer>.inst != null)
        {
            Ingame_Panel<Ingame_Observer>.inst.OnClickGiveUp();
        }

    }
    /// <summary>
    /// Inserts the game's current alive count at {0}; the bracketed hex codes and [-] are colour
    /// markup kept inside the format string.
    /// </summary>
    public string AliveCount()
    {
        return LocalizationDB.StringFormat("[C9C9C9]남아 있는 실험체는 [FFFFFF]{0}명[-]입니다.[-]", Ingame.inst.game.GetAliveCount());
    }

    /// <summary>
    /// Only three effect types map to an observer effect; any other type shows nothing.
    /// </summary>
    public void PlayEffectSound(EventEffectType effectType, FieldTypeData data)
    {
        if (effectType == EventEffectType.NOISY)
        {
            MonoBehaviourInstance<Observer_EffectUI>.Instance.Show(Observer_EffectUI.ObserverEffectType.NOISY);
        }
        else if (effectType == EventEffectType.SCREAM)
        {
            MonoBehaviourInstance<Observer_EffectUI>.Instance.Show(Observer_EffectUI.ObserverEffectType.SCREAM);
        }
        else if (effectType == EventEffectType.GUN_SHOT_SOUND)
        {
            MonoBehaviourInstance<Observer_EffectUI>.inst.Show(Observer_EffectUI.ObserverEffectType.GUN);
        }
    }

    public void IntroStartWeapon()
    {
    }

    public void StartBackGround()
    {
        MonoBehaviourInstance<BackGroundMapEffect>.inst.ObserverStartChangeBG();
    }

    /// <summary>
    /// Reads the field of the watched target, not of Ingame.inst.player. It asks the game whether
    /// that field is in warning and whether it is reserved for permanent restriction. RestrictField
    /// calls this after updating field info, so the alert reflects the new state.
    /// </summary>
    public void SetRestrictionAlertSetRestrictionAlert()
    {
        var game = Ingame.inst.game;
        if (Ingame_Panel<ObserverUserUI>.inst != null)
        {
            Ingame_Panel<ObserverUserUI>.inst.SetRestrictionAlert(
                game.IsWarningField(Ingame.inst.observer.targetPlayerInfo.currentFieldType),
                game.IsReservedForeverRestriction(Ingame.inst.observer.targetPlayerInfo.currentFieldType)
                );
        }
    }

    /// <summary>
    /// Ability data is pushed for every defender named in fightInfoList before anything else. The
    /// method then stops if the report holds neither an enemy nor a watched-side fight result.
    /// </summary>
    public void Fight(DamagedByUserAttack _Data, CheckHackStatus checkHackStatus)
    {
        if (Ingame_Panel<Ingame_Observer>.inst == null || _Data.fightInfoList == null)
            return;

        foreach (FightInfo _FightInfo in _Data.fightInfoList)
        {
            Ingame.inst.observer.UpdatePlayerStatus(_FightInfo.defenderInfo.GetName(), _Data.characterAbility);
        }

        if (_Data.enemyFightResult == null && _Data.myFightResult == null)
        {
            return;
        }

        // A rest that is running and is of a cancellable type is ended, because a fight has
        // arrived.
        if (MonoBehaviourInstance<CastingUI>.inst != null && MonoBehaviourInstance<CastingUI>.inst.GetRestStatus() && MonoBehaviourInstance<CastingUI>.inst.IsCancelType())
        {
            MonoBehaviourInstance<CastingUI>.inst.OnEventEndRest();
        }

        if (MonoBehaviourInstance<Observer_EffectUI>.inst != null)
        {
            // The death is reported to the observer before the effect is chosen, so the target's
            // dead state is set before any battle or hit display.
            if (_Data.myFightResult != null && _Data.myFightResult.IsDead())
            {
                Ingame.inst.observer.PlayerIsDead(_Data.myFightResult.defenderInfo.GetName(), _Data.myFightResult.defenderInfo.deadReasonResult);
            }

            // Takes this branch when the watched side has a result and the enemy in the report is
            // not the observed target. Because && short-circuits, enemyInformation is only read
            // when myFightResult is not null.
            if (_Data.myFightResult != null && Ingame.inst.observer.IsTarget(_Data.enemyInformation.userNickname) == false)
            {
                Counter(_Data);
            }
            else
            {
                // Shows a hit only. An enemy result without a watched-side result uses the combat
                // skill code and chooses HIT_CRITICAL or HIT. Otherwise an enemy cast uses its
                // cast skill code. skillId stays 0 if neither case holds, and the hit voice plays
                // on every path through this branch.
                int skillId = 0;

                if (_Data.enemyFightResult != null && _Data.myFightResult == null)
                {
                    skillId = _Data.enemyFightResult.CombatSkillCode;
                    if (_Data.enemyFightResult.isCritical)
                    {
                        MonoBehaviourInstance<Observer_EffectUI>.inst.Show(
                            Observer_EffectUI.ObserverEffectType.HIT_CRITICAL,
                            Ingame.inst.game.allEnemyInfomation.enemyInfos[_Data.enemyFightResult.attackerInfo.GetName()].activeCharacterSkinType,
                            _Data.enemyFightResult.GetColorAttackName(),
                            (int)_Data.enemyFightResult.totalDamage,
                            skillId
                        );
                        // The attacker's skin is found by attacker name in the enemy info map. The
                        // cast to int truncates the damage for display, and true marks the hit as
                        // critical.
                        MonoBehaviourInstance<DamageEffect>.inst.SetHitDamage((int)_Data.enemyFightResult.totalDamage, true);
                    }
                    else
                    {
                        MonoBehaviourInstance<Observer_EffectUI>.inst.Show(
                            Observer_EffectUI.ObserverEffectType.HIT,
                            Ingame.inst.game.allEnemyInfomation.enemyInfos[_Data.enemyFightResult.attackerInfo.GetName()].activeCharacterSkinType,
                            _Data.enemyFightResult.GetColorAttackName(),
                            (int)_Data.enemyFightResult.totalDamage,
                            skillId
                        );
                        MonoBehaviourInstance<DamageEffect>.inst.SetHitDamage((int)_Data.enemyFightResult.totalDamage, false);
                    }
                }
                else if (_Data.enemyCast != null)
                {
                    skillId = _Data.enemyCast.CastSkillCode;
                    MonoBehaviourInstance<Observer_EffectUI>.inst.Show(
                        Observer_EffectUI.ObserverEffectType.HIT,
                        Ingame.inst.game.allEnemyInfomation.enemyInfos[_Data.enemyCast.attackerInfo.GetName()].activeCharacterSkinType,
                        _Data.enemyCast.GetColorAttackName(),
                        (int)_Data.enemyCast.totalDamage,
                        skillId
                    );
                    MonoBehaviourInstance<DamageEffect>.inst.SetHitDamage((int)_Data.enemyCast.totalDamage, false);
                }

                SoundManager.Instance.GetVoice().PlaySoundVoice_Character_InGame(
                    Ingame.inst.observer.targetPlayerInfo.skinType,
                    SoundTotalSituation.HIT,
                    false
                );

            }
        }
    }

    /// <summary>
    /// Registers the enemy and plays its appear animation before starting the battle. The weapon
    /// type, equipped weapon and kill count all come from the watched target, so the battle view
    /// shows that player's gear.
    /// </summary>
    private static void Counter(DamagedByUserAttack _Data)
    {
        EnemyInfomation enemyInformation = _Data.enemyInformation;
        BattleUserInfo _UserInfo = new BattleUserInfo(enemyInformation);
        SingletonMonoBehaviour<ObserverBattleManager>.Instance.UpdateEnemy(_UserInfo);
        MonoBehaviourInstance<Observer_CharacterAnim>.inst.Appear(_UserInfo);
        SingletonMonoBehaviour<ObserverBattleManager>.Instance.StartBattle(
            _Data.fightInfoList,
            _Data.myFightResult,
            _Data.enemyFightResult,
            _Data.items,
            Ingame.inst.observer.targetPlayerInfo.equipments.GetEquipedWeaponType(),
            Ingame.inst.observer.targetPlayerInfo.equipments.GetEquipItem(ItemType.WEAPON),
            Ingame.inst.observer.targetPlayerInfo.characterKillCount
        );
    }

    /// <summary>
    /// The user list of the clicked field is shown only if the minimap panel exists.
    /// </summary>
    public void OnMapClick(FieldTypeData data)
    {
        if (Ingame_Panel<Ingame_MiniMap>.inst != null)
        {
            Ingame_Panel<Ingame_MiniMap>.inst.ViewUserList(data);
        }
    }

    /// <summary>
    /// Null input is logged and ignored. Night, remaining time and field info are applied before
    /// SetRestrictionAlertSetRestrictionAlert, so the alert reads the new field info.
    /// </summary>
    public void RestrictField(RestrictFieldInfo _Data)
    {
        if (_Data == null)
        {
            ArchLogger.Warning("[Notification.RestrictField] null parameter");
            return;
        }
        ArchLogger.Log("[Notification.RestrictField]");

        // 낮밤이승
        Ingame.inst.game.SetNight(_Data.isNight);

        // Warning 됟서에 시간추가세팅
        Ingame_Socket.Instance.SetLeftTime(_Data.fieldRestrictRemainSec);

        // Replaces the restricted fields, the upcoming ones, the remaining counts and the step in
        // one call.
        Ingame.inst.game.SetFieldInfo(_Data.restrictedFieldTypes, _Data.willRestrictFieldTypes, _Data.remainRestrictionCounts, _Data.restrictionFieldStep);
        SetRestrictionAlertSetRestrictionAlert();

        // The displayed round is step minus 1, so step 1 logs and announces nothing. Step 3 logs
        // and announces round 2.
        if (_Data.restrictionFieldStep - 1 <= 0)
            return;

        StringBuilder message = new StringBuilder();

        message.Append(string.Format(LocalizationDB.Dynamic("{0}회차 금지구역이 지정되었다."), _Data.restrictionFieldStep - 1));
        MakeActionLog(AllLogType.LOG, message.ToString(), string.Empty);

        //  마지막지역지정은 따로한다.
        if (_Data.restrictionFieldStep == 6)
        {
            message.Append("\n");
            MakeActionLog(AllLogType.LOG, string.Format(LocalizationDB.Dynamic("지금부터 금지구역은 재개방되지 않는다."), string.Empty));
        }

        // Plays the ban announcement for the same displayed round as the log.
        if (_Data.restrictionFieldStep - 1 > 0)
            Ingame_Socket.Instance.PlayAnnounceBan(_Data.restrictionFieldStep - 1);
    }
}
