/*
 * Shows mini league rewards: the player's own reward entry, plus one entry per reward band of the
 * player's tier. A null league leaves everything unchanged.
 */
using BlackSurvival.Model;
using System;
using System.Collections.Generic;
using UnityEngine;

public class MiniLeagueRewardGuide : MonoBehaviour
{
	public MiniLeagueRewardGuideEntry myReward;

	public List<MiniLeagueRewardGuideEntry> rewards;

	public UITable table;

	private void Awake()
	{
	}

	public void UpdateReward(MiniLeague miniLeague)
	{
		if (miniLeague != null)
		{
			this.UpdateMyReward(miniLeague.group.tier, miniLeague.myEntry.rank);
			this.UpdateTierReward(miniLeague.group.tier);
		}
	}

	private void UpdateMyReward(MiniLeagueTier tier, int rank)
	{
		// When no reward row covers this rank, the entry gets the rank as both ends and null
		// goods, which it shows as outside the ranking.
		MiniLeagueReward miniLeagueReward = GameDB.miniLeague.FindMiniLeagueReward(tier, rank);
		if (miniLeagueReward == null)
		{
			this.myReward.UpdateView(rank, rank, null);
		}
		else
		{
			this.myReward.UpdateView(miniLeagueReward.startRank, miniLeagueReward.endRank, miniLeagueReward.rewardGoods);
		}
	}

	private void UpdateTierReward(MiniLeagueTier tier)
	{
		// With tier NONE the band entries keep whatever they showed before.
		if (tier == MiniLeagueTier.NONE)
		{
			return;
		}
		List<MiniLeagueReward> list = GameDB.miniLeague.FindMiniLeagueRewards(tier);
		// Entries are filled in ascending startRank order; bands beyond the entry count are
		// dropped, and unused entries are hidden.
		list.Sort((MiniLeagueReward x, MiniLeagueReward y) => x.startRank.CompareTo(y.startRank));
		for (int i = 0; i < this.rewards.Count; i++)
		{
			if (i < list.Count)
			{
				this.rewards[i].UpdateView(list[i].startRank, list[i].endRank, list[i].rewardGoods);
				this.rewards[i].gameObject.SetActive(true);
			}
			else
			{
				this.rewards[i].gameObject.SetActive(false);
			}
		}
		this.table.sorting = UITable.Sorting.Custom;
		// The table orders rows by the startRank stored in each entry, matching each Transform
		// back to its entry through the rewards list.
		this.table.onCustomSort = ((Transform x, Transform y) => this.rewards.Find((MiniLeagueRewardGuideEntry data) => data.transform == x).GetStartRank().CompareTo(this.rewards.Find((MiniLeagueRewardGuideEntry data) => data.transform == y).GetStartRank()));
		this.table.Reposition();
	}
}
