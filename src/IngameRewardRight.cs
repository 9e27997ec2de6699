/*
 * Fills the right-hand reward table from a BattleResult. It claims free rows from the base widget
 * in three groups: gold (0), bear points (1) and gems (2), each a title row holding the total and
 * the boost or bonus badge, followed by breakdown rows. The last InitCount argument is the
 * animation order that sequences the display. Repositioning the table at the end lays out the rows
 * that were just filled.
 */
using BlackSurvival.Model;
using System;
using UnityEngine;

public class IngameRewardRight : IngameRewardWidget
{
    public UITable rewardTable;
	public GameObject rewardGemGroup;

	public override void Init(bool isScenario, bool isWin, BattleResult result)
	{
        // With no row pool there is nothing to fill, so the table is left as it is.
        if (this.rewards == null)
        {
            ArchLogger.Error("this.rewards is null");
            return;
        }

		// Scenario results show only the base amount under each title and always show the gem
		// group.
		if (isScenario == true)
		{
			this.GetGroupTitleEntry(RewardEntryType.Count, 0).InitCount(LocalizationDB.Dynamic("금화수당"), result.gainedGold, "Common_Reward_Gold", 0.5f, result.boostBonusGold, result.bonusEventGold, 0);

			// Base gold is the total minus boost and event bonus; e.g. 500 gained with 100 boost
			// and 50 event shows 350.
			this.GetEmptyRewardEntry(RewardEntryType.Count, 0).InitCount(LocalizationDB.Dynamic("기본"), result.gainedGold - result.boostBonusGold - result.bonusEventGold, string.Empty, 1, 0, 0, 1);
			this.GetGroupTitleEntry(RewardEntryType.Count, 1).InitCount(LocalizationDB.Dynamic("베어포인트"), result.bearpoint, "Common_Icon_BearPoint", 0.7f, result.boostBonusBearpoint, result.bonusEventBearpoint, 9);

			// Base bear points also subtract the diary bonus, which has no badge of its own on the
			// title row.
			this.GetEmptyRewardEntry(RewardEntryType.Count, 1).InitCount(LocalizationDB.Dynamic("기본"), result.bearpoint - result.boostBonusBearpoint - result.diaryBonusBearpoint - result.bonusEventBearpoint, string.Empty, 1, 0, 0, 6);
			rewardGemGroup.SetActive(true);
			
			this.GetGroupTitleEntry(RewardEntryType.Count, 2).InitCount(LocalizationDB.Dynamic("보석"), result.gainedGem, "Common_Icon_Gem", 0.4f, 0, 0, 12);
			this.GetEmptyRewardEntry(RewardEntryType.Count, 2).InitCount(LocalizationDB.Dynamic("기본"), result.gainedGem, string.Empty, 0.5f, 0, 0, 2);
		}
        else
        {
            // Only this path checks for a missing result. Below, base gold subtracts boost,
            // league, higher-battle and event bonuses, e.g. 1000 with 200, 100, 0 and 50 gives
            // 650; the higher-battle and event rows appear only when positive, while the boost and
            // league rows appear even at zero.
            if (result == null)
            {
                ArchLogger.Error("[IngameResultRight.Init] battleResult is null");
                return;
            }

			// 금화 수당
			this.GetGroupTitleEntry(RewardEntryType.Count, 0).InitCount(LocalizationDB.Dynamic("금화 수당"), result.gainedGold, "Common_Reward_Gold", 0.4f, result.boostBonusGold, result.bonusEventGold, 5);
			// 기본
			this.GetEmptyRewardEntry(RewardEntryType.Count, 0).InitCount(LocalizationDB.Dynamic("기본"), result.gainedGold - result.boostBonusGold - result.leagueBonusGold - result.normalBattleBonusGold - result.bonusEventGold, string.Empty, 1, 0, 0, 1);
			// 부스터
			this.GetEmptyRewardEntry(RewardEntryType.Count, 0).InitCount(LocalizationDB.Dynamic("부스터"), result.boostBonusGold, string.Empty, 1, 0, 0, 2);
			// 리그 보너스
			this.GetEmptyRewardEntry(RewardEntryType.Count, 0).InitCount(LocalizationDB.Dynamic("리그 보너스"), result.leagueBonusGold, string.Empty, 1, 0, 0, 3);

			// 상위대전 보너스
			if (result.normalBattleBonusGold > 0)	this.GetEmptyRewardEntry(RewardEntryType.Count, 0).InitCount(LocalizationDB.Dynamic("상위대전 보너스"), result.normalBattleBonusGold, string.Empty, 1, 0, 0, 4);

			// 이벤트 보상
			if (result.bonusEventGold > 0) this.GetEmptyRewardEntry(RewardEntryType.Count, 0).InitCount(LocalizationDB.Dynamic("이벤트 보상"), result.bonusEventGold, string.Empty, 1, 0, 0, 5);

			// 베어포인트
			this.GetGroupTitleEntry(RewardEntryType.Count, 1).InitCount(LocalizationDB.Dynamic("베어포인트"), result.bearpoint, "Common_Icon_BearPoint", 0.7f, result.boostBonusBearpoint, result.bonusEventBearpoint, 10);
			// 기본
			this.GetEmptyRewardEntry(RewardEntryType.Count, 1).InitCount(LocalizationDB.Dynamic("기본"), result.bearpoint - result.boostBonusBearpoint - result.diaryBonusBearpoint - result.bonusEventBearpoint, string.Empty, 1, 0, 0, 6);
			// 부스터
			this.GetEmptyRewardEntry(RewardEntryType.Count, 1).InitCount(LocalizationDB.Dynamic("부스터"), result.boostBonusBearpoint, string.Empty, 1, 0, 0, 7);
			// 실험일지 보상
			this.GetEmptyRewardEntry(RewardEntryType.Count, 1).InitCount(LocalizationDB.Dynamic("실험일지 보상"), result.diaryBonusBearpoint, string.Empty, 1, 0, 0, 8);
			// 이벤트 보상
			if (result.bonusEventBearpoint > 0)	this.GetEmptyRewardEntry(RewardEntryType.Count, 1).InitCount(LocalizationDB.Dynamic("이벤트 보상"), result.bonusEventBearpoint, string.Empty, 1, 0, 0, 9);

			// 보석
			rewardGemGroup.SetActive(result.enableExpertResearchSupport);
			// activeSelf reads back the flag just set, whatever the parents' state, so the gem
			// rows are filled only when expert research support is enabled.
			if (rewardGemGroup.activeSelf == true)
			{
				// The title and its single breakdown row both show the expert research support
				// amount.
				this.GetGroupTitleEntry(RewardEntryType.Count, 2).InitCount(LocalizationDB.Dynamic("보석"), result.expertResearchSupport, "Common_Icon_Gem", 0.4f, 0, 0, 11);
				this.GetEmptyRewardEntry(RewardEntryType.Count, 2).InitCount(LocalizationDB.Dynamic("심화연구지원 보상"), result.expertResearchSupport, string.Empty, 1, 0, 0, 10);
			}
        }

        // Lays out the table after all rows have been activated and filled.
        this.rewardTable.Reposition();
    }
}
