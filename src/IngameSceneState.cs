/*
 * Routes in-game notifications to the UI panels, sound managers, the socket and the player model.
 * Each public method is a separate entry point with no shared state in this class, so they can be
 * called in any order. Most methods check a panel singleton for null before using it, but several
 * dereference singletons directly. Fight handles one combat result: it logs the exchange, updates
 * stats, applies death or wounds, and then refreshes the battle view. RestrictField applies a new
 * restriction step to the game model and writes the matching log lines and announcement.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;

using BlackSurvival.Model;

class IngameSceneState : SceneState
{
    public IngameSceneState() : base()
    {

    }

    /// <summary>
    /// Closes the door animation, plays the start announcement and the character's start voice,
    /// then shouts the player's watch word in chat. Unlike SkipIntro, it does not null-check the
    /// door manager or the socket.
    /// </summary>
    public void IntroEnd()
    {
        DoorAnimationManager.inst.PlayEnd();
        SoundManager.Instance.GetAnnounce().PlayAnnounceStartSound();
        SoundManager.Instance.GetVoice().PlaySoundVoice_Character_InGame_Check_Announce(Ingame.inst.player.SkinType, SoundTotalSituation.START);
        Ingame_Socket.Instance.SendChatMessage(Ingame.inst.player.GetWatchWord(), ChatType.SHOUT, 0);
    }

    /// <summary>
    /// Puts the field UI back to its idle state: search is ready, the search collider is on, the
    /// battle button is off, item popups are reset and the static panels are opened. The socket
    /// call is skipped when no socket exists.
    /// </summary>
    public void RestartUI()
    {
        MonoBehaviourInstance<SearchManager>.inst.Ready();
        Ingame_Panel<Ingame_Basic>.inst.ActiveSearchCollider(true);
        Ingame_Panel<Ingame_Basic>.inst.SetBtnStatusBattle(false);
        Ingame_Panel<Ingame_ItemPopup>.inst.InitPopupStatus();
        Singleton<IngamePanelManager>.inst.openAllStaticPanel();
        if (Ingame_Socket.Instance != null)
        {
            Ingame_Socket.Instance.SetMovingMap(false);
        }
    }

    /// <summary>
    /// Starts the game with false, while SkipIntro passes true. It then initialises the state
    /// machine, and each step is skipped if its singleton is missing.
    /// </summary>
    public void ReadyGame()
    {
        if (Ingame_Panel<Ingame_Basic>.inst != null)
        {
            Ingame_Panel<Ingame_Basic>.inst.StartGame(false);
        }
        if (SingletonMonoBehaviour<Ingame_StateMachine>.Instance != null)
        {
            SingletonMonoBehaviour<Ingame_StateMachine>.Instance.Init();
        }
    }
    /// <summary>
    /// Tears down battle and search state: removes the blur, force-ends any battle, hides the enemy
    /// info and cancels search. It leaves the search collider disabled, which is the opposite of
    /// what RestartUI sets.
    /// </summary>
    public void Reconnect()
    {
        MonoBehaviourInstance<BackGroundMapEffect>.Instance.SetBlurEffect(false);
        SingletonMonoBehaviour<BattleManager>.Instance.ForceEndBattle();
        Ingame_Panel<Ingame_Basic>.inst.SetBtnStatusBattle(false);
        Ingame_Panel<Ingame_EnemyInfo>.inst.DisappearUI();
        MonoBehaviourInstance<SearchManager>.inst.CancelSearch();
        Ingame_Panel<Ingame_Basic>.inst.ActiveSearchCollider(false);
    }

    /// <summary>
    /// Removes the door animation if it is present, darkens the screen and starts the game in the
    /// skipped-intro mode.
    /// </summary>
    public void SkipIntro()
    {
        if (DoorAnimationManager.inst != null)
        {
            DoorAnimationManager.inst.Delete();
        }
        Ingame_Panel<MoveMapEffect>.inst.SetupDarkScreen();
        Ingame_Panel<Ingame_Basic>.inst.StartGame(true);
    }
    /// <summary>
    /// Drops the log entry silently when the basic panel does not exist. The emoji defaults to
    /// empty.
    /// </summary>
    public void MakeActionLog(AllLogType type, string message, string emoji = "")
    {
        if (Ingame_Panel<Ingame_Basic>.inst != null)
        {
            Ingame_Panel<Ingame_Basic>.inst.MakeActionLog(type, message, emoji);
        }
    }

    /// <summary>
    /// The minimap time is set only inside the basic-panel guard, and the minimap panel itself is
    /// not null-checked.
    /// </summary>
    public void ShowTime(int time)
    {
        if (Ingame_Panel<Ingame_Basic>.inst != null)
        {
            Ingame_Panel<Ingame_Basic>.inst.ShowTime(time);
            Ingame_Panel<Ingame_MiniMap>.inst.Time = time;
        }
    }

    public void UpdatePlayerStatus(List<FieldCharacterStatus> fieldCharacterStatus)
    {
        if (Ingame_Panel<Ingame_Result_Players>.inst != null)
            Ingame_Panel<Ingame_Result_Players>.inst.UpdatePlayerStatus(fieldCharacterStatus);
    }

    /// <summary>
    /// The announcement and the voice stop run before the nickname check, so they also happen for
    /// an empty nickname. StartWin is sent only when the winner is this player.
    /// </summary>
    public void WinEnd(string userNick)
    {
        SoundManager.Instance.GetAnnounce().AllClearAnnounce();
        SoundManager.Instance.GetVoice().StopSoundVoice_Character_ChangeBGM(Ingame.inst.player.currentFieldType);

        if (string.IsNullOrEmpty(userNick))
        {
            ArchLogger.Warning("[Notification.Win] null parameter");
            return;
        }

        if (userNick.Equals(Ingame.inst.player.GetMyNickname()))
        {
            Ingame_Socket.Instance.StartWin(userNick);
        }
    }

    /// <summary>
    /// Closes the main collider and shows the lose screen with the given death reason. Each step is
    /// skipped if its singleton is absent.
    /// </summary>
    public void Exit(DeadReasonResult deadReasonResult)
    {
        ArchLogger.Debug("[ExitRoom SUCCESS]");
        if (MonoBehaviourInstance<Ingame_MainCollider>.Instance != null)
        {
            MonoBehaviourInstance<Ingame_MainCollider>.Instance.Close();
        }

        if (Ingame_Panel<GameOverEffect>.inst != null)
        {
            Ingame_Panel<GameOverEffect>.inst.SetupDeadResult(deadReasonResult);
            Ingame_Panel<GameOverEffect>.inst.GameLose();
        }
    }

    /// <summary>
    /// Works as a toggle on the back action: an open popup is closed first, and the give-up popup
    /// opens only when no popup is open.
    /// </summary>
    public void GiveUp()
    {
        if (PopUpControl.inst.IsOpen())
        {
            PopUpControl.inst.ClosePopUp();
        }
        else
        {
            if (Ingame_Panel<Ingame_Basic>.inst != null)
            {
                Ingame_Panel<Ingame_Basic>.inst.OnPopupGiveup();
            }
        }
    }

    /// <summary>
    /// Adds one to the game's alive count before formatting it, so a count of 4 is shown as 5.
    /// </summary>
    public string AliveCount()
    {
        return LocalizationDB.StringFormat("[C9C9C9]남아 있는 생존자는 [FFFFFF]{0}명[-]입니다.[-]", Ingame.inst.game.GetAliveCount() + 1);
    }

    /// <summary>
    /// Only NOISY, SCREAM and GUN_SHOT_SOUND reach the event effect panel. Every other type falls
    /// to default and does nothing.
    /// </summary>
    public void PlayEffectSound(EventEffectType effectType, FieldTypeData data)
    {
        switch (effectType)
        {
            case EventEffectType.NOISY:
                if (Ingame_Panel<EventEffect>.inst != null)
                {
                    Ingame_Panel<EventEffect>.inst.AddNewEventEffect(EventEffectType.NOISY);
                }
                break;
            case EventEffectType.SCREAM:
                if (Ingame_Panel<EventEffect>.inst != null)
                {
                    Ingame_Panel<EventEffect>.inst.AddNewEventEffect(EventEffectType.SCREAM);
                }
                break;
            case EventEffectType.GUN_SHOT_SOUND:
                if (Ingame_Panel<EventEffect>.inst != null)
                {
                    Ingame_Panel<EventEffect>.inst.AddNewEventEffect(EventEffectType.GUN_SHOT_SOUND);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Shows the start-weapon tooltip only when no tooltip is open, a socket exists and the player
    /// stands on field type 23. The tooltip uses the equipped weapon and the highest familiarity
    /// type.
    /// </summary>
    public void IntroStartWeapon()
    {
        if (!MonoBehaviourInstance<IngameUIManager>.inst.panelTooltip.IsOpened()
            && Ingame_Socket.Instance != null && Ingame.inst.player.currentFieldType == 23)
        {
            Ingame_Panel<PanelStartWeapon>.inst.ShowToolTip(Ingame.inst.player.GetEquipedFieldItem(ItemType.WEAPON), Ingame.inst.player.fieldCharacter.GetTopFamiliarityType());
        }
    }

    public void StartBackGround()
    {
        // Falls back to field type 23 when the game instance is missing.
        int code = 23;
        if (Ingame.inst != null)
        {
            code = Ingame.inst.player.currentFieldType;
        }
        MonoBehaviourInstance<BackGroundMapEffect>.inst.ChangeBackGround(code, false);
        if (Ingame_Panel<Ingame_Basic>.inst != null)
        {
            Ingame_Panel<Ingame_Basic>.inst.SetCurMapPlace(code);
        }
    }

    /// <summary>
    /// Passes two flags for the player's current field, taken from the game model: whether it is a
    /// warning field and whether it is reserved for permanent restriction.
    /// </summary>
    public void SetRestrictionAlertSetRestrictionAlert()
    {
        if (Ingame_Panel<EffectManager>.inst != null)
            Ingame_Panel<EffectManager>.inst.SetRestrictionAlert(Ingame.inst.game.IsWarningField(Ingame.inst.player.currentFieldType), Ingame.inst.game.IsReservedForeverRestriction(Ingame.inst.player.currentFieldType));
    }

    /// <summary>
    /// A null payload is logged and ignored. Otherwise, an active rest is ended first when the cast
    /// is cancellable.
    /// </summary>
    public void Fight(DamagedByUserAttack _Data, CheckHackStatus checkHackStatus)
    {
        if (_Data == null)
        {
            ArchLogger.Warning("[Notification.Fight] null parameter");
            return;
        }

        ArchLogger.Log("[Notification.Fight] EnemyNickname: {0}", _Data.enemyNickname);

        if (MonoBehaviourInstance<CastingUI>.inst.GetRestStatus() && MonoBehaviourInstance<CastingUI>.inst.IsCancelType())
        {
            MonoBehaviourInstance<CastingUI>.inst.OnEventEndRest();
        }

        // Failures in the enemy update, the counter, the fight logs or the weapon effects are
        // logged and swallowed, so the stat and death handling below still runs.
        try
        {
            if (_Data.enemyFightResult != null && _Data.enemyFightResult.attackerInfo != null)
            {
                // Updates the enemy sighting only when the attacker is not flagged as a manless
                // robot.
                if (!_Data.enemyFightResult.attackerInfo.isMANLESS_ROBOT)
                {
                    Ingame.inst.game.EnemyFindUpdated(_Data.enemyInformation);
                }
            }

            BattleUserInfo myInfo = new BattleUserInfo(_Data.enemyInformation);
            if (_Data.myFightResult != null)
            {
                SingletonMonoBehaviour<BattleManager>.Instance.Counter(_Data.fightInfoList, _Data.myFightResult, _Data.enemyFightResult, _Data.items, myInfo);
            }
            // Logs only the exchanges where this player attacked or defended, each wrapped in grey
            // markup. A null list would throw here, and the catch below would take it.
            for (int i = 0; i < _Data.fightInfoList.Count; i++)
            {
                if (_Data.fightInfoList[i].IsMyAttack() || _Data.fightInfoList[i].IsMyDefence())
                {
                    Ingame_Panel<Ingame_Basic>.inst.MakeActionLog(AllLogType.LOG, string.Format("[C9C9C9]{0}[-]", _Data.fightInfoList[i].GetActionLog()), string.Empty);
                }
            }

            if (_Data.myFightResult != null)
            {
                if (_Data.myFightResult.weaponDestroyed)
                {
                    Ingame_Panel<EventEffect>.inst.AddNewEventEffect(EventEffectType.BROKEN_WEAPON);
                }

                if (_Data.myFightResult.weaponAlmostBroken)
                {
                    Ingame_Panel<EventEffect>.inst.AddNewEventEffect(EventEffectType.HALF_BROKEN_WEAPON);
                }
            }
        }
        catch (Exception exception)
        {
            ArchLogger.Exception(exception);
        }

        // Stats are applied only when the basic panel exists. characterAbility is read without a
        // null check, outside the try.
        if (Ingame_Panel<Ingame_Basic>.inst != null)
        {
            Ingame.inst.player.UpdateLevelAndExp(_Data.characterAbility.level, _Data.characterAbility.exp);
            Ingame.inst.player.UpdateBattleAbility(_Data.characterOffence, _Data.characterDefence);
            Ingame.inst.player.UpdateCharacterHealth(_Data.characterAbility.health, _Data.characterAbility.maxHealth);
            Ingame.inst.player.UpdateCharacterStamina(_Data.characterAbility.stamina, _Data.characterAbility.maxStamina);
        }

        // Exhaustion triggers its effect and a log line that reports exhaustDamage.
        if (_Data.exhaust)
        {
            ArchLogger.Debug("[EXHAUST]");
            Ingame_Panel<EffectManager>.inst.OnStartExhaust();

            Ingame_Panel<Ingame_Basic>.inst.MakeActionLog(AllLogType.LOG, LocalizationDB.StringFormat("탈진하여 스태미너 대신 체력이 {0} 감소하였다.", _Data.exhaustDamage));
        }

        // Death and wound handling needs both attacker and defender info. Without them, the method
        // goes straight to the shared refresh.
        if (_Data.enemyFightResult != null && _Data.enemyFightResult.attackerInfo != null && _Data.enemyFightResult.defenderInfo != null)
        {
            if (_Data.enemyFightResult.IsDead())
            {
                // In SCENARIO mode a death revives the player instead of ending the game.
                if (Ingame.inst.game.PlayMode == PlayMode.SCENARIO)
                {
                    Ingame_Socket.Instance.ReviveForPractice();
                }
                else
                {
                    // Marks the play as ended before tearing down the battle, so later handlers
                    // that check for PLAYEND also stop.
                    GlobalData.ModeStatus = GameMode.PLAYEND;
                    if (Ingame.inst.game.gameStatus == GameContext.IngameStatus.Battle)
                    {
                        SingletonMonoBehaviour<BattleManager>.Instance.ForceEndBattle();
                    }

                    ArchLogger.Debug(string.Format("[Notification.Fight] Reason: {0} Enemy: {1}", _Data.enemyFightResult.defenderInfo.deadReasonResult.type, _Data.enemyNickname));
                    if (checkHackStatus != null)
                    {
                        checkHackStatus.SetDeadStatus(true);
                    }
                    Ingame_Panel<GameOverEffect>.inst.SetupDeadResult(_Data.enemyFightResult.defenderInfo.deadReasonResult);

                    // A lone death shows the player's own skin, and any other death shows the
                    // enemy's active skin.
                    if (_Data.enemyFightResult.defenderInfo.deadReasonResult.IsDeadAlone())
                    {
                        Ingame_Panel<GameOverEffect>.inst.SetDeadImage(Ingame.inst.player.SkinType);
                    }
                    else
                    {
                        Ingame_Panel<GameOverEffect>.inst.SetDeadImage(_Data.enemyInformation.activeCharacterSkinType);
                    }

                    Ingame_Panel<EffectManager>.inst.OnStartHitEffect(true);
                    MonoBehaviourInstance<BackGroundMapEffect>.Instance.MoveLeftRight(false);

                    // The event effect is shown before GameLose. The return then skips the
                    // equipment and animation refresh below.
                    Ingame_Socket.Instance.ShowEventEffect(_Data);

                    Ingame_Panel<GameOverEffect>.inst.GameLose();
                    return;
                }
            }
            else
            {
                // Each wound in the list adds one INJURY effect and records that wound on the
                // player.
                if (_Data.enemyFightResult.HasWound())
                {
                    if(_Data.enemyFightResult.woundList != null)
                    {
                        for (int i = 0; i < _Data.enemyFightResult.woundList.Count; i++)
                        {
                            Ingame_Panel<EventEffect>.inst.AddNewEventEffect(EventEffectType.INJURY);
                            Ingame.inst.player.AddWound(_Data.enemyFightResult.woundList[i]);
                        }
                    }
                }

                // These weapon effects come from enemyFightResult, while the earlier ones come
                // from myFightResult, so both sets can fire in one call.
                if (_Data.enemyFightResult.weaponDestroyed)
                {
                    Ingame_Panel<EventEffect>.inst.AddNewEventEffect(EventEffectType.BROKEN_WEAPON);
                }

                if (_Data.enemyFightResult.weaponAlmostBroken)
                {
                    Ingame_Panel<EventEffect>.inst.AddNewEventEffect(EventEffectType.HALF_BROKEN_WEAPON);
                }
            }
        }

        // Stops here if the play had already been marked as ended before this call.
        if (GlobalData.ModeStatus == GameMode.PLAYEND)
        {
            return;
        }

        // Normal path after a hit: closes the character info, applies any new equipment, refreshes
        // the battle if one is running, shows the effect and plays the damage animation.
        MonoBehaviourInstance<IngameUIManager>.inst.CloseCharInfo();

        if (_Data.equipments != null)
        {
            Ingame.inst.player.UpdateEquipments(_Data.equipments);
        }

        if (Ingame.inst.game.gameStatus == GameContext.IngameStatus.Battle)
        {
            Ingame.inst.eventManager.UpdateBattle();
        }
        Ingame_Socket.Instance.ShowEventEffect(_Data);
        Ingame.inst.eventManager.AnimationUpdate("damage");
    }

    public void OnMapClick(FieldTypeData data)
    {
        if (Ingame_Panel<Ingame_MiniMap>.inst != null)
            Ingame_Panel<Ingame_MiniMap>.inst.MoveMap(data);
    }

    /// <summary>
    /// Ignores a null payload. The order below matters: SetFieldInfo must run before the
    /// restriction alert, because the alert reads the field sets it has just updated.
    /// </summary>
    public void RestrictField(RestrictFieldInfo _Data)
    {
        if (_Data == null)
        {
            ArchLogger.Warning("[Notification.RestrictField] null parameter");
            return;
        }

        ArchLogger.Log("[Notification.RestrictField]");
        Ingame.inst.game.SetNight(_Data.isNight);
        Ingame_Socket.Instance.SetLeftTime(_Data.fieldRestrictRemainSec);

        Ingame.inst.game.SetFieldInfo(_Data.restrictedFieldTypes, _Data.willRestrictFieldTypes, _Data.remainRestrictionCounts, _Data.restrictionFieldStep);
        SetRestrictionAlertSetRestrictionAlert();

        // Closes the lab flag when field 11 becomes restricted while the player is not on field
        // 23.
        if (Ingame.inst.player.currentFieldType != 23 && _Data.restrictedFieldTypes.Contains(11) && Ingame.inst.game.IsOpenLab)
        {
            Ingame.inst.game.SetIsOpenLab(false);
        }
        StringBuilder sb = new StringBuilder();


        // Step 1 adds no heading, and a later step reports the previous count. For example, step 3
        // formats the number 2.
        if (_Data.restrictionFieldStep != 1)
        {
            sb.Append(string.Format(LocalizationDB.Dynamic("{0}회차 금지구역이 지정되었다."), _Data.restrictionFieldStep - 1));
        }

        // Applies level, experience and combat stats, then adds any health and stamina deltas.
        if (_Data.characterAbility != null)
        {
            Ingame.inst.player.UpdateLevelAndExp(_Data.characterAbility.level, _Data.characterAbility.exp);

            Ingame.inst.player.UpdateBattleAbility(_Data.characterOffence, _Data.characterDefence);

            if (_Data.characterStatUpdate != null)
            {
                Ingame.inst.player.AddHealth(_Data.characterStatUpdate.health, _Data.characterStatUpdate.maxHealth);
                Ingame.inst.player.AddStamina(_Data.characterStatUpdate.stamina, _Data.characterStatUpdate.maxStamina);
            }

            // With the observer panel present, the heading and the step-6 notice are logged and
            // the ban is announced. The method then returns, so the new-restriction label and the
            // familiarity update are skipped.
            if (Ingame_Panel<Ingame_Observer>.inst != null)
            {
                MakeActionLog(AllLogType.LOG, sb.ToString());

                if (_Data.restrictionFieldStep == 6)
                {
                    sb.Append("\n");
                    MakeActionLog(AllLogType.LOG, string.Format(LocalizationDB.Dynamic("지금부터 금지구역은 재개방되지 않는다.")));
                }
                if (_Data.restrictionFieldStep - 1 > 0)
                {
                    Ingame_Socket.Instance.PlayAnnounceBan(_Data.restrictionFieldStep - 1);
                }
                return;
            }

            // On the player view the heading gets a line break and the new-restriction label.
            sb.Append("\n");
            sb.Append(LocalizationDB.Dynamic("새로운 금지구역"));

            if (_Data.weaponType != WeaponType.NONE)
            {
                Ingame.inst.player.UpdateFamiliarity(_Data.weaponType, _Data.weaponValue);
            }
        }
        else
        {
            // A missing ability only warns. The heading is still logged below.
            ArchLogger.Warning("[SceneState.RestrictField] characterAbility is null");
        }

        MakeActionLog(AllLogType.LOG, sb.ToString());

        if (_Data.restrictionFieldStep == 6)
        {
            MakeActionLog(AllLogType.LOG, string.Format(LocalizationDB.Dynamic("지금부터 금지구역은 재개방되지 않는다.")));
        }
        // Announces the previous step's ban, so step 1 announces nothing and step 4 announces 3.
        if (_Data.restrictionFieldStep - 1 > 0)
        {
            Ingame_Socket.Instance.PlayAnnounceBan(_Data.restrictionFieldStep - 1);
        }
    }
}
