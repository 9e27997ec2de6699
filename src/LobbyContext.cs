/*
 * Holds the lobby session state for the signed-in user: entered character, notices, tasks,
 * quest-clear flags, matching state and shop price lists. Changes are forwarded to
 * LobbyEventManager so views can refresh. Update applies a lobby init result across this object
 * and the shared UserContext and InvenContext, then raises the enter-character event followed by
 * the user event. The setters for matching, FAQ count and quest flags raise their events; the
 * quest flags do so only on an actual change, while UpdateQuest sets all three and raises a single
 * quest check.
 */
using System;
using System.Collections.Generic;

using BlackSurvival.Model;

public class LobbyContext
{
    static Dictionary<int, DateTime> CharactersToNormalTimes;

    private Character enterCharacter;
    private List<Notice> promotionNotices;
    private List<Notice> gochaNotices;
    private List<TaskSummary> taskSummaries;
    private bool isMatching;
    private LobbyEventManager eventManager;
    private UserApi.UserIdentity userId;
    private UserContext userContext;
    private InvenContext invenContext;
    public int CarnivorousTenPlay { get; set; }
    /// <summary>
    /// True while the user is outside the herbivore league and has fewer than 10 carnivorous plays:
    /// 7 gives true, and 10 gives false.
    /// </summary>
    public bool IsAssigningLeague { get { return false == userContext.IsHerbivoreLeague && CarnivorousTenPlay < 10; } }

    private int helpshiftNotiCount;

    private bool dailyQuestClear;
    private bool weeklyQuestClear;
    private bool tutorialQuestClear;

    public LobbyContext(LobbyEventManager eventManager, UserContext userContext, InvenContext invenContext, UserApi.UserIdentity userId)
    {
        this.eventManager = eventManager;
        this.userId = userId;
        this.userContext = userContext;
        this.invenContext = invenContext;
    }

    public bool IsChatRestricted
    {
        get;
        set;
    }

    public PlayMode PlayMode
    {
        get;
        set;
    }

    public List<AttendanceEventRecord> AttendanceEventRecords
    {
        get;
        set;
    }

    public NormalMatchingMode SelectedNormalMatching
    {
        get;
        set;
    }

    public int lastRewardBP
    {
        get;
        set;
    }

    /// <summary>
    /// All state is written before the events are raised, so handlers reading EnterCharacter or the
    /// user context see the new values.
    /// </summary>
    public void Update(LobbyApi.LobbyInitResult result)
    {
        enterCharacter = result.activeCharacter;
        CarnivorousTenPlay = result.carnivorousTenPlay;

        // Writes through to the shared UserContext, not to a field of this class.
        userContext.PlayUser.activatedPotentialSkillId = result.activatedPotentialSkillId;

        userContext.SetNewPostArrived(result.newPostArrived);

        // Inventory goods are replaced wholesale by the list from the init result.
        invenContext.Replace(result.invenGoodsList);

        this.AttendanceEventRecords = result.attendanceEventRecords;

        this.userContext.PresetGroups = result.navPresetGroups;

        eventManager.UpdateEnterCharacter();
        eventManager.UpdateUser();
    }

    /// <summary>
    /// Writes the backing fields directly, bypassing the change-guarded setters, so exactly one
    /// QuestCheck fires even when nothing changed, rather than up to three.
    /// </summary>
    public void UpdateQuest(bool dailyQuestClear, bool weeklyQuestClear, bool tutorialQuestClear, int rewardBearpoint)
    {
        this.dailyQuestClear = dailyQuestClear;
        this.weeklyQuestClear = weeklyQuestClear;
        this.tutorialQuestClear = tutorialQuestClear;
        lastRewardBP = rewardBearpoint;

        eventManager.QuestCheck();
    }

    /// <summary>
    /// The character must be non-null because its characterNum is read here.
    /// </summary>
    public void UpdateEnterCharacter(Character character)
    {
        this.enterCharacter = character;
        this.userContext.UpdateActviceCharacterNumber(character.characterNum);
        eventManager.UpdateEnterCharacter();
    }

    public bool IsMatcing
    {
        get
        {
            return isMatching;
        }

        // Raises the matching-status event on every assignment, including when the value is
        // unchanged.
        set
        {
            isMatching = value;
            eventManager.UpdateMactingStatus(value);
        }
    }

    public List<Notice> GachaNotices
    {
        get
        {
            return this.gochaNotices;
        }

        set
        {
            this.gochaNotices = value;
        }
    }

    public List<Notice> PromotionNotice
    {
        get
        {
            return this.promotionNotices;
        }

        set
        {
            this.promotionNotices = value;
        }
    }

    public Character EnterCharacter
    {
        get
        {
            return this.enterCharacter;
        }
    }

    public UserApi.UserIdentity UserIdentity
    {
        get
        {
            return userId;
        }
    }

    public List<TaskSummary> Tasks
    {
        get
        {
            return this.taskSummaries;
        }

        set
        {
            this.taskSummaries = value;
        }
    }

    public int HelpshiftNotiCount
    {
        get { return helpshiftNotiCount; }
        // Raises the FAQ event on every assignment, with the new count.
        set
        {
            helpshiftNotiCount = value;
            eventManager.UpdateNewFAQ(value);
        }
    }

    /// <summary>
    /// Combined with IsAssigningLeague, a non-herbivore user with 1 to 9 carnivorous plays has both
    /// flags true.
    /// </summary>
    public bool IsPreCarnivorous
    {
        get
        {
            return CarnivorousTenPlay > 0;
        }
    }

    public bool DailyQuestClear
    {
        get { return dailyQuestClear; }
        // The change guard keeps repeated assignments of the same value from raising QuestCheck
        // again.
        set
        {
            if (dailyQuestClear != value)
            {
                dailyQuestClear = value;
                eventManager.QuestCheck();
            }
        }
    }

    public bool WeeklyQuestClear
    {
        get { return weeklyQuestClear; }
        set
        {
            if (weeklyQuestClear != value)
            {
                weeklyQuestClear = value;
                eventManager.QuestCheck();
            }
        }
    }

    public bool TutorialQuestClear
    {
        get { return tutorialQuestClear; }
        set
        {
            if (tutorialQuestClear != value)
            {
                tutorialQuestClear = value;
                eventManager.QuestCheck();
            }
        }
    }

    public List<string> BoosterIdList { get; set; }
    public List<string> SupplyIdList { get; set; }

    public int SupplyBoxPurchasePrice { get; set; }
    public int BossterPurchasePrice { get; set; }

}
