/*
 * Keeps the lobby chat log. Outgoing messages go to the in-game socket, and incoming ones arrive
 * through UpdateChat or CreateChat, are queued up to 100 entries and are mirrored to the waiting
 * room panel. Label rows are created as children of a UIWrapContent, at most sixteen of them, and
 * the ShowChat coroutine refills them from the queue, newest first. Scrolling stays disabled until
 * the log reaches fifteen entries. Init creates the queue and finds the widgets that the other
 * methods use.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BlackSurvival.Model;

public class Lobby_Chatting : Lobby_Panel<Lobby_Chatting>
{
    UIInput input;
    UILabel inputLabel;
    GameObject chatPrefab;
    UIScrollView scrollView;
    UIWrapContent wrapContent;

    Queue<string> chatQueue;
    
    const int PARAGRAPH_CAPACITY = 100;
    /// <summary>
    /// This value is both the cutoff for creating more label rows and the entry count from which
    /// scrolling is turned back on.
    /// </summary>
    const int DISABLED_SCROLL_LOG_SIZE = 15;
    /// <summary>
    /// Number of label rows created so far; Clear resets it to zero.
    /// </summary>
    int logCount = 0;

    protected override void _Awake()
    {
        SetOption(Options.Closable);
    }

    public void Init()
    {
        chatQueue = new Queue<string>(PARAGRAPH_CAPACITY);

        chatPrefab = Resources.Load<GameObject>("PoolPrefab/WaitRoom_ChatLog");
        scrollView = transform.Find("Widget/Panel_Chat").GetComponent<UIScrollView>();
        wrapContent = transform.Find("Widget/Panel_Chat/WrapContent").GetComponent<UIWrapContent>();
        input = transform.Find("Widget/Spr_InputBox/Label_Input").GetComponent<UIInput>();
        inputLabel = input.transform.GetComponent<UILabel>();
    }

    public void Clear()
    {
        logCount = 0;

        if(chatQueue.Count > 0)
        {
            chatQueue.Clear();
        }

        if (wrapContent.transform.childCount > 0)
        {
            for (int i = 0; i < wrapContent.transform.childCount; i++)
            {
                Destroy(wrapContent.transform.GetChild(i).gameObject);
            }
        }
    }

    public void OnEnable()
    {
        if (chatQueue.Count > 0)
            StartCoroutine("ShowChat");
    }

    public void OnClickClose()
    {
        SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_POPUP_CLOSE);
        GlobalData.BackKeyStatusInScence = BackKeyStatus.CLOSE;
        close();
    }

    private bool isChatRestricted = false;

    public void SetChatRestricted(bool isChatRestricted)
    {
        this.isChatRestricted = isChatRestricted;
    }

    public void SendChatMessage(string message)
    {
        input.value = string.Empty;
        inputLabel.text = string.Empty;

        // A restricted player's message never reaches the socket. A local notice is added to the
        // log instead.
        if(isChatRestricted)
        {
            // 채팅 금지
            CreateChat(LocalizationDB.Dynamic("밝고 아름다운 채팅창을 만들어 보아요."));
            return;
        }

        if (Ingame_Socket.Instance != null)
        {
            Ingame_Socket.Instance.SendChatMessage(message, ChatType.NONE, 0);
        }
    }

    public void UpdateChat(string nick, string message)
    {
        string chatLogText = string.Format("{0} : {1}", nick, message);
        CreateChat(chatLogText);
    }

    public void CreateChat(string chatLogText)
    {
        // Drops the oldest entry first, so the queue never holds more than PARAGRAPH_CAPACITY
        // entries.
        if (chatQueue.Count >= PARAGRAPH_CAPACITY)
        {
            chatQueue.Dequeue();
        }
            
        chatQueue.Enqueue(chatLogText);

        //대기실 로비에서 채팅 처리
        if(Lobby_Panel<LobbyWaitingRoom>.inst != null)
        {
            Lobby_Panel<LobbyWaitingRoom>.inst.SetChatMessage(chatLogText);
        }

        // Rows are added while logCount is 0 through 15, so at most sixteen exist. Their names
        // count down from "15" to "0".
        if (DISABLED_SCROLL_LOG_SIZE >= logCount)
        {
            //채팅 아이템 생성
            GameObject go = NGUITools.AddChild(wrapContent.gameObject, chatPrefab);
            go.name = (DISABLED_SCROLL_LOG_SIZE - logCount).ToString();
            scrollView.enabled = false;
            logCount++;
        }

        if (gameObject.activeSelf)
            StartCoroutine("ShowChat");
    }

    IEnumerator ShowChat()
    {
        yield return new WaitForSeconds(0.1f);
        wrapContent.minIndex = 0;
        wrapContent.maxIndex = chatQueue.Count - 1;

        var chatArray = chatQueue.ToArray();

        if (chatArray != null && chatArray.Length > 0)
        {
            wrapContent.onInitializeItem = delegate (GameObject go, int wrapIndex, int realIndex)
            {
                int absRealIndex = Mathf.Abs(realIndex);
                if (go.activeSelf && absRealIndex <= wrapContent.maxIndex)
                {
                    // A realIndex of 0 maps to the last queued message. With three entries,
                    // realIndex 0 shows index 2 (the newest) and realIndex 2 shows index 0.
                    int invertIndex = (chatArray.Length - 1) - absRealIndex;
                    UILabel msg = go.GetComponent<UILabel>();
                    msg.text = chatArray[invertIndex];
                }
            };
        }

        wrapContent.SortAlphabeticallyReverse();

        if(chatQueue.Count >= DISABLED_SCROLL_LOG_SIZE)
        {
            scrollView.enabled = true;

            if (!scrollView.isDragging)
            {
                scrollView.ResetPosition();
            }
        }
    }
}
