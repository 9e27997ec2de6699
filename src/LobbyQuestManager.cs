/*
 * Keeps the lobby's list of quest progress entries and syncs it with the server through QuestApi
 * requests for listing, clearing one quest and clearing all quests of a renewal type. Each request
 * turns the lobby loading indicator on, and the response callback turns it off before anything
 * else. Successful responses replace or patch questList, raise OnGetRewards for any reward, then
 * call UpdateQuest so listeners redraw. Readers use questProgresses and the count helpers, which
 * work on whatever list the last response left.
 */
using UnityEngine;
using System.Collections.Generic;
using BlackSurvival.Model;
using System;

public class LobbyQuestManager : MonoBehaviourInstance<LobbyQuestManager> {
	public delegate void GetRewardsHandler(bool expiredReward, Goods rewards);
	public event GetRewardsHandler OnGetRewards;

	List<QuestProgress> questList;

    /// <summary>
    /// Raised after every change to questList so UI listeners can redraw; UpdateQuest is the single
    /// place that fires it.
    /// </summary>
    public delegate void UpdateQuestHandler();
    public event UpdateQuestHandler OnUpdateQuest;

    public void UpdateQuest()
    {
        if (OnUpdateQuest != null) OnUpdateQuest();
    }

    public List<QuestProgress> questProgresses
    {
        get { return questList; }
    }

    public void ResetQuestList()
    {
        questList = null;
    }

    /// <summary>
    /// True when there is no list yet, the list is empty, or any quest expires in under 60 seconds.
    /// Already-expired quests count too, since their remaining time is negative.
    /// </summary>
    public bool isRefershRequired()
	{
		if(questProgresses == null || questProgresses.Count == 0)
			return true;
		
		return questProgresses.Exists(x => (x.getExpireDtmAsUTC().Subtract(DateTime.UtcNow).TotalSeconds < 60));
	}
	
	/// <summary>
	/// With no quests of that type, or no list at all, both counts are 0, so 0 &gt;= 0 makes this
	/// return true.
	/// </summary>
	public bool questComplete(QuestRenewalType renewalType)
	{
		return completeQuestCount(renewalType) >= totalQuestCount(renewalType);
	}
	
	public int totalQuestCount(QuestRenewalType renewalType)
	{
		if(questList == null) return 0;
		List<QuestProgress> list = questList.FindAll(x => (x.renewalType == renewalType));
		return list.Count;
	}
	
	public int completeQuestCount(QuestRenewalType renewalType)
	{
		if(questList == null) return 0;
		List<QuestProgress> list = questList.FindAll(x => (x.renewalType == renewalType && x.IsComplete));
		if(list == null) return 0;
		return list.Count;
	}
	
	
	/// <summary>
	/// On error the list is left as it was and the callback gets false. On success the server list
	/// replaces the local one wholesale. Any bear point reward is reported with expiredReward set
	/// to true.
	/// </summary>
	public void Refresh( Action<bool> callback )
	{
		LobbyUIManager.inst.LoadingOn();
		
		RequestDelegate.request<QuestApi.ListResult>(QuestApi.List(),
			(RequestDelegateError err, QuestApi.ListResult res) => {
				LobbyUIManager.inst.LoadingOff();
				
				if(err != null)
				{
					ArchLogger.Error(err.message);
					if (callback != null)
						callback(false);
					return;
				}
				
				ArchLogger.DebugRed("QuestList Recv: {0}", res.progressList.Count);
				
				if(res.rewardBearpoint > 0 && OnGetRewards != null)
					OnGetRewards(true,new Goods(GoodsType.ASSET, BlackSurvival.Model.AssetType.BEARPOINT.ToString(), res.rewardBearpoint));
				
				questList = res.progressList;

                UpdateQuest();

                if (callback != null)
					callback(true);
				
			}
		);
	}

    /// <summary>
    /// Local replacement with no server call, for cases where a quest list has already arrived some
    /// other way.
    /// </summary>
    public void Refresh(List<QuestProgress> questList)
    {
        this.questList = questList;

        UpdateQuest();
    }

    public void clear(QuestProgress questProgress)
    {
		LobbyUIManager.inst.LoadingOn();
		
		RequestDelegate.request<QuestApi.ClearResult>(QuestApi.Clear(questProgress),
			(RequestDelegateError err, QuestApi.ClearResult res) => {
				LobbyUIManager.inst.LoadingOff();
				
				if(err != null)
				{
					ArchLogger.Error(err.message);
					// The server says the reward was already paid, so the quest is dropped locally
					// to match it.
					if(err.errorType == BlackSurvival.Model.ErrorType.QUEST_ALREADY_REWARDED)
					{
                        PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("이미 보상을 받았습니다."));
						questList.RemoveAll(x => (x.questId == questProgress.questId));
                        UpdateQuest();
                    }
					return;
				}
				
				if(questList == null) {
					ArchLogger.Error("[LobbyQuestManager] questList is null");
					return;
				}

                if (res.reward != null && OnGetRewards != null)
					OnGetRewards(false,res.reward);
				
				// Replaces the cleared quest with the server's copy. The removal by questId keeps
				// one entry per quest, but the entry moves to the end of the list.
				questList.RemoveAll(x => (x.questId == res.progress.questId));
				questList.Add(res.progress);

                UpdateQuest();
            }
		);
			
	}

	public void clearAll(QuestRenewalType renewalType) {
		LobbyUIManager.inst.LoadingOn();
		
		RequestDelegate.request<QuestApi.ClearAllResult>(QuestApi.ClearAll(renewalType),
			(RequestDelegateError err, QuestApi.ClearAllResult res) => {
				LobbyUIManager.inst.LoadingOff();
				
				if(err != null)
				{
					ArchLogger.Error(err.message);
					return;
				}
				
				// Unlike Refresh, rewards from clearing are reported with expiredReward set to
				// false.
				if(res.rewardBearpoint > 0 && OnGetRewards != null)
					OnGetRewards(false,new Goods(GoodsType.ASSET, BlackSurvival.Model.AssetType.BEARPOINT.ToString(), res.rewardBearpoint));				
				
				// Each returned progress entry replaces the local entry with the same questId and
				// is appended at the end.
				foreach(QuestProgress progress in res.progressList) {
					questList.RemoveAll(x => (x.questId == progress.questId));
					questList.Add(progress);
				}
				
                UpdateQuest();
            }
		);
	}	
}
