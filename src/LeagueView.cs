/*
 * Builds a three-tab league popup in which each private tab class binds its widgets, fetches its
 * own server data and renders it when selected. Awake fills a dictionary keyed by the tab names
 * and wires every tab button's select and deselect events to OnToggle and OnToggleOff. On each
 * enable, Init binds the three panel transforms and then lets each tab bind its children.
 * RequestData starts all three tab requests through ArchAsync.Parallel, and each tab stores its
 * response in its own fields. OnOpen hides every panel and presses the recent-record button, so a
 * tab's OnShow renders whatever its RequestData stored.
 */
using System;
using System.Collections.Generic;
using BlackSurvival.Model;
using BlackSurvival.Protocol;
using Valvador.Http;
using UnityEngine;

public class LeagueView : BigPopUpView
{
    /// <summary>
    /// These three strings are the dictionary keys for the tabs, the names of the child panels
    /// bound in Init, and the optionText values that OnToggle matches.
    /// </summary>
    private const string RECENT_RECORD = "RecentRecord";
    private const string TOTAL_RECORD = "TotalRecord";
    private const string TOP100 = "Top100";

    /// <summary>
    /// Contract shared by the tabs: Init binds widgets, RequestData fetches and caches data and
    /// reports success through the callback, and OnShow draws the cached data. OnHide runs when the
    /// tab button is deselected, and Release runs when the popup closes.
    /// </summary>
    private interface LeagueTab
    {
        void Init();
        void RequestData(Action<bool> responsedCallback);

        void OnShow();
        void OnHide();
        void Release();
    }

    /// <summary>
    /// Shows the user's league summary and the list of recent battles for the current user.
    /// </summary>
    private class RecentRecord : LeagueTab
    {
        private LeagueView view;

        private List<BattleHistory> battleHistoryList;
        private MyInfo myInfo;
        private RecordListManager recordManager;
        private GameObject touchDesc;

        public RecentRecord(LeagueView view)
        {
            this.view = view;
        }

        /// <summary>
        /// Runs on every enable, after LeagueView.Init has bound view.recentRecord; the Find call
        /// depends on that order. MyInfo is rebuilt each time, but the record list is bound only
        /// once.
        /// </summary>
        public void Init()
        {
            touchDesc = view.recentRecord.transform.Find("Label").gameObject;

            myInfo = new MyInfo(GameUtil.Bind<Transform>(view.transform, RECENT_RECORD));
            // While placement is still running there is no league to show, so the summary is
            // blanked instead of being filled from leaguePoint.
            if (Lobby.inst.lobby.IsAssigningLeague)
            {
                myInfo.HideInfo();
            }
            else
            {
                myInfo.SetInfo(Lobby.inst.user.PlayUser.leaguePoint);
            }

            if (null == recordManager)
            {
                recordManager = GameUtil.Bind<RecordListManager>(view.transform, "RecentRecord/RecordListScroll/ListTable");
            }
        }

        /// <summary>
        /// Only stores the history list; nothing is drawn until OnShow.
        /// </summary>
        public void RequestData(Action<bool> responsedCallback)
        {
            HttpRequest request = UserApi.histories(Lobby.inst.user.PlayUser.userNum);
            RequestDelegate.request<UserApi.HistoriesResult>(request, (err, res) =>
            {
                if (null != err)
                {
                    ArchLogger.Error(err.message);
                    responsedCallback(false);
                    return;
                }

                // On success the list is cached and the caller is told true; on error the old list
                // is kept and false is reported.
                battleHistoryList = (List<BattleHistory>) res.battleHistories;
                responsedCallback(true);                

            }); 
        }

        public void OnShow()
        {
            view.recentRecord.gameObject.SetActive(true);

            // data to ui
            recordManager.Init(battleHistoryList);

            // The hint label is shown only when at least one battle exists, so a null or empty
            // history hides it.
            touchDesc.SetActive(null != battleHistoryList && battleHistoryList.Count > 0);
        }

        public void OnHide()
        {
            
        }

        public void Release()
        {
            
        }

        private void LoadDataToUI()
        {
            
        }
        
    }

    /// <summary>
    /// Fills the current-league and next-league widgets under the transform it is given, and
    /// manages the league detail panel that is opened from the info button.
    /// </summary>
    private class MyInfo
    {
        // my league
        private UISprite leagueGrade;
        private UISprite leagueInnerGrade;
        private UILabel rpLable;
        private UILabel leagueRange;
        private UILabel goldBonus;

