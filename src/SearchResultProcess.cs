/*
 * Turns a search result taken from the socket into UI. ProcessSearchResult switches on the result
 * type to start a battle, open a corpse, item or choice popup, play an effect or write a log
 * entry. After every type it returns SearchManager to Ready and passes the result to the socket's
 * action processing. It then runs queued notifications unless the game is in battle with a
 * surprise attack. SearchManager creates the single instance and writes searchResult before
 * calling in.
 */
using System.Collections.Generic;

using UnityEngine;

using BlackSurvival.Model;

public class SearchResultProcess
{
    /// <summary>
    /// Inventory item code; holding it unlocks the passcode option when a clue is found.
    /// </summary>
    const int SystemKeyItemCode = 53004;

    /// <summary>
    /// SearchManager.End sets this from the socket and CancelSearch clears it. ProcessSearchResult
    /// reads it without a null check, so callers must test it first.
    /// </summary>
    public SearchResult searchResult;

    public SearchResultProcess(SearchManager searchMgr)
    {
        // The field starts as an empty result object rather than null.
        searchResult = new SearchResult();
    }

    public void ProcessSearchResult()
    {
        ArchLogger.Log("[searchResult.SearchResultProcess] {0}", this.searchResult.searchResultType);

        switch (searchResult.searchResultType)
        {
            case BattleSearchResultType.BURNOUT:
                break;

            case BattleSearchResultType.ENCOUNTER_ENEMY:
                // The enemy is looked up by the result's nickname in the player's enemy map and
                // marked as found before the battle starts.
                EnemyInfomation _EnemyInfomation = searchResult.me.enemyInformations[searchResult.enemyNickname];
                Ingame.inst.game.EnemyFindUpdated(_EnemyInfomation);
                BattleUserInfo _UserInfo = new BattleUserInfo(_EnemyInfomation);
                SingletonMonoBehaviour<BattleManager>.Instance.Encounter(
                    searchResult.fightInfoList,
                    searchResult.myFightResult,
                    searchResult.enemyFightResult,
                    searchResult.items,
                    _UserInfo
                );
                break;

            case BattleSearchResultType.ENCOUNTER_MONSTER:

                // Monster stats arrive as separate fields on the result; monsterClass.Value
                // requires the class to be present for this result type.
                BattleUserInfo _MonsterInfo = new BattleUserInfo(new MonsterInfomation()
                {
                    health = searchResult.monsterHealth,
                    sigendHealth = searchResult.monsterSignedHealth,
                    maxHealth = searchResult.monsterMaxHealth,
                    monsterClass = searchResult.monsterClass.Value,
                    dropItemInfo = new DropItemInfo(searchResult.monsterDropItems,
                        searchResult.monsterRandomDropCount)
                });

                SingletonMonoBehaviour<BattleManager>.Instance.Encounter(
                    searchResult.fightInfoList,
                    searchResult.myFightResult,
                    searchResult.enemyFightResult,
                    searchResult.items,
                    _MonsterInfo
                );
                break;

            case BattleSearchResultType.FIND_DEAD_ENEMY:

                SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.SEARCH_BODY);

                // A killer monster class that is neither null nor 0 names the corpse after that
                // monster; otherwise the killer's nickname is used.
                if ((searchResult.killerMonsterClass != null) &&
                    (searchResult.killerMonsterClass != 0))
                {
                    Ingame_Panel<Ingame_Corpse>.inst.SetupCorpseName(searchResult.enemyNickname, searchResult.killerMonsterClass.Value);
                }
                else
                {
                    Ingame_Panel<Ingame_Corpse>.inst.SetupCorpseName(searchResult.enemyNickname, searchResult.killerNickname);
                }

                Ingame_Panel<Ingame_Corpse>.inst.SetupCorpsePlayer(searchResult.enemySkinType);
                Ingame_Panel<Ingame_Corpse>.inst.SetupCorpseItems(searchResult.items);
                Ingame_Panel<Ingame_Corpse>.inst.openPopup();

                break;

            case BattleSearchResultType.FIND_DEAD_MONSTER:

                SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.SEARCH_BODY);

                // With a null or 0 monster class, the name and monster art are skipped and only
                // the items are shown.
                if ((searchResult.monsterClass != null) &&
                    (searchResult.monsterClass != 0))
                {
                    Ingame_Panel<Ingame_Corpse>.inst.SetupCorpseName(searchResult.monsterClass.Value, searchResult.killerNickname);
                    Ingame_Panel<Ingame_Corpse>.inst.SetupCorpseMonster(searchResult.monsterClass.Value);
                }

                Ingame_Panel<Ingame_Corpse>.inst.SetupCorpseItems(searchResult.items);
                Ingame_Panel<Ingame_Corpse>.inst.openPopup();

                break;

            case BattleSearchResultType.FIND_FIELD_ITEM:

