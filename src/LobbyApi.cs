/*
 * Builds the lobby requests: the main /lobby fetch, a check for a battle still running, and
 * clearing a lobby tutorial step. LobbyInitResult mirrors the /lobby reply, with quest progress,
 * inventory, skins, purchases, attendance and promotions. It has no explicit constructor, so its
 * implicit public one lets Process create an empty result when rst is missing.
 */
using System.Collections.Generic;
using BlackSurvival.Model;
using Valvador.Http;
using Newtonsoft.Json;
public static class LobbyApi
{
    public class LobbyInitResult
    {
        public int activatedPotentialSkillId;
        public int expiredPotentialSkillId;
        public Character activeCharacter;
        public int carnivorousTenPlay;
        public int herivCount;
        public bool newDiaryCheck;
        public List<QuestProgress> questProgressList;
        public bool newPostArrived;
        public List<InvenGoods> invenGoodsList;
        public bool weeklyQuestClear;
        public bool dailyQuestClear;
        public bool tutorialQuestClear;


        public List<PurchaseHistory> todaysPurchaseHistory;
        public List<AttendanceEventRecord> attendanceEventRecords;
        public List<NavPresetGroup> navPresetGroups;
        public List<QuestProgress> progressList;
        public List<CharacterSkin> ownSkins;
        public int rewardBearpoint;

        public List<Promotion> userPromotions;
        public List<BonusRewardEvent> bonusRewardEvents;
    }

    public class LobbyTutorialClearResult
    {
        public readonly TaskReward taskReward;

        public LobbyTutorialClearResult()
        {

        }
    }

    public static HttpRequest lobby()
    {
        var url = ApiConstants.Url("/lobby");
        return HttpRequestFactory.Get(url);
    }

    public static HttpRequest checkRunningBattle()
    {
        var url = ApiConstants.Url("/checkRunningBattle");
        return HttpRequestFactory.Get(url);
    }

    public static HttpRequest lobbyTutorialClear(int clearStep)
    {
        var url = ApiConstants.Url(string.Format("/scenario/lobbyTutorial/clear/{0}", clearStep));
        // The step number goes into the path, e.g. step 2 gives /scenario/lobbyTutorial/clear/2,
        // and the clear is sent as a GET.
        return HttpRequestFactory.Get(url);
    }
}
