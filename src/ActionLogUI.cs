/*
 * Queues log entries and shows them one at a time in a fixed pool of rows that scroll upward. A
 * repeating 0.05 s poll takes the next queued entry only when the previous scroll has finished. It
 * picks a row slot in first-used order, fills it, places it at the bottom, and moves every visible
 * row up by the new row's height. Once all slots are used, the oldest row is reused.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class ActionLogUI : MonoBehaviour
{
    /// <summary>
    /// Row pool; each row needs ActionLogObject, UILabel and TweenAlpha components.
    /// </summary>
    public GameObject[] log;

    int totalLogCount;

    Queue<int> queOrder;
    Queue<AllLogInfo> queLog;

    private float initPosY = -374;
    private float readyPosY;
    private float gapPosY = 60;
    /// <summary>
    /// False while a scroll tween runs; it blocks the next entry until a tween reports completion.
    /// </summary>
    bool moveEnd = true;
    private int curOrder;

    const int widthSize = 440;

    Dictionary<int, float> posYList;

    void Awake()
	{
        totalLogCount = 0;
        queLog = new Queue<AllLogInfo>();
        queOrder = new Queue<int>();
        posYList = new Dictionary<int, float>();
        readyPosY = initPosY;
        init();
	}
	
	void init()
	{
        for (int i = 0; i < log.Length; i++)
        {
            log[i].GetComponent<ActionLogObject>().Init();
            if (log[i].activeSelf) log[i].SetActive(false);
        }
	}

	void OnEnable()
	{
        if (!IsInvoking("updateLog"))
        {
            InvokeRepeating("updateLog", 0, 0.05f);
        }
    }

    public void Stop()
    {
        if (IsInvoking("updateLog"))
        {
            CancelInvoke("updateLog");
        }
    }

    void updateLog()
    {
        if (moveEnd)
        {
            if (queLog.Count > 0)
            {
                moveEnd = false;

                // setLog activates the row before moveUpAllLog runs, so at least one tween exists
                // to call setMoveEnd; otherwise moveEnd would stay false and the queue would
                // stall.
                setLog(queLog.Dequeue(), getOrder());
                moveUpAllLog();

                // curOrder stops advancing once every slot has been handed out.
                if (!IsFullLog()) curOrder++;
            }
        }
    }

    public void showLog(AllLogType logType, string content, string emoji)
    {
        addLog(new AllLogInfo(logType, content, emoji));
    }

    void addLog(AllLogInfo newLog)
    {
        queLog.Enqueue(newLog);
    }

    void setLog(AllLogInfo newLog, int _index)
    {
        if (newLog.Type == AllLogType.EMOJI)
        {
            log[_index].GetComponent<ActionLogObject>().SetEmojiLog(newLog.Text, newLog.emoji);
            gapPosY = log[_index].transform.Find("Macro/Sprite").GetComponent<UISprite>().height;
        }
        else
        {
            log[_index].GetComponent<ActionLogObject>().SetLog(newLog.Text);
            // The scroll distance is the new row's label height plus 20 for text, or the sprite
            // height for emotes; for example, a 40-high label moves all rows up 60.
            gapPosY = log[_index].GetComponent<UILabel>().height + 20f;
        }
        totalLogCount++;
        log[_index].SetActive(true);
        setPosY(_index, readyPosY);
        log[_index].GetComponent<TweenAlpha>().value = 1;
        log[_index].GetComponent<TweenAlpha>().ResetToBeginning();
        log[_index].GetComponent<TweenAlpha>().enabled = true;
        InsertPosYList(_index, gapPosY);

        log[_index].transform.GetChild(0).localPosition = new Vector2(log[_index].transform.GetChild(0).localPosition.x, -(log[_index].GetComponent<UILabel>().height * 0.5f));
    }

    void InsertPosYList(int index, float pos)
    {
        if (posYList.ContainsKey(index))
        {
            posYList[index] = pos;
        }
        else
        {
            posYList.Add(index, pos);
        }

    }

    void setPosY(int _index, float posY)
    {
        log[_index].transform.localPosition = new Vector2(log[_index].transform.localPosition.x, posY);
    }

    void moveUpAllLog()
    {
        for (int i = 0; i < log.Length; i++)
        {
            if (log[i].activeSelf)
            {
                moveUp(i);
            }
        }
    }

    void moveUp(int _index)
    {
        log[_index].transform.DOLocalMoveY(log[_index].transform.localPosition.y + gapPosY, 0.05f, true).OnComplete(setMoveEnd);
    }

    void setMoveEnd()
    {
        moveEnd = true;
    }

    /// <summary>
    /// With three rows it returns 0, 1 and 2, then rotates the queue so the fourth entry gets 0,
    /// the fifth gets 1, and so on.
    /// </summary>
    int getOrder()
    {
        if (IsFullLog())
        {
            int num = queOrder.Dequeue();
            queOrder.Enqueue(num);

            return num;
        }
        else
        {
            queOrder.Enqueue(curOrder);
            return curOrder;
        }
    }

    bool IsFullLog()
    {
        if (queOrder.Count >= log.Length) return true;
        else return false;
    }

    /// <summary>
    /// Hides every row; queued entries and the slot order are kept.
    /// </summary>
    public void deActiveAllLog()
    {
        init();
    }
}

public struct AllLogInfo
{
    public AllLogType Type;
    public string Text;
    public string emoji;

    public AllLogInfo(AllLogType _Type, string _Text, string emoji = "")
    {
        Type = _Type;
        Text = _Text;
        this.emoji = emoji;
    }
}
