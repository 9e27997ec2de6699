/*
 * Popup that lists attendance events as tabs, each with an EventAttendanceTypeA panel, and shows
 * the rewards granted on this visit one after another. Init builds a tab and a panel for each
 * record in Lobby.inst.lobby.AttendanceEventRecords. It also queues each record flagged
 * isActivatedNow together with its tab index. Awake then either starts the popup chain or disables
 * col. Each popup's close callback plays the matching panel's completion and shows the next popup.
 * On close the view goes back to the first tab and either opens the promotion notice or reports
 * unclaimed bear points.
 */
using System.Collections.Generic;
using BlackSurvival.Model;
using UnityEngine;

/// <summary>
///  Event는 스펙보기, 출석체크 이벤트 제공
/// </summary>
public class EventView : BigPopUpView
{
    private List<UISprite> tabList = new List<UISprite>();
    private List<GameObject> eventList = new List<GameObject>();
    /// <summary>
    /// Both queues are filled and emptied together, so their heads always refer to the same record
    /// and tab index.
    /// </summary>
    private Queue<AttendanceEventRecord> rewardList = new Queue<AttendanceEventRecord>();
    private Queue<int> rewardIndexList = new Queue<int>();

    private bool isOpenNoticeAfterClose;

    public bool IsOpenNoticeAfterClose
    {
        get { return isOpenNoticeAfterClose; }
        set { isOpenNoticeAfterClose = value; }
    }

    public MailIcon mailIcon;
    public Transform tabTable;
    public Transform eventTable;

    public BoxCollider2D col;

    private void Awake()
    {
        Init(() =>
        {
            // The queue is filled during Init, so any entry means a reward was granted on this
            // visit.
            if (0 < rewardList.Count)
            {
                mailIcon.setMailIcon(true);
                CheckReward();
            }
            else
            {
                col.enabled = false;
                isOpenNoticeAfterClose = false;
            }
        });
    }

    protected override void OnOpen()
    {
    }

    protected override void OnClose()
    {
        // Back to the first tab, so the view reopens on it.
        SetActiveEventList(0);

        // The notice takes precedence. Any pending bear points are reported on a later close when
        // the flag is off, because lastRewardBP is left untouched here.
        if (isOpenNoticeAfterClose)
        {
            isOpenNoticeAfterClose = false;
            OpenNotice();
        }
        else if (Lobby.inst.lobby.lastRewardBP > 0)
        {
            var reward = new Goods(GoodsType.ASSET, AssetType.BEARPOINT.ToString(), Lobby.inst.lobby.lastRewardBP);
            string description = Korean.ReplaceJosa(LocalizationDB.StringFormat(
                "미수령 보상 {0} {1}개를 획득했습니다.",
                LocalizationDB.Dynamic("베어포인트"),
                reward.amount));
            PopUpControl.inst.RewardPopup(string.Empty, description, reward.GetSpriteAtlas(), reward.GetSpriteName());
            // Zeroed after it is shown, so the same amount is reported only once.
            Lobby.inst.lobby.lastRewardBP = 0;
        }
    }

    public override void RequestData(System.Action<bool> callback)
    {
        callback.Invoke(true);
    }

    private void Init(System.Action callback = null)
    {
        // Without lobby data nothing is built, the tab lists stay empty and Awake's callback never
        // runs.
        if (Lobby.inst == null || Lobby.inst.lobby.AttendanceEventRecords == null)
        {
            col.enabled = false;
            isOpenNoticeAfterClose = false;
            return;
        }

        //받아온 데이터를 출러
        var attendanceEventRecords = Lobby.inst.lobby.AttendanceEventRecords;

        // The position in both tabList and eventList; each tab's click handler captures it.
        int index = 0;
        foreach (var attendanceEventRecord in attendanceEventRecords)
        {
            //이벤트 이름 표기
            string key = string.Format("AttendanceEvent/Name/{0}", attendanceEventRecord.eventId);
            tabList.Add(
                CreateAttendanceTab(tabTable,
                    LocalizationDB.Dynamic(key),
                    index));
            eventList.Add(CreateEventItem(eventTable, attendanceEventRecord));

            if (attendanceEventRecord.isActivatedNow == true)
            {
                rewardList.Enqueue(attendanceEventRecord);
                rewardIndexList.Enqueue(index);
            }

            index++;
        }

        SetActiveEventList(0);

        if (callback != null)
        {
            callback.Invoke();
        }
    }

    private void CheckReward()
    {
        col.enabled = false;
        ShowRewardsPopup();
    }

