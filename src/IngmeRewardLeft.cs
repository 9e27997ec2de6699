/*
 * Fills the left half of the post-game reward screen. It sets the mode label and nickname, adds
 * reward entries taken from the base widget, sets the league icons, and finally repositions the
 * table so the new entries are laid out. Scenario games show XP and the scenario goal. Other games
 * show XP or RP depending on the herbivore league flag, the participant and kill counts and, when
 * eligible, mini-league points. For non-scenario games it also sets the rank-up and rank-down
 * flags on the result panel.
 */
using System;
using System.Linq;
using BlackSurvival.Model;
using UnityEngine;

public class IngmeRewardLeft : IngameRewardWidget
{
    
    public UILabel gameMode;
    public UISprite iconLeague;
    public UISprite iconLeagueLevel;
    public UISprite iconPoint;
    public UILabel nickName;
    public UITable table;

    /// <summary>
    /// If the base widget's rewards are null, this logs and returns before adding any entry,
    /// leaving only the labels filled.
    /// </summary>
    public override void Init(bool isScenario,bool isWin,BattleResult result)
    {
        if (gameMode != null)
        {
            if (Ingame.inst != null)
            {
                // During league placement the mode label adds the placement count out of 10. For
                // example, a ten-play count of 3 shows the mode name, the placement word and 3/10.
                if (Lobby.inst != null && Lobby.inst.lobby != null && Lobby.inst.lobby.IsAssigningLeague)
                {
                    gameMode.text = string.Format("{0} ({1} {2}/{3})",Ingame.inst.game.PlayMode.GetName(),LocalizationDB.Dynamic("배치"),Lobby.inst.lobby.CarnivorousTenPlay,10);                    
                }
                else
                {
                    ArchLogger.DebugHighlight("[IngameRewardLeft] GameMode = " + Ingame.inst.game.PlayMode.GetName());
                    if (isScenario)
                    {
                        gameMode.text = PlayMode.SCENARIO.GetName();
                    }
                    else
                    {
                        gameMode.text = Ingame.inst.game.PlayMode.GetName();
                    }
                }
                nickName.text = Ingame.inst.player.GetMyNickname();
            }
            else
            {
                // Without an active game the labels get fixed placeholder text and entry building
                // continues.
                ArchLogger.Error("[IngameRewardLeft] ingame.inst is null");
                gameMode.text = "Game Mode";
                nickName.text = "nickName";
            }
        }


        if (rewards == null)
        {
            ArchLogger.Error("this.rewards is null");
            return;
        }
        
        if (isScenario)
        {
            iconPoint.spriteName = "Common_Exp";
            // The first entry shows the gain without the boost part, and the boost gets its own +
            // entry only when it is positive. For example, a gain of 30 with a boost bonus of 10
            // shows 20 and then +10.
            GetEmptyRewardEntry(RewardEntryType.Count,0).InitCount("XP :",result.gainedRankPoint - result.boostBonusRankPoint,string.Empty,0.7f,0,0,0);
            if (result.boostBonusRankPoint > 0)
            {
                GetEmptyRewardEntry(RewardEntryType.Count,0)
                    .InitCount("+", result.boostBonusRankPoint, "", 0.7f,0, 0, 0);
            }
            
            // Only the first scenario entry's goal is shown. A null or empty list falls back to a
            // localized none text.
            var scenario = Scenario.ScenarioLoader.Instance.GetScenarioData();
            if (scenario != null && scenario.Count > 0)
            {
                GetEmptyRewardEntry(RewardEntryType.Text,1).InitText(LocalizationDB.Dynamic("달성 목표"),scenario[0].goal,"",1.0f,0,0,1);
            }
            else
            {
                GetEmptyRewardEntry(RewardEntryType.Text,1).InitText(LocalizationDB.Dynamic("달성 목표"),LocalizationDB.Dynamic("없음"),"",1.0f,0,0,1);
            }
            // Scenario games call SetLeague only, so the result panel's rank flags are not changed
            // here.
            if (Lobby.inst != null) SetLeague(Lobby.inst.user.PlayUser.league, Lobby.inst.lobby.IsAssigningLeague);
        }
        else
        {
            if (result == null)
            {
                ArchLogger.Error("[IngameResultLeft.Init] battleResult is null");
                // Returning here adds no entries and skips the table reposition.
                return;
            }
            
            if (Lobby.inst != null && Lobby.inst.user.IsHerbivoreLeague)
            {
                iconPoint.spriteName = "Common_Exp";
                GetEmptyRewardEntry(RewardEntryType.Count,0).InitCount("XP :",result.gainedRankPoint - result.boostBonusRankPoint,string.Empty,0.7f,0,0,0);
                
            }
            else
            {
                iconPoint.spriteName = "Common_League";
                // RP uses the same split between base gain and boost as XP, but passes 0.5 instead
                // of 0.7 as the fourth argument.
                GetEmptyRewardEntry(RewardEntryType.Count,0).InitCount("RP :",result.gainedRankPoint - result.boostBonusRankPoint,string.Empty,0.5f,0,0,0);
            }

            if (result.boostBonusRankPoint > 0)
            {
                GetEmptyRewardEntry(RewardEntryType.Count,0)
                    .InitCount("+", result.boostBonusRankPoint, "", 0.7f,0, 0, 1);
            }
            GetEmptyRewardEntry(RewardEntryType.Count,1).InitCount(LocalizationDB.Dynamic("참가자 수"),result.playerCount,string.Empty,1.0f,0,0,2);
            GetEmptyRewardEntry(RewardEntryType.Count,1).InitCount(LocalizationDB.Dynamic("플레이어 킬"),result.playerKillCount,string.Empty,1.0f,0,0,3);
            GetEmptyRewardEntry(RewardEntryType.Count,1).InitCount(LocalizationDB.Dynamic("야생동물 킬"),result.monsterKillCount,string.Empty,1.0f,0,0,4);
            if(Lobby.inst != null)
            {
                SetLeague(Lobby.inst.user.PlayUser.league, Lobby.inst.lobby.IsAssigningLeague);
                SetAssigningLeague(result, Lobby.inst.lobby.IsAssigningLeague);
                
            }
            else
            {
                ArchLogger.Error("[IngameRewardLeft] Lobby.inst is null");
            }

            // Mini-league points appear only outside placement and outside the herbivore league,
            // and only when the result says the player is in a mini league.
            if (Lobby.inst != null && !Lobby.inst.lobby.IsAssigningLeague && !Lobby.inst.user.IsHerbivoreLeague && result.isInMiniLeague)
            {
                GetEmptyRewardEntry(RewardEntryType.Count, 1)
                    .InitCount(LocalizationDB.Dynamic("실험포인트"), result.miniLeaguePoint, string.Empty, 1.0f,0,0, 5);
            }
            
        }
        // The adaptation gauge is added in both branches. It takes the previous, gained and
        // maximum experience plus the boost and event-character bonuses.
        GetEmptyRewardEntry(RewardEntryType.Gage,1).InitGage(LocalizationDB.Dynamic("적응도"),"",result.beforeExp,result.gainedExp,result.maxExp,result.boostExp,result.bonusEventCharacterExp,6);
        // Reposition runs after every entry is added so the table lays them all out together.
        table.Reposition();
        
        
    }
    
