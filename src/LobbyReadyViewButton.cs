/*
 * Drives the start and room buttons of the lobby's match-ready view. SetButton lays out the
 * buttons for a play mode and stamps each start button's ButtonProperty with the mode and, for
 * normal play, a difficulty. OnClickStart later reads that stamp back and picks normal matching,
 * rank matching or the room-key prompt. Rooms are created and joined through an in-game socket,
 * while normal and rank matching go through one MatchingSocket. Every entry path first refuses
 * when a waiting room is already in WAIT, and each one builds its battle option from the supply
 * and booster items currently held.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BlackSurvival.Model;

using Debug = ArchLogger;
using UnityEngine;

/// <summary>
/// 매칭 준비 뷰 버튼
/// </summary>
public class LobbyReadyViewButton : MonoBehaviour
{
    public GameObject btnCreate;      // 방만들기
    public GameObject btnStart;       // 시작 (싱글 라운지)
    public GameObject btnStartLeft;   // 시작 좌측
    public GameObject btnStartRight;  // 시작 우측
    public GameObject observingCheckBox;
    public GameObject observingCheck;

	public UILabel labelStart;        // 라운지 라벨
    public UILabel labelTitleLeft;    // 좌측 버튼 타이틀
    public UILabel labelTitleRight;   // 우측 버튼 타이틀
    public UILabel labelDescLeft;     // 좌측 버튼 설명
    public UILabel labelDescRight;    // 우측 버튼 설명

    /// <summary>
    /// Kept in a field so the popup callback in OnClickStart enters matching with the difficulty
    /// from the last pressed button.
    /// </summary>
    private NormalMatchingMode _selectedNormalMatchingMode;

    /// <summary>
    /// In the AI layout every start button is hidden and Create moves to the larger x slot; the
    /// other non-normal modes put it in the default slot.
    /// </summary>
    private Vector2 aiCreateButtonPos = new Vector2(417, -251);
    private Vector2 defaultCreateButtonPos = new Vector2(187, -251);
    void Awake()
    {
    }
    /// <summary>
    /// 모드에 따라 버튼 셋팅
    /// </summary>
    /// <param name="mode"></param>
    public void SetButton(PlayMode mode)
    {
        // Hidden first, so only room-key modes in the default branch turn the observer checkbox
        // back on.
        observingCheckBox.SetActive(false);

        switch (mode)
        {
            case PlayMode.NORMAL:
                btnStart.SetActive(false);
                btnCreate.SetActive(false);

                // Normal play replaces the single start button with one or two difficulty buttons
                // chosen from the player's league.
                SetActiveDifficulties(LeagueExtension.GetDifficulty(Lobby.inst.user.PlayUser.league));
                break;

            case PlayMode.AI:
                btnCreate.transform.localPosition = aiCreateButtonPos;
                btnStartLeft.SetActive(false);
                btnStartRight.SetActive(false);
                btnStart.SetActive(false);
                btnCreate.SetActive(true);
                break;

            default:
                btnCreate.transform.localPosition = defaultCreateButtonPos;
                btnStart.SetActive(true);
                btnStartLeft.SetActive(false);
                btnStartRight.SetActive(false);

                // Room-key modes show Create and the observer checkbox and give Start its entry
                // label; other modes hide Create and use the immediate-start label.
                if (PlayModeExtension.IsNecessaryRoomKey(mode))
                {
                    observingCheckBox.SetActive(true);
                    btnCreate.SetActive(true);
                    labelStart.text = LocalizationDB.Dynamic("입장하기");
                }
                else
                {
                    btnCreate.SetActive(false);
                    labelStart.text = LocalizationDB.Dynamic("바로시작");
                }

                // OnClickStart casts ButtonProperty.property back to a PlayMode, so when the
                // prefab lacks the component it is added at runtime and an error is logged.
                if (!btnStart.GetComponent<ButtonProperty>())
                {
                    btnStart.AddComponent<ButtonProperty>();

                    Debug.Error("[MatchingReadyViewButton] SetActiveDifficulties : need to attech component = ButtonProperty");
                }

                btnStart.GetComponent<ButtonProperty>().property = mode;
                break;
        }
    }

    /// <summary>
    /// 관전자 모드 설정
    /// </summary>
    /// <param name="isObserverMode"></param>
    public void SetObserverMode(bool isObserverMode)
    {
    }

    /// <summary>
    /// 사용할 난이도 버튼 노출 및 설정
    /// </summary>
    /// <param name="difficulties"></param>
    private void SetActiveDifficulties(NormalMatchingMode[] difficulties)
    {
        // Null or empty input logs an error and leaves the buttons as they were.
        if (difficulties == null || difficulties.Length < 1)
        {
            Debug.Error("[MatchingReadyViewButton] SetActiveDifficulties :  does not exist difficulties");
            return;
        }

        // One difficulty uses only the right button, and two fill left then right in array order.
        // Longer arrays match neither branch, so the buttons keep their earlier state.
        if (difficulties.Length == 1)
        {
            btnStartRight.SetActive(true);
            btnStartLeft.SetActive(false);

            if (!btnStartRight.GetComponent<ButtonProperty>())
            {
                btnStartRight.AddComponent<ButtonProperty>();

                Debug.Error("[MatchingReadyViewButton] SetActiveDifficulties : need to attech component = ButtonProperty");
            }

            btnStartRight.GetComponent<ButtonProperty>().property = PlayMode.NORMAL;
            // Stored as an int; OnClickStart casts subProperty back to NormalMatchingMode.
            btnStartRight.GetComponent<ButtonProperty>().subProperty = (int)difficulties[0];

            labelTitleRight.text = string.Format("{0} {1}", difficulties[0].GetName(), LocalizationDB.Dynamic("시작"));
            labelDescRight.text = difficulties[0].GetLimitedStar();
        }
        else if (difficulties.Length == 2)
        {
            btnStartRight.SetActive(true);
            btnStartLeft.SetActive(true);

            if (!btnStartLeft.GetComponent<ButtonProperty>())
            {
                btnStartLeft.AddComponent<ButtonProperty>();

                Debug.Error("[MatchingReadyViewButton] SetActiveDifficulties : need to attech component = ButtonProperty");
            }

            if (!btnStartRight.GetComponent<ButtonProperty>())
            {
                btnStartRight.AddComponent<ButtonProperty>();

                Debug.Error("[MatchingReadyViewButton] SetActiveDifficulties : need to attech component = ButtonProperty");
            }

            btnStartLeft.GetComponent<ButtonProperty>().property = PlayMode.NORMAL;
            btnStartLeft.GetComponent<ButtonProperty>().subProperty = (int)difficulties[0];
            btnStartRight.GetComponent<ButtonProperty>().property = PlayMode.NORMAL;
            btnStartRight.GetComponent<ButtonProperty>().subProperty = (int)difficulties[1];

            labelTitleLeft.text = LocalizationDB.StringFormat("{0} 시작", difficulties[0].GetName());
            labelDescLeft.text = difficulties[0].GetLimitedStar();
            labelTitleRight.text = LocalizationDB.StringFormat("{0} 시작", difficulties[1].GetName());
            labelDescRight.text = difficulties[1].GetLimitedStar();
        }
    }

    /// <summary>
    /// Shows the loading overlay, asks the server whether beta mode can be entered, and hides the
    /// overlay when the reply arrives. A request error or a closed time range shows an error popup,
    /// with the time range supplying its own message. The callback runs only when both checks pass.
    /// </summary>
    private IEnumerator IsEnterableBetaMode(System.Action callback)
    {
        MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOn();

        var req = BattleApi.IsEnterableBetaMode();
        yield return req.requestCoroutine<BattleApi.BattleEnterableResult>((err, res) =>
        {
            MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOff();

            if (err != null)
            {
                PopUpControl.inst.Error(LocalizationDB.Dynamic("언제까지 어깨춤을 추게 할꺼야.."), LocalizationDB.Dynamic("입장 가능한 시간이 아니에요.(ERROR)"));
                return;
            }

            string message = string.Empty;
            if (false == res.timeRange.IsEnterableTime(out message))
            {
                PopUpControl.inst.Error(LocalizationDB.Dynamic("언제까지 어깨춤을 추게 할꺼야.."), message);
                return;
            }

            if (callback != null)
            {
                callback();
            }
        });
    }

    /// <summary>
    /// With deadCheck, a character with remaining recovery time counts as dead and is refused,
    /// while a missing character counts as NONE and passes. Without deadCheck, an empty nickname
    /// refuses entry, and that popup's callback loads the title scene. Returns true when entry may
    /// go ahead.
    /// </summary>
    private bool CheckEnterableStatus(bool deadCheck)
    {
        if (deadCheck)
        {
            var status = CharacterStatus.NONE;
            if (Lobby.inst.lobby.EnterCharacter == null)
            {
                status = CharacterStatus.NONE;
            }

            else if (TimeSpan.FromSeconds(Lobby.inst.lobby.EnterCharacter.toNormalRemainSeconds).TotalSeconds > 0)
            {
                // Converting to a TimeSpan and back keeps the same seconds, so 30 remaining
                // seconds gives DEAD and 0 gives NORMAL.
                status = CharacterStatus.DEAD;
            }
            else
            {
                status = CharacterStatus.NORMAL;
            }

            if (status == CharacterStatus.DEAD)
            {
                PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("사망 상태인 캐릭터는\\n출전할 수 없습니다."));

                return false;
            }
        }
        else
        {
            if (Lobby.inst.user.PlayUser.nickname.Length < 1)
            {
                PopUpControl.inst.Error(LocalizationDB.Dynamic("알림"), LocalizationDB.Dynamic("닉네임이 정상적으로 생성되지 않았습니다. \n 튜토리얼 1막 1장을 다시 시작합니다."), () => GlobalData.LoadTitleScene());
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Empties GlobalData.secretRoomKey only when it holds text; a null key stays null.
    /// </summary>
    private void RemoveRoomKey()
    {
        if (GlobalData.secretRoomKey != null && GlobalData.secretRoomKey.Length > 0)
        {
            GlobalData.secretRoomKey = string.Empty;
        }
    }

    /// <summary>
    /// The key is first reduced with StringUtil.ExtractNumb. An empty result or the key 0 shows an
    /// error popup whose callback reopens the input prompt, so the player can retry in a loop. Any
    /// other key closes a settled open popup, is saved to GlobalData.secretRoomKey and is used to
    /// join.
    /// </summary>
    public void ValidationRoomKey(string roomKey)
    {
        roomKey = StringUtil.ExtractNumb(roomKey);

        if (roomKey == null || roomKey.Length < 1)
        {
            PopUpControl.inst.Error("RoomKey : " + roomKey, LocalizationDB.Dynamic("최소 1글자 이상의 숫자 코드가 필요합니다."), ShowPopUpInputRoomKey);
        }
        else if (roomKey.Equals("0"))
        {
            PopUpControl.inst.Error("RoomKey : " + roomKey, LocalizationDB.Dynamic("방을 찾을 수 없습니다."), ShowPopUpInputRoomKey);
        }
        else
        {
            // A popup that is still fading is not closed here.
            if (PopUpControl.inst.IsOpen() && !PopUpControl.inst.IsFading())
            {
                PopUpControl.inst.ClosePopUp();
            }

            GlobalData.secretRoomKey = roomKey;
            JoinPrivateRoom(roomKey);
        }
    }

    public void ShowPopUpInputRoomKey()
    {
        // Number-pad input; on confirm the entered text goes to ValidationRoomKey, which may
        // reopen this same prompt.
        PopUpControl.inst.InputPopup(UIInput.KeyboardType.NumberPad, string.Empty, LocalizationDB.Dynamic("입장하실 방 코드를 입력하세요"), "입장", false, () =>
        {
            ValidationRoomKey(PopUpControl.inst.GetInputValue());
        });
    }

    /// <summary>
    /// Returns true, after showing an error popup, when a LobbyWaitingRoom instance exists in the
    /// WAIT status; every caller then aborts.
    /// </summary>
    private bool CheckMatching()
    {
        if (Lobby_Panel<LobbyWaitingRoom>.Instance != null && Lobby_Panel<LobbyWaitingRoom>.Instance.Status == Wait_Room_Status.WAIT)
        {
            PopUpControl.inst.Error(LocalizationDB.Dynamic("알림"), LocalizationDB.Dynamic("이미 매칭이 진행중입니다."));
            return true;
        }

        return false;
    }

    /// <summary>
    /// Sorts the selected supply ids, then the booster ids, by stock. A product whose goods have no
    /// inventory entry, or an amount of zero or less, goes to the failed list; otherwise its goods
    /// go to the usable list. For supply A with amount 2, supply B with amount 0 and no boosters,
    /// usable holds A's goods and failed holds product B.
    /// </summary>
    private BattleOptionParam GetBattleOption()
    {
        List<Product> failedProducts = new List<Product>();
        List<Goods> useableGoods = new List<Goods>();

        if (Lobby.inst.lobby.SupplyIdList != null)
        {
            foreach (string id in Lobby.inst.lobby.SupplyIdList)
            {
                var goods = GameDB.product.Find(id).goods;

                var invenGoods = Lobby.inst.inven.GetInvenGoods((GoodsType)goods.goodsType, goods.subType);
                if (invenGoods == null || invenGoods.amount <= 0)
                {
                    failedProducts.Add(GameDB.product.Find(id));
                }
                else
                {
                    useableGoods.Add(goods);
                }
            }
        }

        if (Lobby.inst.lobby.BoosterIdList != null)
        {
            foreach (string id in Lobby.inst.lobby.BoosterIdList)
            {
                var goods = GameDB.product.Find(id).goods;

                var invenGoods = Lobby.inst.inven.GetInvenGoods((GoodsType)goods.goodsType, goods.subType);
                if (invenGoods == null || invenGoods.amount <= 0)
                {
                    failedProducts.Add(GameDB.product.Find(id));
                }
                else
                {
                    useableGoods.Add(goods);
                }
            }
        }

        return BattleOptionParam.createFromProductIds(failedProducts, useableGoods);
    }

    private Ingame_Socket CreateIngameSocket()
    {
        return GlobalData.CreateSocket("Ingame_Socket_PrivateRoom");
    }

    /// <summary>
    /// Returns the existing MatchingSocket instance and logs an error when there is one; otherwise
    /// it creates a new GameObject that carries the component.
    /// </summary>
    private MatchingSocket CreateMatchingSocket()
    {
        if (MatchingSocket.inst != null)
        {
            Debug.Error("MatchingSocket is exist");
            return MatchingSocket.inst;
        }

        GameObject socketObj = new GameObject("MatchingSocket");
        return socketObj.AddComponent<MatchingSocket>();
    }

    /// <summary>
    /// The observer flag is set on the battle option before the room request. The tutorial flag is
    /// cleared and the loading overlay shown before the socket call.
    /// </summary>
    private void CreatePrivateRoom(PlayMode playMode, bool useObserver)
    {
        if (CheckMatching())
        {
            return;
        }

        var battleOption = GetBattleOption();

        // 관전자 옵션 설정
        battleOption.SetUseObserver(useObserver);

        GlobalData.isTutorial = false;

        MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOn();
        CreateIngameSocket().CreatePrivateRoom(battleOption, playMode);
    }

    /// <summary>
    /// Follows the same steps as CreatePrivateRoom, but joins by room key and never sets the
    /// observer option.
    /// </summary>
    private void JoinPrivateRoom(string roomKey)
    {
        if (CheckMatching())
        {
            return;
        }

        GlobalData.isTutorial = false;

        MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOn();
        CreateIngameSocket().JoinPrivateRoom(GetBattleOption(), roomKey);
    }

    /// <summary>
    /// 일반 매칭 시작
    /// </summary>
    /// <param name="difficulty"></param>
    private void EnterNormalMatching(int difficulty)
    {
        if (CheckMatching())
        {
            return;
        }

        GlobalData.isTutorial = false;
        // The chosen difficulty is recorded on the lobby before the socket request is sent.
        Lobby.inst.lobby.SelectedNormalMatching = (NormalMatchingMode)difficulty;

        MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOn();

        MatchingSocket socket = CreateMatchingSocket();
        if (socket == null)
        {
            return;
        }

        // Sends the user number, league points, battle option and the difficulty as an int; rank
        // matching below sends the same data without a difficulty.
        socket.EnterNormalMatching(Lobby.inst.user.PlayUser.userNum, Lobby.inst.user.PlayUser.leaguePoint,
            GetBattleOption(), difficulty);
    }

    /// <summary>
    /// 랭크 매칭 시작
    /// </summary>
    private void EnterRankMatching()
    {
        if (CheckMatching())
        {
            return;
        }

        GlobalData.isTutorial = false;

        MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOn();

        MatchingSocket socket = CreateMatchingSocket();
        if (socket == null)
        {
            return;
        }

        socket.EnterRankMatching(Lobby.inst.user.PlayUser.userNum, Lobby.inst.user.PlayUser.leaguePoint, GetBattleOption());
    }

	/// <summary>
	/// 시작 버튼 눌렀을 때 이벤트
	/// (각각 오브젝트에서 ButtonProperty로 값을 설정해준다.)
	/// </summary>
    public void OnClickStart(ButtonProperty btnProperty)
    {
        // The mode and difficulty come from the ButtonProperty stamped by SetButton or
        // SetActiveDifficulties.
        PlayMode mode = (PlayMode)btnProperty.property;

        switch (mode)
        {
            case PlayMode.NORMAL:
                _selectedNormalMatchingMode = (NormalMatchingMode)btnProperty.subProperty;

                // A non-empty message is shown as a grade restriction notice, and matching still
                // starts from that popup's callback, so the message warns rather than blocks. This
                // branch does not call CheckEnterableStatus.
                var notEnterMessage = _selectedNormalMatchingMode.IsSublatedToEnter((int)Lobby.inst.lobby.EnterCharacter.characterGrade);

                if (!string.IsNullOrEmpty(notEnterMessage))
                {
                    PopUpControl.inst.Error(LocalizationDB.Dynamic("출전 등급제한 안내"), notEnterMessage, () =>
                    {
                        EnterNormalMatching((int)_selectedNormalMatchingMode);
                    });
                }
                else
                {
                    EnterNormalMatching((int)_selectedNormalMatchingMode);
                }
                break;

            default:
                // Other modes need a character that is not dead. HIDDEN clears any saved room key
                // and asks for a new one; every other mode starts rank matching.
                if (CheckEnterableStatus(true))
                {
                    if (mode == PlayMode.HIDDEN)
                    {
                        RemoveRoomKey();
                        ShowPopUpInputRoomKey();
                    }
                    else
                    {
                        EnterRankMatching();
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Re-enables Create each time the view is shown, which undoes the disable left by a successful
    /// AI room request.
    /// </summary>
    void OnEnable()
    {
        CreateButtonEnable(true);
    }

    /// <summary>
    /// Grays the sprite and toggles the UIButton together; if either component is missing, that
    /// step is skipped.
    /// </summary>
    private void CreateButtonEnable(bool isEnable)
    {
        if (btnCreate != null)
        {
            if (btnCreate.GetComponent<UISprite>())
                btnCreate.GetComponent<UISprite>().GrayScale(!isEnable);

            if (btnCreate.GetComponent<UIButton>())
                btnCreate.GetComponent<UIButton>().enabled = isEnable;
        }
    }

    /// <summary>
    /// 방생성 버튼 누르면호출
    /// </summary>
    public void OnClickCreateRoom()
    {
        // 프라이빗 방일 때만
        if (Lobby.inst.lobby.PlayMode.IsNecessaryRoomKey())
        {
            // 연습 방 버튼 예외처리를 위한 방어막
            if (Lobby.inst.lobby.PlayMode == PlayMode.AI)
            {
                // Create is grayed and disabled before the checks and restored only when entry is
                // refused; after a request it stays off until OnEnable.
                CreateButtonEnable(false);

                RemoveRoomKey();
                // This branch runs only when IsNecessaryRoomKey holds for the AI mode, and it
                // creates the room without observers.
                if (CheckEnterableStatus(true) && !CheckMatching())
                {
                    CreatePrivateRoom(PlayMode.AI, false);
                }
                else
                {
                    CreateButtonEnable(true);
                }

                return;
            }

            // 일반룸 만들기
            if (CheckEnterableStatus(true))
            {
                // The observer choice is read from whether the check mark object is active.
                CreatePrivateRoom(PlayMode.HIDDEN, observingCheck.activeSelf);
            }
        }
    }
}