    private void ShowRewardsPopup()
    {
        if (rewardList == null)
        {
            ArchLogger.Error("[EventView.ShowRewardsPopup] rewardList is null");
            return;
        }

        // Each popup's callback calls this method again and dequeues the next record. The popups
        // therefore appear strictly one after another, and the chain stops when the queue is
        // empty.
        if (0 < rewardList.Count)
        {
            var currentRecord = rewardList.Dequeue();
            var index = rewardIndexList.Dequeue();
            var attendanceEvent = GameDB.attendanceEvent.Find(currentRecord.eventId);
            // Rewards are looked up by attendanceCount, the same key EventAttendanceTypeA uses for
            // the current day.
            var reward = attendanceEvent.rewards[currentRecord.attendanceCount];

            if (reward == null)
            {
                ArchLogger.Error("[EventView.ShowRewardsPopup] goods is null");
            }

            // Supply boxes use the item atlas type and every other goods type uses the lobby one.
            var imageAtlasType = reward.goodsType == GoodsType.SUPPLY_BOX
                ? ImageAtlasType.ITEM
                : ImageAtlasType.LOBBY;

            string key = string.Format("AttendanceEvent/Name/{0}", currentRecord.eventId);
            var contentDesc = string.Format("{0}", reward.GetNameWithAmount());
            PopUpControl.inst.AttendanceEventPopup(LocalizationDB.Dynamic(key),
                                                    contentDesc,
                                                    LocalizationDB.Dynamic("우편함으로 아이템을 보냈습니다."),
                                                    imageAtlasType,
                                                    reward.GetSpriteAtlas(),
                                                    reward.GetSpriteName(), 
                () =>
                    {
                        switch (currentRecord.eventId)
                        {
                            // Only event id 1 plays the panel's completion, and only while that
                            // panel is the visible tab. Every id then moves on to the next popup.
                            case 1:
                                if (eventList[index] != null && eventList[index].activeSelf == true)
                                {
                                    StartCoroutine(eventList[index].GetComponent<EventAttendanceTypeA>().SetComplete(true, 0.5f));
                                }
                                break;

                            default:
                                break;
                        }

                        ShowRewardsPopup();

                    });
        }

    }

    private UISprite CreateAttendanceTab(Transform parent, string tabName, int index)
    {
        var go = Instantiate(Resources.Load<GameObject>("PoolPrefab/LobbyPrefab/AttendanceTabItem")) as GameObject;
        go.transform.SetParent(parent);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;

        go.transform.GetChild(0).GetComponent<UILabel>().text = tabName;

        // Clearing removes any handler the prefab carries, so a click only switches to this tab's
        // index.
        go.GetComponent<ArchTweenButton>().onClick.Clear();
        go.GetComponent<ArchTweenButton>().onClick.Add(new EventDelegate(() =>
        {
            SetActiveEventList(index);
        }));

        return go.GetComponent<UISprite>();
    }

    private GameObject CreateEventItem(Transform parent, AttendanceEventRecord attendanceEventRecord)
    {
        var going = GameObject.Instantiate(Resources.Load<GameObject>("PoolPrefab/LobbyPrefab/EventAttendanceTypeA")) as GameObject;
        going.transform.SetParent(parent);
        going.transform.localScale = Vector3.one;
        going.transform.localPosition = Vector3.zero;

        going.GetComponent<EventAttendanceTypeA>().Init(attendanceEventRecord);

        return going;
    }

    private void SetActiveEventList(int index)
    {
        // Shows only the chosen panel and grays every other tab; tabList and eventList must be the
        // same length.
        for (int i = 0; i < tabList.Count; i++)
        {
            var isActive = index == i ? true : false;

            eventList[i].SetActive(isActive);
            tabList[i].GrayScale(!isActive);
        }
    }

    private void OpenNotice()
    {
        // Notices are fetched once and cached on the lobby, and later closes reuse the cache.
        if (Lobby.inst.lobby.PromotionNotice == null)
        {
            MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOn();
            RequestDelegate.request(
                NoticeApi.notice(NoticeType.PROMOTION, LocalizationDB.language), false,
                (RequestDelegateError err, NoticeApi.NoticeResult res) =>
                {
                    // Called before the error check, so loading is switched off whether the
                    // request fails or succeeds.
                    MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOff();

                    if (err != null)
                    {
                        ArchLogger.Error("[Lobby_Contianer_Main.OnClickNotice] error");
                        return;
                    }

                    Lobby.inst.lobby.PromotionNotice = res.notices;
                    ShowNotice();
                });
        }
        else
        {
            ShowNotice();
        }



    }

    private void ShowNotice()
    {
        Singleton<EventLogger>.inst.LogScreen("LOBBY_PROMOTION");
        if (Lobby.inst.lobby.PromotionNotice != null && Lobby.inst.lobby.PromotionNotice.Count > 0)
        {
            // Only PROMOTION entries go to the notice panel, which opens at the first one; nothing
            // opens when there are none.
            Lobby_Panel<Lobby_Notice>.inst.promotions = Lobby.inst.lobby.PromotionNotice.FindAll(x => x.type == NoticeType.PROMOTION);
            if (Lobby_Panel<Lobby_Notice>.inst.promotions != null && Lobby_Panel<Lobby_Notice>.inst.promotions.Count > 0)
            {
                Lobby_Panel<Lobby_Notice>.inst.Selected_Notice_Index = 0;
                Lobby_Panel<Lobby_Notice>.inst.open();
            }
        }
    }
}