    /// <summary>
    /// During placement the level mark is hidden and the league icon uses the NONE icon, whatever
    /// league is passed. Otherwise the level mark is hidden only for NONE, but its sprite name is
    /// still set from the league table entry.
    /// </summary>
    public void SetLeague(League _userLeague, bool isAssigning)
    {
        if(isAssigning)
        {
            iconLeagueLevel.gameObject.SetActive(false);
            iconLeague.spriteName = LeagueExtension.GetIconName(League.NONE);

            return;
        }
        
        var league = GameDB.league.Find(_userLeague);
        if(_userLeague == League.NONE)
        {
            iconLeagueLevel.gameObject.SetActive(false);
        }
        else
        {
            iconLeagueLevel.gameObject.SetActive(true);            
        }

        iconLeague.spriteName = BlackSurvival.Model.LeagueExtension.GetIconName(_userLeague);
        iconLeagueLevel.spriteName = league.LevelMarkSprite;
    }

    private void SetAssigningLeague(BattleResult result, bool isAssigning)
    {
        if(isAssigning)
        {
            // Placement clears both flags and shows the NONE icon.
            Ingame_Panel<Ingame_Result>.inst.IsRankDown = false;
            Ingame_Panel<Ingame_Result>.inst.IsRankUp = false;

            SetLeague(League.NONE, isAssigning);
        }
        else if (result.carnivBattleTenCount == 10 && Ingame.inst.game.PlayMode == PlayMode.RANK)
        {
            // A ten-play count of exactly 10 in rank mode counts as a rank up and also shows the
            // NONE icon.
            Ingame_Panel<Ingame_Result>.inst.IsRankUp = true;
            Ingame_Panel<Ingame_Result>.inst.IsRankDown = false;
            SetLeague(League.NONE, isAssigning);
        }
        else
        {
            // In all other cases the league values decide the flags: a higher league after the
            // game than before is a rank up, a lower one is a rank down, and an equal one clears
            // both.
            if (result.afterLeague > result.beforeLeague)
            {
                Ingame_Panel<Ingame_Result>.inst.IsRankUp = true;
                Ingame_Panel<Ingame_Result>.inst.IsRankDown = false;
            }
            else if (result.afterLeague < result.beforeLeague)
            {
                Ingame_Panel<Ingame_Result>.inst.IsRankDown = true;
                Ingame_Panel<Ingame_Result>.inst.IsRankUp = false;
            }
            else
            {
                Ingame_Panel<Ingame_Result>.inst.IsRankUp = false;
                Ingame_Panel<Ingame_Result>.inst.IsRankDown = false;
            }

            // The icon shows the league from before the game, not the new one.
            SetLeague(result.beforeLeague, Lobby.inst.lobby.IsAssigningLeague);
        }
    }
}
