/*
 * A lobby panel for a match waiting room. It keeps the joined users in joinUserList, where entry i
 * is shown on card arrJoinedUser[i], for at most 10 users. It moves the room through the
 * Wait_Room_Status states with the Status setter. Layout and behaviour differ between three kinds
 * of mode: queue-match modes, modes that need a room key, and all other modes. Init must run
 * first, because it binds every UI reference. Setting Status to COUNT_DOWN spends ready items and
 * starts a one-second countdown coroutine. When that countdown reaches zero, Status becomes START,
 * the waiting time is logged and the game or observer scene loads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Scenario;
using BlackSurvival.Model;

public class LobbyWaitingRoom : Lobby_Panel<LobbyWaitingRoom> {

    /// <summary>
    /// Backing field for Status. Assign through Status instead, because the setter's side effects
    /// (timers, popups, scene loading) only run there.
    /// </summary>
    private Wait_Room_Status eWaitRoomType;

    // 조인한 유저 리스트 관련
    private JoinedUser[] arrJoinedUser;
    private GameObject closeButton;
    private Transform joinedUserList;
    private UILabel waitRoomTypeDesc;

    /// <summary>
    /// Entry i is drawn on card arrJoinedUser[i]. InitUserList stores the caller's list object here
    /// as-is, so later changes the caller makes to that list show up here too.
    /// </summary>
    public List<Character> joinUserList;
    /// <summary>
    /// Matches the ten cards MatchingCard_1 to MatchingCard_10 that Init looks up. IsFull and every
    /// card loop use it as the upper bound.
    /// </summary>
    const byte maxJoinedUserCount = 10;

    // Tip
    GameObject tip;

    // 히든 방 경우
    GameObject hiddenMode;
    GameObject hiddenOwnerButton; // 방장만
    UISprite spriteStartButton;
    UISprite spriteInviteButton;
    GameObject inviteButton;
    UISprite spriteAIButton;
    GameObject hiddenTitle;
    UILabel labelHiddenTitle;
    UILabel labelHiddenCode;
    UILabel chattingMsg;

    // 관전자
    GameObject observer;
    /// <summary>
    /// SetObserver stores this value, and UpdateObserverUI reads it when the panel is enabled.
    /// ShowObserver compares it with the local user number to decide ownership.
    /// </summary>
    long observerUserNum;
    string observerNickName = string.Empty;
    UILabel labelObserverNick;

    // Timer
    private const float CHECK_TIME_UNIT = 1.0f;

    // Status
    bool isObserverMode;
    /// <summary>
    /// Set together with isOwner by ActiveOwner. At START, it must be true along with
    /// isObserverMode for the Observer scene to load instead of the Ingame scene.
    /// </summary>
    bool isObserverPlayer;
    bool isChatRestricted;
    bool isOwner;


    /// <summary>
    /// Both sound methods share lastSoundTime. Any join or stamp sound requested within 0.05 s of
    /// the last one played is dropped, not queued.
    /// </summary>
    const float soundInterval = 0.05f;
    float lastSoundTime = 0f;

    // AI button
    BoxCollider2D colliderAIButton;

    // 평균 리그
    GameObject avgLeagueObj;
    UILabel labelAvgLeague;

    /// <summary>
    /// Null until a waiting period starts. The START case logs a waiting time only when this was
    /// set, then resets both timestamps to null.
    /// </summary>
    private DateTime? WaitStartTime = null;
    private DateTime? WaitEndTime = null;
    private TimeSpan waitingTime;

    [HideInInspector]
    public bool isClickedStart = false;


    //게임 시작 Delay countdown second
    public int curCountDownSecond = 10;
    /// <summary>
    /// Starting length of the countdown in seconds: 10 for queue-match modes and 3 otherwise.
    /// CountDownStart subtracts its offset from this value.
    /// </summary>
    int countDownMaxCount
    {
        get
        {
            if (Lobby.inst.lobby.PlayMode.IsQueueMatch())
                return 10;
            else
                return 3;
        }
    }

    #region Override
    /// <summary>
    /// Looks up child objects by fixed paths. If a path is missing, Find returns null and the
    /// .gameObject access that follows throws. Every other method depends on the references bound
    /// here. Each call allocates a new card array.
    /// </summary>
    public void Init() {
        SetOption(Options.Closable);

        arrJoinedUser = new JoinedUser[maxJoinedUserCount];
        if(joinUserList == null)
        {
            joinUserList = new List<Character>();
        }

        joinedUserList = transform.Find("JoinedUserList");

        // Card names are 1-based, so index 0 binds MatchingCard_1 and index 9 binds
        // MatchingCard_10.
        for (int i = 0; i < arrJoinedUser.Length; i++)
        {
            arrJoinedUser[i] = joinedUserList.Find("MatchingCard_" + (i + 1).ToString()).GetComponent<JoinedUser>();
            arrJoinedUser[i].Init();
        }
        closeButton = transform.Find("Close").gameObject;
        waitRoomTypeDesc = GameUtil.Bind<UILabel>(transform, "WaitRoomTypeDesc");

        tip = transform.Find("Tip").gameObject;

        hiddenMode = transform.Find("Hidden").gameObject;
        hiddenOwnerButton = transform.Find("Hidden/Button").gameObject;
        hiddenTitle = transform.Find("Hidden/Title/").gameObject;
        labelHiddenTitle = GameUtil.Bind<UILabel>(transform, "Hidden/Title/Desc");
        labelHiddenCode = GameUtil.Bind<UILabel>(transform, "Hidden/Title/Code");
        inviteButton = transform.Find("Hidden/Button/Invite").gameObject;
        spriteInviteButton = GameUtil.Bind<UISprite>(transform, "Hidden/Button/Invite");
        spriteStartButton = GameUtil.Bind<UISprite>(transform, "Hidden/Button/Start");
        spriteAIButton = GameUtil.Bind<UISprite>(transform, "Hidden/Button/AI");
        colliderAIButton = GameUtil.Bind<BoxCollider2D>(transform, "Hidden/Button/AI");
        chattingMsg = GameUtil.Bind<UILabel>(transform, "Hidden/Chat/Button/Line/Label");

        observer = transform.Find("Room_Observer").gameObject;
        labelObserverNick = GameUtil.Bind<UILabel>(observer.transform, "Nickname");

        avgLeagueObj = transform.Find("AvgLeague").gameObject;
        labelAvgLeague = GameUtil.Bind<UILabel>(avgLeagueObj.transform, "Label");
    }

    public Wait_Room_Status Status {
        get {
            return eWaitRoomType;
        }
        set {
            eWaitRoomType = value;
            // Only WAIT, EXIT_BAN, COUNT_DOWN and START have side effects. Any other value is just
            // stored.
            switch (eWaitRoomType) {
                case Wait_Room_Status.WAIT:
                    // 빠른 대전이 아닌 경우만 사용한다.
                    if (!Lobby.inst.lobby.PlayMode.IsQueueMatch()) {
                        WaitStartTime = DateTime.Now;
                        SetAvgLeague(League.NONE);
                    }
                    break;
                // IsPossibleLeft returns false from EXIT_BAN onward, so the Close button can no
                // longer leave the room.
                case Wait_Room_Status.EXIT_BAN:
                    if (!Lobby.inst.lobby.PlayMode.IsQueueMatch()) // 비공개
                        SetWaitRoomDescText(LocalizationDB.Dynamic("곧 게임이 시작됩니다. 조금만 기다려주세요"));
                    break;
                // COUNT_DOWN closes any open popup and hides the title and Close button before
                // ready items are consumed.
                case Wait_Room_Status.COUNT_DOWN:
                    if (PopUpControl.inst.IsOpen())
                        PopUpControl.inst.ClosePopUp();

                    SetHiddenTitle(false);
                    SetCloseBtnStatus(false);

                    // 게임 시작 시 안전 소모
                    CnsumeReadyItem();

                    // Queue modes reveal the user cards one by one first, and RankUserAppearEffect
                    // then calls CountDownStart(2), which gives 10 - 2 = 8 seconds. Other modes
                    // count down at once from 3.
                    if (Lobby.inst.lobby.PlayMode.IsQueueMatch()) {
                        Lobby_Panel<Lobby_WaitingBonus>.Instance.StopTimer();

                        // 랭크 유저 리스트
                        joinedUserList.localPosition = Vector2.zero;
                        joinedUserList.gameObject.SetActive(true);
                        tip.SetActive(true);
                        // Passing 0 clears the owner mark on every filled card unless a user's
                        // userNum is 0.
                        EnableOwnerMark(0);
                        StartShowRankWaitRoom();
                    } else {
                        // 비공개
                        hiddenTitle.SetActive(false);
                        CountDownStart(0);

                    }
                    break;
                // Reached from CountDown when the counter falls below 1.
                case Wait_Room_Status.START:
                    // 매칭 종료
                    SetCloseBtnStatus(false);

                    WaitEndTime = DateTime.Now;
                    if ((WaitStartTime != null) && (WaitEndTime != null)) {
                        // The cast to long drops the fraction, so a wait of 95.7 s is logged as
                        // 95.
                        waitingTime = WaitEndTime.Value - WaitStartTime.Value;
                        Singleton<EventLogger>.inst.LogWaitingTime((long)waitingTime.TotalSeconds, Lobby.inst.user.PlayUser.league, Lobby.inst.lobby.PlayMode);
                        WaitStartTime = null;
                        WaitEndTime = null;
                    }

                    // GameScene 이동
                    SetWaitRoomDescText(LocalizationDB.Dynamic("게임이 시작됩니다"));

                    GlobalData.ModeStatus = GameMode.PLAYING;

                    if (PopUpControl.inst.IsOpen())
                        PopUpControl.inst.ClosePopUp();

                    // Stops the countdown chain and any pending close-button coroutine started by
                    // this panel before the scene changes.
                    StopAllCoroutines();

                    // 관전자 모드인 경우
                    if (isObserverMode && isObserverPlayer) {
                        GlobalData.LoadScene(SceneName.Observer);
                    } else {
                        GlobalData.LoadScene(SceneName.Ingame);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Only stored here. OnClickChatButton passes the value to the chat panel after opening it.
    /// </summary>
    public void SetChatRestricted(bool isChatBlock) => isChatRestricted = isChatBlock;
    public bool GetChatRestricted() => isChatRestricted;

    /// <summary>
    /// Only stores the values. The UI reflects them the next time OnEnable runs UpdateObserverUI,
    /// so call this before the panel is enabled.
    /// </summary>
    public void SetObserver(bool isObserver, string observerNickName = "", long observerUserNum = 0) {
        isObserverMode = isObserver;
        this.observerUserNum = observerUserNum;
        this.observerNickName = observerNickName;
    }

    /// <summary>
    /// ShowObserver sets isObserverPlayer through ActiveOwner. It must run before SetHiddenTopDesc,
    /// because that method picks its chat message from the flag.
    /// </summary>
    void UpdateObserverUI() {
        SetInviteAIButton(!isObserverMode);
        if (isObserverMode) {
            ShowObserver(observerNickName, observerUserNum);
        }
        SetHiddenTopDesc(isObserverMode);
        observer.SetActive(isObserverMode);
    }

    /// <summary>
    /// Returns the nicknames in list order, so index i matches card i.
    /// </summary>
    string[] GetJoinUserNickNames() {
        string[] result = new string[joinUserList.Count];
        for (int i = 0; i < joinUserList.Count; ++i)                 
            result[i] = joinUserList[i].userNickname;
        return result;
    }

    public void SetCloseBtnStatus(bool activeOn) {
        closeButton.SetActive(activeOn);
    }

    public void SetWaitRoomDescText(string desc) {
        if (waitRoomTypeDesc == null) {
            return;
        }
        waitRoomTypeDesc.text = desc;
    }

    /// <summary>
    /// Shows the label only when the enum's numeric value is greater than 0. Any other value hides
    /// the whole average-league object.
    /// </summary>
    public void SetAvgLeague(League league) {
        if (league > 0) {
            avgLeagueObj.SetActive(true);
            ArchLogger.Error(league.GetLocalizationName());
            labelAvgLeague.text = league.GetLocalizationName();
        } else {
            avgLeagueObj.SetActive(false);
        }
    }

    public void SetPanelAlpha(float alpha) =>  gameObject.GetComponent<UIPanel>().alpha = alpha;

    #endregion

    #region Event   
    /// <summary>
    /// The Close button starts hidden. The coroutine below may show it two seconds later.
    /// </summary>
    void OnEnable() {
        LobbyBackground.inst.SetBackround(LobbyBackground.BGType.CHARACTER_SELECT);

        DoorAnimationManager.inst.ChangeLabel(LocalizationDB.Dynamic("Game_Process/Intro/Intro4"));

        // 관전 UI 정리
        UpdateObserverUI();

        // AI 버튼
        UpdateButtonAI();

        // UI 클리어
        RefreshUI_Status();

        // Init Visible CloseButton Off
        SetCloseBtnStatus(false);
        SetHiddenTitle(true);

        StartCoroutine(ActiveOnCloseBtnAfterConnectedSocket());
    }

    /// <summary>
    /// Checks IsPossibleLeft only after the 2-second wait. If Status reaches EXIT_BAN, COUNT_DOWN
    /// or START in the meantime, the button stays hidden.
    /// </summary>
    IEnumerator ActiveOnCloseBtnAfterConnectedSocket()
    {
        yield return new WaitForSeconds(2);
        if (IsPossibleLeft())
        {
            SetCloseBtnStatus(true);
        }
    }

    /// <summary>
    /// Clear empties the user list and hides all cards, so an enable that follows starts from an
    /// empty room.
    /// </summary>
    void OnDisable() {
        Clear();

        if (Lobby.inst.lobby.PlayMode.IsQueueMatch())
        {
            // 빠른 대전 대기화면. 매칭 대기시간 차면 울리던거 중단.
            SoundManager.Instance.GetFx().StopSoundHeartBeat();
        }
    }

    /// <summary>
    /// Resets isObserverMode, isOwner and isClickedStart. Fields such as Status, isObserverPlayer
    /// and isChatRestricted keep their values.
    /// </summary>
    void Clear() {
        // Clear
        isObserverMode = false;
        isOwner = false;
        isClickedStart = false;

        ClearUserList();
    }

    public void RefreshUI_Status() {
        // Three layouts. Queue modes hide the user list and show only the description text.
        // Room-key modes show the list and the private-room controls. Other modes show the list,
        // the description and the tip, with no owner marks.
        if (Lobby.inst.lobby.PlayMode.IsQueueMatch()) {
            // The queue wait clock starts here only when the matching panel reports it is not
            // already waiting.
            if (!Lobby_Panel<Lobby_WaitingMatch>.Instance.IsWaiting()) {
                WaitStartTime = DateTime.Now;
            }

            hiddenMode.SetActive(false);
            waitRoomTypeDesc.gameObject.SetActive(true);

            joinedUserList.gameObject.SetActive(false);
            tip.SetActive(false);
        } else if (Lobby.inst.lobby.PlayMode.IsNecessaryRoomKey()) {

            joinedUserList.gameObject.SetActive(true);
            hiddenMode.SetActive(true);
            waitRoomTypeDesc.gameObject.SetActive(false);

            tip.SetActive(false);

        } else {
            // 빠른 대전 리스트
            joinedUserList.localPosition = Vector2.zero;
            joinedUserList.gameObject.SetActive(true);
            hiddenMode.SetActive(false);
            waitRoomTypeDesc.gameObject.SetActive(true);
            tip.SetActive(true);

            // 방장 미사용
            ClearOwnerMark();
        }
    }

    /// <summary>
    /// True when the user's league is not a herbivore league and CarnivorousTenPlay is between 0
    /// and 9. For example, 4 gives true, while 10 or -1 gives false. While this is true, join
    /// sounds are not played.
    /// </summary>
    bool IsAssigningLeague() {
        if (!Lobby.inst.user.PlayUser.league.IsHerbivoreLeague() &&
            (0 <= Lobby.inst.lobby.CarnivorousTenPlay && Lobby.inst.lobby.CarnivorousTenPlay < 10)) {
            return true;
        }
        else {
            return false;
        }
    }

    void ClearOwnerMark() {
        for (int i = 0; i < maxJoinedUserCount; i++) {
            arrJoinedUser[i].SetOwner(false);
        }
    }

    /// <summary>
    /// Fills cards 0 to Count-1 and hides the rest. With 3 users and isjoin true, cards 0 to 2 are
    /// filled, card 2 plays the entry effect and cards 3 to 9 are hidden. Owner marks and the AI
    /// button are refreshed afterwards.
    /// </summary>
    public void CheckJoinUserListAndUIUpdate(bool isjoin=false) {
        for (int i = 0; i < maxJoinedUserCount; ++i) {
            if (i < joinUserList.Count) {
                SetJoinUserInfoAndActiveOn(arrJoinedUser[i], joinUserList[i]);

                //최근 입장한 유저에 대한 애니메이션 (입장한 유저인 경우에만 실행)
                if (isjoin && i == joinUserList.Count - 1) {
                    AppearLastJoinUserEffect(arrJoinedUser[i].transform);
                }
            }
            else {
                arrJoinedUser[i].gameObject.SetActive(false);
            }
        }

        CheckOwnerBtn();
        UpdateButtonAI();
    }

    /// <summary>
    /// The AI button is enabled only when the room has fewer than 10 users and the panel is not in
    /// observer mode.
    /// </summary>
    void UpdateButtonAI() {
        if (IsFull() || isObserverMode) {
            SetInviteAIButton(false);
        } else {
            SetInviteAIButton(true);
        }
    }

    /// <summary>
    /// Hides every card first so the coroutine can reveal the cards in order.
    /// </summary>
    public void StartShowRankWaitRoom() {
        // 처음에는 다 끄고 순차적으로 나오게 함
        if (arrJoinedUser != null) {
            for (byte i = 0; i < arrJoinedUser.Length; i++) {
                if (arrJoinedUser[i].gameObject.activeSelf) {
                    arrJoinedUser[i].gameObject.SetActive(false);
                }
            }
        }
        StartCoroutine(RankUserAppearEffect());
    }

    /// <summary>
    /// Waits one frame, then goes through all ten slots. Filled slots appear 0.2 s apart and empty
    /// slots are hidden 0.1 s apart. Six users take 6 × 0.2 + 4 × 0.1 = 1.6 s. Each pass also
    /// closes the other lobby panels and the main-menu containers.
    /// </summary>
    IEnumerator RankUserAppearEffect() {
        yield return null;

        if (SoundManager.Instance.GetFx().IsPlaying_BGM()) {
            SoundManager.Instance.GetFx().StopSoundBGM();
        }
        

        for (byte i = 0; i < maxJoinedUserCount; i++) {
            if (i < joinUserList.Count)
            {
                SetJoinUserInfoAndActiveOn(arrJoinedUser[i], joinUserList[i]);
                // PlaySound_JoinUserByLeague returns without sound in queue modes. When this
                // coroutine comes from the queue COUNT_DOWN path, only the stamp sound from the
                // entry effect can play.
                PlaySound_JoinUserByLeague(joinUserList[i].league);
                AppearLastJoinUserEffect(arrJoinedUser[i].transform);
                yield return new WaitForSeconds(0.2f);
            }
            else
            {
                arrJoinedUser[i].gameObject.SetActive(false);
                yield return new WaitForSeconds(0.1f);
            }

            if (Singleton<LobbyPanelManager>.inst != null)
                Singleton<LobbyPanelManager>.inst.closeAll(this);
            if (Lobby_Panel<Lobby_MainMenu>.inst != null)
                Lobby_Panel<Lobby_MainMenu>.inst.CloseContainers();
        }

        CountDownStart(2);
    }

    /// <summary>
    /// Caps the count at 10 and reads that many entries from joinUserList. Only the last filled
    /// slot gets the join sound and the scale effect. With a count of 0, the comparison is against
    /// -1 and no effect plays.
    /// </summary>
    public void InitUserListAtJoiRoom(byte _curJoinUserCountExcludeMe) {
        if (_curJoinUserCountExcludeMe > maxJoinedUserCount) _curJoinUserCountExcludeMe = maxJoinedUserCount;

        for (byte i = 0; i < maxJoinedUserCount; ++i) {
            if (i < _curJoinUserCountExcludeMe) {
                SetJoinUserInfoAndActiveOn(arrJoinedUser[i], joinUserList[i]);
                if (i == _curJoinUserCountExcludeMe - 1) {
                    // 방 참가한 유저에 대한 시그널
                    PlaySound_JoinUserByLeague(joinUserList[i].league);
                    AppearLastJoinUserEffect(arrJoinedUser[i].transform);
                }
            }
            else {
                arrJoinedUser[i].gameObject.SetActive(false);
            }
        }
    }

    public void UserJoin(Character joinUserChar) {
        // Duplicates are found with List.Contains, which uses Character's equality. A different
        // object for the same user is still added.
        if (!joinUserList.Contains(joinUserChar)) {
            joinUserList.Add(joinUserChar);
        }

        // UI 상태
        InitWaitRoomStatus();

        // In queue modes, the cards stay hidden until COUNT_DOWN reveals them. Only the
        // description text is updated here.
        if (Lobby.inst.lobby.PlayMode.IsQueueMatch())
            return; // 빠른 대전은 별도

        CheckJoinUserListAndUIUpdate(true);
    }

    public void DeleteLastLeftUser(Character leftUserChar) {
        // Removes every entry with the same userNum, not just one. If no entry matches, it only
        // logs a message.
        if (joinUserList.RemoveAll(x => x.userNum == leftUserChar.userNum) == 0) {
            Debug.Log("[Remove 실패] = " + leftUserChar.userNickname);
        }

        // UI 상태
        InitWaitRoomStatus();

        if (Lobby.inst.lobby.PlayMode.IsQueueMatch())
            return;

        CheckJoinUserListAndUIUpdate(false);
    }

    /// <summary>
    /// JoinUser UI 갱신 및 활성화
    /// </summary>
    /// <param name="joinedUser"></param>
    /// <param name="joinUserChar"></param>
    private void SetJoinUserInfoAndActiveOn(JoinedUser joinedUser, Character joinUserChar) {
        joinedUser.SetName(joinUserChar.userNickname);
        joinedUser.SetSelectCharImage(joinUserChar.activeCharacterSkinType, joinUserChar.activeLive2D);
        joinedUser.SetSkinName(joinUserChar.activeCharacterSkinType);
        joinedUser.SetSeasonReward(joinUserChar.leagueBorder);
        joinedUser.SetPotentialIcon(joinUserChar.potentialSkillId);
        joinedUser.gameObject.SetActive(true);
    }

    // 방에 새로 참가한적 있는 유저에 대하여 처리하는 우아한 함수들

    // 최근 입장한 유저 강조하며 나오는 이펙트
    void AppearLastJoinUserEffect(Transform transLastJoinUser) {
        // 시작 시 스케일 조정
        transLastJoinUser.localScale = new Vector2(2, 2);
        // The card starts at double size and shrinks to normal over 0.35 s. The stamp sound plays
        // at the end, unless the 0.05 s throttle drops it.
        transLastJoinUser.DOScale(1, 0.35f).OnComplete(() => PlaySound_JoinUser_Stemp());
    }


    
    /// <summary>
    /// ClearUserList first empties the list currently held. If the caller passes that same list
    /// object back in, it is emptied before being adopted. The caller's list object is kept, and
    /// null becomes an empty list.
    /// </summary>
    public void InitUserList(List<Character> joinUserList) {
        ClearUserList();
        if (this.joinUserList == null) this.joinUserList = new List<Character>();
        if (this.joinUserList.Count > 0) {
            this.joinUserList.Clear();

        }
        this.joinUserList = joinUserList;

        if (this.joinUserList == null) this.joinUserList = new List<Character>();


        // UI 상태
        InitWaitRoomStatus();

        // Queue modes skip drawing the cards here. StartShowRankWaitRoom reveals them at
        // COUNT_DOWN.
        if (!Lobby.inst.lobby.PlayMode.IsQueueMatch()) {
            InitUserListAtJoiRoom((byte)this.joinUserList.Count);
            CheckOwnerBtn();
        }
    }

    /// <summary>
    /// 관전자 처리
    /// </summary>
    /// <param name="observerUserNum"></param>
    public void ShowObserver(string nickname, long observerUserNum) {
        labelObserverNick.text = nickname;

        if (observerUserNum == Lobby.inst.user.PlayUser.userNum) {
            ActiveOwner(true);
        }
        else {
            ActiveOwner(false);
        }
    }

    /// <summary>
    /// One flag value drives the owner buttons, isOwner (checked by IsAvailableBan) and
    /// isObserverPlayer (which picks the scene at START).
    /// </summary>
    private void ActiveOwner(bool isOwner) {
        hiddenOwnerButton.SetActive(isOwner);
        this.isOwner = isOwner;
        this.isObserverPlayer = isOwner;
    }

    /// <summary>
    /// A full room overrides a request to enable the button. The sprite is greyed and the collider
    /// turned off, so clicks stop reaching OnClickWaitRoom.
    /// </summary>
    void SetInviteAIButton(bool isEnable) {
        if (IsFull() && isEnable) {
            isEnable = false;
            ArchLogger.Warning("[Lobby_WaitRoom.SetInviteAlButton] room is full -> force enable false");
        }

        spriteAIButton.GrayScale(!isEnable);
        colliderAIButton.enabled = isEnable;
    }

    public void SetHiddenTopDesc(bool isObeserver) {
        if (isObeserver) {
            // The title joins three localized parts with slashes. The middle part depends on
            // whether the owner is spectating or playing.
            labelHiddenTitle.text = string.Format("{0}/{1}/{2}", LocalizationDB.Dynamic("비공개"), LocalizationDB.Dynamic("방장 관전"), LocalizationDB.Dynamic("클래식"));

            if (isObserverPlayer)
            {
                Lobby_Panel<Lobby_Chatting>.Instance.CreateChat(string.Format("[DBA107]{0}[-]", LocalizationDB.Dynamic("캐릭터 슬롯을 터치하면 해당 유저를 강퇴할 수 있습니다.")));
            }
            else
            {
                Lobby_Panel<Lobby_Chatting>.Instance.CreateChat(LocalizationDB.Dynamic("대화를 할 수 있습니다."));
            }
        }
        else {
            labelHiddenTitle.text = string.Format("{0}/{1}/{2}", LocalizationDB.Dynamic("비공개"), LocalizationDB.Dynamic("방장 참가"), LocalizationDB.Dynamic("클래식"));
            Lobby_Panel<Lobby_Chatting>.Instance.CreateChat(LocalizationDB.Dynamic("대화를 할 수 있습니다."));
        }
    }

    /// <summary>
    /// Changes the description only in queue modes. The NORMAL mode also appends the selected
    /// matching's limit text after a line break.
    /// </summary>
    public void InitWaitRoomStatus() {
        if (Lobby.inst.lobby.PlayMode.IsQueueMatch()) {
            if (Lobby.inst.lobby.PlayMode == PlayMode.NORMAL) {
                SetWaitRoomDescText(LocalizationDB.StringFormat("{0}을 찾고 있습니다.\\n{1}", Lobby.inst.lobby.PlayMode.GetName(), Lobby.inst.lobby.SelectedNormalMatching.GetLimitedDesc()));
            }
            else
            {
                SetWaitRoomDescText(LocalizationDB.StringFormat("{0}을 찾고 있습니다.", Lobby.inst.lobby.PlayMode.GetName()));
            }
        }
    }

    /// <summary>
    /// Mathf.Max keeps the start at 1 or more. Non-queue rooms with offset 0 count from 3, and
    /// queue rooms with offset 2 count from 8.
    /// </summary>
    void CountDownStart(int bMinus = 0) {
        waitRoomTypeDesc.text = string.Empty;
        curCountDownSecond = Mathf.Max(1, countDownMaxCount - bMinus);
        waitRoomTypeDesc.gameObject.SetActive(true);
        StartCoroutine(CountDown());
    }

    /// <summary>
    /// Each step shows the current value, waits one second, then decrements. Starting at 3, it
    /// shows 3, 2 and 1. The door animation plays when the counter reaches 1 and again at 0, and at
    /// 0 Status becomes START.
    /// </summary>
    IEnumerator CountDown() {
        SetWaitRoomDescText(LocalizationDB.StringFormat("게임이 시작됩니다... {0}", curCountDownSecond));

        yield return new WaitForSeconds(CHECK_TIME_UNIT);
        curCountDownSecond -= 1;

        if (curCountDownSecond < 2)
            DoorAnimationManager.inst.PlayStart();

        if (curCountDownSecond < 1) {
            Status = Wait_Room_Status.START;
        } else {
            // Each second starts a new coroutine instead of looping, so StopAllCoroutines ends the
            // chain.
            StartCoroutine(CountDown());
        }
    }

    public void PlaySound_JoinUserByLeague(League userLeague) {
        // 분배기 아니고 queue match 아닐 때만
        if (!IsAssigningLeague() && !Lobby.inst.lobby.PlayMode.IsQueueMatch()) {
            // ex) GOLD1 --> GOLD
            string leagueName = userLeague.ToString().Remove(userLeague.ToString().Length - 1);
            SoundFXType soundType = SoundFXType.COMMAND_MOVE;
            // The sound type is found by building the name "WAITROOM_READY_" plus the trimmed
            // league name. COMMAND_MOVE only serves as the value the conversion is called on.
            soundType = soundType.ConvertToModel<SoundFXType>("WAITROOM_READY_" + leagueName);
            if (Time.time - lastSoundTime > soundInterval) {
                SoundManager.Instance.GetFx().PlaySoundFX(soundType);
                lastSoundTime = Time.time;
            }
        }
    }

    public void PlaySound_JoinUser_Stemp() {
        if (Time.time - lastSoundTime > soundInterval) {
            SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.WAITROOM_STAMP);
            lastSoundTime = Time.time;
        }
    }

    // "게임 시작" 눌렀을 때, 
    private void CnsumeReadyItem() {
        // 부스터
        if (Lobby.inst.lobby.BoosterIdList != null) {
            foreach (string productId in Lobby.inst.lobby.BoosterIdList) {
                Goods goodsInfo = GameDB.product.Find(productId).goods;
                BlackSurvival.Model.InvenGoods invenGoodsInfo = Lobby.inst.inven.GetInvenGoods(goodsInfo.goodsType, goodsInfo.subType);
                if (invenGoodsInfo != null && invenGoodsInfo.amount > 0) {
                    invenGoodsInfo.amount -= 1;
                }
            }
        }

        if (Lobby.inst.lobby.SupplyIdList != null) {
            if (Lobby.inst.user.PlayUser.league.IsHerbivoreLeague())
                return;

            foreach (string productId in Lobby.inst.lobby.SupplyIdList) {
                Goods goodsInfo = GameDB.product.Find(productId).goods;
                BlackSurvival.Model.InvenGoods invenGoodsInfo = Lobby.inst.inven.GetInvenGoods(goodsInfo.goodsType, goodsInfo.subType);
                if (invenGoodsInfo != null && invenGoodsInfo.amount > 0) {
                    invenGoodsInfo.amount -= 1;
                }
            }
        }
    }

    /// <summary>
    /// Hides only the cards that are currently active. Handles a null list or array, so it is fine
    /// to call before Init.
    /// </summary>
    public void ClearUserList() {
        if (joinUserList != null) {
            joinUserList.Clear();
        }

        if (arrJoinedUser != null) {
            for (byte i = 0; i < arrJoinedUser.Length; i++) {
                if (arrJoinedUser[i].gameObject.activeSelf) {
                    arrJoinedUser[i].gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// True at 10 or more users. A null list counts as not full.
    /// </summary>
    bool IsFull() {
        if (joinUserList != null && joinUserList.Count >= maxJoinedUserCount) {
            return true;
        } else {
            return false;
        }
    }

    #endregion

    #region Commnad

    public void OnClickWaitRoom(GameObject go) {
        // Dispatches on GetLastIndexString of the clicked object's name. Names other than Close,
        // Invite, Start and AI do nothing.
        switch (go.name.GetLastIndexString()) {
            case "Close":
                ShowPopUp_LeftRoom();
                break;

            case "Invite": {
                Debug.Log("[초대 보내기]");
                // Sharing the room code works only on non-desktop devices and only before the
                // countdown begins.
                if(UnityEngine.SystemInfo.deviceType != UnityEngine.DeviceType.Desktop)
                {
                    if (Status != Wait_Room_Status.COUNT_DOWN && Status != Wait_Room_Status.START) {
                        ArchAndroidLibsBridge.Instance.Share(LocalizationDB.Dynamic("친구에게 방코드 전송"), 
                            LocalizationDB.Dynamic("블랙서바이벌 비공개대전에 초대해요."), 
                            LocalizationDB.StringFormat("입장코드: {0}", GlobalData.secretRoomKey));
                    }
                }
                else
                {
                    Debug.Log("[Desktop Invite Failed]");
                }

                break;
            }

            case "Start": {                                
                // IsAvailableStart also sets isClickedStart and greys the buttons when it
                // succeeds, so a second click is rejected before the socket call repeats.
                if (IsAvailableStart()) {
                    MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOn(null, 0.5f);
                    Ingame_Socket.Instance.StartRoom(GlobalData.secretRoomKey);
                }
                break;
            }

            case "AI": {
                if (!IsIsAvailableInviteAI()) return;

                // The button is disabled before the request. It is re-enabled only when the
                // request fails, and the loading overlay is removed in both cases.
                SetInviteAIButton(false);
                MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOn(null, 0.5f);
                Ingame_Socket.Instance.JoinAi((bool isSuccess) => {
                    if (!isSuccess) {
                        UpdateButtonAI();
                    }
                    MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOff(null);
                });
                break;
            }

            default:
                break;
        }
    }

    public void SetHiddenTitle(bool enabeld) {
        if (hiddenTitle != null)
            hiddenTitle.SetActive(enabeld);
    }

    /// <summary>
    /// Checks again inside the confirm callback, because the countdown or a start click can begin
    /// while the popup is open.
    /// </summary>
    public void OnclickBan(string nickname) {
        if (!IsAvailableBan(nickname))
            return;

        PopUpControl.inst.TwoButtonAlert(LocalizationDB.Dynamic("알림"), LocalizationDB.StringFormat("{0}(을)를 강퇴하시겠습니까?", nickname), () => {
            if (Ingame_Socket.Instance != null && IsAvailableBan(nickname)) {
                Ingame_Socket.Instance.UserBan(nickname);
            }
        });
    }

    /// <summary>
    /// Banning needs all of the following: a mode that allows bans; ownership when the mode checks
    /// owners; a target other than the local user; no start click; and a status before COUNT_DOWN.
    /// </summary>
    bool IsAvailableBan(string nickName) {
        if (!Lobby.inst.lobby.PlayMode.IsAvailableBan()) {
            return false;
        }
        else if (Lobby.inst.lobby.PlayMode.IsNecessaryCheckingOwner() && !isOwner) {
            return false;
        }
        else if (Lobby.inst.user.PlayUser.nickname.Equals(nickName)) {
            return false;
        }
        else if (isClickedStart) {
            return false;
        }
        else if (Status == Wait_Room_Status.COUNT_DOWN || Status == Wait_Room_Status.START) {
            return false;
        }
        else {
            return true;
        }
    }

    /// <summary>
    /// The rule that at least two users must be present applies only in non-debug builds. On
    /// success it greys the start and invite buttons through ChangeStartBtn_Status(true).
    /// </summary>
    bool IsAvailableStart() {
        if (isClickedStart) {
            return false;
        }
        else if (string.IsNullOrEmpty(GlobalData.secretRoomKey) || GlobalData.secretRoomKey.Length < 1) {
            return false;
        }
        else if (Ingame_Socket.Instance == null) {
            return false;
        }
        else if (!Debug.isDebugBuild) {
            if ((joinUserList != null) && (joinUserList.Count < 2)) {
                PopUpControl.inst.Error(LocalizationDB.Dynamic("시작 불가"), LocalizationDB.Dynamic("혼자서는 시작할 수 없습니다."));
                return false;
            }
        }
        if (Status == Wait_Room_Status.COUNT_DOWN || Status == Wait_Room_Status.START) {
            return false;
        }

        ChangeStartBtn_Status(true);
        return true;
    }
    /// <summary>
    /// Allowed only before a start click, before COUNT_DOWN and while the room has fewer than 10
    /// users.
    /// </summary>
    bool IsIsAvailableInviteAI() {
        if (isClickedStart) {
            return false;
        }
        else if (Status == Wait_Room_Status.COUNT_DOWN || Status == Wait_Room_Status.START) {
            return false;
        }
        else if (IsFull()) {
            return false;
        }
        else {
            return true;
        }
    }

    /// <summary>
    /// Passing true greys both buttons and disables AI invites. Passing false restores them,
    /// subject to the full-room rule in SetInviteAIButton.
    /// </summary>
    public void ChangeStartBtn_Status(bool isClicked) {
        isClickedStart = isClicked;
        spriteStartButton.GrayScale(isClicked);
        spriteInviteButton.GrayScale(isClicked);
        SetInviteAIButton(!isClicked);
    }

    /// <summary>
    /// The message names the queue in queue modes and uses a generic room message otherwise.
    /// Confirming calls OnClickLeftRoom.
    /// </summary>
    public void ShowPopUp_LeftRoom() {
        string strMsg = string.Empty;
        if (Lobby.inst.lobby.PlayMode.IsQueueMatch()) {
            strMsg = LocalizationDB.StringFormat("{0} 대기열에서\\n나갈까요?", Lobby.inst.lobby.PlayMode.GetName());
        } else {
            strMsg = LocalizationDB.Dynamic("대기방을 나가시겠습니까?");
        }

        PopUpControl.inst.TwoButtonAlert(LocalizationDB.Dynamic("나가기"), strMsg, OnClickLeftRoom);
    }


    /// <summary>
    /// Leaving is allowed only in WAIT, or in any state other than EXIT_BAN, COUNT_DOWN and START.
    /// </summary>
    public bool IsPossibleLeft() {
        if (Status == Wait_Room_Status.EXIT_BAN || Status == Wait_Room_Status.COUNT_DOWN || Status == Wait_Room_Status.START) {
            return false;
        }
        else {
            return true;
        }
    }

    public void OnClickLeftRoom() {
        if (IsPossibleLeft()) {
            ScenarioLoader.Instance.Clear();
            LeftRoom();
        }
        else {
            PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("곧 게임이 시작됩니다."));
        }
    }

    /// <summary>
    /// Switches the music back to the lobby track and closes the panel before telling the socket,
    /// if one exists, that the user left.
    /// </summary>
    public void LeftRoom() {
        SoundManager.Instance.GetFx().PlaySoundBGM(SoundBGMType.Lobby);
        close();
        if (Ingame_Socket.Instance != null)
            Ingame_Socket.Instance.LeftRoom(true);
    }

    /// <summary>
    /// Applies only to room-key modes. In observer mode no card is marked. In modes without an
    /// owner check, the local user is marked and treated as owner. Otherwise, the first entry in
    /// joinUserList is the owner.
    /// </summary>
    void CheckOwnerBtn() {
        if (!Lobby.inst.lobby.PlayMode.IsNecessaryRoomKey()) {
            return;
        }
        else if (isObserverMode) {
            ClearOwnerMark();
            return;
        }
        else if (!Lobby.inst.lobby.PlayMode.IsNecessaryCheckingOwner()) {
            EnableOwnerMark(Lobby.inst.user.PlayUser.userNum);
            ActiveOwner(true);
            SetInviteAIButton(true);
            return;
        }

        if ((joinUserList != null) && (0 < joinUserList.Count)) {
            arrJoinedUser[0].SetOwner(true);
            ActiveOwner(joinUserList[0].userNum == Lobby.inst.user.PlayUser.userNum);

            for (byte i = 1; i < joinUserList.Count;i++) {
                arrJoinedUser[i].SetOwner(false);
            }
        }
    }

    /// <summary>
    /// Marks only the cards that match the given userNum among the first Count cards. Cards beyond
    /// the list are left as they are.
    /// </summary>
    void EnableOwnerMark(long userNum) {
        if ((joinUserList != null) && (joinUserList.Count > 0)) {
            for (byte i = 0;i < joinUserList.Count; i++) {
                if (joinUserList[i].userNum == userNum) {
                    arrJoinedUser[i].SetOwner(true);
                }
                else {
                    arrJoinedUser[i].SetOwner(false);
                }
            }
        }
    }

    /// <summary>
    /// Modes that hide the room key show "-" and remove the invite button. Other modes show the
    /// code given.
    /// </summary>
    public void SetRoomCode(string code) {
        if (Lobby.inst.lobby.PlayMode.IsHideRoomKey()) {
            labelHiddenCode.text = LocalizationDB.StringFormat("방 코드 : {0}", "-");
            inviteButton.gameObject.SetActive(false);
        }
        else {
            inviteButton.gameObject.SetActive(true);
            labelHiddenCode.text = LocalizationDB.StringFormat("방 코드 : {0}", code);
        }
    }

    public void SetOptionTitle(string _text) {
        labelHiddenTitle.text = _text;
    }

    public void SetChatMessage(string message) {
        chattingMsg.text = message;
    }

    /// <summary>
    /// The restriction is passed on after opening, so the chat panel gets the current flag each
    /// time it opens.
    /// </summary>
    public void OnClickChatButton() {
        SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN);
        Lobby_Panel<Lobby_Chatting>.inst.open();
        Lobby_Panel<Lobby_Chatting>.inst.SetChatRestricted(isChatRestricted);
    }
    #endregion
}
