/*
 * Shows one quest entry. Its child widgets are bound once in Awake. Each update call looks up the
 * quest definition for a progress record, fills in the title, reward icon and summary, and sets
 * the confirm button from the record's state. Pressing the button hands a cleared, unrewarded
 * record to the quest manager's clear.
 */
using UnityEngine;

public class LobbyQuestItem : MonoBehaviour
{
	UILabel quest_log;
	ArchTweenButton button;
	UILabel button_label;
	QuestProgress questProgress;
	UISprite boxSprite;
    UILabel amountLabel;
    UILabel summary;
    GameObject newIcon;

    void Awake ()
	{
		quest_log = GameUtil.Bind<UILabel>(transform, "TitleLabel");
		button = GameUtil.Bind<ArchTweenButton>(transform, "ConfirmButton");
		button_label = GameUtil.Bind<UILabel>(transform, "ConfirmButtonLabel");
		boxSprite = GameUtil.Bind<UISprite>(transform, "Icon");
        // The amount label and the new icon sit under the reward icon, not under the item root.
        amountLabel = GameUtil.Bind<UILabel>(boxSprite.transform, "AmountLabel");
        summary = GameUtil.Bind<UILabel>(transform, "Summary");
        newIcon = boxSprite.transform.Find("newIcon").gameObject;
    }
	
	public void update(QuestProgress progress)
	{
		// Stored before the lookup, so onButton, IsSameQuest and IsCleared still read this record
		// when the item is hidden below.
		questProgress = progress;
		QuestData questData = GameDB.quest.Find(progress.questId);
		
		if (questData == null)
		{
			ArchLogger.Error(string.Format("퀘스트아이디가 {0}인 퀘스트데이터가 없습니다", progress.questId));
            gameObject.SetActive(false);
			return;
		}

        boxSprite.atlas = questData.rewardGoods.GetSpriteAtlas();
        boxSprite.spriteName = questData.rewardGoods.GetSpriteName();

        quest_log.text = GameDB.quest.getQuestProgressLabel(progress);
        amountLabel.text = questData.rewardGoods.GetNameWithAmount2Line();
        summary.text = questData.getQuestTypeTitle();

        // Resets the default look first. Each branch of refreshStatus changes only some of these,
        // so a later update on the same item must not keep the previous state.
        button.EnableSprite(true);
        newIcon.SetActive(false);
        button.isEnable(false);
		refreshStatus(progress);
	}

	/// <summary>
	/// Checked in the order expired, rewarded, cleared, so a record that is both cleared and
	/// rewarded shows as rewarded. Only cleared records that are neither expired nor rewarded get
	/// the enabled button and the new icon.
	/// </summary>
	void refreshStatus(QuestProgress progress)
	{
		if (progress.expired)
		{
			button_label.effectColor = Color.black;
            button_label.text = LocalizationDB.Dynamic("만료");
			return;
		}
		else if (progress.rewarded)
		{
			button.EnableSprite(false);
            button_label.effectColor = Color.black;
            button_label.text = LocalizationDB.Dynamic("완료");
			return;
		}
		else if (progress.cleared)
		{
			newIcon.SetActive(true);
            button.isEnable(true);
            button_label.effectColor = GlobalConfig.ACTIVE_BUTTON_LABEL_COLOR;
            button_label.text = LocalizationDB.Dynamic("획득");
			return;
		}
		
        button_label.effectColor = Color.gray;
        button_label.text = LocalizationDB.Dynamic("미완료");
    }

    /// <summary>
    /// Requires update to have run first, because questProgress is null until then.
    /// </summary>
    public void onButton()
    {
        if (questProgress.cleared && !questProgress.rewarded)
        {
            MonoBehaviourInstance<LobbyQuestManager>.inst.clear(questProgress);
        }
    }
	
	/// <summary>
	/// Compares progress record ids, not quest ids.
	/// </summary>
	public bool IsSameQuest(long questProgressId)
	{
		if (questProgress.questProgressId == questProgressId)
		{
			return true;
		}
		return false;
	}
	
	public bool IsCleared()
	{
		return questProgress.cleared;
	}
}
