/*
 * Runs the in-game chat panel. ChatTextAdd formats incoming chat by type and forwards it to
 * Ingame.inst.state.MakeActionLog. MakeChatLog keeps the newest 100 lines in a queue, creates up
 * to 13 row objects and schedules UpdateChat. UpdateChat then rebinds the UIWrapContent rows so
 * the newest line is highlighted and slides in. The panel also sends chat and emoji through
 * Ingame_Socket, and in debug builds with a socket it parses admin commands typed as chat.
 */
using BlackSurvival.Model;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using DG.Tweening;
using BlackSurvival;

public class ChattingManager : Ingame_Panel<ChattingManager>
{
	/// <summary>
	/// type holds an AllLogType cast to int; OnUpdateChat compares it with AllLogType.EMOJI to pick
	/// the row layout.
	/// </summary>
	private class ChatParagraph {
		public int type;
		public string chatLog;
		public string emoji;

		public ChatParagraph(AllLogType type, string chatLog, string emoji = ""){
			this.type = (int)type;
			this.chatLog = chatLog;
			this.emoji = emoji;
		}
	}

	/// <summary>
	/// Set by SetupChatType and sent with every SendChatMessage. It stays 0 until SetupChatType is
	/// called.
	/// </summary>
	int MyChatType;

	UIInput input;
	UILabel inputLabel;
	GameObject chatPrefab;
	TweenAlpha tween;
	UIScrollView scrollView;
	UIWrapContent wrapContent;
	UIWidget dummy;
	/// <summary>
	/// isUpdated marks that a new line arrived since the last refresh and decides whether the
	/// newest row is highlighted. opened gates the slide-in animation; OnOpen clears it, and
	/// sending or logging sets it.
	/// </summary>
	bool isUpdated = false;
	bool opened = false;
	/// <summary>
	/// Number of row objects created so far, which never exceeds DISABLED_SCROLL_LOG_SIZE.
	/// </summary>
	int logCount = 0;

	/// <summary>
	/// At most 100 lines are kept. Only 13 row objects are created, and scrolling stays off until
	/// there are more than 13 lines.
	/// </summary>
	const int PARAGRAPH_CAPACITY = 100;
	const int DISABLED_SCROLL_LOG_SIZE = 13;
	Queue<ChattingManager.ChatParagraph> listParagraph;

	UISprite[] allchatAlpha;
	protected override void _Awake()
	{
		SetOption(Options.AllocOnAwake | Options.ForceOpen);
		listParagraph = new Queue<ChatParagraph>(PARAGRAPH_CAPACITY);
		chatPrefab = Resources.Load<GameObject>("PoolPrefab/ChatLog");

		scrollView = transform.Find("Panel_Chat").GetComponent<UIScrollView>();
		wrapContent = transform.Find("Panel_Chat").Find("WrapContent").GetComponent<UIWrapContent>();
		input = transform.Find("Label_Input").GetComponent<UIInput>();
		inputLabel = input.transform.GetComponent<UILabel>();
		dummy = scrollView.transform.Find("Dummy").GetComponent<UIWidget>();
	}

	protected override void OnInit()
	{
		input.enabled = true;
		input.GetComponent<BoxCollider2D>().enabled = true;
		inputLabel.text = LocalizationDB.Dynamic("하고 싶은 말을 입력해주세요");

		// In debug builds with a socket, this return skips the play-mode lock below, so input
		// stays enabled and admin commands can be typed.
		if (Debug.isDebugBuild == true && Ingame_Socket.Instance != null)
		{
			return;
		}

		// In RANK, AI and SCENARIO modes the input is disabled, and its placeholder is replaced by
		// a message formatted with the mode name and passed through Korean.ReplaceJosa.
		switch (Ingame.inst.game.PlayMode)
		{
			case PlayMode.RANK:
			case PlayMode.AI:
			case PlayMode.SCENARIO:
				input.GetComponent<BoxCollider2D>().enabled = false;
				input.enabled = false;
				inputLabel.text = string.Format("[FF4500]{0}[-]", Korean.ReplaceJosa(string.Format(LocalizationDB.Dynamic("{0}(은)는 채팅이 불가능합니다"), PlayModeExtension.GetName(Ingame.inst.game.PlayMode))));
				break;
		}
	}

	protected override void OnOpen()
	{
		if (!scrollView.enabled)
		{
			scrollView.enabled = true;
		}
		opened = false;
		// opened is cleared first so the refresh triggered by opening does not run the slide-in,
		// unless a new line arrives before it runs.
		StartCoroutine("UpdateChat");
	}

	void Test()
	{
		Invoke("StartTest",2f);
	}

	void StartTest()
	{
		for (int i = 0; i < 20; i++)
		{
			SendChatMessage("TEST");
		}
	}