        // next league
        private UISprite nextLeagueGrade;
        private UISprite nextLeagueInnerGrade;        
        private UILabel nextGoldBonus;

        private ArchTweenButton leagueDetailBtn;
        private ArchTweenButton leagueDetailCloseBtn;
        private Transform leagueDetailView;
        private UILabel viewDesc;

        public MyInfo(Transform transform)
        {
            leagueGrade = GameUtil.Bind<UISprite>(transform, "MyInfo/MyLeague/Icon");
            leagueInnerGrade = GameUtil.Bind<UISprite>(transform, "MyInfo/MyLeague/Icon/Number");
            rpLable = GameUtil.Bind<UILabel>(transform, "MyInfo/MyLeague/PointLabel");
            leagueRange = GameUtil.Bind<UILabel>(transform, "MyInfo/MyLeague/PointGuideLabel");
            goldBonus = GameUtil.Bind<UILabel>(transform, "MyInfo/MyLeague/GainedIcon/Label");

            nextLeagueGrade = GameUtil.Bind<UISprite>(transform, "MyInfo/NextLeague/Icon");
            nextLeagueInnerGrade = GameUtil.Bind<UISprite>(transform, "MyInfo/NextLeague/Icon/Number");
            nextGoldBonus = GameUtil.Bind<UILabel>(transform, "MyInfo/NextLeague/GainedIcon/Label");

            leagueDetailBtn = GameUtil.Bind<ArchTweenButton>(transform, "MyInfo/Button");
            leagueDetailCloseBtn = GameUtil.Bind<ArchTweenButton>(transform, "LeagueInfo/Close");
            leagueDetailView = GameUtil.Bind<Transform>(transform, "LeagueInfo");
            viewDesc = GameUtil.Bind<UILabel>(transform, "Label");

            // Handlers are cleared before they are added because RecentRecord.Init builds a new
            // MyInfo on every enable, and without the clear each reopen would stack another
            // toggle.
            leagueDetailBtn.onClick.Clear();
            leagueDetailBtn.onClick.Add(new EventDelegate(() =>
            {
                // The detail panel and the description label are flipped in opposite directions,
                // so exactly one of them is visible after a click.
                var isActive = leagueDetailView.gameObject.activeSelf;
                leagueDetailView.gameObject.SetActive(!isActive);
                viewDesc.gameObject.SetActive(isActive);
            }));

            leagueDetailCloseBtn.onClick.Clear();
            leagueDetailCloseBtn.onClick.Add(new EventDelegate(() =>
            {
                leagueDetailView.gameObject.SetActive(false);
                viewDesc.gameObject.SetActive(true);
            }));
        }

        /// <summary>
        /// Maps rank points to a league through GameDB. A result of NONE is advanced to the
        /// following league, so both the current and the next display always have data to look up.
        /// </summary>
        public void SetInfo(int rp)
        {
            League league = (League)GameDB.league.GetLeagueByPoint(rp);

            if (BlackSurvival.Model.League.NONE == league)
            {
                league = league.NextLeague();
            }

            LeagueData leagueData = GameDB.league.Find(league);

            League nextLeague = league.NextLeague();
            LeagueData nextLeagueData = GameDB.league.Find(nextLeague);

            leagueGrade.spriteName = league.GetIconName();
            leagueInnerGrade.spriteName = leagueData.LevelMarkSprite;
            // Above 2549 the label shows RP converted by GetPointFromServer, with the herbivore
            // check deciding the first argument. At 2549 or below it shows the raw value as XP;
            // for example, rp 1200 prints "XP : 1200".
            if (rp > 2549)
            {
                rpLable.text = string.Format("RP : {0}", GameDB.league.GetPointFromServer(!league.IsHerbivoreLeague(), rp));
            }
            else
            {
                rpLable.text = string.Format("XP : {0}", rp);
            }            
            leagueRange.text = leagueData.exp_range;
            goldBonus.text = string.Format("+{0}%", league.RewardGoldPercent());

            nextLeagueGrade.spriteName = nextLeague.GetIconName();
            nextLeagueInnerGrade.spriteName = nextLeagueData.LevelMarkSprite;

            nextGoldBonus.text = string.Format("+{0}%", nextLeague.RewardGoldPercent());

            // The detail panel starts closed after every refresh.
            leagueDetailView.gameObject.SetActive(false);
        }

