/*
 * A lobby popup that lists quest progress for one renewal type, taken from the LobbyQuestManager
 * singleton. Before opening, RequestData refreshes the manager only when it reports a refresh is
 * needed. While the popup is open, it listens to the manager's quest-update and reward events, and
 * closing it removes those handlers. Refresh filters the manager's list by the selected type.
 * Tutorial quests go to a growth scroll view; other types go to a pooled list of item objects.
 * Refresh also updates the expiry label and the clear-all button.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BlackSurvival.Model;

namespace BlackSurvival.Protocol
{
    public class LobbyQuestView : BigPopUpView
    {
        public GameObject questItemPrefab;

        /// <summary>
        /// The type shown on open. Tabs change it through OnClickRenewalType, which casts the
        /// button's optionNumber.
        /// </summary>
        private QuestRenewalType renewalType = QuestRenewalType.DAILY;

        private GameObject listObject;
        private UIScrollView scrollView;
        private UIGrid grid;
        private Quest_ExpiredTimeLabel expiredTimeLabel;
        private ArchTweenButton clearAllButton;
        private LobbyGrowthScrollView growthScrollView;

        /// <summary>
        /// A pool of item views that only grows, one object per row ever needed; UpdateList hides
        /// the spares instead of destroying them.
        /// </summary>
        private List<LobbyQuestItem> questItems = new List<LobbyQuestItem>();

        void Awake()
        {
            category = BigPopupCategory.Quest;

            listObject = GameUtil.Bind<Transform>(transform, "ListScroll").gameObject;
            scrollView = GameUtil.Bind<UIScrollView>(transform, "ListScroll");
            grid = GameUtil.Bind<UIGrid>(transform, "ListScroll/Grid");
            expiredTimeLabel = GameUtil.Bind<Quest_ExpiredTimeLabel>(transform, "ExpiredTimeLabel");
            clearAllButton = GameUtil.Bind<ArchTweenButton>(transform, "Btn_ClearAll");
            growthScrollView = GameUtil.Bind<LobbyGrowthScrollView>(transform, "GrowthScroll");
        }

        public void UpdateRenewalType(ButtonProperty property)
        {
            renewalType = (QuestRenewalType)property.optionNumber;
        }

        /// <summary>
        /// The callback must be invoked in either case so the opening flow continues. Here it gets
        /// true directly when no refresh is needed.
        /// </summary>
        public override void RequestData(Action<bool> responsedCallback)
        {
            if (MonoBehaviourInstance<LobbyQuestManager>.inst.isRefershRequired())
            {
                MonoBehaviourInstance<LobbyQuestManager>.inst.Refresh(responsedCallback);
            }
            else
            {
                responsedCallback(true);
            }
        }

        protected override void OnOpen()
        {
            // Handlers are removed before they are added, so opening the popup again never leaves
            // the same handler attached twice.
            MonoBehaviourInstance<LobbyQuestManager>.inst.OnUpdateQuest -= Refresh;
            MonoBehaviourInstance<LobbyQuestManager>.inst.OnGetRewards -= OnGetRewards;
            MonoBehaviourInstance<LobbyQuestManager>.inst.OnUpdateQuest += Refresh;
            MonoBehaviourInstance<LobbyQuestManager>.inst.OnGetRewards += OnGetRewards;

            Refresh();
        }

        protected override void OnClose()
        {
            // The manager instance is checked because it may already be gone when the view closes;
            // the label is cleared either way.
            if (MonoBehaviourInstance<LobbyQuestManager>.inst != null)
            {
                MonoBehaviourInstance<LobbyQuestManager>.inst.OnUpdateQuest -= Refresh;
                MonoBehaviourInstance<LobbyQuestManager>.inst.OnGetRewards -= OnGetRewards;
            }
            expiredTimeLabel.clear();
        }

        public void OnClickRenewalType(ButtonProperty property)
        {
            UpdateRenewalType(property);
            Refresh();
        }

        public void OnClickClearAll()
        {
            // Does nothing when no completed quest of the current type exists, so the manager is
            // only asked to clear when there is something to collect.
            if (MonoBehaviourInstance<LobbyQuestManager>.inst.completeQuestCount(renewalType) <= 0)
            {
                return;
            }

            MonoBehaviourInstance<LobbyQuestManager>.inst.clearAll(renewalType);
        }

        private void Refresh()
        {
            List<QuestProgress> progresses = MonoBehaviourInstance<LobbyQuestManager>.inst.questProgresses;
            // A null list from the manager is treated as empty, so the rest of Refresh runs with
            // zero quests.
            List<QuestProgress> list = progresses == null
                ? new List<QuestProgress>()
                : progresses.FindAll(x => x.renewalType == renewalType);

            // Exactly one of the two views is active: the growth view for the tutorial type, and
            // the list for all others.
            bool isTutorial = renewalType == QuestRenewalType.TUTORIAL;
            listObject.SetActive(!isTutorial);
            growthScrollView.gameObject.SetActive(isTutorial);

            if (isTutorial)
            {
                growthScrollView.UpdateView(list);
            }
            else
            {
                UpdateList(list);
            }

            expiredTimeLabel.RenewalType = renewalType;
            // The expiry time comes from the first quest in the filtered list, taken as UTC. It is
            // shown only for non-tutorial types with at least one quest; otherwise the label is
            // cleared.
            if (!isTutorial && list.Count > 0)
            {
                expiredTimeLabel.setDateTime(list[0].getExpireDtmAsUTC());
            }
            else
            {
                expiredTimeLabel.clear();
            }

            // The button is enabled only when at least one completed quest of this type exists,
            // which is the same check OnClickClearAll makes.
            clearAllButton.isEnable(MonoBehaviourInstance<LobbyQuestManager>.inst.completeQuestCount(renewalType) > 0);
        }

        private void UpdateList(List<QuestProgress> list)
        {
            // New item objects are created only when the list outgrows the pool. For example, 3
            // pooled items and 5 quests add 2 more.
            while (questItems.Count < list.Count)
            {
                var obj = NGUITools.AddChild(grid.gameObject, questItemPrefab);
                questItems.Add(obj.GetComponent<LobbyQuestItem>());
            }

            // Rows past the list length are hidden. With 5 pooled items and 3 quests, items 3 and
            // 4 are deactivated.
            for (int i = 0; i < questItems.Count; i++)
            {
                if (i < list.Count)
                {
                    questItems[i].gameObject.SetActive(true);
                    questItems[i].update(list[i]);
                }
                else
                {
                    questItems[i].gameObject.SetActive(false);
                }
            }

            // The grid is re-laid out after activation changes, and the scroll view is reset so
            // the list starts at the top.
            grid.Reposition();
            scrollView.ResetPosition();
        }

        private void OnGetRewards(bool expiredReward, Goods rewards)
        {
            // The title key depends on whether the reward came from expired quests; the popup
            // shows the reward's name with its amount and its sprite.
            string title = expiredReward ? LocalizationDB.Dynamic("만료된 퀘스트 보상") : LocalizationDB.Dynamic("퀘스트 보상");
            PopUpControl.inst.RewardPopup(title, rewards.GetNameWithAmount(), rewards.GetSpriteAtlas(), rewards.GetSpriteName());
        }
    }
}