	protected override void OnClose()
	{
		// Closing while a highlight is pending stops the tween and leaves that row at half alpha,
		// matching the other rows.
		if(isUpdated){
			OnKillLogAlpha();
		}
	}

	void OnKillLogAlpha(){
		isUpdated = false;
		if(tween != null){
			tween.enabled = false;
			tween.GetComponent<UISprite>().alpha = 0.5f;
		}
	}

	public void ChatTextAdd(string _NickName, string _Chat, ChatType _Type, int _SubType = 0 )
	{
		// The default format is "nick : text". DEADWORD and NOTICE lines are wrapped in red and
		// then take the final plain-log path.
		string Convert = string.Format("{0} : {1}", _NickName, _Chat);

		if (_Type == ChatType.DEADWORD || _Type == ChatType.NOTICE)
		{
			Convert = string.Format("[ff0000]{0}[-]", Convert);
		}

		// The known keys HackMsg1 and HackMsg2 become localized text, the second naming the field
		// given by _SubType. Any other text is shown as is, and the nickname is dropped.
		if(_Type == ChatType.Hacking)
        {
			if (_Chat.Equals("HackMsg1"))
			{
				_Chat = LocalizationDB.Dynamic("누군가가 해킹을 시도하고있습니다.");
			}
			else if(_Chat.Equals("HackMsg2"))
            {
				_Chat = LocalizationDB.StringFormat("비정상적인접근행위가감지", LocalizationDB.FieldName(_SubType));
			}

			Convert = string.Format("[ff0000]{0}[-]", _Chat);
			Ingame.inst.state.MakeActionLog(AllLogType.LOG, Convert);
			return;
		}

		// Public messages carry a skill name. ARSON gets its own message naming the field. Every
		// other skill uses the shared template, where skillName stays empty unless the skill is
		// PEACEMAKER or NO_EXCAVATION.
		if (_Type == ChatType.Public)
		{
			string skillName = string.Empty;
			if (_Chat == Skill.PEACEMAKER.ToString())
			{
				skillName = LocalizationDB.Dynamic("피스존");
			}
			else if (_Chat == Skill.NO_EXCAVATION.ToString())
			{
				skillName = LocalizationDB.Dynamic("발굴금지구역");
			}

			if (_Chat == Skill.ARSON.ToString())
            {
				Convert = LocalizationDB.StringFormat("불이야!", LocalizationDB.FieldName(_SubType));
			}
			else
            {
				Convert = string.Format(LocalizationDB.Dynamic("일정시간동안공통필드스킬입니다"), LocalizationDB.FieldName(_SubType), skillName);
			}

			Convert = string.Format("[FFFFFF]{0}[-]", Convert);
			Ingame.inst.state.MakeActionLog(AllLogType.LOG, Convert);
			return;
		}

		// A greeting key is localized and other text is kept verbatim. Both then fall through to
		// the final plain-log call.
		if (_Type == ChatType.Observer)
		{
			if (_Chat == "관전자인사말")
            {
				Convert = string.Format("[FEE3AC][Observer][-] {0} : {1}", _NickName, LocalizationDB.Dynamic(_Chat));
			}
            else
            {
				Convert = string.Format("[FEE3AC][Observer][-] {0} : {1}", _NickName, _Chat);
			}
		}

		// For emoji messages, _Chat is the emoji and goes as the third argument. A nonzero
		// _SubType appends that field's name from GameDB.fieldType.
		if (_Type == ChatType.Emoji)
		{
			if(_SubType != 0)
            {
				Convert = string.Format("{0} : {1} ", _NickName, GameDB.fieldType.Find(_SubType).Name);
			}
			else
            {
				Convert = string.Format("{0} : ", _NickName);
			}
			Ingame.inst.state.MakeActionLog(AllLogType.EMOJI, Convert, _Chat);
			return;
		}
		Ingame.inst.state.MakeActionLog(AllLogType.LOG, Convert);
	}