        /// <summary>
        /// Placement view. Both league icons use the NONE icon and the grade marks are empty. The
        /// remaining count is 10 minus CarnivorousTenPlay, so 3 games played prints 7.
        /// </summary>
        public void HideInfo()
        {
            var league = BlackSurvival.Model.League.NONE;

            leagueGrade.spriteName = league.GetIconName();
            leagueInnerGrade.spriteName = string.Empty;
            leagueRange.text = LocalizationDB.StringFormat("배치중 ({0}판 남음)", 10 - Lobby.inst.lobby.CarnivorousTenPlay);
            goldBonus.text = string.Format("+ ?%");
            rpLable.text = LocalizationDB.Dynamic("배치중");

            nextLeagueGrade.spriteName = league.GetIconName();
            nextLeagueInnerGrade.spriteName = string.Empty;
            nextGoldBonus.text = string.Format("+ ?%");

            leagueDetailView.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Leaderboard tab. It shows the live top list for the current season and past-season honor
    /// lists chosen from a combo box, reusing a fixed pool of row objects inside a UIWrapContent.
    /// </summary>
    private class Top100 : LeagueTab
    {
        private ArchComboBox seasonBox;
        readonly Vector2 comboSize = new Vector2(339.4f, 70);
        private LeagueView view;
        private UIWrapContent wrapContent;
        private UIScrollView scrollView;
        private UIPanel panel;
        private List<GameObject> top100ItemList;
        private List<Ranking> rankingList;
        private List<Honor> honorList;
        private Ranking myRanking;
        private Top100Item myRankItem;
        /// <summary>
        /// Number of pooled row objects taken from the wrap content's children in Init.
        /// </summary>
        private const int top100ListCount = 6;
        private const int itemContentsGapsize = 100;
        /// <summary>
        /// The values below size and place the clipping panel. The current ranking uses rectHeight
        /// at RankPos, and past seasons use honorHeight at HonorPos with HonorOffset as the clip
        /// offset.
        /// </summary>
        private const float rectRankX = 1.92f;
        private const float rectWidth = 870;
        private const float rectHeight = 370;
        private const float honorHeight = 500;
        readonly Vector3 RankPos = new Vector3(0, -105);
        readonly Vector3 HonorPos = new Vector3(0, 32);
        readonly Vector2 HonorOffset = new Vector2(0, -71);

        public Top100 (LeagueView view)
        {
            this.view = view;
        }
        
        public void Init()
        {
            seasonBox = GameUtil.Bind<ArchComboBox>(view.top100.transform, "ComboBox");
            wrapContent = GameUtil.Bind<UIWrapContent>(view.top100.transform, "ListScroll/WrapContent");
            scrollView = GameUtil.Bind<UIScrollView>(view.top100.transform, "ListScroll");
            panel = GameUtil.Bind<UIPanel>(view.top100.transform, "ListScroll");
            myRankItem = GameUtil.Bind<Top100Item>(view.top100.transform, "MyRank");
            top100ItemList = new List<GameObject>();
            for (int i = 0; i < top100ListCount; i++)
            {
                // The wrap content must have at least top100ListCount children, because GetChild
                // is called for indices 0 to 5.
                GameObject item = wrapContent.transform.GetChild(i).gameObject;
                top100ItemList.Add(item);
            }
        }

        public void RequestData(Action<bool> responsedCallback)
        {
            // Shows the loading overlay until the reply arrives. Both the error path and the
            // success path turn it off before anything else happens.
            var request = RankingApi.topRankings();
            MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOn();

            RequestDelegate.request<RankingApi.RankingResult>(request, (err, res) =>
            {
                MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOff();
                if (null != err)
                {
                    ArchLogger.Error(err.message);
                    responsedCallback(false);
                    return;
                }

                // SortRank rewrites the rank field on the received list itself. SortMyRank then
                // copies the rank of a list entry with equal points onto the user's own entry.
                this.rankingList = SortRank(res.rankings);
                this.myRanking = SortMyRank(res.rankings, res.myRanking);
                responsedCallback(true);
            });
        }

        /// <summary>
        /// Configures the wrap content for the current rankingList. Row realIndex values run from 0
        /// down to -(Count-1), so Mathf.Abs turns them back into list indices; with 100 entries,
        /// minIndex is -99 and realIndex -37 shows entry 37.
        /// </summary>
        private void SetWrapContents()
        {
            if (!IsExistRankingList())
                return;

            // Whether rows render as current ranking or as honor rows depends on the
            // selectedSeason field, not on which request filled the list.
            bool isCurrentRanking = (selectedSeason == currentSeason) ? true : false;
            wrapContent.itemSize = itemContentsGapsize;
            wrapContent.minIndex = -rankingList.Count + 1;
            wrapContent.maxIndex = 0;
            wrapContent.onInitializeItem = (go, wrapIndex, realIndex) =>
            {
                int index = Mathf.Abs(realIndex);
                if(index >= rankingList.Count)
                    return;

                SetItemList(go, index, isCurrentRanking);

            };

            // Fills the first pooled rows directly, so the visible rows are correct before any
            // scrolling calls onInitializeItem.
            SetBaseItem(rankingList.Count);

            if (isCurrentRanking)
            {
                panel.SetRect(0, rectRankX, rectWidth, rectHeight);
                panel.transform.localPosition = RankPos;
                panel.clipOffset = Vector2.zero;
            }
            else
            {
                panel.SetRect(0, rectRankX, rectWidth, honorHeight);
                panel.transform.localPosition = HonorPos;
                panel.clipOffset = HonorOffset;
            }

            // Forces the wrap content to lay out and initialize its items right away with the new
            // indices.
            wrapContent.SortBasedOnScrollMovement();
        }

        /// <summary>
        /// Besides answering, this hides all rows and clears the list when the list is empty, so an
        /// empty result also clears the screen.
        /// </summary>
        private bool IsExistRankingList()
        {
            if (null == rankingList || rankingList.Count <= 0)
            {
                Reset();
                return false;
            }

            return true;
        }

        private void SetItemList(GameObject go, int index, bool isCurrentRanking)
        {
            go.GetComponent<Top100Item>().SetLeagueTop100Info(rankingList[index], isCurrentRanking);
        }

        /// <summary>
        /// Shows as many pooled rows as there are entries, up to six, and hides the rest; with 3
        /// entries, rows 0 to 2 are filled and rows 3 to 5 are hidden.
        /// </summary>
        private void SetBaseItem(int listCount)
        {
            if (0 < listCount)
            {
                bool isCurrentRanking = (selectedSeason == currentSeason) ? true : false;
                for (int i = 0; i < top100ListCount; i++)
                {
                    if (i < listCount)
                    {
                        top100ItemList[i].SetActive(true);
                        SetItemList(top100ItemList[i], i, isCurrentRanking);
                    }
                    else
                    {
                        top100ItemList[i].SetActive(false);
                    }
                }
            }
            else
            {
                for (int i = 0; i < top100ListCount; i++)
                {
                    top100ItemList[i].SetActive(false);
                }
            }
        }

        /// <summary>
        /// Draws the cached data first. InitSeasonBox then selects the current season, which
        /// requests the live ranking again and redraws when it returns.
        /// </summary>
        public void OnShow()
        {
            view.top100.gameObject.SetActive(true);

            myRankItem.SetMyRankInfo(myRanking);
            SetWrapContents();
            InitSeasonBox();
        }

        public void OnHide()
        {

        }

        public void Release()
        {

        }

        /// <summary>
        /// Hides every pooled row and empties rankingList in place.
        /// </summary>
        private void Reset()
        {
            foreach (var top100Item in top100ItemList)
            {
                top100Item.SetActive(false);
            }
            rankingList.Clear();
        }

        private int selectedSeason;
        const int currentSeason = 5;
        /// <summary>
        /// Rebuilds the combo items on each show. Each item's callback passes a season number to
        /// HonorList, and the current-season entry is selected at the end.
        /// </summary>
        private void InitSeasonBox()
        {
            seasonBox.Init();
            seasonBox.SetSize(comboSize);
            seasonBox.SetMaxRow(5);
            seasonBox.SetFontSize(24);

            seasonBox.tool.AddItem(LocalizationDB.Dynamic("시즌5"),() => HonorList(currentSeason));
            seasonBox.tool.AddItem(LocalizationDB.Dynamic("시즌4"), () => HonorList(4));
            seasonBox.tool.AddItem(LocalizationDB.Dynamic("시즌3"), () => HonorList(3));
            seasonBox.tool.AddItem(LocalizationDB.Dynamic("시즌2.5"), () => HonorList(25));
            seasonBox.tool.AddItem(LocalizationDB.Dynamic("시즌2"), () => HonorList(2));
            seasonBox.tool.AddItem(LocalizationDB.Dynamic("시즌1"), () => HonorList(1));
            seasonBox.tool.AddItem(LocalizationDB.Dynamic("베타"), () => HonorList(0));

            seasonBox.tool.UpdateSelection(LocalizationDB.Dynamic("시즌5"));
            HonorList(currentSeason);
        }

        /// <summary>
        /// Routes a season choice. The current season reloads the live ranking, any other positive
        /// value loads that season's honor list, and zero or below loads the beta list from
        /// localization text. The user's own row is visible only for the current season.
        /// </summary>
        private void HonorList(int season)
        {
            bool isCurrentSeason = (season == currentSeason) ? true : false;
            selectedSeason = season;
            myRankItem.gameObject.SetActive(isCurrentSeason);
            panel.clipOffset = Vector2.zero;
            if(isCurrentSeason)
            {
                RequestCurrentRank();
            }
            else
            {
                if(0 < season) RequestHonorList(season);
                else GetBetaRank();
            }
        }

        /// <summary>
        /// Builds up to 100 entries from localization text in the form nickname_points. The first
        /// entry with fewer than two parts logs an error and stops, leaving the list partly filled
        /// and not drawn. Convert.ToInt32 throws if the points part is not numeric.
        /// </summary>
        private void GetBetaRank()
        {
            Reset();
            for(int i = 1; i < 101; ++i)
            {
                string[] strSplit = LocalizationControl.GetTextData(eTextPath_01.Hall_Of_Fame, eTextPath_02.Nick_Point, i.ToString()).Split('_');
                Ranking rank = new Ranking();
                if (strSplit.Length < 2)
                {
                    ArchLogger.Error("[LeagueView.Top100.GetBetaRank] GetTextData is not found");
                    return;
                }
                rank.nickname = strSplit[0];
                rank.rankPoint = Convert.ToInt32(strSplit[1]);
                rank.rank = i;
                rankingList.Add(rank);
            }
            // Ranks are recomputed from list order, so the i assigned above is replaced whenever
            // adjacent points are equal.
            rankingList = SortRank(rankingList);
            SetWrapContents();
        }

        /// <summary>
        /// Same request as RequestData, but it redraws directly and has no caller to notify, so an
        /// error only logs.
        /// </summary>
        private void RequestCurrentRank()
        {
            var request = RankingApi.topRankings();
            MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOn();

            RequestDelegate.request<RankingApi.RankingResult>(request, (err, res) =>
            {
                MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOff();
                if (null != err)
                {
                    ArchLogger.Error(err.message);
                    return;
                }
                this.rankingList = SortRank(res.rankings);
                this.myRanking = SortMyRank(res.rankings, res.myRanking);
                SetWrapContents();
            });
        }

        /// <summary>
        /// Converts the season's honor records into Ranking objects and redraws them.
        /// </summary>
        public void RequestHonorList(int season)
        {
            var request = UserApi.honorInLastSeason(season);
            MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOn();
            
            RequestDelegate.request<UserApi.HonorResult>(request, (err, res) =>
            {
                MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOff();
                // Reset runs before the error and empty checks, so a failed or empty reply leaves
                // the board hidden rather than showing the previous season.
                Reset();
                if (null != err)
                {
                    ArchLogger.Error(err.message);
                    return;
                }

                if (null == res.honor)
                {
                    return;
                }

                if (0 >= res.honor.Count)
                {
                    return;
                }

                for (int i = 0; i < res.honor.Count; i++)
                {
                    Ranking temRank = new Ranking();
                    temRank.nickname = res.honor[i].nickname;
                    temRank.rankPoint = res.honor[i].rankPoint;
                    temRank.rank = res.honor[i].rank;
                    rankingList.Add(temRank);
                }

                rankingList = SortRank(rankingList);
                SetWrapContents();
            });
        }

        /// <summary>
        /// Does not reorder; it numbers entries by position and gives an entry the same rank as the
        /// one before it when their points match. For points 300, 300, 250 the ranks become 1, 1,
        /// 3. The input list is modified and returned.
        /// </summary>
        private List<Ranking> SortRank(List<Ranking> list)
        {
            List<Ranking> sortRankingList = list;
            int tempRankPoint = 0;
            int tempRank = 0;

            for (int i = 0; i < sortRankingList.Count; i++)
            {
                int tempIndex = i + 1;
                if (0 < i && tempRankPoint == sortRankingList[i].rankPoint)
                {
                    tempIndex = tempRank;
                }
                sortRankingList[i].rank = tempIndex;
                tempRankPoint = sortRankingList[i].rankPoint;
                tempRank = tempIndex;
            }

            return sortRankingList;
        }

        /// <summary>
        /// Matches by point value alone, so the first list entry with the same points supplies the
        /// rank. If no entry matches, or the cached list is empty, myRanking is returned with its
        /// rank unchanged.
        /// </summary>
        private Ranking SortMyRank(List<Ranking> rankingList, Ranking myRanking)
        {
            if (!IsExistRankingList())
                return myRanking;

            Ranking rank = rankingList.Find(x => x.rankPoint == myRanking.rankPoint);
            if (null != rank)
            {
                Ranking temRanking = myRanking;
                temRanking.rank = rank.rank;
                return temRanking;
            }

            return myRanking;
        }
    }

    /// <summary>
    /// Shows the user's overall battle statistics and one instantiated row per character that has
    /// ranked games.
    /// </summary>
    private class TotalRecord : LeagueTab
    {
        private LeagueView view;

        private UIScrollView scrollView;

        private UIGrid gridCharacterRecord;

        private UILabel lbTotalGameCount;
        private UILabel lbWinCount;
        private UILabel lbKillCount;
        private UILabel lbBestTier;
        private UISprite bestLeagueIcon;
        private UISprite bestLeagueGrade;

        private float winPercent;
        private float highRankPercent;
        private float heackingPercent;
        private float killPercent;
        private float killDeathPercent;

        /// <summary>
        /// Holds every instantiated character row so that Reset can destroy them.
        /// </summary>
        private List<GameObject> listItem;
        private List<Character> characterList;
        private UILabel denyLabel;

        private BattleRecord record;
        public TotalRecord(LeagueView view)
        {
            this.view = view;
            listItem = new List<GameObject>();
        }

        public void Init()
        {
            denyLabel = GameUtil.Bind<UILabel>(view.totalRecord, "DenyLabel");
            lbTotalGameCount = GameUtil.Bind<UILabel>(view.totalRecord, "RecordPanel/Table/MyRecord/Body/Contents/totalGameCount");
            lbWinCount = GameUtil.Bind<UILabel>(view.totalRecord, "RecordPanel/Table/MyRecord/Body/Contents/winCount");
            lbKillCount = GameUtil.Bind<UILabel>(view.totalRecord, "RecordPanel/Table/MyRecord/Body/Contents/killCount");
            lbBestTier = GameUtil.Bind<UILabel>(view.totalRecord, "RecordPanel/Table/MyRecord/Body/Contents/bestTier/label");
            bestLeagueIcon = GameUtil.Bind<UISprite>(view.totalRecord, "RecordPanel/Table/MyRecord/Body/Contents/bestTier/icon");
            bestLeagueGrade = GameUtil.Bind<UISprite>(view.totalRecord, "RecordPanel/Table/MyRecord/Body/Contents/bestTier/icon/grade");

            gridCharacterRecord = GameUtil.Bind<UIGrid>(view.totalRecord, "RecordPanel/Table/CharacterRecord/Grid");

            scrollView = GameUtil.Bind<UIScrollView>(view.totalRecord, "RecordPanel");

        }

        public void RequestData(Action<bool> responsedCallback)
        {
            MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOn();

            // Unlike the other tabs, this request casts userNum to int.
            HttpRequest request = UserApi.record((int)Lobby.inst.user.PlayUser.userNum);
            RequestDelegate.request<UserApi.RecordResult>(request, (err, res) =>
            {
                MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOff();
                if (null != err)
                {
                    ArchLogger.Error(err.message);
                    responsedCallback(false);
                    return;
                }

                // The character list and battle record are cached for OnShow. On error the
                // previous values are kept.
                characterList = (List<Character>) res.characters;
                record = res.battleRecord;
                responsedCallback(true);

            });
        }


        public void OnShow()
        {
            view.totalRecord.gameObject.SetActive(true);

            // Herbivore-league users and users still in placement see only the deny label; the
            // statistics are not built for them.
            if (Lobby.inst.user.IsHerbivoreLeague || Lobby.inst.lobby.IsAssigningLeague)
            {
                denyLabel.gameObject.SetActive(true);
                scrollView.gameObject.SetActive(false);
            }
            else
            {
                denyLabel.gameObject.SetActive(false);
                scrollView.gameObject.SetActive(true);
                scrollView.ResetPosition();
                RenderCharacterRecord();
                SetTotalRecord(record);
            }
        }

        /// <summary>
        /// Destroying the rows on hide is what stops the next OnShow from adding a second copy of
        /// every character row.
        /// </summary>
        public void OnHide()
        {
            Reset();
        }

        public void Release()
        {
            
        }

        /// <summary>
        /// Creates a row only for characters with at least one ranked game, then repositions the
        /// grid to lay them out.
        /// </summary>
        private void RenderCharacterRecord()
        {
            for (int i = 0; i < characterList.Count; i++)
            {
                if (characterList[i].rankPlayCount > 0)
                {
                    SetCharacterRecordItem(characterList[i], gridCharacterRecord.transform);
                }
            }

            gridCharacterRecord.Reposition();
        }

        private void SetCharacterRecordItem(Character character, Transform parent)
        {
            var item = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("PoolPrefab/LobbyPrefab/CharacterRecordItem"));
            item.transform.SetParent(parent);
            item.transform.localScale = Vector3.one;
            item.transform.localPosition = Vector3.zero;

            item.GetComponent<CharacterRecordItem>().SetCharacterRecordItem(character);

            listItem.Add(item);
        }

        /// <summary>
        /// Each ratio stays 0 unless both of its operands are non-zero, which avoids dividing by
        /// zero. Win, top-rank and hacking ratios are percentages: 3 wins in 12 battles gives 25.
        /// </summary>
        private void SetTotalRecord(BattleRecord record)
        {
            winPercent = 0.0f;
            highRankPercent = 0.0f;
            heackingPercent = 0.0f;
            killPercent = 0.0f;
            killDeathPercent = 0.0f;

            if (0 != record.rankWin && 0 != record.totalBattle)
            {
                winPercent = ((float)record.rankWin / (float)record.totalBattle) * 100;
            }

            if (0 != record.highRankBattle && 0 != record.totalBattle)
            {
                highRankPercent = ((float)record.highRankBattle / (float)record.totalBattle) * 100;
            }

            if (0 != record.hackingSuccess && 0 != record.totalBattle)
            {
                heackingPercent = ((float)record.hackingSuccess / (float)record.totalBattle) * 100;
            }

            // Kills per game is a plain ratio, not a percentage: 30 kills in 12 battles gives 2.5.
            // Kill/death divides by deaths instead of battles.
            if (0 != record.characterKill && 0 != record.totalBattle)
            {
                killPercent = (float)record.characterKill / (float)record.totalBattle;
            }

            if (0 != record.characterKill && 0 != record.death)
            {
                killDeathPercent = (float)record.characterKill / (float)record.death;
            }

            lbTotalGameCount.text = LocalizationDB.StringFormat("{0}회 (상위권 {1:F0}%, 평균 {2:F2}위)", record.totalBattle, highRankPercent, record.averageRank);
            lbWinCount.text = LocalizationDB.StringFormat("우승 {0}회({1:F0}%)   해킹 {2:F0}회({3:F0}%)", record.rankWin, winPercent, record.hackingSuccess, heackingPercent);
            lbKillCount.text = LocalizationDB.StringFormat("{0}회 (Kill/Game = {1:F2}, Kill/Death = {2:F2})", record.characterKill, killPercent, killDeathPercent);

            // Best tier has three sources. During placement it shows the placement text and the
            // NONE icon. With a positive best league point it shows the league mapped from that
            // point. Otherwise it falls back to the user's current league.
            if(Lobby.inst.lobby.IsAssigningLeague)
            {               
                lbBestTier.text = LocalizationDB.StringFormat("배치중 ({0}판 남음)", 10 - Lobby.inst.lobby.CarnivorousTenPlay);
                bestLeagueIcon.spriteName = BlackSurvival.Model.League.NONE.GetIconName();
                bestLeagueGrade.spriteName = string.Empty;
            }
            else if (0 < record.bestLeaguePoint)
            {
                int bstLeague = GameDB.league.GetLeagueByPoint(record.bestLeaguePoint);

                lbBestTier.text = ((BlackSurvival.Model.League)bstLeague).GetLocalizationName();
                bestLeagueIcon.spriteName = ((BlackSurvival.Model.League)bstLeague).GetIconName();
                bestLeagueGrade.spriteName = GameDB.league.GetLevelMarkSprite((BlackSurvival.Model.League)bstLeague);

            }
            else
            {
                lbBestTier.text = Lobby.inst.user.PlayUser.league.GetLocalizationName();
                bestLeagueIcon.spriteName = Lobby.inst.user.PlayUser.league.GetIconName();
                bestLeagueGrade.spriteName = GameDB.league.Find(Lobby.inst.user.PlayUser.league).LevelMarkSprite;
            }
        }

        /// <summary>
        /// Destroys every row created by SetCharacterRecordItem and empties the tracking list.
        /// </summary>
        private void Reset()
        {
            if (null != listItem)
            {
                for (int i = 0; i < listItem.Count; ++i)
                {
                    UnityEngine.Object.Destroy(listItem[i]);

                }
                listItem.Clear();
            }
        }

    }