                if (Ingame_Panel<Ingame_ItemPopup>.inst != null)
                {
                    if (searchResult.itemList != null)
                    {
                        // More than one item selects the multiple-item layout. The grade effect
                        // plays only for exactly one item, so two items open the popup with no
                        // effect, and an empty list gets the single-item layout with no effect.
                        if (searchResult.itemList.Count > 1)
                        {
                            Ingame_Panel<Ingame_ItemPopup>.inst.SetItemBtnStatus(Ingame_ItemPopup.PopupType.FindMultipleItem);
                        }
                        else
                        {
                            Ingame_Panel<Ingame_ItemPopup>.inst.SetItemBtnStatus(Ingame_ItemPopup.PopupType.FindItem);
                        }

                        Ingame_Panel<Ingame_ItemPopup>.inst.SetItems(searchResult.itemList);
                        Ingame_Panel<Ingame_ItemPopup>.inst.openPopup();

                        if (searchResult.itemList.Count == 1)
                        {
                            Ingame_Panel<EffectManager>.inst.OnStartFindItem(searchResult.itemList[0].ItemData.itemGrade);
                        }
                    }
                    else
                    {
                        ArchLogger.Error("[SearchResult] item is null ");
                    }
                }

                break;

            case BattleSearchResultType.SUPPLY_ITEM:

                if (Ingame_Panel<Ingame_ItemPopup>.inst != null)
                {
                    Ingame_Panel<Ingame_ItemPopup>.inst.SetItemBtnStatus(Ingame_ItemPopup.PopupType.SupplyItem);
                    // The single supply item is wrapped in a one-element list so the popup uses
                    // the same item-setting call.
                    Ingame_Panel<Ingame_ItemPopup>.inst.SetItems(new List<FieldItem>() { searchResult.supplyItem });
                    Ingame_Panel<EffectManager>.inst.OnStartFindItem(searchResult.supplyItem.ItemData.itemGrade);
                    Ingame_Panel<Ingame_ItemPopup>.inst.openPopup();
                }

                break;

            case BattleSearchResultType.EXP_ACQUISITION:

                string result = string.Format(LocalizationDB.Dynamic("[C9C9C9][FFFFFF]경험치[-]를 획득했습니다"));

                Ingame_Panel<Ingame_Basic>.inst.MakeActionLog(AllLogType.LOG, result);

                Ingame_Panel<EffectManager>.inst.OnStartGetExpEffect();

                Ingame_Panel<EffectManager>.inst.mono.ShowMonoLogueByType(UserEventType.Search_Exp);

                break;

            case BattleSearchResultType.FIND_CLUE:
                // Fills three choice slots. Slot 0 offers the passcode action only when the key
                // item is held, slot 1 is a do-nothing option, and slot 2 is blank.
                Ingame_Panel<Ingame_Choices>.inst.open();
                if (Ingame.inst.player.inventory.HaveItem(SystemKeyItemCode))
                {
                    Ingame_Panel<Ingame_Choices>.inst.SetupClueQuestion(0, LocalizationDB.Dynamic("시스템 해제 코드 사용"), ClueType.PASSCODE);
                }
                else
                {
                    Ingame_Panel<Ingame_Choices>.inst.SetupClueQuestion(0, LocalizationDB.Dynamic("여기서 시스템을 제어할 수 있을 것 같은데.. (시스템암호코드 필요)"), ClueType.NONE);
                }
                Ingame_Panel<Ingame_Choices>.inst.SetupClueQuestion(1, LocalizationDB.Dynamic("아무것도 하지 않는다"), ClueType.NONE);
                Ingame_Panel<Ingame_Choices>.inst.SetupClueQuestion(2, string.Empty, ClueType.NONE);
                break;

            case BattleSearchResultType.TRAP:

                // The background blur is turned off from the trap effect's completion callback.
                // The log shows the trap name in its grade colour and the damage truncated to int.
                Ingame_Panel<EffectManager>.inst.OnStartTrapEffect((int)searchResult.damage, () =>
                {
                    MonoBehaviourInstance<BackGroundMapEffect>.instance.SetBlurEffect(false);
                });

                Ingame_Panel<EffectManager>.inst.mono.ShowMonoLogueByType(UserEventType.Search_Trap);

                Ingame.inst.state.MakeActionLog(AllLogType.LOG, LocalizationDB.StringFormat("트랩밟음", string.Format("[{0}]{1}[-]", searchResult.trap.ItemData.GetGradeColor(), searchResult.trap.ItemData.GetItemName()), (int)searchResult.damage));

                break;

            case BattleSearchResultType.NONE:

                // A result with nothing found shows a monologue and plays the failed animation.
                Ingame_Panel<EffectManager>.inst.mono.ShowMonologue_MoveMap(0, 0.3f);
                Ingame.inst.eventManager.AnimationUpdate("E_failed");
                break;
        }

        // Runs after every result type, including a battle start, so search input is enabled again
        // before the socket processes the result.
        MonoBehaviourInstance<SearchManager>.inst.Ready();

        if (Ingame_Socket.Instance != null)
            Ingame_Socket.Instance.ProcessActionResult(searchResult, false);

        // Notifications are held back only when this result left the game in a surprise-attack
        // battle.
        if (Ingame.inst.game.gameStatus == GameContext.IngameStatus.Battle &&
            SingletonMonoBehaviour<BattleManager>.Instance.GetBattleMode() == BattleMode.SurpriseAttack)
        {
            ArchLogger.Log("[Noti_Que] don't execute Noti :: searchResult is surpriseAttack ");
        }
        else
        {
            SingletonMonoBehaviour<NotificationsQueueMananger>.Instance.ExecuteNotification();
        }
    }
};