    #region 관리자모드
    public void OnAdminChat(string msg)
    {
        if (Debug.isDebugBuild == false || Ingame_Socket.Instance == null) return;

        // A minus sign anywhere in msg negates the number. If StringUtil.ExtractNumb yields "5"
        // from "L-5", value becomes -5 and case 'L' sends level -5.
        int value = 0;
        bool minus = msg.Contains("-");
        string num = StringUtil.ExtractNumb(msg);

        try
        {
            if (string.IsNullOrEmpty(num) == false)
            {
                // Convert.ToInt32 throws when the digits overflow an int; the catch logs the error
                // and writes a notice to the log instead.
                value = Convert.ToInt32(num);
            }

            if (minus)
            {
                value = -value;
            }
        }
        catch(Exception e)
        {
            ArchLogger.Error("[Admin] error = {0}", e.Message);
            Ingame.inst.state.MakeActionLog(AllLogType.LOG, "[Admin] 정보입력을 똑바로하세요!");
            return;
        }

        // "help" writes four reference lines through ChatTextAdd with ChatType.NONE, so they take
        // the default "nick : text" path.
        if(msg.Equals("help"))
        {
            if (Ingame_Panel<ChattingManager>.inst != null)
            {
                Ingame_Panel<ChattingManager>.inst.ChatTextAdd(Ingame.inst.player.GetMyNickname(), "L - level, P - hp, E - exp, S - stamina, R - search speed, K - attack speed"
                    , (ChatType)ChatType.NONE);
                Ingame_Panel<ChattingManager>.inst.ChatTextAdd(Ingame.inst.player.GetMyNickname(), "T - blunt, G - gun, C - Stab, F - punch, H - throw"
                    , (ChatType)ChatType.NONE);
                Ingame_Panel<ChattingManager>.inst.ChatTextAdd(Ingame.inst.player.GetMyNickname(), "B - blade, O - bow, WB - broken weapon, WW - weaken weapon"
                    , (ChatType)ChatType.NONE);
                Ingame_Panel<ChattingManager>.inst.ChatTextAdd(Ingame.inst.player.GetMyNickname(), "WE - enchant weapon, WHB - half broken weapon, WRHB - cancel half broken weapon"
                    , (ChatType)ChatType.NONE);
                return;
            }
        }
        else if (msg.Equals("revive"))
        {
            Ingame_Socket.Instance.ReviveForPractice();
            return;
        }

        // The command is the first character, matched case-sensitively. Every command except the W
        // family needs digits, or the message is ignored.
        char first = msg[0];
        if (first != 'W' && string.IsNullOrEmpty(num))
        {
            return;
        }

        switch (first)
        {
            case 'B':
                Ingame_Socket.Instance.SendAdminFamiliarty(WeaponType.BLADE, value);
                break;

            case 'O':
                Ingame_Socket.Instance.SendAdminFamiliarty(WeaponType.BOW, value);
                break;

            // W commands ignore value and test substrings in order, so the first one that matches
            // wins.
            case 'W':
                if (msg.Contains("WRHB"))
                {
                    Ingame_Socket.Instance.SendAdminRemoveHalfBrokenWeapon();
                }
                else if (msg.Contains("WHB"))
                {
                    Ingame_Socket.Instance.SendAdminHalfBrokenWeapon();
                }
                else if (msg.Contains("WB"))
                {
                    Ingame_Socket.Instance.SendAdminBrokenWeapon();
                }
                else if (msg.Contains("WW"))
                {
                    Ingame_Socket.Instance.SendAdminWeakenWeapon();
                }
                else if (msg.Contains("WE"))
                {
                    Ingame_Socket.Instance.SendAdminEnchantWeapon();
                }
                break;

            case 'T':
                Ingame_Socket.Instance.SendAdminFamiliarty(WeaponType.BLUNT, value);
                break;

            case 'G':
                Ingame_Socket.Instance.SendAdminFamiliarty(WeaponType.GUN, value);
                break;

            case 'C':
                Ingame_Socket.Instance.SendAdminFamiliarty(WeaponType.STAB, value);
                break;

            case 'F':
                Ingame_Socket.Instance.SendAdminFamiliarty(WeaponType.PUNCH, value);
                break;

            case 'H':
                Ingame_Socket.Instance.SendAdminFamiliarty(WeaponType.THROW, value);
                break;

            case 'L':
                Ingame_Socket.Instance.SendAdminLevel(value);
                break;

            case 'E':
                Ingame_Socket.Instance.SendAdminExp(value);
                break;

            case 'P':
                Ingame_Socket.Instance.SendAdminHp(value);
                break;

            case 'S':
                Ingame_Socket.Instance.SendAdminStamina(value);
                break;

            case 'R':
                // The number is read as a percentage: R100 sets a timeScale of 1 and R50 sets 0.5.
                // The new value is echoed to the log.
                MonoBehaviourInstance<SearchManager>.inst.SetTimeScale(value * 0.01f);
                Ingame_Panel<ChattingManager>.inst.MakeChatLog(AllLogType.LOG, "[탐색속도] timeScale = " + value * 0.01f);
                break;

            // K is accepted but does nothing.
            case 'K':
                break;
        }
    }
    #endregion

    public void SendChatMessage(string _Text)
	{
		// opened is set so the next refresh slides in the newest row. Nothing is shown locally
		// here; without a socket nothing is sent at all.
		opened = true;
		input.value = string.Empty;
		inputLabel.text = string.Empty;

		if (Ingame_Socket.Instance != null)
		{
			Ingame_Socket.Instance.SendChatMessage(_Text, (ChatType)MyChatType, 0);
		}
	}