    private Transform recentRecord;
    private Transform totalRecord;
    private Transform top100;

    /// <summary>
    /// Tabs keyed by the same strings as the panels and the tab buttons' optionText, which is how a
    /// button press finds its tab.
    /// </summary>
    private Dictionary<string, LeagueTab> leagueTab = new Dictionary<string, LeagueTab>();
    private List<ArchTabButton> tabButtonList = new List<ArchTabButton>();

    protected void Awake()
    {
        leagueTab.Add(RECENT_RECORD, new RecentRecord(this));
        leagueTab.Add(TOTAL_RECORD, new TotalRecord(this));
        leagueTab.Add(TOP100, new Top100(this));

        // The true argument includes inactive buttons, so tabs hidden at Awake are still wired.
        tabButtonList.AddRange(GameUtil.Bind<Transform>(transform, "Tab").GetComponentsInChildren<ArchTabButton>(true));

        using(var tabButtonEnumer = tabButtonList.GetEnumerator())
        {
            while (tabButtonEnumer.MoveNext())
            {
                // tabButton is declared inside the loop, so each lambda captures its own button
                // rather than the last one.
                var tabButton = tabButtonEnumer.Current;
                tabButton.onSelect.Clear();
                tabButton.onSelect.Add(new EventDelegate(() =>
                {
                    this.OnToggle(tabButton.GetComponent<ButtonProperty>());
                }));

                tabButton.onDeselect.Clear();
                tabButton.onDeselect.Add(new EventDelegate(() =>
                {
                    this.OnToggleOff(tabButton.GetComponent<ButtonProperty>());
                }));
            } 
        }
    }