	public void SendEmojiMessage(string emoji, int fieldType = 0)
	{
		if(Ingame_Socket.Instance == null)
        {
			return;
        }

		Ingame_Socket.Instance.SendChatMessage(emoji, (ChatType)ChatType.Emoji, fieldType);
	}

	public void MakeChatLog(AllLogType type, string content, string emoji = ""){
		// Newlines become spaces so each entry stays on one row.
		var message = content.Replace("\n", " ");

		addLog(type, message, emoji);

		// Rows are created until there are 13 of them, named counting down from "13" to "1" for
		// SortAlphabeticallyReverse. Scrolling stays disabled while the rows are still being
		// added.
		if(logCount < DISABLED_SCROLL_LOG_SIZE){
			var child = NGUITools.AddChild(wrapContent.gameObject, chatPrefab);
			scrollView.enabled = false;
			child.name = (DISABLED_SCROLL_LOG_SIZE - logCount).ToString();
			logCount++;
		}
		isUpdated = true;
		opened = true;
		
		// The refresh is only scheduled while the panel is open; otherwise OnOpen starts it later.
		if(IsOpened()){
			StartCoroutine("UpdateChat");
		}
	}

	IEnumerator UpdateChat()
	{
		yield return new WaitForSeconds(0.1f);
		OnUpdateChat();
	}

	public void SetupChatType( ChatType _ChatType = ChatType.NONE )
	{
		MyChatType =  (int)_ChatType;
	}

	void addLog(AllLogType type, string content, string emoji){
		// When the queue already holds 100 lines, the oldest is dropped before the new one is
		// added.
		if(listParagraph.Count >= PARAGRAPH_CAPACITY){
			listParagraph.Dequeue();
		}
		listParagraph.Enqueue(new ChatParagraph(type, content, emoji));

		// The dummy widget is shown from the second line on. Its height, line count times
		// itemSize, gives the scroll view its content size.
		if(listParagraph.Count > 1 && dummy.gameObject.activeSelf == false){
			dummy.gameObject.SetActive(true);
		}
		if(listParagraph.Count <= PARAGRAPH_CAPACITY){
			dummy.SetDimensions(2, listParagraph.Count * wrapContent.itemSize);
		}
	}

	void OnUpdateChat()
	{
		// With one or zero lines, maxIndex is 0 and minIndex is -1; otherwise minIndex is 0 and
		// maxIndex is the last line.
		wrapContent.maxIndex = listParagraph.Count > 0 ? listParagraph.Count-1 : 0;
		wrapContent.minIndex = wrapContent.maxIndex == 0 ? -1 : 0;
		ChatParagraph[] para = listParagraph.ToArray();
		if (listParagraph != null && listParagraph.Count > 0)
		{
			wrapContent.onInitializeItem = (GameObject go, int wrapIndex, int realIndex) =>
			{
				int index = Mathf.Abs(realIndex);
				if (go.activeSelf && index <= wrapContent.maxIndex)
				{
					// para runs oldest to newest, so index 0 maps to the newest line: with 5
					// lines, index 0 shows para[4].
					int rIdx = para.Length-1 - index;
					var child = go.GetComponent<ChatLog>();

					if(para[rIdx].type == (int)AllLogType.EMOJI)
					{
						child.SetEmojiLog(para[rIdx].chatLog, para[rIdx].emoji);
					}
					else
                    {
						child.SetLog(para[rIdx].chatLog);
					}

					// Every bound row is reset to half alpha. If a new line arrived, the row at
					// wrapIndex 0 goes to full alpha and its TweenAlpha is kept in tween and
					// restarted.
					go.GetComponent<TweenAlpha>().enabled = false;
					child.SetIconAlpha(0.5f);
					
					if(wrapIndex == 0 && isUpdated){
						child.SetIconAlpha(1f);
						tween = go.GetComponent<TweenAlpha>();
						tween.ResetToBeginning();
					}
				}
			};
		}

		wrapContent.SortAlphabeticallyReverse();

		// Past 13 lines scrolling turns on, and the view snaps back to its start unless the user
		// is dragging.
		if (listParagraph.Count > DISABLED_SCROLL_LOG_SIZE){
			scrollView.enabled = true;
		}
		if (listParagraph.Count > DISABLED_SCROLL_LOG_SIZE && !scrollView.isDragging)
		{
			scrollView.ResetPosition();
		}
		isUpdated = false;
		if(tween != null){
			tween.PlayForward();
		}
		// The slide-in moves the highlighted row from y -44 to 0 over 0.05 seconds. It only runs
		// while the panel is open and after a send or new line.
		if(IsOpened() == true && opened ==true && tween != null){
			tween.transform.localPosition = new Vector3(0, -44, 0);
			tween.transform.DOLocalMoveY(0, 0.05f);
		}

		// The wheel factor grows with the line count; 20 lines give 5.
		scrollView.scrollWheelFactor = 0.25f*listParagraph.Count;
	}
}