    void OnEnable()
    {
        Init();
    }

    /// <summary>
    /// Panels are bound only while their fields are null. Every tab's Init then runs on each
    /// enable, and the tabs depend on these fields being set first.
    /// </summary>
    protected void Init()
    {
        if (null == recentRecord)
        {
            recentRecord = GameUtil.Bind<Transform>(transform, RECENT_RECORD);
        }

        if (null == totalRecord)
        {
            totalRecord = GameUtil.Bind<Transform>(transform, TOTAL_RECORD);
        }

        if (null == top100)
        {
            top100 = GameUtil.Bind<Transform>(transform, TOP100);
        }

        foreach (var tab in leagueTab.Values)
        {
            tab.Init();
        }
    }

    /// <summary>
    /// The three tab requests are started together, and the caller's callback is given to Excute.
    /// </summary>
    public override void RequestData(Action<bool> responsedCallback)
    {

        ArchAsync.Parallel(
            (cb) =>
            {
                leagueTab[RECENT_RECORD].RequestData(cb);
            },
            (cb) =>
            {
                leagueTab[TOTAL_RECORD].RequestData(cb);
            },
            (cb) =>
            {
                leagueTab[TOP100].RequestData(cb);
            }).Excute(responsedCallback);

    }

    /// <summary>
    /// All panels are hidden first, then the button whose optionText is RECENT_RECORD is pressed so
    /// the recent-record tab opens by default.
    /// </summary>
    protected override void OnOpen()
    {
        ResetView();

        foreach (var tabButton in tabButtonList)
        {
            if (RECENT_RECORD == tabButton.GetComponent<ButtonProperty>().optionText)
            {
                tabButton.PushButton();
            }
        }
    }

    private void ResetView()
    {
        recentRecord.gameObject.SetActive(false);
        totalRecord.gameObject.SetActive(false);
        top100.gameObject.SetActive(false);
    }

    /// <summary>
    /// Every tab's Release runs, and all panels are hidden.
    /// </summary>
    protected override void OnClose()
    {
        foreach (var tab in leagueTab.Values)
        {
            tab.Release();
        }

        ResetView();
    }

    /// <summary>
    /// Buttons with an optionText that matches no tab are ignored. For a known tab, all panels are
    /// hidden before that tab's OnShow, so only one panel is active at a time.
    /// </summary>
    public void OnToggle(ButtonProperty buttonProperty)
    {
        if (leagueTab.ContainsKey(buttonProperty.optionText))
        {
            ResetView();
            leagueTab[buttonProperty.optionText].OnShow();
        }
    }

    /// <summary>
    /// Only the deselected tab's OnHide runs; panels are hidden by the next OnToggle or on close.
    /// </summary>
    public void OnToggleOff(ButtonProperty buttonProperty)
    {
        if (leagueTab.ContainsKey(buttonProperty.optionText))
        {
            leagueTab[buttonProperty.optionText].OnHide();
        }
    }


}
